/*
 * Draws text twice in one container: a black copy shifted by minus half of Defines.SHADOW_OFFSET
 * in y, added first so it sits behind, and the label itself on top. Setting text updates both
 * copies, while color and textColor change only the front label.
 */
using UnityEngine;

// A label over a dark copy of itself.
public class FLabelShadow : FContainer
{
    private FLabel _shadow;
    private FLabel _label;

    public FLabelShadow(string fontName, string text)
    {
        _shadow = new FLabel(fontName, text);
        _shadow.color = Color.black;
        _shadow.y = -Defines.SHADOW_OFFSET * 0.5f;
        AddChild(_shadow);

        _label = new FLabel(fontName, text);
        AddChild(_label);
    }

    public string text
    {
        get { return _label.text; }
        set { _label.text = value; _shadow.text = value; }
    }

    public Rect textRect
    {
        get { return _label.textRect; }
    }

    public Color color
    {
        get { return _label.color; }
        set { _label.color = value; }
    }

    /// <summary>
    /// Another name for color, so it too leaves the shadow black.
    /// </summary>
    public Color textColor
    {
        get { return color; }
        set { color = value; }
    }

    public float shadowAlpha
    {
        get { return _shadow.alpha; }
        set { _shadow.alpha = value; }
    }
}
