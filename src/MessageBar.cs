/*
 * Shows queued messages one at a time in a bar at the top of the screen, through one instance
 * created on first use that runs its own per-frame update. AddMessageToQueue only enqueues. Update
 * counts the current message's seconds down with MmmFingersMain.time and removes every child once
 * they run out. It then builds the next message's background, icon and labels from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar along the top of the screen that shows queued messages one at a time, each for its own
/// number of seconds.
/// </summary>
public class MessageBar : FContainer
{
    private class Message
    {
        public string title;
        public string text;
        public string iconElementName;
        public float iconScale;
        public float seconds;
    }

    private const float _barHeight = 100f;

    private static MessageBar _instance;

    private Queue<Message> _queue = new Queue<Message>();
    private float _secondsLeft;

    private MessageBar()
    {
        // Placing the bar's centre half its height below the top edge lines its top up with the
        // screen's top.
        y = Futile.screen.halfHeight - _barHeight * 0.5f;
        ListenForUpdate(Update);
    }

    public void AddMessageToQueue(string title, string text, string iconElementName, float iconScale, float seconds)
    {
        _queue.Enqueue(new Message { title = title, text = text, iconElementName = iconElementName, iconScale = iconScale, seconds = seconds });
    }

    private void Show(Message message)
    {
        FSprite background = new FSprite("Blank");
        background.color = Color.black;
        background.alpha = 0.75f;
        background.width = Futile.screen.width;
        background.height = _barHeight;
        AddChild(background);

        FSprite icon = new FSprite(message.iconElementName);
        icon.scale = message.iconScale;
        icon.x = -Futile.screen.halfWidth + _barHeight * 0.5f;
        AddChild(icon);

        FLabel title = new FLabel("Font", message.title);
        title.color = Defines.HEADER_TEXT_COLOR;
        title.anchorX = 0;
        // The title and text start half a bar height right of the icon's centre and are
        // left-aligned by anchorX 0, the title above the middle and the text below it.
        title.x = icon.x + _barHeight * 0.5f;
        title.y = _barHeight * 0.2f;
        AddChild(title);

        FLabel text = new FLabel("Font_Small", message.text);
        text.color = Defines.TEXT_COLOR;
        text.anchorX = 0;
        text.x = title.x;
        text.y = -_barHeight * 0.2f;
        AddChild(text);

        _secondsLeft = message.seconds;
    }

    private void Update()
    {
        if (_secondsLeft > 0)
        {
            _secondsLeft -= MmmFingersMain.time;
            if (_secondsLeft > 0)
                return;
            // This clears the old background, icon and labels before the next message is built.
            while (GetChildCount() > 0)
                GetChildAt(0).RemoveFromContainer();
        }

        // This runs both when the bar is idle and right after clearing, so the next message
        // appears in the same frame the previous one ends.
        if (_queue.Count > 0)
            Show(_queue.Dequeue());
    }

    public static MessageBar instance
    {
        get
        {
            // The constructor is private, so this getter is the only way to get a bar.
            if (_instance == null)
                _instance = new MessageBar();
            return _instance;
        }
    }
}
