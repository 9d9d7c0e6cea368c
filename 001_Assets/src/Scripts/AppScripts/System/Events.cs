/*
 * Two concrete event classes. FunctionCallbackEvent carries a delegate and an argument object
 * under the CALLBACK type, and the EventSystem's built-in listener invokes it when the event is
 * drained, which defers a call to the next queue pass. IOErrorEvent is an ErrorEvent tagged with
 * an IOErrorEventTypes value, and its shorter constructors fill in an empty text and an id of 0.
 */
using UnityEngine;


public class FunctionCallbackEvent : StateEvent
{
    private FunctionCallbackEventCallback mCallback;
    /// <summary>
    /// Passed to Callback as its only argument; it is kept in its own field rather than in the base
    /// Args, which EventSystem uses to choose a custom handler.
    /// </summary>
    private object mFunctionArgs;

    public FunctionCallbackEvent(FunctionCallbackEventCallback callback)
        : base(FunctionCallbackEventTypes.CALLBACK)
    {
        Callback = callback;
        FunctionArgs = null;
    }

    public FunctionCallbackEvent(FunctionCallbackEventCallback callback, object functionArgs)
        : base(FunctionCallbackEventTypes.CALLBACK)
    {
        Callback = callback;
        FunctionArgs = functionArgs;
    }

    public FunctionCallbackEventCallback Callback { get { return mCallback; } private set { mCallback = value; } }
    public object FunctionArgs { get { return mFunctionArgs; } private set { mFunctionArgs = value; } }

    /// <summary>
    /// The clone shares the same delegate and argument object; Target and Delay are not copied.
    /// </summary>
    public override TEvent Clone() { return new FunctionCallbackEvent(Callback, FunctionArgs); }

    public override string ToString() { return "[" + this.GetType().Name + " " + GetParamString() + "]"; }

    protected override string GetParamString() { return "Callback=" + Callback + " " + base.GetParamString(); }
}

public class IOErrorEvent : ErrorEvent
{
    private IOErrorEventTypes mIOErrorEventType;

    public IOErrorEvent(IOErrorEventTypes type)
        : base(type, false, false, string.Empty, 0)
    {
        IOErrorEventType = type;
    }

    public IOErrorEvent(IOErrorEventTypes type, bool bubbles)
        : base(type, bubbles, false, string.Empty, 0)
    {
        IOErrorEventType = type;
    }

    public IOErrorEvent(IOErrorEventTypes type, bool bubbles, bool cancelable)
        : base(type, bubbles, cancelable, string.Empty, 0)
    {
        IOErrorEventType = type;
    }

    public IOErrorEvent(IOErrorEventTypes type, bool bubbles, bool cancelable, string text)
        : base(type, bubbles, cancelable, text, 0)
    {
        IOErrorEventType = type;
    }

    public IOErrorEvent(IOErrorEventTypes type, bool bubbles, bool cancelable, string text, int id)
        : base(type, bubbles, cancelable, text, id)
    {
        IOErrorEventType = type;
    }

    private IOErrorEventTypes IOErrorEventType { get { return mIOErrorEventType; } set { mIOErrorEventType = value; } }

    /// <summary>
    /// Clone rebuilds the event from the stored IOErrorEventTypes value and the inherited flags,
    /// text and id.
    /// </summary>
    public override TEvent Clone() { return new IOErrorEvent(IOErrorEventType, Bubbles, Cancelable, Text, ErrorID); }

    public override string ToString() { return "[" + this.GetType().Name + " " + GetParamString() + "]"; }
}
