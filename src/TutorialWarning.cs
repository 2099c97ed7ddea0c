// A hint sign: its picture with a line of text on it.
public class TutorialWarning : FContainer
{
    private FSprite _sprite;

    public TutorialWarning(string elementName, string text)
    {
        _sprite = new FSprite(elementName);
        AddChild(_sprite);

        FLabel label = new FLabel("Font", text);
        label.color = Defines.TEXT_COLOR;
        Effects.ScaleToFitWidth(label, _sprite.width - Defines.GUI_SPACING * 2);
        AddChild(label);
    }

    public float width
    {
        get { return _sprite.width; }
    }
}
