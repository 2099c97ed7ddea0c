// A button that shrinks a little while it is held.
public class FButtonScale : FButton
{
    private const float _pressedScale = 0.9f;

    public FButtonScale(string upElementName, float expansionAmount) : base(upElementName)
    {
        this.expansionAmount = expansionAmount;
    }

    /// <summary>
    /// The button shrinks to 0.9 only when the base class takes the touch; a refused touch leaves
    /// the scale as it was.
    /// </summary>
    public override bool HandleSingleTouchBegan(FTouch touch)
    {
        bool taken = base.HandleSingleTouchBegan(touch);
        if (taken)
            scale = _pressedScale;
        return taken;
    }

    /// <summary>
    /// Any end of a touch restores full size.
    /// </summary>
    public override void HandleSingleTouchEnded(FTouch touch)
    {
        scale = 1f;
    }
}
