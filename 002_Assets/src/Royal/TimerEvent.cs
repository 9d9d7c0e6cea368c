/// <summary>
/// Event carrying an integer Time that defaults to 0 when omitted. Clone rebuilds it with the
/// privately stored type and the same time, and ToString shows the time ahead of the base
/// parameters.
/// </summary>
public class TimerEvent : StateEvent
{
	private TimerEventTypes mTimerEventType;
	private int mTime;
	
	public TimerEvent( TimerEventTypes type ) : base( type )
	{
		TimerEventType = type;
		Time = 0;
	}
	
	public TimerEvent( TimerEventTypes type, int time ) : base( type )
	{
		TimerEventType = type;
		Time = time;
	}
	
	private TimerEventTypes TimerEventType		{ get { return mTimerEventType; } set { mTimerEventType = value; } }
	
	public int Time { get { return mTime; } private set { mTime = value; } }
	
	public override TEvent Clone()
	{ return new TimerEvent( TimerEventType, Time ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "time=" + Time + " " + base.GetParamString(); }
}
