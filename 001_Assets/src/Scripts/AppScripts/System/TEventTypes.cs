/// <summary>
/// The base TEvent's one event type, whose attribute gives its name string and event class.
/// </summary>
public enum TEventTypes
{
	[TEvent("TEvent.DERIVED_EVENT", typeof(TEvent), TEventTypes.DERIVED_EVENT)]DERIVED_EVENT,
};
