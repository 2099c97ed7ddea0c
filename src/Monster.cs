/*
 * Draws a monster head whose top and bottom jaws fill the screen above and below a split line, and
 * animates them opening and slamming shut between rounds. Open and Close only set the state and
 * reset progress. Update is called each frame with elapsed seconds. It moves the two jaw
 * containers, fades the throat backdrop and shakes the node on impact. Once the jaws close with a
 * result, it shows the score, record text, a medal or a warning, and a delayed sound.
 */
using UnityEngine;

/// <summary>
/// Opening and Closing are animated in Update and end by switching to Open and Closed; Open does
/// nothing per frame.
/// </summary>
public enum MonsterStates
{
    Opening,
    Open,
    Closing,
    Closed,
};

public class Monster : FSpacer
{
    /// <summary>
    /// Largest offset, on each axis, of the random per-frame jitter applied while a shake runs.
    /// </summary>
    const float shakeAmount = 3.0f;

    /// <summary>
    /// The top-jaw parts (jaw, eyes, frown, logo, wrinkle, score blocks, medal, warning) share this
    /// container so Update can slide them together; the bottom container holds the bottom jaw and
    /// the drop.
    /// </summary>
    FContainer      _jaw_top_container;
    FContainer      _jaw_bottom_container;
    JawTop          _jaw_top;
    JawBottom       _jaw_bottom;
    MonsterEyes     _eyes;
    FSprite         _eyeLeft;
    FSprite         _eyeRight;
    FSprite         _background;
    FSprite         _logo;
    FLabel          _touchToStartLabel;
    FSpacer         _scoreSpacer;
    FLabel          _labelScore;
    FLabel          _labelRecord;
    /// <summary>
    /// Width-fitted scale of the record label, kept as the resting value the blink oscillates
    /// around.
    /// </summary>
    float           _labelRecordScale;

    FSpacer         _scoreStartupSpacer;
    FLabel          _labelStartupText;
    FLabel          _labelStartupScore;

    Medal           _medal;
    TutorialWarning _warning = null;
    bool            _blinkRecordText;
    float           _recordTextBlinkProgress;
    float           _blinkRecordTextDelay;
    /// <summary>
    /// _jawsProgress is the phase of a sine sway; _jawsOffset is its result, a bob of up to 2 units
    /// added to the jaws in the Closed, Opening and Closing states.
    /// </summary>
    float           _jawsProgress;
    float           _jawsOffset;
    /// <summary>
    /// Runs from 0 to 1 at two units per second, so each open or close takes half a second after
    /// any wait in _openCloseProgressDelay.
    /// </summary>
    float           _openCloseProgress;
    float           _openCloseProgressDelay;
    MonsterStates   _state;
    bool            _showGameResult;
    /// <summary>
    /// Seconds until the Mmm sound plays once; set when the jaws slam and counted down only while
    /// Closed.
    /// </summary>
    float           _mmmTimer;

    Drop            _drop;

    float           _shakeTime = 0f;

    /// <summary>
    /// Resting position: Update writes x and y from these every frame, so moving the monster means
    /// setting originX and originY, not x and y.
    /// </summary>
    float           _originX;
    float           _originY;

