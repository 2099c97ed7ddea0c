using UnityEngine;

// A label that drifts up (down with a negative speed) and fades away.
public class Floater : FLabel
{
    private const float _fadePerSecond = 0.4f;

    public float speed = 40f;

    public Floater() : base("Font_Small", string.Empty)
    {
        ListenForUpdate(Update);
    }

    private void Update()
    {
        y += speed * MmmFingersMain.time;
        alpha = Mathf.Max(0f, alpha - _fadePerSecond * MmmFingersMain.time);
    }
}
