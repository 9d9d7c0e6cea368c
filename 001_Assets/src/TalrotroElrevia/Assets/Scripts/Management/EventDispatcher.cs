using System;
using UnityEngine;


/// <summary>
/// Listeners are not held here; every call is forwarded to the shared EventSystem singleton.
/// </summary>
public class EventDispatcher : IEventDispatcher, IGenericEventDispatcher<TEvent>
{
    private EventSystem mEventSystem;

		
	public EventDispatcher()
	{
		// The EventSystem singleton is fetched at construction, so it must exist before any
		// dispatcher is created.
		this.EventSystem = SingletonMonoBehaviour<EventSystem>.Instance;
	}
	
	private EventSystem EventSystem
	{
		get { return mEventSystem; }
		set { mEventSystem = value;}
	}

	~EventDispatcher()
	{
		// When collected, everything registered for this dispatcher is removed from the shared
		// system.
		this.EventSystem.RemoveAllEventListenersFor(this);
	}
	
	#region "Public Methods"
	

	/// <summary>Registers an event listener object with an EventDispatcher
	/// <remarks>callback method must accept a single parameter of type TEvent and return void
	/// <code>public void TestCallback(TEvent evt)
	/// {
	/// 	Debug.Log("TestCallback() called!!!");
	/// }</code></remarks>
	/// </summary>
	/// <param name="type"> the event type</param>
	/// <param name="EventListenerCallback"> the callback method to call when an event is caught</param>
    public virtual void AddEventListener(System.Enum type, EventListenerCallback listener)
	{
		// Registered with null args; only a removal that also passes null args matches it.
		this.EventSystem.AddEventListener(type, listener, null);
	}
	
	/// <summary>Registers an event listener object with an EventDispatcher
	/// <remarks>callback method must accept two parameters, a parameter of type TEvent and a parameter of type object, and return void
	/// <code>public void TestCallback(TEvent evt, object args)
	/// {
	/// 	Debug.Log("TestCallback() called!!!");
	/// }</code></remarks>
	/// </summary>
	/// <param name="type"> the event type</param>
	/// <param name="EventListenerCallback"> the callback method to call when an event is caught</param>
	/// <param name="args"> extra args to store with the callback</param>
    public virtual void AddEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		this.EventSystem.AddEventListener(type, listener,args);
	}

	/// <summary>Dispatches an event into the event flow.</summary>
	/// <param name="evt">The Event object that is dispatched into the event flow.</param>
    /// <returns>True if the event was actually dispatched otherwise false.</returns>
    public virtual bool DispatchEvent(TEvent evt)
    {
        // Overwrites any earlier Target, so listeners always see the last dispatcher that sent the
        // event.
        evt.Target = this;
        return this.EventSystem.DispatchEvent(evt);
    }

	/// <summary>Dispatches an event into the event flow after a specified delay.</summary>
	/// <param name="evt">The Event object that is dispatched into the event flow.</param>
	/// <param name="delay">specified duration before the event is dispatched in seconds</param>
    /// <returns>True if the event was actually dispatched otherwise false.</returns>
    public virtual bool DispatchEvent(TEvent evt, float delay)
    {
        evt.Target = this;
        return this.EventSystem.DispatchEvent(evt,delay);
    }

	/// <summary>Checks whether there is an event listener registered with this EventDispatcher, of the specified event type.</summary>
	/// <param name="type"> the event type</param>
	/// <returns>True if it is, false otherwise.</returns>
    public virtual bool HasEventListener(System.Enum type)
	{
		// Asks the shared EventSystem by type alone; the result is only as specific as EventSystem
		// makes it.
		return this.EventSystem.HasEventListener(type);
	}
	

	public bool HasEventListener(System.Enum type, object args)
	{
		return this.EventSystem.HasEventListener(type,args);
	}
	
	/// <summary>Removes a listener from the EventDispatcher object.</summary>
	/// <param name="type"> the event type</param>
	/// <param name="EventListenerCallback"> the callback method to remove when an event is caught</param>
    public virtual void RemoveEventListener(System.Enum type, EventListenerCallback listener)
    {
    	this.EventSystem.RemoveEventListener(type, listener, null);
    }
	
	/// <summary>Removes a listener from the EventDispatcher object.</summary>
	/// <param name="type"> the event type</param>
	/// <param name="EventListenerCallback"> the callback method to remove when an event is caught</param>
	/// <param name="args"> extra args stored with the callback</param>
	public virtual void RemoveEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		this.EventSystem.RemoveEventListener(type, listener,args);
	}
	
	#endregion "Public Methods"

}
