/// <summary>
/// Repeats a character n times, so '-'.Repeat(3) gives "---".
/// </summary>
public static class StringExtensions {
    public static string Repeat(this char c, int n) {
        return new string(c, n);
    }
}
