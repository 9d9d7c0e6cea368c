public enum JSONEventTypes
{
	[TEvent("JSONEvent.REQUEST", typeof(JSONEvent), JSONEventTypes.REQUEST)]REQUEST,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.RESPONSE)]RESPONSE,
	[TEvent("JSONEvent.ERROR", typeof(JSONEvent), JSONEventTypes.ERROR)]ERROR,
	// other spellings
	[TEvent("JSONEvent.REQUEST", typeof(JSONEvent), JSONEventTypes.Request)]Request,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.Response)]Response,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.MESSAGE)]MESSAGE,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.RECEIVE)]RECEIVE,
	[TEvent("JSONEvent.RESPONSE", typeof(JSONEvent), JSONEventTypes.EVT_JSON_MESSAGE)]EVT_JSON_MESSAGE,
	[TEvent("JSONEvent.ERROR", typeof(JSONEvent), JSONEventTypes.Error)]Error,
	[TEvent("JSONEvent.ERROR", typeof(JSONEvent), JSONEventTypes.MESSAGE_ERROR)]MESSAGE_ERROR,
};
