/*
 * Central event hub that runs as a Unity singleton component. Events dispatched to it are
 * collected and delivered in Update: delayed events whose time has run out join the immediate
 * list, the immediate list is drained in FIFO order, and then every registered local dispatcher
 * gets its processing callback. Listeners are kept by event name, except for event classes with a
 * registered custom handler, such as JSONEvent, whose listeners and delivery go to that handler.
 * StateEvents can be pulled out of both queues and put back later, and Reset rebuilds all tables
 * and re-registers the built-in handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Signature of every listener; the listener receives the event object itself, and the delegate's
/// Target is what RemoveAllEventListenersFor matches on.
/// </summary>
public delegate void EventListenerCallback(TEvent evt);

public sealed class EventSystem : SingletonMonoBehaviour<EventSystem>
{

    /// <summary>
    /// Per-frame hook for LocalEventDispatcher instances, run after the global queue in each
    /// Update.
    /// </summary>
    public delegate void LocalDispatcherProcessCallback();

    private Dictionary<string, List<EventListenerCallback>> mListeners;
    private List<TEvent> mEvents;
    private List<LocalDispatcherProcessCallback> mLocalDispatcherProcessCallbacks;
    private List<TEvent> mDelayedEvents;
    /// <summary>
    /// Custom handlers keyed by event class; there is at most one per class, and the first
    /// registration wins.
    /// </summary>
    private Dictionary<Type, IEventSystemCustomHandler> mCustomHandler;

    // Must have empty constructor even tho System constructor SHOULD NEVER BE CALLED!!!!
    public EventSystem() { }

    /// <summary>
    /// Awake registers this object as the singleton and builds fresh tables without calling
    /// base.Awake.
    /// </summary>
    protected override void Awake()
    {
        _Instance = this;
        Reset();
    }

    private Dictionary<string, List<EventListenerCallback>> Listeners { get { return mListeners; } set { mListeners = value; } }
    private List<TEvent> Events { get { return mEvents; } set { mEvents = value; } }
    private List<LocalDispatcherProcessCallback> LocalDispatcherProcessCallbacks { get { return mLocalDispatcherProcessCallbacks; } set { mLocalDispatcherProcessCallbacks = value; } }
    private List<TEvent> DelayedEvents { get { return mDelayedEvents; } set { mDelayedEvents = value; } }
    private Dictionary<Type, IEventSystemCustomHandler> CustomHandler { get { return mCustomHandler; } set { mCustomHandler = value; } }

    private void Update()
    {
        UpdateDelayedEvents();

        // Events dispatched by callbacks during this loop are appended to Events and delivered in
        // the same Update, so a listener that always re-dispatches keeps the loop running.
        while (Events.Count > 0)
        {
            TEvent e = Events[0];

            Events.RemoveAt(0);

            try
            {
                // Events carrying Args go to the custom handler for the class TEventAttribute
                // names for their type; events without Args go to the name-keyed listener lists.
                if (e.Args != null)
                {
                    CustomHandler[TEventAttribute.GetEventType(e.Type)].MakeCustomCallbacks(e);
                }
                else
                {
                    MakeCallbacks(Listeners[e.Key], e);
                }
            }
            catch (KeyNotFoundException ex)
            {
                // A missing key means no handler or no listeners. A warning is logged and the
                // lookup is tried once more, this time with events that carry Args keyed by their
                // runtime class; a second miss is dropped silently.
                if (ex != null)
                {
                    Debug.LogWarning(e.Key + ":" + e.Args + " has no listeners.");
                }

                try
                {
                    if (e.Args != null)
                    {
                        CustomHandler[e.GetType()].MakeCustomCallbacks(e);
                    }
                    else
                    {
                        MakeCallbacks(Listeners[e.Key], e);
                    }
                }
                catch (KeyNotFoundException) { }
            }
        }

        // Local dispatchers run from a snapshot, so one may unhook itself during the loop when its
        // last listener is removed.
        foreach (LocalDispatcherProcessCallback callback in LocalDispatcherProcessCallbacks.ToArray())
        {
            callback();
        }
    }

    /// <summary>
    /// Discards every listener, queued and delayed event, local dispatcher hook and custom handler,
    /// and resets the asset loader and JSON client singletons. It then registers the client as the
    /// JSONEvent handler and restores the built-in CALLBACK listener.
    /// </summary>
    public void Reset()
    {
        Listeners = new Dictionary<string, List<EventListenerCallback>>();
        Events = new List<TEvent>();
        LocalDispatcherProcessCallbacks = new List<LocalDispatcherProcessCallback>();
        DelayedEvents = new List<TEvent>();
        CustomHandler = new Dictionary<Type, IEventSystemCustomHandler>();

        SingletonMonoBehaviour<AssetLoader>.Instance.Reset();

        ElreviaJsonClient client = SingletonMonoBehaviour<ElreviaJsonClient>.Instance;
        AddCustomHandler(client, typeof(JSONEvent));
        client.Reset();

        AddEventListener(FunctionCallbackEventTypes.CALLBACK, OnFunctionCallbackEvent);
    }

    /// <summary>
    /// Debug dump with one log entry per event name, listing each listener's target class plus the
    /// object name when the target is a MonoBehaviour; custom-handler listeners are not included.
    /// </summary>
    public void PrintListeners()
    {
        foreach (string key in Listeners.Keys)
        {
            string listenersString = key + ":\t";
            List<EventListenerCallback> eventListeners = Listeners[key];
            foreach (EventListenerCallback evtListener in eventListeners)
            {
                if (evtListener.Target is MonoBehaviour)
                {
                    listenersString += evtListener.Target.GetType().Name + "(" + (evtListener.Target as MonoBehaviour).name + "),";
                }
                else
                {
                    listenersString += evtListener.Target.GetType().Name + ",";
                }
            }
            Debug.Log(":::::::::::::::::::::::::::\n" + listenersString);
        }
    }


    /// <summary>
    /// Duplicates are ignored, so a dispatcher that hooks repeatedly still runs only once per
    /// Update.
    /// </summary>
    public void AddLocalDispatcherProcessCallback(LocalDispatcherProcessCallback callback)
    {
        if (!LocalDispatcherProcessCallbacks.Contains(callback))
        {
            LocalDispatcherProcessCallbacks.Add(callback);
        }
    }

    public bool HasLocalDispatcherProcessCallback(LocalDispatcherProcessCallback callback)
    {
        return LocalDispatcherProcessCallbacks.Contains(callback);
    }

    public void RemoveLocalDispatcherProcessCallback(LocalDispatcherProcessCallback callback)
    {
        LocalDispatcherProcessCallbacks.Remove(callback);
    }

    public void AddEventListener(Enum type, EventListenerCallback listener) { AddEventListener(type, listener, null); }
    /// <summary>
    /// Registration is routed by the event class TEventAttribute reports for the type. A class with
    /// a custom handler gets the listener and args passed to it; otherwise args is dropped and the
    /// listener is stored once under the type's name.
    /// </summary>
    public void AddEventListener(Enum type, EventListenerCallback listener, object args)
    {
        TEventAttribute attribute = TEventAttribute.GetInstance(type);

        if (HasCustomHandler(attribute.EventType))
        {
            CustomHandler[attribute.EventType].AddCustomEventListener(type, listener, args);
        }
        else
        {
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

            if (!listenersList.Contains(listener))
            {
                listenersList.Add(listener);
            }
        }
    }

    public bool DispatchEvent(TEvent evt)
    {
        Events.Add(evt);
        return true;
    }

    /// <summary>
    /// The countdown is stored on the event's own Delay field and counted down in
    /// UpdateDelayedEvents; a delay of zero or less is dispatched immediately.
    /// </summary>
    public bool DispatchEvent(TEvent evt, float delay)
    {
        if (delay <= 0)
        {
            return DispatchEvent(evt);
        }

        // In the editor a warning is logged when nothing is listening at dispatch time; the event
        // is still scheduled.
        if (Application.isEditor && !HasEventListener(evt.Type, evt.Args))
        {
            Debug.LogWarning("Dispatching an event with no listeners.\n" + evt.ToString());
        }

        evt.Delay = delay;
        DelayedEvents.Add(evt);

        return true;
    }

    public bool HasEventListener(Enum type) { return HasEventListener(type, null); }
    /// <summary>
    /// Custom-handler classes answer for themselves, with args. Otherwise args is ignored, and the
    /// presence of the name key means at least one listener, since emptied lists are removed.
    /// </summary>
    public bool HasEventListener(Enum type, object args)
    {
        TEventAttribute attribute = TEventAttribute.GetInstance(type);

        if (HasCustomHandler(attribute.EventType))
        {
            return (CustomHandler[attribute.EventType].HasCustomEventListener(type, args));
        }
        else
        {
            return Listeners.ContainsKey(attribute.Name);
        }
    }

    public void RemoveEventListener(Enum type, EventListenerCallback listener) { RemoveEventListener(type, listener, null); }
    public void RemoveEventListener(Enum type, EventListenerCallback listener, object args)
    {
        TEventAttribute attribute = TEventAttribute.GetInstance(type);

        if (HasCustomHandler(attribute.EventType))
        {
            CustomHandler[attribute.EventType].RemoveCustomEventListener(type, listener, args);
        }
        else if (Listeners.ContainsKey(attribute.Name))
        {
            List<EventListenerCallback> listenersList = Listeners[attribute.Name];
            if (listenersList.Contains(listener))
            {
                listenersList.Remove(listener);

                if (listenersList.Count == 0)
                {
                    Listeners.Remove(attribute.Name);
                }
            }
        }
    }

    /// <summary>
    /// Removes every name-keyed listener whose delegate Target is inst, compared by reference, then
    /// asks each custom handler to do the same.
    /// </summary>
    public void RemoveAllEventListenersFor(object inst)
    {
        for (int i = 0; i < Listeners.Count; i++)
        {
            string key = Listeners.Keys.ElementAt(i);
            List<EventListenerCallback> list = Listeners[key];

            for (int j = 0; j < list.Count; j++)
            {
                EventListenerCallback callback = list[j];

                if (callback.Target == inst)
                {
                    // Stepping j back re-checks the slot that the next entry moved into.
                    list.RemoveAt(j--);
                }
            }

            if (list.Count == 0)
            {
                Listeners.Remove(key);
                // i is stepped back because removing the key lowers Listeners.Count by one.
                i--;
            }
        }

        foreach (IEventSystemCustomHandler handler in this.CustomHandler.Values)
        {
            handler.RemoveAllCustomEventListenersFor(inst);
        }
    }

    /// <summary>
    /// A second handler for an already registered class is ignored; the first must be removed to
    /// replace it.
    /// </summary>
    public void AddCustomHandler(IEventSystemCustomHandler handler, Type type)
    {
        if (!CustomHandler.ContainsKey(type))
        {
            CustomHandler.Add(type, handler);
        }
    }

    public bool HasCustomHandler(Type type)
    {
        return CustomHandler.ContainsKey(type);
    }

    public void RemoveCustomHandler(Type type)
    {
        if (CustomHandler.ContainsKey(type))
        {
            CustomHandler.Remove(type);
        }
    }

    /// <summary>
    /// Moves every StateEvent out of the immediate and delayed queues into cache and delayedCache,
    /// leaving other events in place. Delayed events keep their remaining Delay on the object, so
    /// they resume their countdown when requeued. FunctionCallbackEvent is a StateEvent and is
    /// moved as well.
    /// </summary>
    public void CacheStateEvents(IGameState state, List<StateEvent> cache, List<StateEvent> delayedCache)
    {
        int c = 0;
        int d = 0;

        for (int i = 0; i < Events.Count; i++)
        {
            if (Events[i] is StateEvent)
            {
                c++;
                cache.Add(Events[i] as StateEvent);
                Events.RemoveAt(i--);
            }
            else
            {
                d++;
            }
        }

        for (int i = 0; i < DelayedEvents.Count; i++)
        {
            StateEvent d_evt = DelayedEvents[i] as StateEvent;
            if (d_evt != null)
            {
                c++;
                delayedCache.Add(d_evt);
                DelayedEvents.RemoveAt(i--);
            }
            else
            {
                d++;
            }
        }
    }

    /// <summary>
    /// Puts cached events back at the end of each queue, behind anything dispatched since caching,
    /// keeping the cache order.
    /// </summary>
    public void RequeueStateEvents(IGameState state, List<StateEvent> cache, List<StateEvent> delayedCache)
    {
        Events.AddRange(cache.ToArray());
        DelayedEvents.AddRange(delayedCache.ToArray());
    }

    /// <summary>
    /// Calls the name-keyed listeners at once, bypassing the queue and custom handlers; an event
    /// with no listeners is ignored, and Target is left as it is.
    /// </summary>
    public void TriggerEvent(TEvent evt)
    {
        try
        {
            MakeCallbacks(Listeners[evt.Key], evt);
        }
        catch (KeyNotFoundException)
        {
        }
    }

    /// <summary>
    /// Each delayed event loses Time.deltaTime per Update. For example, a delay of 0.1 at a
    /// deltaTime near 0.0167 reaches zero after about six frames, is clamped to 0 and moved to the
    /// immediate list, where it is delivered in the same Update. Removals are collected first
    /// because DelayedEvents cannot change while it is being enumerated.
    /// </summary>
    private void UpdateDelayedEvents()
    {
        List<TEvent> removeList = new List<TEvent>();

        foreach (TEvent e in DelayedEvents)
        {
            e.Delay -= Time.deltaTime;

            if (e.Delay <= 0)
            {
                e.Delay = 0;
                DispatchEvent(e);
                removeList.Add(e);
            }
        }

        foreach (TEvent e in removeList)
        {
            DelayedEvents.Remove(e);
        }
    }

    private void MakeCallbacks(List<EventListenerCallback> callbacks, TEvent evt)
    {
        // A snapshot lets listeners add or remove listeners mid-dispatch; an exception from any
        // callback is logged, and the remaining callbacks still run.
        EventListenerCallback[] cbArray = callbacks.ToArray();
        foreach (EventListenerCallback callback in cbArray)
        {
            try
            {
                callback(evt);
            }
            catch (Exception e)
            {
                Debug.LogError(".:: Event Callback Failed ::.\n" + evt.ToString() + "\n\n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Built-in CALLBACK listener registered by Reset: it runs the event's stored delegate with its
    /// FunctionArgs, so a queued FunctionCallbackEvent executes during the next Update drain.
    /// </summary>
    private void OnFunctionCallbackEvent(TEvent e)
    {
        FunctionCallbackEvent evt = e as FunctionCallbackEvent;
        evt.Callback(evt.FunctionArgs);
    }
}
