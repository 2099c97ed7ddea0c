/*
 * Bar chart of the recent scores held by Stats, built once in the constructor. It draws striped
 * bands every 250 points, one bar per recorded score with a rank medal where the score earns one,
 * axis lines and a label for the top value. While on stage it listens for touches and frame
 * updates. A touch over the graph fades in a popup above the finger with the score of the bar
 * under it, and releasing fades the popup out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoresGraph : FSpacer, FCapturedTouchableInterface, FSingleTouchableInterface
{
    /// <summary>
    /// Thickness of the bottom and left axis lines.
    /// </summary>
    private static float lineWidth = 2;
    private List<FSprite> _bars;
    private float _barWidth;

    /// <summary>
    /// Starts at -1 so no bar index matches it before the first touch.
    /// </summary>
    private int _currentScore = -1;
    private bool _touched;
    private Vector2 _touchPos;
    private FSpacer _scorePopup;
    private FLabelShadow _scoreLabel;
    private FSliceSprite _scoreBackground;

    public ScoresGraph(float graphWidth, float graphHeight)
        : base(FSpacerType.Horizontal, false)
    {
        autoUpdate = false;

        this.width = graphWidth;
        this.height = graphHeight;

        _bars = new List<FSprite>();

        float maxScore = 0;
        float averageScore = 0;
        int averageCount = 0;

        // One bar slot per recorded score; recentScoreIdx is the number of scores filled in.
        int barCount = Stats.instance.recentScoreIdx;

        for (int i = 0; i < Stats.instance.recentScores.Length; ++i)
        {
            if (Stats.instance.recentScores[i] > maxScore)
                maxScore = Stats.instance.recentScores[i];

            // Only positive scores enter the average, since zeros are empty slots.
            if (Stats.instance.recentScores[i] > 0)
            {
                averageScore += Stats.instance.recentScores[i];
                ++averageCount;
            }
        }

        averageScore /= averageCount;

        // With no scores, one slot and a 500-point scale still let the background bands draw.
        if (barCount == 0)
        {
            barCount = 1;
            maxScore = 500;
            averageScore = 500;
        }

        // Bar width is floored to whole units and the graph width shrunk to match; 300 wide with 7
        // bars gives 42 per bar and a graph 294 wide.
        _barWidth = Mathf.Floor(this.width / barCount);
        this.width = _barWidth * barCount;
        float xPos = -this.width * 0.5f;
        float yPos = -this.height * 0.5f;

        // The scale is rounded up to a multiple of 250, one band per step; a best score of 610
        // gives 3 bands and a top of 750.
        int numLines = (int)Mathf.Ceil(maxScore / 250f);
        maxScore = 250 * numLines;
        float lineHeight = this.height / numLines;

        for (int lineIdx = 0; lineIdx < numLines; ++lineIdx)
        {
            // background lines
            FSprite bar = new FSprite("Blank");
            bar.width = this.width;
            bar.height = lineHeight;
            bar.x = 0;
            bar.y = yPos + lineIdx * lineHeight + lineHeight * 0.5f;
            bar.color = Color.black;
            // Alternating alpha makes the bands form stripes.
            bar.alpha = ((lineIdx % 2) == 0) ? 0.1f : 0.15f;

            this.AddChild(bar);
        }

        if (Stats.instance.recentScoreIdx > 0)
        {
            for (int scoreIndex = 0; scoreIndex < Stats.instance.recentScores.Length; ++scoreIndex)
            {
                uint score = Stats.instance.recentScores[scoreIndex];

                // Scores are unsigned, so this stops at the first zero slot.
                if (score <= 0)
                    break;

                float heightPercentage = score / maxScore;

                FSprite bar = new FSprite("Blank");
                bar.color = Defines.COLOR_STATS_DARK;
                // Bars leave a 1-unit gap on each side and stand 2 units above the bottom, which
                // is where the -2, +1, -4 and +2 offsets come from.
                bar.width = _barWidth - 2;
                bar.height = this.height * heightPercentage - 4;
                bar.x = xPos + scoreIndex * _barWidth + _barWidth * 0.5f + 1;
                bar.y = yPos + bar.height * 0.5f + 2;

                this.AddChild(bar);
                _bars.Add(bar);

                // Find rank
                int rank = Stats.instance.DetermineRankFromScore(score);
                if (rank >= 0)
                {
                    Medal medal = new Medal(rank, 1);
                    this.ScaleMedalToBar(bar, medal);
                    medal.x = bar.x;
                    // The medal sits just below the bar top; if that pushes its bottom below the
                    // bar's bottom, it moves down to rest on the bar's bottom instead.
                    medal.y = bar.y + bar.height * 0.5f - medal.height * medal.scale * 0.5f - Defines.GUI_SPACING;
                    if (medal.y - medal.height * medal.scale * 0.5f < bar.y - bar.height * 0.5f)
                    {
                        medal.y = bar.y - bar.height * 0.5f + medal.height * medal.scale * 0.5f + Defines.GUI_SPACING;
                    }
                    this.AddChild(medal);
                }
            }
        }

        FSprite lineBottom = new FSprite("Blank");
        lineBottom.color = Defines.COLOR_STATS_LIGHT;
        lineBottom.width = this.width + lineWidth;
        lineBottom.height = lineWidth;
        lineBottom.x = -lineWidth * 0.5f;
        lineBottom.y = -height * 0.5f;
        this.AddChild(lineBottom);

        FSprite lineLeft = new FSprite("Blank");
        lineLeft.color = Defines.COLOR_STATS_LIGHT;
        lineLeft.width = lineWidth;
        lineLeft.height = this.height;
        lineLeft.x = -this.width * 0.5f;
        this.AddChild(lineLeft);


        FLabel label = new FLabel("Font_Small", maxScore.ToString("#,##0"));
        label.color = Defines.TEXT_COLOR;
        label.scale = 0.5f;
        label.anchorX = 0;
        label.anchorY = 1;
        label.x = xPos + Defines.GUI_SPACING;
        label.y = this.height * 0.5f;
        this.AddChild(label);

        // score popup
        _scorePopup = new FSpacer(FSpacerType.Horizontal, false);
        _scoreLabel = new FLabelShadow("Font_Small", "1000");
        _scoreLabel.color = Defines.HEADER_TEXT_COLOR;
        _scorePopup.AddChild(_scoreLabel);
        _scoreBackground = new FSliceSprite("Shadow", _scoreLabel.textRect.width, _scoreLabel.textRect.height, 10, 10, 10, 10);
        _scorePopup.AddStaticChild(_scoreBackground);
        _scoreBackground.MoveToBack();

        this.AddChild(_scorePopup);
    }

    /// <summary>
    /// Touch and update listeners exist only while the graph is on stage; HandleRemovedFromStage
    /// removes them again.
    /// </summary>
    public override void HandleAddedToStage()
    {
        EnableSingleTouch();
        ListenForUpdate(this.Update);
        
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        DisableSingleTouch();
        RemoveListenForUpdate();

        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Shrinks the medal to fit inside the bar with GUI_SPACING on each side, then clamps the scale
    /// to 0.2–0.5; a medal 100 wide at scale 1 in a bar 40 wide with spacing 5 gets 0.3.
    /// </summary>
    private void ScaleMedalToBar(FSprite bar, Medal medal)
    {
        if (medal.width * medal.scale > bar.width - Defines.GUI_SPACING * 2)
            medal.scale = (bar.width - Defines.GUI_SPACING * 2) / medal.width;

        if (medal.height * medal.scale > bar.height - Defines.GUI_SPACING * 2)
            medal.scale = (bar.height - Defines.GUI_SPACING * 2) / medal.height;

        if (medal.scale > 0.5f)
            medal.scale = 0.5f;

        if (medal.scale < 0.2f)
            medal.scale = 0.2f;

    }

    private void UpdateScorePopup(int idx)
    {
        // Indices outside the recorded scores, such as a touch right of the last bar, leave the
        // popup unchanged.
        if (idx >= 0 && idx < Stats.instance.recentScoreIdx)
        {
            _scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
            // The background is padded by 4 GUI_SPACING across and 2 GUI_SPACING down around the
            // text.
            _scoreBackground.width = _scoreLabel.textRect.width + Defines.GUI_SPACING * 4;
            _scoreBackground.height = _scoreLabel.textRect.height + Defines.GUI_SPACING * 2;
        }   
    }

    public void Update()
    {
        if (_touched && _bars.Count > 0)
        {
            // The popup fades in only while the touch lies within bounds, and fades out otherwise,
            // with no touch or with no bars.
            if (_touchPos.x > bounds.xMin && _touchPos.x < bounds.xMax &&
                _touchPos.y > bounds.yMin && _touchPos.y < bounds.yMax)
            {
                _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 1.0f, 10.0f * MmmFingersMain.time);
                // Subtracting half the size turns the shifted touch back into centred coordinates;
                // the popup rides 50 units above the finger.
                _scorePopup.x = _touchPos.x - this.width * 0.5f;
                _scorePopup.y = _touchPos.y - this.height * 0.5f + 50;

                // Bar index under the finger: x 100 with 42-wide bars gives index 2.
                int newScore = (int)(_touchPos.x / _barWidth);
                if (newScore != _currentScore)
                    UpdateScorePopup(newScore);
            }
            else
            {
                _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0.0f, 10.0f * MmmFingersMain.time);
            }
        }
        else
        {
            _scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0.0f, 10.0f * MmmFingersMain.time);
        }
    }

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Shifted by half the bounds so that, for bounds centred on the graph, x runs from 0 at
        // the left edge, as the bar-index division in Update expects.
        _touchPos = GlobalToLocal(touch.position);
        _touchPos.x += bounds.width * 0.5f;
        _touchPos.y += bounds.height * 0.5f;
        _touched = true;
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        _touchPos = GlobalToLocal(touch.position);
        _touchPos.x += bounds.width * 0.5f;
        _touchPos.y += bounds.height * 0.5f;
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        _touched = false;
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        HandleSingleTouchEnded(touch);
    }
}
