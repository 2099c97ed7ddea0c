/*
 * Animated stat tray that opens, counts a number from a start value to an end value, shows a +/-
 * floater for the change and then closes. Show stores a format string and the values and starts
 * the state machine. Update, registered in the constructor, steps through Appearing, Delay,
 * Counting, Showing and Disappearing back to Idle, resetting _progress at each change. Reset jumps
 * straight to Idle and removes any floater.
 */
using UnityEngine;

public class Tray : FContainer
{
    private TrayStates _state;
    private float _progress;
    private FSliceSprite _background;
    private float _backgroundWidthDest;
    private FSpacer _spacer;
    private FLabel _labelText;
    private Floater _floater;

    private float _xPos;
    private float _yPos;

    private float _maxWidth;

    // Counting variables
    private float _startValue;
    private float _currentValue;
    private float _endValue;

    private string _text;
    private string _stringFormat;
    /// <summary>
    /// When true, a drop is shown as a gain: the floater's sign and color are inverted.
    /// </summary>
    private bool _lowestIsBest;

    public Tray(float leftPadding, float maxWidth)
    {
        _maxWidth = maxWidth;

        // The background starts transparent; Show sets its height, and Appearing grows its width.
        _background = new FSliceSprite("Shadow", 100, 100, 10, 10, 10, 10);
        _background.alpha = 0;
        this.AddChild(_background);

        _spacer = new FSpacer(FSpacerType.Horizontal, false);
        _spacer.marginTop = Defines.GUI_SPACING;
        _spacer.marginBottom = Defines.GUI_SPACING;
        _spacer.marginRight = Defines.GUI_SPACING * 2;
        _spacer.spacing = -5;

        // Invisible child whose width reserves leftPadding before the label.
        FSprite paddingSprite = new FSprite("Blank");
        paddingSprite.width = leftPadding;
        paddingSprite.height = 2;
        paddingSprite.alpha = 0;
        _spacer.AddChild(paddingSprite);

        _labelText = new FLabel("Font_Small", "TEMP");
        _labelText.color = Defines.TEXT_COLOR;
        _labelText.alpha = 0;
        _spacer.AddChild(_labelText);

        this.AddChild(_spacer);

        _state = TrayStates.Idle;
        // The tray listens for updates from construction on, not only while it is shown.
        this.ListenForUpdate(this.Update);
    }

    /// <summary>
    /// Scale is reset to 1 before measuring so an earlier shrink doesn't carry over; text 250 wide
    /// with maxWidth 200 ends at scale 0.8.
    /// </summary>
    private void UpdateText(string text)
    {
        _labelText.scale = 1;
        _labelText.text = text;

        if (_labelText.textRect.width > _maxWidth)
        {
            _labelText.scale = _maxWidth / _labelText.textRect.width;
        }
    }

    public void Reset()
    {
        _labelText.alpha = 0;
        _background.alpha = 0;
        _state = TrayStates.Idle;
        _progress = 0;

        if (_floater != null)
        {
            _floater.RemoveFromContainer();
            _floater = null;
        }
    }

    /// <summary>
    /// text is a format string whose {0} receives the value formatted with stringFormat.
    /// </summary>
    public void Show(float xPos, float yPos, string text, float startValue, float endValue, string stringFormat, bool lowestIsBest)
    {
        _startValue = startValue;
        _endValue = endValue;
        _currentValue = startValue;
        _stringFormat = stringFormat;
        _text = text;
        _lowestIsBest = lowestIsBest;
        UpdateText(string.Format(text, _startValue.ToString(_stringFormat)));
        _labelText.alpha = 0;
        _spacer.UpdatePositions();
        // The target width comes from the spacer laid out with the start value; Counting
        // recomputes the width on every step.
        _backgroundWidthDest = _spacer.width;
        _background.width = 0;
        _background.height = _spacer.height;
        _background.alpha = 0;

        _xPos = xPos;
        _yPos = yPos;

        _state = TrayStates.Appearing;
        _progress = 0;
    }

