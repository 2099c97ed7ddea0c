/*
 * Loading page that, when it updates, loads atlases, fonts and the saved stats, achievements and
 * splatters in one pass. It wipes saved data written by too old a version, applies the language
 * and audio settings, records the version keys and then asks for the game page.
 */
using System;

public class LoadingPage : Page
{
	const string _key_first_version_played	= "First_version_played";
	const string _key_last_version_played	= "Last_version_played";

	private float _time;

	public LoadingPage() : base(PageTypes.LoadingPage)
	{
		// Full-screen black backdrop shown while resources load.
		FSprite background = new FSprite(Futile.whiteElement);
		background.color = UnityEngine.Color.black;	
		background.width = Futile.screen.width;
		background.height = Futile.screen.height;
		AddChild(background);
		
		FSpacer loadingSpacer = new FSpacer(FSpacerType.Horizontal, false);
		loadingSpacer.spacing = Defines.GUI_SPACING * 4;
		loadingSpacer.UpdatePositions();
		AddChild(loadingSpacer);
	}
	
	public override void Destroy()
	{
		Futile.atlasManager.UnloadAtlas("Atlases/Loading");
		base.Destroy();
	}

	private void LoadResources()
	{
		// Called for its side effect of creating the text manager before anything else asks for
		// text.
		TextManager.GetInstance();

		Futile.atlasManager.LoadAtlas("Atlases/Game");
		Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0, 0);
		Futile.atlasManager.LoadFont("Font_Big", "Font_Big", "Atlases/Font_Big", 0, 0);
		Futile.atlasManager.LoadFont("Font_Small", "Font_Small", "Atlases/Font_Small", 0, 0);
		
		Stats.instance.Load();
		LocalAchievements.instance.Load();
        Splatters.instance.Load();

        // Check data version
        int lastPlayedVersion = 0;
        // A missing key leaves 0, so a device with no version record counts as older than any
        // positive DELETE_BEFORE_VERSION.
        if (UnityEngine.PlayerPrefs.HasKey(_key_last_version_played))
        {
            lastPlayedVersion = UnityEngine.PlayerPrefs.GetInt(_key_last_version_played);
        }

        // Runs after the Load calls, so the reset data replaces what was just loaded and is saved
        // straight back.
        if (lastPlayedVersion < Defines.DELETE_BEFORE_VERSION)
        {
            UnityEngine.Debug.Log("Data was saved with an older version, starting with a clean slate.");

            // Clear old data
            Stats.instance.Reset();
            Stats.instance.Save();
            Settings.instance.Reset();
            Settings.instance.Save();
            Splatters.instance.Reset();
            Splatters.instance.Save();
            LocalAchievements.instance.Reset();
            LocalAchievements.instance.Save();
        }

		// An empty language setting keeps TextManager's default language.
		if(!Settings.instance.language.Equals(string.Empty))
		{
			TextManager.GetInstance().LoadLanguage(Settings.instance.language);
		}		
		
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1.0f : 0.0f);
		AudioController.EnableMusic(Settings.instance.musicOn);

        // The last version is rewritten on every launch; the first version is written only once,
        // while its key is absent.
        UnityEngine.PlayerPrefs.SetInt(_key_last_version_played, Defines.VERSION);

        if (!UnityEngine.PlayerPrefs.HasKey(_key_first_version_played))
        {
            UnityEngine.PlayerPrefs.SetInt(_key_first_version_played, Defines.VERSION);
        }

        UnityEngine.PlayerPrefs.Save();
    }
	
	public override void HandleUpdate()
	{
	    // Loading runs inside the update and blocks that frame, before the message bar is attached
	    // and the game page is requested.
	    LoadResources();
        MessageBar messageBar = MessageBar.instance;
        MmmFingersMain.stageTransition.AddChild(messageBar);
		
		MmmFingersMain.instance.GoToPage(PageTypes.GamePage);
	}
}
