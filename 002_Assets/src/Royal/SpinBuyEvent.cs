/// <summary>
/// Event carrying one integer Value, which is 0 when the one-argument constructor is used. The type
/// is kept privately so Clone can rebuild an event with the same type and value, and ToString
/// prints "[SpinBuyEvent value=..." followed by the base parameters.
/// </summary>
public class SpinBuyEvent : StateEvent
{
	private SpinBuyEventTypes mSpinBuyEventType;
	private int mValue;
	
	public SpinBuyEvent( SpinBuyEventTypes type ) : base( type )
	{
		SpinBuyEventType = type;
		Value = 0;
	}
	
	public SpinBuyEvent( SpinBuyEventTypes type, int value ) : base( type )
	{
		SpinBuyEventType = type;
		Value = value;
	}
	
	private SpinBuyEventTypes SpinBuyEventType
	{ get { return mSpinBuyEventType; } set { mSpinBuyEventType = value; } }
	
	public int Value { get { return mValue; } private set { mValue = value; } }
	
	public override TEvent Clone()
	{ return new SpinBuyEvent( SpinBuyEventType, Value ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "value=" + Value + " " + base.GetParamString(); }
}
