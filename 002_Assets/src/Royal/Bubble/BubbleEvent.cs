/// <summary>
/// Event carrying a name and a BubbleIcon. The public constructor always builds a REVEAL event; the
/// private one takes any BubbleEventTypes value and is used by Clone, so a copy keeps the original
/// type, name and icon. ToString lists name and icon ahead of the base parameters.
/// </summary>
public class BubbleEvent : StateEvent
{
	private BubbleEventTypes mBubbleEventType;
	private BubbleIcon mIcon;
	private string mName;
	
	public BubbleEvent( string name, BubbleIcon icon )
		: base( BubbleEventTypes.REVEAL )
	{
		BubbleEventType = BubbleEventTypes.REVEAL;
		Name = name;
		Icon = icon;
	}
	
	private BubbleEvent( BubbleEventTypes type, string name, BubbleIcon icon )
		: base( type )
	{
		BubbleEventType = type;
		Name = name;
		Icon = icon;
	}
	
	private BubbleEventTypes BubbleEventType
	{ get { return mBubbleEventType; } set { mBubbleEventType = value; } }
	
	public BubbleIcon Icon { get { return mIcon; } private set { mIcon = value; } }
	
	public string Name { get { return mName; } private set { mName = value; } }
	
	public override TEvent Clone()
	{ return new BubbleEvent( BubbleEventType, Name, Icon ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "name=" + Name + " icon=" + Icon + " " + base.GetParamString(); }
}
