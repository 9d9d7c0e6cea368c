/// ------------------------------------------------------------------------------------------------
/// ReelEvent
/// ------------------------------------------------------------------------------------------------
public class ReelEvent : StateEvent
{
	private ReelEventTypes mReelEventType;
	private ReelMatrix mReel;
	private int mIdx;
	
	/// <summary>
	/// Without an index, Idx is -1.
	/// </summary>
	public ReelEvent( ReelEventTypes type, ReelMatrix reel ) : base( type )
	{
		ReelEventType = type;
		Reel = reel;
		Idx = -1;
	}
	
	public ReelEvent( ReelEventTypes type, ReelMatrix reel, int idx ) : base( type )
	{
		ReelEventType = type;
		Reel = reel;
		Idx = idx;
	}
	
	private ReelEventTypes ReelEventType
	{ get { return mReelEventType; } set { mReelEventType = value; } }
	
	public ReelMatrix Reel { get { return mReel; } private set { mReel = value; } }
	
	public int Idx { get { return mIdx; } private set { mIdx = value; } }
	
	/// <summary>
	/// The copy keeps the type and index and holds the same ReelMatrix reference.
	/// </summary>
	public override TEvent Clone()
	{ return new ReelEvent( ReelEventType, Reel, Idx ); }
	
	/// <summary>
	/// Prints like "[ReelEvent reel=... idx=-1 ...]", with the base parameters last.
	/// </summary>
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "reel=" + Reel + " idx=" + Idx + " " + base.GetParamString(); }
}
