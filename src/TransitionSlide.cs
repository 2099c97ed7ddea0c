/*
 * Shared slide motion for the up and down transitions. Subclass constructors fill in the start and
 * end Y of both pages. Each Update eases both pages toward their ends with in-out sine until
 * progress reaches 1. It then snaps the new page into place, begins it and destroys the old page.
 */
using UnityEngine;

public class TransitionSlide : Transition
{
    protected float _fromPageStartY;
    protected float _fromPageEndY;

    protected float _toPageStartY;
    protected float _toPageEndY;

    /// <summary>
    /// Protected, so it is built only through a subclass that sets the four Y fields.
    /// </summary>
    protected TransitionSlide(Page fromPage, Page toPage)
        : base(fromPage, toPage)
    {
    }

    public override void Update(float time)
    {
        base.Update(time);

        if (_progress < 1)
        {
            if (_fromPage != null)
            {
                _fromPage.y = NMMath.Lerp_clamp_ease(_fromPageStartY, _fromPageEndY, _progress, EaseMethods.easeMethodInOutSine);
            }
            _toPage.y = NMMath.Lerp_clamp_ease(_toPageStartY, _toPageEndY, _progress, EaseMethods.easeMethodInOutSine);
        }
        else
        {
            // Snaps to the end value, since the last eased step ran with progress below 1.
            _toPage.y = _toPageEndY;

            _toPage.Begin();
            
            _done = true;
        }


        // Destroy fromPage once we're completely out of view
        if (_done && _fromPage != null)
        {
            _fromPage.Destroy();
            _fromPage.RemoveFromContainer();
            _fromPage = null;
        }
    }
}
