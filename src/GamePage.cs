using UnityEngine;

/// <summary>
/// The page the game is played on. The Monster is the title and results screen; touching it while it
/// is closed opens it and starts a round, which scores while the level scrolls and ends when the
/// finger is let go (a release) or touches the spikes along the top of the screen (a bite).
/// </summary>
public class GamePage : Page, FSingleTouchableInterface
{
    // Level points scrolled a second; each Defines.CELL_HEIGHT scrolled scores Defines.SCORE_PER_CELL.
    private const float _scrollSpeed = 200f;

    private Monster _monster;
    private bool _playing;
    private float _scrolled;
    private float _stillTime;
    private float _stillRecord;
    private bool _leftOnly;

    public GamePage() : base(PageTypes.GamePage)
    {
        EnableSingleTouch();
    }

    public override void Start()
    {
        _monster = new Monster(0, 0);
        AddChild(_monster);
        _monster.Close(false, 0f);

        NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.TITLE_SCREEN, Application.Quit);
        AdManager.instance.CreateBanner();
    }

    public override void HandleUpdate()
    {
        if (_playing)
        {
            _scrolled += _scrollSpeed * MmmFingersMain.time;
            _stillTime += MmmFingersMain.time;
            _stillRecord = Mathf.Max(_stillRecord, _stillTime);
        }

        _monster.Update(MmmFingersMain.time);
    }

    private void StartRound()
    {
        _playing = true;
        _scrolled = 0;
        _stillTime = 0;
        _stillRecord = 0;
        _leftOnly = true;

        _monster.Open();
        NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.GAME_SCREEN, () => EndRound(false));
        AdManager.instance.DestroyBanner();
    }

    private void EndRound(bool bitten)
    {
        _playing = false;
        uint score = (uint)(Mathf.Floor(_scrolled / Defines.CELL_HEIGHT) * Defines.SCORE_PER_CELL);

        Stats.instance.GameOver(score, bitten, _stillRecord, _leftOnly);
        Stats.instance.Save();
        LocalAchievements.instance.Check();
        ScoresAndAchievementsManager.instance.ReportScore(score, Leaderboards.Best_Score);
        ScoresAndAchievementsManager.instance.LoadScores();

        NoodleBackHandler.PopStack();
        _monster.LookAhead();
        _monster.Close(true, 0f);
        AdManager.instance.ShowInterstitial();
        AdManager.instance.CreateBanner();
    }

    private void FingerAt(Vector2 position)
    {
        if (position.x >= 0)
            _leftOnly = false;

        if (position.y > Futile.screen.halfHeight - Defines.CELL_HEIGHT)
            EndRound(true);
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        if (!_playing && _monster.state == MonsterStates.Closed)
        {
            StartRound();
            FingerAt(touch.position);
        }
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        if (!_playing)
            return;

        _stillTime = 0;
        FingerAt(touch.position);
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        if (_playing)
            EndRound(false);
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        HandleSingleTouchEnded(touch);
    }
}
