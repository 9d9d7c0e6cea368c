/// <summary>
/// Base for JSON request and response events. It keeps a JSONEventType alongside the base event
/// type, and JSONClient switches it to RESPONSE or ERROR when a reply arrives. Subclasses provide
/// the request body through Serialize. An override of Deserialize must call the base for the type
/// to become RESPONSE.
/// </summary>
public abstract class JSONEvent : StateEvent
{
	public JSONEvent(JSONEventTypes type)
		: base(type)
	{
		JSONEventType = type;
	}
	public JSONEvent(JSONEventTypes type, bool bubbles)
		: base(type, bubbles)
	{
		JSONEventType = type;
	}
	public JSONEvent(JSONEventTypes type, bool bubbles, bool cancelable)
		: base(type, bubbles, cancelable)
	{
		JSONEventType = type;
	}
	protected JSONEvent(JSONEventTypes type, string error)
		: base(type)
	{
		JSONEventType = type;
		Error = error;
	}
	private JSONEventTypes mJSONEventType;
	public JSONEventTypes JSONEventType
	{
		get { return mJSONEventType; }
		set { mJSONEventType = value; }
	}
	private string mError;
	public string Error
	{
		get { return mError; }
		set { mError = value; }
	}
	public virtual void Deserialize(string json)
	{
		JSONEventType = JSONEventTypes.RESPONSE;
	}
	public abstract string Serialize();
}
