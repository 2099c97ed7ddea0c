// A saw blade that turns with progress, one turn per unit, from its start angle.
public class Saw : FSprite
{
    public Saw() : base("Saw")
    {
    }

    public void Update(float time, float progress, float x, float y, float startAngle)
    {
        this.x = x;
        this.y = y;
        rotation = startAngle + progress * 360f;
    }
}
