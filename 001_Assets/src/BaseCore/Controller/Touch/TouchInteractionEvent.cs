/// <summary>
/// Touch-interaction event that carries a TouchInfo snapshot. Because TouchInfo is a struct, the
/// event holds its own copy, and later changes to a dispatcher's Touch do not alter it. Clone
/// rebuilds the event with the same type and pointer info.
/// </summary>
public class TouchInteractionEvent : TEvent
{
	public TouchInteractionEvent(TouchInteractionEventTypes type, TouchInfo pointerInfo)
		: base(type)
	{
		TouchInteractionEventType = type;
		PointerInfo = pointerInfo;
	}
	private TouchInteractionEventTypes mTouchInteractionEventType;
	private TouchInteractionEventTypes TouchInteractionEventType
	{
		get { return mTouchInteractionEventType; }
		set { mTouchInteractionEventType = value; }
	}
	private TouchInfo mPointerInfo;
	public TouchInfo PointerInfo
	{
		get { return mPointerInfo; }
		private set { mPointerInfo = value; }
	}
	public override TEvent Clone()
	{
		return new TouchInteractionEvent(TouchInteractionEventType, PointerInfo);
	}
	public override string ToString()
	{
		return "[" + (GetType()).Name + " " + GetParamString() + "]";
	}
	protected override string GetParamString()
	{
		return "pointerInfo=" + PointerInfo.ToString() + " " + base.GetParamString();
	}
}
