/*
 * Base event object for the dispatchers. Each constructor records the enum type, derives from
 * TEventAttribute the string Key that dispatchers use to find listeners, and sets the bubbling,
 * cancel and phase flags. Public constructors take a TEventTypes value and keep it as EventType;
 * protected ones accept any enum for subclasses and mark EventType as DERIVED_EVENT. Target, Delay
 * and Args are filled in later by dispatchers and subclasses.
 */
using System;
using UnityEngine;

/// <summary>
/// Phase recorded on the event; constructors without a phase argument start at CAPTURING_PHASE.
/// </summary>
public enum EventPhase
{
    CAPTURING_PHASE,
    AT_TARGET,
    BUBBLING_PHASE
}

public class TEvent
{
    private bool mBubbles;
    private bool mCancelable;
    private IEventDispatcher mTarget;
    private EventPhase mEventPhase;
    /// <summary>
    /// Name from TEventAttribute.GetName, fixed at construction; it is the key into every
    /// name-keyed listener table.
    /// </summary>
    private string mKey;
    private TEventTypes mEventType;
    /// <summary>
    /// The enum value the event was built with; EventSystem maps it to an event class for
    /// custom-handler routing.
    /// </summary>
    private Enum mType;
    /// <summary>
    /// Remaining delay in seconds, counted down by EventSystem while the event waits in its delayed
    /// list.
    /// </summary>
    private float mDelay;
    /// <summary>
    /// When non-null, EventSystem routes the event to a custom handler instead of to plain
    /// listeners; only subclasses can set it.
    /// </summary>
    private object mArgs;

    public TEvent(TEventTypes type)
    {
        Type = type;
        EventType = type;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = false;
        Cancelable = false;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    public TEvent(TEventTypes type, bool bubbles)
    {
        Type = type;
        EventType = type;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = false;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    public TEvent(TEventTypes type, bool bubbles, bool cancelable)
    {
        Type = type;
        EventType = type;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = cancelable;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    /// <summary>
    /// Only this overload takes a Target and a phase; the others set Target to null.
    /// </summary>
    public TEvent(TEventTypes type, bool bubbles, bool cancelable, IEventDispatcher target, EventPhase phase)
    {
        Type = type;
        EventType = type;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = cancelable;
        Target = target;
        EventPhase = phase;
    }

    /// <summary>
    /// For Derived Event use only.
    /// </summary>
    protected TEvent(Enum type)
    {
        Type = type;
        // The real enum is kept in Type, while EventType only marks the event as derived.
        EventType = TEventTypes.DERIVED_EVENT;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = false;
        Cancelable = false;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    protected TEvent(Enum type, bool bubbles)
    {
        Type = type;
        EventType = TEventTypes.DERIVED_EVENT;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = false;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    protected TEvent(Enum type, bool bubbles, bool cancelable)
    {
        Type = type;
        EventType = TEventTypes.DERIVED_EVENT;
        Target = null;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = cancelable;
        EventPhase = global::EventPhase.CAPTURING_PHASE;
    }

    protected TEvent(Enum type, bool bubbles, bool cancelable, IEventDispatcher target, EventPhase phase)
    {
        Type = type;
        EventType = TEventTypes.DERIVED_EVENT;
        Target = target;
        Key = TEventAttribute.GetName(type);
        Bubbles = bubbles;
        Cancelable = cancelable;
        EventPhase = phase;
    }

    public bool Bubbles { get { return mBubbles; } private set { mBubbles = value; } }
    public bool Cancelable { get { return mCancelable; } private set { mCancelable = value; } }
    /// <summary>
    /// The setter is public because dispatchers overwrite Target with themselves when dispatching.
    /// </summary>
    public IEventDispatcher Target { get { return mTarget; } set { mTarget = value; } }
    public EventPhase EventPhase { get { return mEventPhase; } private set { mEventPhase = value; } }
    public string Key { get { return mKey; } private set { mKey = value; } }
    private TEventTypes EventType { get { return mEventType; } set { mEventType = value; } }
    public Enum Type { get { return mType; } private set { mType = value; } }
    public float Delay { get { return mDelay; } set { mDelay = value; } }
    public object Args { get { return mArgs; } protected set { mArgs = value; } }

    /// <summary>
    /// Rebuilds the event from EventType, Bubbles and Cancelable only, so Target, phase, Delay and
    /// Args are not carried over; subclasses override this to keep their own type and fields.
    /// </summary>
    public virtual TEvent Clone() { return new TEvent(EventType, Bubbles, Cancelable); }

    public override string ToString() { return "[" + this.GetType().Name + " " + GetParamString() + "]"; }

    /// <summary>
    /// Uses the type's name, which is also Key; ToString wraps the result with the runtime class
    /// name.
    /// </summary>
    protected virtual string GetParamString() { return "type=" + TEventAttribute.GetName(Type) + " bubbles=" + Bubbles + " cancelable=" + Cancelable; }
}
