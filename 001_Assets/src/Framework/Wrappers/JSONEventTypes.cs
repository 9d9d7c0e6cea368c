/// <summary>
/// The JSON client's request, response and error event types, each carried in a JSONEvent.
/// </summary>
public enum JSONEventTypes
{
	[TEvent("JSONEvent.REQUEST", typeof(JSONEvent), JSONEventTypes.REQUEST)]REQUEST,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.RESPONSE)]RESPONSE,
	[TEvent("JSONEvent.ERROR", typeof(JSONEvent), JSONEventTypes.ERROR)]ERROR,
};
