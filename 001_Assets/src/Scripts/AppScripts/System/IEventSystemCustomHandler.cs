/*
 * Lets an object keep its own listeners for enum-typed events, further keyed by an argument, and
 * dispatch an event to them.
 */
using System;

public interface IEventSystemCustomHandler
{
	void AddCustomEventListener(Enum type, EventListenerCallback listener, object args);
	bool HasCustomEventListener(Enum type, object args);
	void RemoveCustomEventListener(Enum type, EventListenerCallback listener, object args);
	void RemoveAllCustomEventListenersFor(object inst);
	bool MakeCustomCallbacks(TEvent e);
}
