/*
 * Slide where the outgoing page moves up and the new page follows from below; the new page is
 * added and started at construction, and fromPage must not be null.
 */
using UnityEngine;

public class TransitionSlideUp : TransitionSlide
{
    public TransitionSlideUp(Page fromPage, Page toPage, bool moveNewPageToBottom = false)
        : base(fromPage, toPage)
    {
        _addToStage.AddChild(_toPage);
        _addToStage.HandleFacetsChanged();

        if (moveNewPageToBottom)
            _toPage.MoveToBack();

        _toPage.Start();

        _fromPageStartY = fromPage.y;
        // With fromPage.bottomY at -halfHeight and toPage.topY at halfHeight the extra terms
        // vanish; a 960-high screen gives +960, and the new page starts at -960.
        _fromPageEndY = Futile.screen.height + (-Futile.screen.halfHeight - _fromPage.bottomY) + (_toPage.topY - Futile.screen.halfHeight);

        _toPageStartY = -_fromPageEndY;
        _toPageEndY = toPage.y;

        _toPage.y = _toPageStartY;
    }
}
