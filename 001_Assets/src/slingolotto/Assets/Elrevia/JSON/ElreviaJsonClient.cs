/*
 * Listeners are stored in one dictionary under a string key: the event's TEvent name, or that name
 * followed by a colon and a message type's name. MakeCustomCallbacks builds every key an event
 * reaches and runs the listeners under each, giving a per-type listener a copy that holds only
 * that type's messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The challenge server's JSON client. As the EventSystem's handler for JSONEvents it keeps the listeners
// of each event for all messages (args null) and for one message type (args an ElreviaJSONMessageTypes).
public class ElreviaJsonClient : JSONClient<ElreviaJsonClient>, IEventSystemCustomHandler
{
	public string postUrl;

	private Dictionary<string, List<EventListenerCallback>> mListeners = new Dictionary<string, List<EventListenerCallback>>();

	protected override string PostUrl
	{
		get { return postUrl; }
	}

	private Dictionary<string, List<EventListenerCallback>> Listeners
	{
		get { return mListeners; }
	}

	public override void Reset()
	{
		Listeners.Clear();
		base.Reset();
	}

	private static string ListenerKey(Enum type, object args)
	{
		string key = TEventAttribute.GetName(type);
		if (args != null)
		{
			key += ":" + (args is Enum ? TEventAttribute.GetName((Enum)args) : args.ToString());
		}
		return key;
	}

	#region IEventSystemCustomHandler implementation
	public void AddCustomEventListener(Enum type, EventListenerCallback listener, object args)
	{
		string key = ListenerKey(type, args);
		if (!Listeners.ContainsKey(key))
		{
			Listeners.Add(key, new List<EventListenerCallback>());
		}
		// Adding the same callback twice under one key keeps a single entry.
		if (!Listeners[key].Contains(listener))
		{
			Listeners[key].Add(listener);
		}
	}

	public bool HasCustomEventListener(Enum type, object args)
	{
		return Listeners.ContainsKey(ListenerKey(type, args));
	}

	public void RemoveCustomEventListener(Enum type, EventListenerCallback listener, object args)
	{
		string key = ListenerKey(type, args);
		if (Listeners.ContainsKey(key))
		{
			Listeners[key].Remove(listener);
			if (Listeners[key].Count == 0)
			{
				Listeners.Remove(key);
			}
		}
	}

	public void RemoveAllCustomEventListenersFor(object inst)
	{
		// A copy of the keys is iterated because entries are removed inside the loop.
		foreach (string key in new List<string>(Listeners.Keys))
		{
			// This matches on the delegate's Target, so static callbacks, whose Target is null,
			// stay unless inst is null.
			Listeners[key].RemoveAll(callback => callback.Target == inst);
			if (Listeners[key].Count == 0)
			{
				Listeners.Remove(key);
			}
		}
	}

	public bool MakeCustomCallbacks(TEvent e)
	{
		List<string> keys = new List<string>();
		// The plain key comes first, so all-messages listeners run before per-type ones; each
		// message type adds one key however many messages share it.
		keys.Add(ListenerKey(e.Type, null));
		if (e.Args is IEnumerable)
		{
			foreach (object messageType in (IEnumerable)e.Args)
			{
				string key = ListenerKey(e.Type, messageType);
				if (!keys.Contains(key))
				{
					keys.Add(key);
				}
			}
		}

		bool called = false;
		foreach (string key in keys)
		{
			if (!Listeners.ContainsKey(key))
			{
				continue;
			}
			// a listener for one message type gets the event with only the messages of that type
			TEvent delivered = e;
			int colon = key.IndexOf(':');
			ElreviaJSONEvent json = e as ElreviaJSONEvent;
			if (colon >= 0 && json != null)
			{
				// The filtered copy is built through the constructor, so its Args list only that
				// type; its Error is copied over.
				ElreviaJSONEvent only = new ElreviaJSONEvent(json.JSONEventType,
					json.Messages.FindAll(message => TEventAttribute.GetName(message.MessageType) == key.Substring(colon + 1)).ToArray());
				only.Error = json.Error;
				delivered = only;
			}
			// A snapshot is taken so that a callback may add or remove listeners during dispatch.
			foreach (EventListenerCallback callback in Listeners[key].ToArray())
			{
				called = true;
				try
				{
					callback(delivered);
				}
				catch (Exception ex)
				{
					// A throwing listener is logged and the remaining listeners still run.
					Debug.LogError(".:: Event Callback Failed ::.\n" + e.ToString() + "\n\n" + ex.Message + "\n" + ex.StackTrace);
				}
			}
		}
		return called;
	}
	#endregion
}
