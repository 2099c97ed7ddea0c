// Stand-in for Futile's sprites, labels and buttons: sizes come from the atlas element lists and font
// files under Resources/Atlases. Nothing is drawn.
using System.Linq;
using UnityEngine;

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;

    public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public FSprite(FAtlasElement element)
    {
        this.element = element;
    }

    public virtual float width
    {
        get { return scaleX * element.sourceRect.width; }
        set { scaleX = value / element.sourceRect.width; }
    }

    public virtual float height
    {
        get { return scaleY * element.sourceRect.height; }
        set { scaleY = value / element.sourceRect.height; }
    }
}

// A sprite stretched to any size with its borders kept.
public class FSliceSprite : FSprite
{
    private float _width;
    private float _height;

    public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
        : base(elementName)
    {
        _width = width;
        _height = height;
    }

    public override float width
    {
        get { return _width * scaleX; }
        set { _width = value; }
    }

    public override float height
    {
        get { return _height * scaleY; }
        set { _height = value; }
    }
}

public class FLabel : FNode
{
    public FFont font;
    public Color color = Color.white;
    public float anchorX = 0.5f;
    public float anchorY = 0.5f;
    public string text;

    public FLabel(string fontName, string text)
    {
        font = Futile.atlasManager.GetFontWithName(fontName);
        this.text = text;
    }

    // The text's box in the label's own coordinates, from the font's line height and glyph advances.
    public Rect textRect
    {
        get
        {
            string[] lines = text.Split('\n');
            float width = lines.Max(line => line.Count(c => font.GetElementForChar(c) != null)) * font.advance;
            float height = lines.Length * font.lineHeight;
            return new Rect(-anchorX * width, -anchorY * height, width, height);
        }
    }
}

public class FButton : FContainer, FSingleTouchableInterface
{
    public FSprite sprite;
    public FLabel label;
    public float expansionAmount = 10f;

    public FButton(string upElementName)
    {
        sprite = new FSprite(upElementName);
        AddChild(sprite);
        EnableSingleTouch();
    }

    public FLabel AddLabel(string fontName, string text, Color color)
    {
        label = new FLabel(fontName, text);
        label.color = color;
        AddChild(label);
        return label;
    }

    // Takes the finger when it lands on the sprite or within expansionAmount of it.
    public virtual bool HandleSingleTouchBegan(FTouch touch)
    {
        Vector2 p = GlobalToLocal(touch.position);
        return isVisible && Mathf.Abs(p.x) <= sprite.width * 0.5f + expansionAmount && Mathf.Abs(p.y) <= sprite.height * 0.5f + expansionAmount;
    }

    public virtual void HandleSingleTouchMoved(FTouch touch)
    {
    }

    public virtual void HandleSingleTouchEnded(FTouch touch)
    {
    }

    public virtual void HandleSingleTouchCanceled(FTouch touch)
    {
        HandleSingleTouchEnded(touch);
    }
}
