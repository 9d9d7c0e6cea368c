/// <summary>
/// A JSON event fixed to the ERROR type, carrying an error message set at construction. Outside
/// code can only read Error through this type. Serialize returns null, and Deserialize defers to
/// the base, which marks the event as RESPONSE.
/// </summary>
public class JSONErrorEvent : JSONEvent
{
	public JSONErrorEvent(string error)
		: base(JSONEventTypes.ERROR)
	{
		Error = error;
	}
	public JSONErrorEvent(string error, bool bubbles)
		: base(JSONEventTypes.ERROR, bubbles)
	{
		Error = error;
	}
	public JSONErrorEvent(string error, bool bubbles, bool cancelable)
		: base(JSONEventTypes.ERROR, bubbles, cancelable)
	{
		Error = error;
	}
	public new string Error
	{
		get { return base.Error; }
		protected set { base.Error = value; }
	}
	public override string Serialize()
	{
		return null;
	}
	public override void Deserialize(string json)
	{
		base.Deserialize(json);
	}
}
