/*
 * Provides three ways for objects to send and receive TEvents. LocalEventDispatcher keeps its own
 * listener table and queues, and hooks its ProcessEvents into the shared EventSystem's Update only
 * while it has listeners, so its events are drained in each EventSystem update after the global
 * queue. MonoEventDispatcher and SingletonMonoEventDispatcher keep no listeners of their own: they
 * forward every call to the EventSystem singleton cached in Awake, and when destroyed they strip
 * every listener whose delegate target is the component. Listeners are keyed by the name
 * TEventAttribute gives an event type, and each callback is stored at most once per key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Non-generic contract; in the implementations here, DispatchEvent with a delay of zero or less
/// behaves as an immediate dispatch.
/// </summary>
public interface IEventDispatcher
{
    void AddEventListener(Enum type, EventListenerCallback listener);
    void AddEventListener(Enum type, EventListenerCallback listener, object args);
    bool DispatchEvent(TEvent evt);
    bool DispatchEvent(TEvent evt, float delay);
    bool HasEventListener(Enum type);
    bool HasEventListener(Enum type, object args);
    void RemoveEventListener(Enum type, EventListenerCallback listener);
    void RemoveEventListener(Enum type, EventListenerCallback listener, object args);
}

/// <summary>
/// Same contract with the event parameter narrowed to T; LocalEventDispatcher and
/// MonoEventDispatcher satisfy both interfaces with one set of methods because T is TEvent.
/// </summary>
public interface IGenericEventDispatcher<T> where T : TEvent
{
    void AddEventListener(Enum type, EventListenerCallback listener);
    void AddEventListener(Enum type, EventListenerCallback listener, object args);
    bool DispatchEvent(T evt);
    bool DispatchEvent(T evt, float delay);
    bool HasEventListener(Enum type);
    bool HasEventListener(Enum type, object args);
    void RemoveEventListener(Enum type, EventListenerCallback listener);
    void RemoveEventListener(Enum type, EventListenerCallback listener, object args);
}

public class LocalEventDispatcher : IEventDispatcher, IGenericEventDispatcher<TEvent>
{
    private EventSystem mEventSystem;
    /// <summary>
    /// Listener lists keyed by TEventAttribute name; a key is removed once its list empties, so a
    /// Count of zero means no listener remains, which drives hooking and unhooking ProcessEvents.
    /// </summary>
    private Dictionary<string, List<EventListenerCallback>> mListeners;
    private Queue<TEvent> mEvents;
    /// <summary>
    /// DelayedEvents and DelayedEventsDelay are parallel: entry i in one belongs to entry i in the
    /// other, so they must always be added to and removed from together.
    /// </summary>
    private List<TEvent> mDelayedEvents;
    private List<float> mDelayedEventsDelay;
    private bool mEnable;

    public LocalEventDispatcher()
    {
        // The EventSystem singleton must already exist here, since it is stored now and used on
        // the first AddEventListener.
        EventSystem = SingletonMonoBehaviour<EventSystem>.Instance;
        Listeners = new Dictionary<string, List<EventListenerCallback>>();
        Events = new Queue<TEvent>();
        DelayedEvents = new List<TEvent>();
        DelayedEventsDelay = new List<float>();
    }

    protected EventSystem EventSystem { get { return mEventSystem; } private set { mEventSystem = value; } }
    protected Dictionary<string, List<EventListenerCallback>> Listeners { get { return mListeners; } private set { mListeners = value; } }
    private Queue<TEvent> Events { get { return mEvents; } set { mEvents = value; } }
    private List<TEvent> DelayedEvents { get { return mDelayedEvents; } set { mDelayedEvents = value; } }
    private List<float> DelayedEventsDelay { get { return mDelayedEventsDelay; } set { mDelayedEventsDelay = value; } }
    public virtual bool Enable { get { return mEnable; } set { mEnable = value; } }

    public virtual void AddEventListener(Enum type, EventListenerCallback listener) { AddEventListener(type, listener, null); }
    public virtual void AddEventListener(Enum type, EventListenerCallback listener, object args)
    {
        // The first listener hooks ProcessEvents into the EventSystem update, and until then
        // events queued here are not processed; repeated hooking is ignored by the EventSystem's
        // Contains check.
        if (Listeners.Count == 0)
        {
            EventSystem.AddLocalDispatcherProcessCallback(ProcessEvents);
        }

        TEventAttribute attribute = TEventAttribute.GetInstance(type);
        List<EventListenerCallback> listenersList;

        if (!Listeners.ContainsKey(attribute.Name))
        {
            listenersList = new List<EventListenerCallback>();
            Listeners.Add(attribute.Name, listenersList);
        }
        else
        {
            listenersList = Listeners[attribute.Name];
        }

        // The same delegate (same target and method) is stored once per key, so adding it twice
        // needs only one removal.
        if (!listenersList.Contains(listener))
        {
            listenersList.Add(listener);
        }
    }

    public virtual bool DispatchEvent(TEvent evt)
    {
        // The dispatcher stamps itself as Target, overwriting any earlier target, then queues the
        // event for the next ProcessEvents pass rather than calling listeners now.
        evt.Target = this;
        Events.Enqueue(evt);
        return true;
    }

    public virtual bool DispatchEvent(TEvent evt, float delay)
    {
        evt.Target = this;
        // A delay of zero or below goes straight to the immediate queue.
        if (delay <= 0)
        {
            return DispatchEvent(evt);
        }

        // Editor-only warnings cover delays of one second or more and events with no listener at
        // the moment of dispatch; neither stops the event from being scheduled.
        if (Application.isEditor)
        {
            if (delay >= 1)
            {
                Debug.LogWarning("[Check Delay] [Reason: Long Delayed Event]\n" + evt.ToString());
            }
            if (!HasEventListener(evt.Type))
            {
                Debug.LogWarning("Dispatching an event with no listeners.\n" + evt.ToString());
            }
        }

        // Both lists are appended in step to keep their indexes aligned.
        DelayedEvents.Add(evt);
        DelayedEventsDelay.Add(delay);

        return true;
    }

    public virtual bool HasEventListener(Enum type)
    {
        string key = TEventAttribute.GetName(type);
        return Listeners.ContainsKey(key);
    }

    /// <summary>
    /// The args parameter is not consulted; both overloads check only the type's key.
    /// </summary>
    public virtual bool HasEventListener(Enum type, object args)
    {
        string key = TEventAttribute.GetName(type);
        return Listeners.ContainsKey(key);
    }

    public virtual void RemoveEventListener(Enum type, EventListenerCallback listener) { RemoveEventListener(type, listener, null); }
    public virtual void RemoveEventListener(Enum type, EventListenerCallback listener, object args)
    {
        string key = TEventAttribute.GetName(type);

        if (Listeners.ContainsKey(key))
        {
            List<EventListenerCallback> listenersList = Listeners[key];

            if (listenersList.Contains(listener))
            {
                listenersList.Remove(listener);

                // An emptied list is dropped so HasEventListener reports false for that type.
                if (listenersList.Count == 0)
                {
                    Listeners.Remove(key);
                }

                // With no listeners left ProcessEvents is unhooked, and delayed and queued events
                // then stay where they are until a listener is added again.
                if(Listeners.Count == 0)
                {
                    EventSystem.RemoveLocalDispatcherProcessCallback(ProcessEvents);
                }
            }
        }
    }


    /// <summary>
    /// Runs once per EventSystem update while hooked. Expired delayed events are moved into the
    /// queue first, so they are delivered in this same pass, and then the queue is drained in FIFO
    /// order; events a listener dispatches during the drain join the queue and are delivered in the
    /// same loop.
    /// </summary>
    protected virtual void ProcessEvents()
    {
        UpdateDelayedEvents();

        while (Events.Count > 0)
        {
            TEvent e = Events.Dequeue();

            try
            {
                // An event whose key has no listeners throws KeyNotFoundException here and is
                // dropped, and the catch also swallows that exception type if a listener throws
                // it. Any other listener exception leaves this method, and events still queued
                // wait for the next pass.
                MakeCallbacks(Listeners[e.Key], e);
            }
            catch (KeyNotFoundException)
            {
            }
        }
    }

    /// <summary>
    /// Each delayed entry loses this frame's Time.deltaTime. For example, delays of 0.5 and 0.02
    /// with a deltaTime of 0.03 become 0.47 and -0.01, and the second is moved to the immediate
    /// queue.
    /// </summary>
    private void UpdateDelayedEvents()
    {
        for (int i = 0; i < DelayedEvents.Count; i++)
        {
            float delay = DelayedEventsDelay[i];

            delay -= Time.deltaTime;
            DelayedEventsDelay[i] = delay;

            if (delay <= 0)
            {
                TEvent e = DelayedEvents[i];
                DelayedEventsDelay.RemoveAt(i);
                DelayedEvents.RemoveAt(i);
                DispatchEvent(e);
                // Removing entry i shifts the next entry into slot i, so the index is stepped back
                // to visit it.
                i--;
            }
        }
    }

    private void MakeCallbacks(List<EventListenerCallback> callbacks, TEvent evt)
    {
        // Callbacks run from a snapshot so a listener can add or remove listeners for this key
        // without breaking the loop.
        EventListenerCallback[] cbArray = callbacks.ToArray();
        foreach (EventListenerCallback callback in cbArray)
        {
            callback(evt);
        }
    }
}

/// <summary>
/// Component dispatcher with no listener table of its own: every listener call goes to the global
/// EventSystem, so listeners registered through any instance are shared by all of them.
/// </summary>
public class MonoEventDispatcher : MonoBehaviour, IEventDispatcher, IGenericEventDispatcher<TEvent>
{
    private EventSystem mEventSystem;
    private GameObject mGameObject;
    private Transform mTransform;

    protected EventSystem EventSystem { get { return mEventSystem; } private set { mEventSystem = value; } }
    public Transform Transform { get { return mTransform; } private set { mTransform = value; } }
    public GameObject GameObject { get { return mGameObject; } protected set { mGameObject = value; } }

    public virtual void AddEventListener(Enum type, EventListenerCallback listener) { EventSystem.AddEventListener(type, listener, null); }
    public virtual void AddEventListener(Enum type, EventListenerCallback listener, object args) { EventSystem.AddEventListener(type, listener, args); }
    /// <summary>
    /// Dispatch stamps this component as Target before handing the event to the global queue.
    /// </summary>
    public virtual bool DispatchEvent(TEvent evt) { evt.Target = this; return EventSystem.DispatchEvent(evt); }
    public virtual bool DispatchEvent(TEvent evt, float delay) { evt.Target = this; return EventSystem.DispatchEvent(evt, delay); }
    public virtual bool HasEventListener(Enum type) { return EventSystem.HasEventListener(type); }
    public virtual bool HasEventListener(Enum type, object args) { return EventSystem.HasEventListener(type, args); }
    public virtual void RemoveEventListener(Enum type, EventListenerCallback listener) { EventSystem.RemoveEventListener(type, listener); }
    public virtual void RemoveEventListener(Enum type, EventListenerCallback listener, object args) { EventSystem.RemoveEventListener(type, listener, args); }

    /// <summary>
    /// Awake caches the singleton; calls made before Awake find EventSystem still null.
    /// </summary>
    protected virtual void Awake()
    {
        EventSystem = SingletonMonoBehaviour<EventSystem>.Instance;
        GameObject = base.gameObject;
        Transform = base.transform;
    }

    /// <summary>
    /// Removes every global listener whose delegate Target is this component, including listeners
    /// held by custom handlers, so callbacks on the destroyed object are not invoked.
    /// </summary>
    protected virtual void OnDestroy()
    {
        EventSystem.RemoveAllEventListenersFor(this);
    }
}

/// <summary>
/// Singleton base with the same forwarding; T is passed on to SingletonMonoBehaviour unchanged.
/// Unlike MonoEventDispatcher, it does not set the event's Target.
/// </summary>
public class SingletonMonoEventDispatcher<T> : SingletonMonoBehaviour<T> where T : UnityEngine.Object
{
    private EventSystem mEventSystem;

    private EventSystem EventSystem { get { return mEventSystem; } set { mEventSystem = value; } }

    /// <summary>
    /// base.Awake runs first, then the EventSystem singleton is cached for the forwarding methods.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        EventSystem = SingletonMonoBehaviour<EventSystem>.Instance;
    }

    protected virtual void OnDestroy()
    {
        EventSystem.RemoveAllEventListenersFor(this);
    }

    public void AddEventListener(Enum type, EventListenerCallback listener) { EventSystem.AddEventListener(type, listener); }
    public void AddEventListener(Enum type, EventListenerCallback listener, object args) { EventSystem.AddEventListener(type, listener, args); }
    public bool DispatchEvent(TEvent evt) { return EventSystem.DispatchEvent(evt); }
    public bool DispatchEvent(TEvent evt, float delay) { return EventSystem.DispatchEvent(evt, delay); }
    public bool HasEventListener(Enum type) { return EventSystem.HasEventListener(type); }
    public void RemoveEventListener(Enum type, EventListenerCallback listener) { EventSystem.RemoveEventListener(type, listener); }
    public void RemoveEventListener(Enum type, EventListenerCallback listener, object args) { EventSystem.RemoveEventListener(type, listener, args); }
    public void RemoveAllEventListenersFor(object inst) { EventSystem.RemoveAllEventListenersFor(inst); }
}
