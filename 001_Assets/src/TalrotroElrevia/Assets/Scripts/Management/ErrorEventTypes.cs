/// <summary>
/// ErrorEvent's one event type, whose attribute gives its name string and event class.
/// </summary>
public enum ErrorEventTypes
{
	[TEvent("ErrorEvent.DERIVED_EVENT", typeof(ErrorEvent), ErrorEventTypes.DERIVED_EVENT)]DERIVED_EVENT,
};
