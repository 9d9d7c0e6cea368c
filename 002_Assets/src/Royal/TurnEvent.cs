/// <summary>
/// Event carrying an integer Spin that defaults to 0, with its type publicly readable through
/// TurnEventType. Clone reuses both values in a new event, and ToString lists the spin before the
/// base parameters.
/// </summary>
public class TurnEvent : StateEvent
{
	private TurnEventTypes mTurnEventType;
	private int mSpin;
	
	public TurnEvent( TurnEventTypes type ) : base( type )
	{
		TurnEventType = type;
		Spin = 0;
	}
	
	public TurnEvent( TurnEventTypes type, int spin ) : base( type )
	{
		TurnEventType = type;
		Spin = spin;
	}
	
	public TurnEventTypes TurnEventType
	{ get { return mTurnEventType; } private set { mTurnEventType = value; } }
	
	public int Spin { get { return mSpin; } private set { mSpin = value; } }
	
	public override TEvent Clone()
	{ return new TurnEvent( TurnEventType, Spin ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "spin=" + Spin + " " + base.GetParamString(); }
}
