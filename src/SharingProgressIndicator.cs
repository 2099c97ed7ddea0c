/*
 * Full-screen dimming overlay with an animated Saw, shown while sharing is in progress. It starts
 * fully transparent and is faded in and out by tweening its alpha.
 */
using UnityEngine;

public class SharingProgressIndicator : FContainer
{
    private FButton _button;
    private Saw _progressIndicator;
    private float _progressIndicatorProgress;

    public SharingProgressIndicator()
    {
        // A screen-sized button, with its touch area expanded by the screen width, sits under the
        // Saw so taps on the dimmed screen land on it.
        _button = new FButton("Blank");
        _button.sprite.alpha = 0.75f;
        _button.sprite.color = Color.black;
        _button.sprite.width = Futile.screen.width;
        _button.sprite.height = Futile.screen.height;
        _button.expansionAmount = Futile.screen.width;
        this.AddChild(_button);

        _progressIndicator = new Saw();
        this.AddChild(_progressIndicator);

        this.alpha = 0.0f;
    }

    public override void HandleAddedToStage()
    {
        ListenForUpdate(Update);
        base.HandleAddedToStage();        
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();        
    }

    /// <summary>
    /// Runs only while on stage. It ties each child's alpha to the container's so one tween fades
    /// both, and advances the Saw animation by the frame time.
    /// </summary>
    public void Update()
    {
        _button.alpha = 0.75f * this.alpha;

        _progressIndicator.alpha = this.alpha;
        _progressIndicatorProgress += MmmFingersMain.time;
        _progressIndicator.Update(MmmFingersMain.time, _progressIndicatorProgress, 0.0f, 0.0f, 0.0f);
    }
}
