/*
 * Fade through a full-screen colored overlay: the pages swap when progress crosses 0.5, and the
 * new page begins once progress reaches 1.
 */
using UnityEngine;

public class TransitionCrossFade : Transition
{
    private FSprite _overlay;

    public TransitionCrossFade(Page fromPage, Page toPage, Color color)
        : base(fromPage, toPage)
    {
        _overlay = new FSprite(Futile.whiteElement);
        _overlay.color = color;
        _overlay.alpha = 0;
        _overlay.width = Futile.screen.width;
        _overlay.height = Futile.screen.height;
        AddChild(_overlay);
    }

    public override void Update(float time)
    {
        // Comparing progress before and after the base step catches the 0.5 crossing on a single
        // update, so the swap runs once.
        float origProgress = _progress;

        base.Update(time);

        if ( origProgress < 0.5f && _progress >= 0.5f )
        {
            // The outgoing page is destroyed and detached before the new page is added and
            // started; a null fromPage skips this step.
            if ( _fromPage != null )
            {
                _fromPage.Destroy();
                _fromPage.RemoveFromContainer();
                _fromPage = null;
            }

            _addToStage.AddChild(_toPage);

            _toPage.Start();
        }

        if (_progress >= 1)
        {
            _toPage.Begin();

            _done = true;
        }

        _overlay.alpha = Mathf.Lerp(0, 1, NMMath.C_curve(_progress));
    }
}