    public Monster(float x, float y) : base(FSpacerType.Vertical, false)
    {
        originX = x;
        originY = y;

        // Scale that makes the jaw art span the screen width; e.g. a 640 wide screen and a 320
        // wide Jaw_Top give ratio 2, which every sprite then uses.
        float ratio = Futile.screen.width / Futile.atlasManager.GetElementWithName("Jaw_Top").sourceRect.width;

		_jaw_top_container = new FContainer();				
		AddStaticChild(_jaw_top_container);
		
        // top jaw
		float topJawH = (Futile.screen.halfHeight - y + 2.0f);
		// Height from the split line to the top edge plus 2 units of overlap, divided by ratio so
		// it is right after scaling: with halfHeight 480 and y 0, 482 becomes 241, and a ratio of
		// 2 scales it back to 482.
		topJawH *= 1.0f / ratio;
		_jaw_top = new JawTop(topJawH);
        _jaw_top.scale = ratio;
        _jaw_top_container.AddChild(_jaw_top);

        _eyes = new MonsterEyes();
        _eyes.scale = ratio;
        // Puts the eyes 0.95 of their scaled height above the top jaw's lower edge, which is at
        // minus half the jaw's scaled height because the jaw is centred on its container.
        _eyes.y = -_jaw_top.height * _jaw_top.scale * 0.5f + _eyes.height * _eyes.scale * 0.95f;
        _jaw_top_container.AddChild(_eyes);

        FSprite frown = new FSprite("Frown");
        frown.scale = ratio;
        frown.y = _eyes.y + _eyes.height * _eyes.scale * 0.55f;
        _jaw_top_container.AddChild(frown);

		_jaw_bottom_container = new FContainer();				
		AddStaticChild(_jaw_bottom_container);

        // bottom jaw
		float jawBottomH = (y - (-Futile.screen.halfHeight) + 2.0f);
		// The bottom jaw spans from the split line down to the screen bottom plus 2 units, with
		// the same ratio compensation as the top jaw.
		jawBottomH *= 1.0f / ratio;
		_jaw_bottom = new JawBottom(jawBottomH);
        _jaw_bottom.scale = ratio;
        _jaw_bottom_container.AddChild(_jaw_bottom);

        UpdatePositions();

        _logo = new FSprite("Logo");
        _logo.scale = ratio;
        _logo.y = _jaw_top.height * _jaw_top.scale * 0.5f - _logo.height * 0.5f - Defines.GUI_SPACING * 2f;
        _jaw_top_container.AddChild(_logo);

        FSprite wrinkle = new FSprite("Wrinkle");
        wrinkle.scale = ratio;
        wrinkle.y = _logo.y - _logo.height * 0.5f - wrinkle.height * 0.3f;
        _jaw_top_container.AddChild(wrinkle);
        wrinkle.MoveBehindOtherNode(_logo);
        // This block holds the result score shown after a round, while _scoreStartupSpacer holds
        // the best score shown instead at start; UpdateScoreLabels makes exactly one of them
        // visible.
        _scoreSpacer = new FSpacer(FSpacerType.Vertical, false);
        _scoreSpacer.spacing = -15;
        _scoreSpacer.marginBottom = Defines.GUI_SPACING * 3f;
        _labelScore = new FLabel("Font_Big", "TEMP");
        _labelScore.color = Defines.TEXT_HIGHSCORE_COLOR;
        _scoreSpacer.AddChild(_labelScore);
        _labelRecord = new FLabel("Font", "TEMP");
        _labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
        _labelRecordScale = 1.0f;
        _scoreSpacer.AddChild(_labelRecord);
        _scoreSpacer.UpdatePositions();
        _scoreSpacer.scale = ratio;
        // Centres the block midway between the eyes and the logo.
        _scoreSpacer.y = _eyes.y + Mathf.Abs(_logo.y - _eyes.y) * 0.5f;
        _scoreSpacer.isVisible = false;
        _jaw_top_container.AddChild(_scoreSpacer);
        
        _scoreStartupSpacer = new FSpacer(FSpacerType.Vertical, false);
        _scoreStartupSpacer.spacing = -15;
        _scoreStartupSpacer.marginBottom = Defines.GUI_SPACING * 3f;
        _labelStartupText = new FLabel("Font", TextManager.GetInstance().GetText("BEST"));
        _labelStartupText.color = Defines.TEXT_HIGHSCORE_COLOR; 
        _scoreStartupSpacer.AddChild(_labelStartupText);
        _labelStartupScore = new FLabel("Font_Big", Stats.instance.scoreRecord.ToString("#,##0"));
        _labelStartupScore.color = Defines.TEXT_HIGHSCORE_COLOR; 
        _scoreStartupSpacer.AddChild(_labelStartupScore);
        _scoreStartupSpacer.UpdatePositions();
        _scoreStartupSpacer.scale = ratio;
        _scoreStartupSpacer.y = _eyes.y + Mathf.Abs(_logo.y - _eyes.y) * 0.5f;
        _scoreStartupSpacer.isVisible = false;
        _jaw_top_container.AddChild(_scoreStartupSpacer);

        _touchToStartLabel = new FLabel("Font", TextManager.GetInstance().GetText("TOUCH_AND_HOLD_TO_PLAY"));
        _touchToStartLabel.color = NMMath.GetColorFromHex(0xD4F572);
        _touchToStartLabel.alpha = 0f;
        _touchToStartLabel.anchorY = 0f;
        // With anchorY 0, the label's bottom edge sits two GUI spacings above the screen bottom,
        // measured from the origin in this node's space.
        _touchToStartLabel.y = -Mathf.Abs(-Futile.screen.halfHeight - _originY) + Defines.GUI_SPACING * 2f;
        Effects.ScaleToFitWidth(_touchToStartLabel, Futile.screen.width - Defines.GUI_SPACING * 2f);
        AddStaticChild(_touchToStartLabel);

        _drop = new Drop(ratio);
        _jaw_bottom_container.AddChild(_drop);


        // Throat backdrop, a little larger than the screen, starts transparent behind everything;
        // it fades in as the jaws shut and out as they open.
        _background = new FSprite("Throat");
        _background.y = -y; // this overlaps with top dentures!
        _background.width = Futile.screen.width + 6f;
        _background.height = Futile.screen.height + 6f;
        _background.alpha = 0;
        AddStaticChild(_background);
        _background.MoveToBack();
    }

