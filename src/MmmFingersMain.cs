using UnityEngine;

/// <summary>
/// The game's start: sets up Futile, the saved settings, the back key, sounds, Play Games and ads,
/// then shows the loading page. It drives the page transitions and hands the frame time to the game.
/// </summary>
public class MmmFingersMain : MonoBehaviour
{
    public static MmmFingersMain instance;

    // Seconds of the current frame.
    public static float time;

    // A stage above the pages.
    public static FStage stageTransition;

    private Page _currentPage;
    private Transition _transition;

    private void Start()
    {
        instance = this;

        gameObject.AddComponent<Futile>().Init();
        stageTransition = new FStage("Transition");
        Futile.AddStage(stageTransition);

        Settings.instance.Load();
        new GameObject("NoodleBackHandler").AddComponent<NoodleBackHandler>();
        SoundPlayer.instance.Init();
        ScoresAndAchievementsManager.instance.Start();
        AdManager.instance.Init();
        AdManager.instance.OnEnable();

        GoToPage(PageTypes.LoadingPage);
    }

    private void Update()
    {
        time = Time.deltaTime;
        UpdateTransition(time);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        AdManager.instance.OnApplicationPause(pauseStatus);
        if (pauseStatus)
            SoundPlayer.instance.Pause();
        else
            SoundPlayer.instance.Resume();
    }

    // Transitions are instant: the new page starts at once, so the loading page loads only once.
    public void GoToPage(PageTypes pageType)
    {
        Page page = pageType == PageTypes.LoadingPage ? (Page)new LoadingPage() : new GamePage();
        _transition = new TransitionInstant(_currentPage, page);
        _currentPage = page;
        UpdateTransition(0);
    }

    private void UpdateTransition(float time)
    {
        if (_transition == null)
            return;

        _transition.Update(time);
        if (_transition.done)
            _transition = null;
    }

    public void EnableInput()
    {
        Futile.touchEnabled = true;
    }

    public void DisableInput()
    {
        Futile.touchEnabled = false;
    }
}
