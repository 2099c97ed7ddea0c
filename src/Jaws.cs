/*
 * Builds the monster's mouth parts from sprites. Each part drives its own animation through an
 * Update(time) that its owner has to call every frame. Jaw stacks a gum sprite and a teeth sprite
 * into a given total height, and JawTop and JawBottom choose the teeth image and the side.
 * JawBottom adds a tongue that sweeps across when Lick is called. MonsterEyes eases its pupils
 * upward, and Drop swells and then falls under gravity until it leaves the screen.
 */
using UnityEngine;

// A jaw of the given height: its teeth along one edge (teethSide -1 the bottom, 1 the top), gum
// filling the rest.
public class Jaw : FContainer
{
    protected float _width;
    protected float _height;
    protected FSprite _teeth;

    protected Jaw(string teethElementName, float height, float teethSide)
    {
        _teeth = new FSprite(teethElementName);
        // The jaw is as wide as its teeth sprite, and the gum is stretched to match.
        _width = _teeth.width;
        _height = height;

        FSprite gum = new FSprite("Jaw_Gum");
        gum.width = _width;
        gum.height = _height - _teeth.height;
        // The height has to be at least the teeth's height, or the gum gets a negative height.
        // Example: height 200, teeth 60 tall and teethSide 1 give a 140-tall gum at y -30
        // (spanning -100..40) and teeth at y 70 (spanning 40..100).
        gum.y = -teethSide * (_height - gum.height) * 0.5f;
        AddChild(gum);

        _teeth.y = teethSide * (_height - _teeth.height) * 0.5f;
        AddChild(_teeth);
    }

    public float width
    {
        get { return _width; }
    }

    public float height
    {
        get { return _height; }
    }
}

public class JawTop : Jaw
{
    public JawTop(float height) : base("Jaw_Top", height, -1f)
    {
    }
}

// The lower jaw, with a tongue behind its teeth that licks along them.
public class JawBottom : Jaw
{
    private const float _lickSeconds = 1.0f;

    private FSprite _tongue;
    private float _tongueRestY;
    private float _lickProgress = 1f;

    public JawBottom(float height) : base("Jaw_Bottom", height, 1f)
    {
        _tongue = new FSprite("Tongue");
        // At rest the tongue's top edge meets the inner edge of the teeth.
        _tongueRestY = _height * 0.5f - _teeth.height - _tongue.height * 0.5f;
        _tongue.y = _tongueRestY;
        AddChild(_tongue);
        // Moving the tongue behind the teeth hides its top under them while it rises.
        _tongue.MoveBehindOtherNode(_teeth);
    }

    public void Lick()
    {
        // Restarting from 0 lets a new lick cut into one still running.
        _lickProgress = 0f;
    }

    public void Update(float time)
    {
        // A progress of 1 means idle, which is the starting state, so nothing moves until Lick is
        // called.
        if (_lickProgress >= 1f)
            return;

        _lickProgress = Mathf.Clamp01(_lickProgress + time / _lickSeconds);
        _tongue.x = NMMath.Lerp(-_width * 0.25f, _width * 0.25f, _lickProgress);
        // Over one second the tongue slides from a quarter width left to a quarter width right.
        // C_curve lifts it by up to its own height at mid-lick and brings it back to rest at the
        // end.
        _tongue.y = _tongueRestY + NMMath.C_curve(_lickProgress) * _tongue.height;
    }
}

// Two eyes whose pupils roll up while the jaws open; ResetEyes looks ahead again.
public class MonsterEyes : FContainer
{
    private const float _eyeSpacing = 0.3f;

    private FSprite _eyeLeft;
    private FSprite _eyeRight;
    private FSprite _pupilLeft;
    private FSprite _pupilRight;
    private float _lookUp;

    public MonsterEyes()
    {
        _eyeLeft = new FSprite("Eye");
        _eyeRight = new FSprite("Eye");
        _pupilLeft = new FSprite("Pupil");
        _pupilRight = new FSprite("Pupil");
        // Each eye's centre is 0.8 eye widths from the middle, which leaves a gap of 0.6 eye
        // widths between the eyes.
        float eyeX = _eyeLeft.width * (0.5f + _eyeSpacing);
        _eyeLeft.x = _pupilLeft.x = -eyeX;
        _eyeRight.x = _pupilRight.x = eyeX;
        AddChild(_eyeLeft);
        AddChild(_eyeRight);
        // The pupils are added after the eyes so they are drawn on top.
        AddChild(_pupilLeft);
        AddChild(_pupilRight);
    }

    public void ResetEyes()
    {
        _lookUp = 0f;
        _pupilLeft.y = _pupilRight.y = 0f;
    }

    public void Update(float time)
    {
        // Each call closes time * 5 of the remaining gap to 1. At 1/60 s that is a twelfth, so
        // about 8 frames reach 0.5. The pupil's top then rises to meet the eye's top.
        _lookUp = NMMath.Merge(_lookUp, 1f, time * 5f);
        _pupilLeft.y = _pupilRight.y = _lookUp * (_eyeLeft.height - _pupilLeft.height) * 0.5f;
    }

    public float height
    {
        get { return _eyeLeft.height; }
    }
}

// A drop of drool: it swells where it is put, then falls until it is out of sight.
public class Drop : FSprite
{
    private const float _growSeconds = 1.0f;
    private const float _gravity = 800f;

    private float _ratio;
    private float _growProgress;
    private float _speed;
    /// <summary>
    /// Starting as obsolete keeps a new Drop hidden and idle until Reset places it.
    /// </summary>
    private bool _obsolete = true;

    public Drop(float ratio) : base("Drop")
    {
        _ratio = ratio;
        isVisible = false;
    }

    public void Reset(float x, float y)
    {
        this.x = x;
        this.y = y;
        scale = 0f;
        _growProgress = 0f;
        _speed = 0f;
        _obsolete = false;
        isVisible = true;
    }

    public void Update(float time)
    {
        if (_obsolete)
            return;

        if (_growProgress < 1f)
        {
            _growProgress = Mathf.Clamp01(_growProgress + time / _growSeconds);
            // Growth lasts one second and ends at scale _ratio; falling begins the next frame.
            scale = _ratio * _growProgress;
            return;
        }

        // Gravity scales with _ratio, so smaller drops fall more slowly: with ratio 0.5, the speed
        // grows by 400 points a second each second.
        _speed += _gravity * _ratio * time;
        y -= _speed * time;
        // Below minus the full screen height counts as out of sight. The drop then hides and waits
        // for Reset, so one drop can be reused.
        if (y < -Futile.screen.height)
        {
            _obsolete = true;
            isVisible = false;
        }
    }

    public bool obsolete
    {
        get { return _obsolete; }
    }
}
