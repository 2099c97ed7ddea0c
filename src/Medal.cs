using UnityEngine;

/// <summary>
/// A medal for a rank (index into Level), in one of the atlas' size variants. Its banner shows how
/// many of it were collected; the banner's state (0-3) says how many of rankStatesValues that count
/// has reached.
/// </summary>
public class Medal : FContainer
{
    public enum Level
    {
        Bronze,
        Silver,
        Gold,
        Diamond
    }

    public static int[] rankStatesValues = new int[] { 5, 20, 50 };

    private FSprite _sprite;
    private float _showDelay;
    private float _targetScale;

    public Medal(int rank, int sizeVariant)
    {
        _sprite = new FSprite("Medal_" + (Level)rank + "_" + sizeVariant);
        AddChild(_sprite);
    }

    public void AddBanner(uint count, int state)
    {
        FSprite banner = new FSprite("Medal_Banner_" + state);
        banner.y = -height * 0.5f;
        AddChild(banner);

        FLabel label = new FLabel("Font_Small", count.ToString());
        label.color = Defines.TEXT_COLOR;
        label.y = banner.y;
        AddChild(label);
    }

    public void Sparkle()
    {
        ParticleEmitter sparkle = new ParticleEmitter("Particle_Sparkle");
        Effects.InitEmitter_Medal_Sparkle(sparkle, new Vector2(0, 0), width, 5);
        AddChild(sparkle);
    }

    // Grows in after the delay with a halo and a burst of stars.
    public void Show(float delay)
    {
        _showDelay = delay;
        _targetScale = scale;
        scale = 0;
        ListenForUpdate(Update);
    }

    private void Update()
    {
        _showDelay -= MmmFingersMain.time;
        if (_showDelay > 0)
            return;

        RemoveListenForUpdate();

        ParticleEmitter halo = new ParticleEmitter("Particle_Halo");
        Effects.InitEmitter_Medal_Halo_Blast(halo, new Vector2(0, 0), 1.5f);
        AddChild(halo);

        ParticleEmitter stars = new ParticleEmitter("Particle_Star");
        Effects.InitEmitter_Medal_Star_Blast(stars, new Vector2(0, 0), width);
        AddChild(stars);

        Go.to(this, 0.3f, new TweenConfig().floatProp("scale", _targetScale).setEaseType(EaseType.BackOut));
    }

    public float width
    {
        get { return _sprite.width; }
    }

    public float height
    {
        get { return _sprite.height; }
    }
}
