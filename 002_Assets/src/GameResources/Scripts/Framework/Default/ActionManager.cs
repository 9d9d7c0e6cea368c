/*
 * Runs a stack of game actions one step per call and sends ActionEvent messages to registered
 * listeners. Actions run last-in first-out. Execute works only on the top action and pops it once
 * it reports Done, so the action below runs on a later call. Callers must push actions and set
 * Running to true, because Execute does nothing while Running is false and clears Running itself
 * when the stack empties. Listeners live in two tables, one keyed by event type and element string
 * and one by event type alone. The constructor registers the instance with EventSystem so that
 * ActionEvent messages reach MakeCustomCallbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionManager : IEventSystemCustomHandler
{
    private bool mRunning;
    /// <summary>
    /// Pending actions. The top entry is the only one Execute touches.
    /// </summary>
    private Stack<IElreviaAction> mStack;
    /// <summary>
    /// Element-specific listeners: event type, then element string, then callbacks in the order
    /// they were added.
    /// </summary>
    private Dictionary<Enum, Dictionary<string, List<EventListenerCallback>>> mListeners;
    /// <summary>
    /// Listeners for an event type whatever the element.
    /// </summary>
    private Dictionary<Enum, List<EventListenerCallback>> mBroadcastListeners;

    public ActionManager()
    {
        // Reset creates the stack and leaves Running false, so a new manager stays idle until
        // Running is set.
        Reset();
        Listeners = new Dictionary<Enum, Dictionary<string, List<EventListenerCallback>>>();
        BroadcastListeners = new Dictionary<Enum, List<EventListenerCallback>>();

        //注册消息列队
        EventSystem.Instance.AddCustomHandler(this, typeof(ActionEvent));
    }

    #region Properties

    public bool Running
    {
        get { return mRunning; }
        set { mRunning = value; }
    }

    private Stack<IElreviaAction> Stack
    {
        get { return mStack; }
        set { mStack = value; }
    }

    private Dictionary<Enum, Dictionary<string, List<EventListenerCallback>>> Listeners
    {
        get { return mListeners; }
        set { mListeners = value; }
    }

    private Dictionary<Enum, List<EventListenerCallback>> BroadcastListeners
    {
        get { return mBroadcastListeners; }
        set { mBroadcastListeners = value; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Drops every pending action, including a partly run top action, but keeps all registered
    /// listeners.
    /// </summary>
    public void Reset()
    {
        Running = false;
        Stack = new Stack<IElreviaAction>();
    }

    public void Push(IElreviaAction action)
    {
        Stack.Push(action);
    }

    public void Execute(IElreviaGameCore game)
    {
        if (Running == false)
            return;

        if (Stack.Count == 0)
        {
            Running = false;
            return;
        }

        // An exception from the action is logged and swallowed. If it is thrown before the pop,
        // the same action stays on top and is tried again on the next call.
        try
        {
            IElreviaAction action = Stack.Peek();
            if (action != null)
            {
                // A top action that is not Ready is not executed, but Done is still checked, so an
                // action can finish without running here.
                if (action.Ready)
                {
                    action.Execute(game);
                }
                if (action.Done)
                {
                    Stack.Pop();
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// A string args selects the element-keyed table. Any other args, null included, makes the
    /// callback a broadcast listener for the type. Adding the same callback twice stores it twice,
    /// so it is then called twice.
    /// </summary>
    public void AddCustomEventListener(Enum type, EventListenerCallback listener, object args)
    {
        // 如果args为空的话表示是广播
        if (args is string)
        {
            Dictionary<string, List<EventListenerCallback>> elementListeners;
            if (Listeners.ContainsKey(type) == false)
            {
                elementListeners = new Dictionary<string, List<EventListenerCallback>>();
                Listeners.Add(type, elementListeners);
            }
            else
            {
                elementListeners = Listeners[type];
            }

            List<EventListenerCallback> actionList;
            string element = (string)args;

            if (elementListeners.ContainsKey(element) == false)
            {
                actionList = new List<EventListenerCallback>();
                elementListeners[element] = actionList;
            }
            else
            {
                actionList = elementListeners[element];
            }

            actionList.Add(listener);
        }
        else
        {
            // 如果没有这个消息
            List<EventListenerCallback> actionList = null;
            if (BroadcastListeners.ContainsKey(type) == false)
            {
                actionList = new List<EventListenerCallback>();
                BroadcastListeners[type] = actionList;
            }
            else
            {
                actionList = BroadcastListeners[type];
            }

            actionList.Add(listener);
        }
    }

    /// <summary>
    /// Callbacks registered for the event's type and element run first, then the broadcast
    /// callbacks for its type, each group in registration order. The result is always true.
    /// </summary>
    public bool MakeCustomCallbacks(TEvent e)
    {
        ActionEvent evt = e as ActionEvent;

        if (Listeners.ContainsKey(evt.ActionEventType) && Listeners[evt.ActionEventType].ContainsKey(evt.Element))
        {
            foreach (EventListenerCallback callback in Listeners[evt.ActionEventType][evt.Element])
            {
                callback(evt);
            }
        }

        if (BroadcastListeners.ContainsKey(evt.ActionEventType))
        {
            List<EventListenerCallback> cbs = BroadcastListeners[evt.ActionEventType];
            foreach (EventListenerCallback cb in cbs)
            {
                cb(evt);
            }
        }

        return true;
    }

    /// <summary>
    /// Follows the same split as AddCustomEventListener. A string args checks for an element entry
    /// under the type, and anything else checks only for broadcast entries.
    /// </summary>
    public bool HasCustomEventListener(Enum type, object args)
    {
        if (args is string)
        {
            string elementID = (string)args;

            if (Listeners.ContainsKey(type))
            {
                Dictionary<string, List<EventListenerCallback>> listeners = Listeners[type];
                return listeners.ContainsKey(elementID);
            }

            return false;
        }

        return BroadcastListeners.ContainsKey(type);
    }

    public void RemoveCustomEventListener(Enum type, EventListenerCallback listener, object args)
    {
    }

    public void RemoveAllCustomEventListenersFor(object inst)
    {
    }

    #endregion Methods
}