    void AddMedal()
    {
        // A negative rank means the last score earned no medal, and nothing is added.
        int rankIdx = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
        if (rankIdx >= 0)
        {
            _medal = new Medal(rankIdx, 2);
            // The medal goes right of the score block; if that would cross the right screen edge,
            // it is pulled back inside by one GUI spacing.
            _medal.x = _scoreSpacer.x + _scoreSpacer.width * 0.5f + _medal.width * 0.5f + Defines.GUI_SPACING * 2f;
            _medal.scale = _jaw_top.scale;
            if (_medal.x + _medal.width * 0.5f > Futile.screen.halfWidth)
            {
                _medal.x = Futile.screen.halfWidth - _medal.width * 0.5f - Defines.GUI_SPACING;
            }
            _medal.y = _scoreSpacer.y+_labelScore.y;
            _medal.AddBanner(Stats.instance.medalsCollected[rankIdx], Stats.instance.DetermineRankState(rankIdx));
            _medal.Sparkle();
            _jaw_top_container.AddChild(_medal);
            _medal.Show(1.25f);
        }
    }

    /// <summary>
    /// Shows a spike warning beside the score after two weak rounds: the two entries before
    /// recentScoreIdx must both be below 55, and recentScoreIdx &gt; 1 keeps both indices in range.
    /// It is skipped while the release warning is flagged or a record blinks, and Update calls it
    /// only when no medal was added.
    /// </summary>
    void AddDontTouchWarning()
    {
        if(Stats.instance.recentScoreIdx > 1)
        {
            int recentScoreIdx = Stats.instance.recentScoreIdx;
            if (Stats.instance.recentScores[recentScoreIdx - 1] < 55 &&
                Stats.instance.recentScores[recentScoreIdx - 2] < 55 &&
                !Stats.instance.showReleaseWarning &&
                !_blinkRecordText)
            {
                _warning = new TutorialWarning("Warning_Top_No_Touch", TextManager.GetInstance().GetText("AVOID_THE_SPIKES"));

                _warning.x = _scoreSpacer.x + _scoreSpacer.width * 0.5f + _warning.width * 0.5f + Defines.GUI_SPACING * 2f;
                _warning.scale = _jaw_top.scale * 0.7f;
                _warning.rotation = 10f;
                if (_warning.x + _warning.width * 0.5f > Futile.screen.halfWidth)
                {
                    _warning.x = Futile.screen.halfWidth - _warning.width * 0.5f - Defines.GUI_SPACING;
                }
                _warning.y = _scoreSpacer.y + _labelScore.y - 20f;
                _jaw_top_container.AddChild(_warning);
                // Sits behind the score text and pops from scale 0 to its target scale after a
                // quarter-second delay.
                _warning.MoveBehindOtherNode(_scoreSpacer);
                float warningTargetScale = _warning.scale;
                _warning.scale = 0;
                Go.to(_warning, .3f, new TweenConfig().setDelay(0.25f).floatProp("scale", warningTargetScale).setEaseType(EaseType.BackOut));
            }
        }
    }

