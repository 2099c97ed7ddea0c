/*
 * Base class for sharing, whose Share and Update do nothing and whose default singleton reports
 * social features as unavailable. It also owns the progress overlay: CreateProgressIndicator must
 * come before ShowProgressIndicator. HideProgressIndicator fades the overlay out, removes it when
 * the tween ends and drops the reference, so each later show needs a fresh create.
 */
using UnityEngine;

public class SocialManager : FNode
{
	protected const string _screenshotName = "mmm_fingers.png";
	
	private static SocialManager _instance;

    protected bool _areSocialFeaturesAvailable;

    protected SocialManagerStates _state;
    protected float _progress;    
    
    protected string _text;
    protected string _url;
    
    protected SharingProgressIndicator _progressIndicator;
    
	public SocialManager()
	{
	    _areSocialFeaturesAvailable = false;
	}
	
	public virtual void Share(string text)
	{
	}
	
	public virtual void Update(float time)
	{
	}
	
	protected void CreateProgressIndicator()
	{
	    _progressIndicator = new SharingProgressIndicator();
	    MmmFingersMain.stageTransition.AddChild(_progressIndicator);
	}
	
	protected void ShowProgressIndicator()
	{
        Go.to(_progressIndicator, 0.3f, ( new TweenConfig() ).floatProp( "alpha", 1.0f ));
	}
	
	protected void HideProgressIndicator()
	{
        Go.to(_progressIndicator, 0.3f, (new TweenConfig()).floatProp("alpha", 0.0f).removeWhenComplete());
        _progressIndicator = null;
	}
        
    public bool areSocialFeaturesAvailable
    {
       get
       {   
          return _areSocialFeaturesAvailable;
       }
    }

    public SocialManagerStates state
    {
       get
       {   
          return _state;
       }
    }
    
	/// <summary>
	/// The getter only ever builds the base class.
	/// </summary>
	public static SocialManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new SocialManager();
			}
			
			return _instance;
		}
	}	
}
