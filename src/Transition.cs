/*
 * Base for page transitions. It holds the outgoing and incoming pages and a progress value that
 * each Update advances by the elapsed time, fading the container's alpha along NMMath.C_curve.
 * Subclasses swap the pages and set done; the stage defaults to Futile.stage and can be replaced
 * through addToStage.
 */
using UnityEngine;

public class Transition : FContainer
{
	protected float _progress;
	
	protected bool _done;
	protected Page _fromPage;
	protected Page _toPage;

    protected FStage _addToStage;

	public Transition(Page fromPage, Page toPage)
	{
		_fromPage = fromPage;
		_toPage = toPage;
        _addToStage = Futile.stage;
	}
	
	public virtual void Update(float time)
	{
		// At rate 1, progress reaches 1 after one unit of accumulated time.
		_progress += 1.0f * time;
		alpha = Mathf.Lerp(0, 1, NMMath.C_curve(_progress));
	}

    public float progress
    {
        get { return _progress; }
        set { _progress = value; }
    }
	
    public Page pageFrom
    {
        get { return _fromPage; }
    }

    public FStage addToStage
    {
        get { return _addToStage; }
        set { _addToStage = value; }
    }
	
	public bool done
	{
		get { return _done; }
	}
}
