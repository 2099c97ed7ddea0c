/// <summary>
/// Integer codes 0 to 5 for splatter colors, with nrOfSplatterColors holding the count.
/// </summary>
public class SplatterColors
{
    public const int Red		= 0;
    public const int Green		= 1;
    public const int Blue		= 2;
    public const int Yellow		= 3;
    public const int Purple		= 4;
    public const int Rainbow	= 5;
	
	public const int nrOfSplatterColors = 6; 	
}