    /// <summary>
    /// Medal centre in the monster's parent space, summing the monster, container and medal
    /// offsets; a medal must exist.
    /// </summary>
    public Vector2 GetMedalPosition()
    {
        return new Vector2(x + _jaw_top_container.x + _medal.x, y + _jaw_top_container.y + _medal.y);
    }

    /// <summary>
    /// Removes both the medal and the warning; Update calls this once the jaws finish opening.
    /// </summary>
    void RemoveMedal()
    {
        if (_medal != null)
        {
            _medal.RemoveFromContainer();
            _medal = null;
        }
        if(_warning != null)
        {
            _warning.RemoveFromContainer();
            _warning = null;
        }
    }

    public bool blinkRecordText
    {
        get { return _blinkRecordText; }
    }

    public float originX
    {
        set { _originX = value; }
    }

    public float originY
    {
        set { _originY = value; }
    }

    /// <summary>
    /// Setting state directly skips the progress resets done in Open and Close.
    /// </summary>
    public MonsterStates state
    {
        get { return _state; }
        set { _state = value; }
    }

    public Medal medal
    {
        get { return _medal; }
    }

    public float mmmTimer
    {
        get { return _mmmTimer; }
    }

    /// <summary>
    /// Resets blinking, then shows either the startup best-score block or the last result. The
    /// record line takes the first match among the all-time, daily and session records. The &gt;=
    /// counts ties, and each record needs a previous value above 0, so a first score is not a
    /// record. Otherwise the line shows the best score.
    /// </summary>
    void UpdateScoreLabels()
    {
        _blinkRecordText = false;
        _recordTextBlinkProgress = 0f;
        // Clearing the delay here means DelayRecordScoreBlink only takes effect if it is called
        // after Close.
        _blinkRecordTextDelay = 0f;

        if(!_showGameResult)
        {
            _scoreSpacer.isVisible = false;
            _scoreStartupSpacer.isVisible = true;
            return;
        }

        _scoreSpacer.isVisible = true;
        _scoreStartupSpacer.isVisible = false;


        _labelScore.text = Stats.instance.scoreLast.ToString("#,##0");
        if (Stats.instance.scoreLast >= Stats.instance.scoreRecord && Stats.instance.scorePrevious > 0)
        {
            _labelRecord.text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
            _blinkRecordText = true;
        }
        else if (Stats.instance.scoreLast >= Stats.instance.scoreDailyRecord && Stats.instance.scoreDailyRecordPrevious > 0)
        {
            _labelRecord.text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
            _blinkRecordText = true;
        }
        else if (Stats.instance.scoreLast >= Stats.instance.scoreSessionRecord && Stats.instance.scoreSessionRecordPrevious > 0)
        {
            _labelRecord.text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
            _blinkRecordText = true;
        }
        else
        {
            _labelRecord.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"));
        }
        _labelRecord.scale = 1f;
        // The label sits inside the scaled spacer, so the target width is divided by the spacer's
        // scale to fit the screen once scaled.
        Effects.ScaleToFitWidth(_labelRecord, Futile.screen.width / _scoreSpacer.scale - Defines.GUI_SPACING * 4);
        _labelRecordScale = _labelRecord.scale;
        _scoreSpacer.UpdatePositions();
    }

    /// <summary>
    /// Captures the current position as origin and starts a jitter of the given length that Update
    /// plays out.
    /// </summary>
    void Shake(float time)
    {
        _originX = x;
        _originY = y;
        _shakeTime = time;
    }

    public void LookAhead()
    {
        _eyes.ResetEyes();
    }

    public void DelayRecordScoreBlink()
    {
        _blinkRecordTextDelay = 3f;
    }
    
    
    public void HideTouchToStartLabel()
    {
        Go.to(_touchToStartLabel, .3f, new TweenConfig().floatProp("alpha", 0f));
    }
    