    public void Update()
    {
        switch (_state)
        {
            case TrayStates.Idle:
                break;

            case TrayStates.Appearing:
                // Each phase adds MmmFingersMain.time times a rate, so Appearing, Delay and
                // Disappearing take a third as long as a rate-1 phase, Counting half as long and
                // Showing twice as long.
                _progress += MmmFingersMain.time * 3;
                _background.width = NMMath.Lerp_ease(0, _backgroundWidthDest, _progress, EaseMethods.easeMethodInOutSine);
                _background.alpha = NMMath.Lerp_ease(0, 1, _progress, EaseMethods.easeMethodOutQuint);
                if (_progress > 0.5f)
                {
                    // The label fades in over the second half; progress 0.75 gives alpha 0.5.
                    _labelText.alpha = (_progress - 0.5f) * 2;
                }
                // x is offset by half the current background width, so it tracks the background as
                // it grows.
                x = _xPos + _background.width * 0.5f;
                y = _yPos;

                if (_progress >= 1)
                {
                    _state = TrayStates.Delay;
                    _progress = 0;
                }
                break;

            case TrayStates.Delay:
                _progress += MmmFingersMain.time * 3;
                if (_progress >= 1)
                {
                    // Setup popup
                    float diff = _endValue - _startValue;
                    bool negative = diff < 0;

                    if (_lowestIsBest)
                    {
                        // inverted values for 'lowestIsBest'
                        negative = !negative;
                        diff *= -1;
                    }

                    _floater = new Floater();
                    // A negative diff needs no prefix, since ToString already writes the minus
                    // sign.
                    _floater.text = (negative ? "" : "+") + diff.ToString(_stringFormat);
                    // The label's x plus half its scaled text width, minus half the floater's
                    // width: 40 + 100*0.8/2 - 30/2 = 65.
                    _floater.x = _labelText.x + _labelText.textRect.width * _labelText.scale * 0.5f - _floater.textRect.width * 0.5f;
                    _floater.y = 0;
                    _floater.color = negative ? Defines.TEXT_FLOATER_NEGATIVE_COLOR : Defines.TEXT_FLOATER_POSITIVE_COLOR;
                    // Reversing the speed for a loss makes the floater move the other way.
                    if (negative) _floater.speed *= -1; 
                    this.AddChild(_floater);

                    _state = TrayStates.Counting;
                    _progress = 0;
                }
                break;

            case TrayStates.Counting:
                _progress += MmmFingersMain.time * 2;
                // The clamp keeps the shown value from overshooting endValue when the last step
                // pushes _progress past 1.
                _currentValue = NMMath.Lerp(_startValue, _endValue, Mathf.Clamp01(_progress));
                UpdateText(string.Format(_text, _currentValue.ToString(_stringFormat)));
                // Laying the spacer out again on each step lets the background width follow the
                // changing label.
                _spacer.UpdatePositions();
                _background.width = _spacer.width;
                x = _xPos + _background.width * 0.5f;
                y = _yPos;

                if (_progress >= 1)
                {
                    _state = TrayStates.Showing;
                    _progress = 0;
                }
                break;

            case TrayStates.Showing:
                _progress += MmmFingersMain.time * 0.5f;
                if (_progress >= 1)
                {
                    // The current width becomes the starting point of the closing shrink.
                    _backgroundWidthDest = _background.width;
                    _state = TrayStates.Disappearing;
                    _progress = 0;
                }
                break;

            case TrayStates.Disappearing:
                _progress += MmmFingersMain.time * 3;
                _background.width = NMMath.Lerp_ease(_backgroundWidthDest, 0, _progress, EaseMethods.easeMethodInOutSine);
                _background.alpha = NMMath.Lerp_ease(1, 0, _progress, EaseMethods.easeMethodOutQuint);
                // The label fades out during the first half of closing; progress 0.25 gives alpha
                // 0.5.
                _labelText.alpha = Mathf.Clamp01(1 - _progress * 2);
                x = _xPos + _background.width * 0.5f;
                y = _yPos;

                if (_progress >= 1)
                {
                    // The floater stays until the tray has fully closed.
                    if (_floater != null)
                    {
                        _floater.RemoveFromContainer();
                        _floater = null;
                    }

                    _background.alpha = 0;
                    _labelText.alpha = 0;
                    _state = TrayStates.Idle;
                    _progress = 0;
                }
                break;
        }
    }

    public TrayStates state
    {
        get { return _state; }
    }
}
