/*
 * Event that carries a text string on top of TEvent. Public constructors take a TextEventTypes
 * value and keep it for Clone; protected ones pass any enum to the base for subclasses and store
 * DERIVED_EVENT instead. Text defaults to an empty string when none is given.
 */
using System;

public class TextEvent : TEvent
{
    /// <summary>
    /// Used only to rebuild the event in Clone.
    /// </summary>
    private TextEventTypes mTextEventType;
    private string mText;

    public TextEvent(TextEventTypes type)
        : base(type)
    {
        TextEventType = type;
        Text = string.Empty;
    }

    public TextEvent(TextEventTypes type, bool bubbles)
        : base(type, bubbles)
    {
        TextEventType = type;
        Text = string.Empty;
    }

    public TextEvent(TextEventTypes type, bool bubbles, bool cancelable)
        : base(type, bubbles, cancelable)
    {
        TextEventType = type;
        Text = string.Empty;
    }

    public TextEvent(TextEventTypes type, bool bubbles, bool cancelable, string text)
        : base(type, bubbles, cancelable)
    {
        TextEventType = type;
        Text = text;
    }

    /// <summary>
    /// For Derived Event use only.
    /// </summary>
	protected TextEvent(Enum type)
        : base(type)
    {
        // Type and Key come from the enum passed to the base; only this local copy is marked as
        // derived.
        TextEventType = TextEventTypes.DERIVED_EVENT;
        Text = string.Empty;
    }

    protected TextEvent(Enum type, bool bubbles)
        : base(type, bubbles)
    {
        TextEventType = TextEventTypes.DERIVED_EVENT;
        Text = string.Empty;
    }

    protected TextEvent(Enum type, bool bubbles, bool cancelable)
        : base(type, bubbles, cancelable)
    {
        TextEventType = TextEventTypes.DERIVED_EVENT;
        Text = string.Empty;
    }

    protected TextEvent(Enum type, bool bubbles, bool cancelable, string text)
        : base(type, bubbles, cancelable)
    {
        TextEventType = TextEventTypes.DERIVED_EVENT;
        Text = text;
    }


    private TextEventTypes TextEventType { get { return mTextEventType; } set { mTextEventType = value; } }
    public string Text { get { return mText; } private set { mText = value; } }

    /// <summary>
    /// Copies the type, flags and text through the public constructor; Target, Delay and Args are
    /// not copied.
    /// </summary>
    public override TEvent Clone()
    { return new TextEvent(TextEventType, Bubbles, Cancelable, Text); }

    public override string ToString()
    { return "[" + this.GetType().Name + " " + GetParamString() + "]"; }

    /// <summary>
    /// Text is put in front of the base parameters, for example "textA=hello type=... bubbles=False
    /// cancelable=False".
    /// </summary>
    protected override string GetParamString()
    { return "textA=" + Text + " " + base.GetParamString(); }
}