    public void ShowTouchToStartLabel()
    {
        Go.to(_touchToStartLabel, .3f, new TweenConfig().floatProp("alpha", 1f));
    }

    public void Update(float time)
    {
        _jawsProgress += time * 2f;
        // The sway runs in every state; in Closed the phase advances again below, so there it
        // turns at four radians per second.
        _jawsOffset = Mathf.Sin(_jawsProgress) * 2f;

        switch (_state)
        {
            case MonsterStates.Closed:
                _jawsProgress += time * 2f;

                _jaw_top_container.y    = _jawsOffset + _jaw_top.height * _jaw_top.scale * 0.5f;
                _jaw_bottom_container.y = -_jawsOffset - _jaw_bottom.height * _jaw_bottom.scale * 0.5f;

                // During the delay the label stays still, and when the delay runs out the phase
                // restarts at 0. Color.Lerp clamps its factor, so the negative half of the sine
                // holds the base colour while the scale dips up to 2.5% below rest.
                if(_blinkRecordText)
                {
                    if (_blinkRecordTextDelay > 0)
                    {
                        _blinkRecordTextDelay -= time;
                        _labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
                        _labelRecord.scale = _labelRecordScale;
                        if(_blinkRecordTextDelay <= 0)
                        {
                            _recordTextBlinkProgress = 0f;
                        }
                    }
                    else
                    {
                        _recordTextBlinkProgress += time * 5f;
                        _labelRecord.color = Color.Lerp(Defines.TEXT_HIGHSCORE_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR, Mathf.Sin(_recordTextBlinkProgress));
                        _labelRecord.scale = _labelRecordScale + Mathf.Sin(_recordTextBlinkProgress) * .025f;
                    }
                }
                else
                {
                    _labelRecord.color = Defines.TEXT_HIGHSCORE_COLOR;
                    _labelRecord.scale = _labelRecordScale;
                }

                // Counts down and plays the sound once, on the frame it crosses zero.
                if(_mmmTimer > 0)
                {
                    _mmmTimer -= time;
                    if(_mmmTimer <= 0)
                    {
                        SoundPlayer.instance.PlaySound("Mmm");
                    }
                }

                break;
            
            case MonsterStates.Opening:
                // Distance from the split line to the screen top. The top jaw rises and the bottom
                // jaw falls by this much, which moves each jaw's inner edge to the screen edge.
                float jawYTarget = -y + Futile.screen.halfHeight;

                _openCloseProgress += time * 2f;
                _openCloseProgress = Mathf.Clamp01(_openCloseProgress);

                _jaw_top_container.y = NMMath.Lerp(0f, jawYTarget, NMMath.EaseInSine(_openCloseProgress)) + _jawsOffset + _jaw_top.height * _jaw_top.scale * 0.5f;
                _jaw_bottom_container.y = NMMath.Lerp(0f, -jawYTarget, NMMath.EaseInSine(_openCloseProgress)) - _jawsOffset - _jaw_bottom.height * _jaw_bottom.scale * 0.5f;
                
                // Doubling progress makes the backdrop fade reach the end of its curve halfway
                // through the opening.
                _background.alpha = NMMath.Lerp(1f, 0f, NMMath.EaseInQuint(_openCloseProgress * 2f));

                if(_openCloseProgress >= 1f)
                {
                    _openCloseProgress = 0f;
                    _state = MonsterStates.Open;
                    RemoveMedal();
                }
                break;

            case MonsterStates.Closing:
                // During the wait the jaws keep whatever position they last had.
                if(_openCloseProgressDelay > 0f)
                {
                    _openCloseProgressDelay -= time;
                    break;
                }

                float jawYHome = -y + Futile.screen.halfHeight;

                _openCloseProgress += time * 2f;
                _openCloseProgress = Mathf.Clamp01(_openCloseProgress);

                // EaseInQuint starts slow and speeds up, so the jaws snap shut at the end; the
                // motion always starts from fully open.
                _jaw_top_container.y = NMMath.Lerp(jawYHome, 0f, NMMath.EaseInQuint(_openCloseProgress)) + _jawsOffset + _jaw_top.height * _jaw_top.scale * 0.5f;
                _jaw_bottom_container.y = NMMath.Lerp(-jawYHome, 0f, NMMath.EaseInQuint(_openCloseProgress)) - _jawsOffset - _jaw_bottom.height * _jaw_top.scale * 0.5f;

                // Over the last fifth of the close, a single shake starts and the backdrop fades
                // in; (p - 0.8) * 5 maps 0.8..1 to 0..1, e.g. 0.9 gives 0.5.
                if(_openCloseProgress > .8f)
                {
                    if(_shakeTime <= 0.0f)
                    {
                        Shake(0.25f);
                    }
                    _background.alpha = NMMath.Lerp(0f, 1f, NMMath.EaseInQuint((_openCloseProgress - .8f) * 5f));
                }

                if(_openCloseProgress >= 1f)
                {
                    _openCloseProgress = 1f;
                    
                    Go.to(_touchToStartLabel, .3f, new TweenConfig().floatProp("alpha", 1f));
                    SoundPlayer.instance.PlaySound("Jaw_Slam");
                    _state = MonsterStates.Closed;
                    // The Mmm delay is 1.1 s; with a result it becomes 2.6 s after a medal and 1.8
                    // s without one.
                    _mmmTimer = 1.1f;

                    if(_showGameResult)
                    {
                        AddMedal();
                        if(_medal == null)
                        {
                            AddDontTouchWarning();
                            _mmmTimer = 1.8f;
                        }
                        else
                        {
                          _mmmTimer = 2.6f;
                        }
                        _jaw_bottom.Lick();
                    }

                }
                break;

            case MonsterStates.Open:
                break;

            default: break;
        }

       if(_state == MonsterStates.Opening)
        {
            _eyes.Update(time);
        }
        _jaw_bottom.Update(time);
        _drop.Update(time);

        // Once the drop has finished, each frame has a chance to respawn it at one of three fixed
        // spots near the bottom jaw's upper edge, scaled with the jaw.
        if (_drop.obsolete && NMRandom.Int(100) < 2)
        {
            switch (NMRandom.Int(3))
            {
                case 0: _drop.Reset(_jaw_bottom.width * _jaw_bottom.scale * 0.24f, _jaw_bottom.height * _jaw_bottom.scale * 0.5f - 55f * _jaw_bottom.scale); break;
                case 1: _drop.Reset(-_jaw_bottom.width * _jaw_bottom.scale * 0.32f, _jaw_bottom.height * _jaw_bottom.scale * 0.5f - 65f * _jaw_bottom.scale); break;
                case 2: _drop.Reset(-_jaw_bottom.width * 0f, _jaw_bottom.height * _jaw_bottom.scale * 0.5f - 50f * _jaw_bottom.scale); break;
            }
        }

        // shaking effect
        if(_shakeTime > 0.0f)
        {
            // Jitters up to shakeAmount on each axis around the origin; otherwise snaps back to
            // it.
            _shakeTime -= time;
            x = _originX + NMRandom.Range(-shakeAmount, shakeAmount);
            y = _originY + NMRandom.Range(-shakeAmount, shakeAmount);
        }
        else
        {
            x = _originX;
            y = _originY;
        }
    }

    /// <summary>
    /// Restarts progress at 0 and fades the prompt out over half a second, after a 0.1 s delay,
    /// while the jaws open.
    /// </summary>
    public void Open()
    {
        _openCloseProgress = 0;
        Go.to(_touchToStartLabel, .5f, new TweenConfig().setDelay(0.1f).floatProp("alpha", 0f));
        _state = MonsterStates.Opening;
        SoundPlayer.instance.PlaySound("Jaw_Slam_Reverse");
    }

    /// <summary>
    /// Stores whether to show a result and fills the labels at once. Hides the prompt immediately,
    /// then waits delay seconds before the jaws start moving.
    /// </summary>
    public void Close(bool showGameResult, float delay)
    {
        _showGameResult = showGameResult;
        UpdateScoreLabels();
        _openCloseProgress = 0;
        _openCloseProgressDelay = delay;
        _touchToStartLabel.alpha = 0f;
        _state = MonsterStates.Closing;
    }
}
