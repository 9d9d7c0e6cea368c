/// <summary>
/// TextEvent's one event type, whose attribute gives its name string and event class.
/// </summary>
public enum TextEventTypes
{
	[TEvent("TextEvent.DERIVED_EVENT", typeof(TextEvent), TextEventTypes.DERIVED_EVENT)]DERIVED_EVENT,
};
