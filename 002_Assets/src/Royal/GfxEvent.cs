/// <summary>
/// Event carrying two integer positions and an optional MovieClip source, with -1 for any position
/// not passed and null for no source. X is private, so only Y and Source are readable from outside,
/// but X still goes into clones and into the GetParamString text. Clone rebuilds through the
/// four-argument constructor with the same source reference.
/// </summary>
public class GfxEvent : StateEvent
{
	private GfxEventTypes mGfxEventType;
	
	private int mX;
	private int mY;
	private MovieClip mSource;
	
	public GfxEvent( GfxEventTypes type )
		: base( type )
	{
		GfxEventType = type;
		X = -1;
		Y = -1;
		Source = null;
	}
	
	public GfxEvent( GfxEventTypes type, int xPos )
		: base( type )
	{
		GfxEventType = type;
		X = xPos;
		Y = -1;
		Source = null;
	}
	
	public GfxEvent( GfxEventTypes type, int xPos, int yPos )
		: base( type )
	{
		GfxEventType = type;
		X = xPos;
		Y = yPos;
		Source = null;
	}
	
	public GfxEvent( GfxEventTypes type, int xPos, int yPos, MovieClip source )
		: base( type )
	{
		GfxEventType = type;
		X = xPos;
		Y = yPos;
		Source = source;
	}
	
	private GfxEventTypes		GfxEventType { get { return mGfxEventType; } set { mGfxEventType = value; } }
	
	private int X { get { return mX; } set { mX = value; } }
	
	public int Y { get { return mY; } private set { mY = value; } }
	
	public MovieClip Source { get { return mSource; } private set { mSource = value; } }
	
	public override TEvent Clone()
	{ return new GfxEvent( GfxEventType, X, Y, Source ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "x=" + X + " y=" + Y + " source=" + Source + " " + base.GetParamString(); }
}
