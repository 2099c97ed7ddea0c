/*
 * Slide where the outgoing page moves down and the new page follows from above; the new page is
 * added and started at construction, and fromPage must not be null.
 */
using UnityEngine;


public class TransitionSlideDown : TransitionSlide
{
    public TransitionSlideDown(Page fromPage, Page toPage, bool moveNewPageToBottom = false)
        : base(fromPage, toPage)
    {
        _addToStage.AddChild( _toPage );
        _addToStage.HandleFacetsChanged( );

        if ( moveNewPageToBottom )
            _toPage.MoveToBack( );

        _toPage.Start( );

        _fromPageStartY = _fromPage.y;
        // With toPage.bottomY at -halfHeight and fromPage.topY at halfHeight the extra terms
        // vanish; a 960-high screen gives -960, and the new page starts at +960.
        _fromPageEndY = -Futile.screen.height - ( -Futile.screen.halfHeight - _toPage.bottomY ) - ( _fromPage.topY - Futile.screen.halfHeight );

        _toPageStartY = -_fromPageEndY;
        _toPageEndY = _toPage.y;

        _toPage.y = _toPageStartY;
    }
}
