/// <summary>
/// Transition that, on its first Update, destroys and detaches the outgoing page, adds, starts and
/// begins the new page, and reports done.
/// </summary>
public class TransitionInstant : Transition
{
    public TransitionInstant(Page fromPage, Page toPage)
        : base(fromPage, toPage)
    {
    }

    public override void Update(float time)
    {
        if (_fromPage != null)
        {
            _fromPage.Destroy();
            _fromPage.RemoveFromContainer();
            _fromPage = null;
        }

        _addToStage.AddChild(_toPage);

        _toPage.Start();
        _toPage.Begin();

        _done = true;
    }
}
