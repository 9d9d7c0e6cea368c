/// <summary>
/// Carries an AnimationEventTypes value plus an optional source object and an integer Ttl into the
/// StateEvent system. The shorter constructors default Source to null and Ttl to 0. Clone rebuilds
/// the event with the same type, the same source reference and the same Ttl, and ToString prints
/// "[AnimationEvent source=... ttl=..." followed by the base parameters.
/// </summary>
public class AnimationEvent : StateEvent
{
	private AnimationEventTypes mAnimationEventType;
	private object mSource;
	
	private int mTtl;
	
	public AnimationEvent( AnimationEventTypes type )
		: base( type )
	{
		AnimationEventType = type;
		Source = null;
		Ttl = 0;
	}
	
	public AnimationEvent( AnimationEventTypes type, object source )
		: base( type )
	{
		AnimationEventType = type;
		Source = source;
		Ttl = 0;
	}
	
	public AnimationEvent( AnimationEventTypes type, object source, int ttl )
		: base( type )
	{
		AnimationEventType = type;
		Source = source;
		Ttl = ttl;
	}
	
	private AnimationEventTypes AnimationEventType
	{ get { return mAnimationEventType; } set { mAnimationEventType = value; } }
	
	private object Source { get { return mSource; } set { mSource = value; } }
	
	public int Ttl { get { return mTtl; } private set { mTtl = value; } }
	
	public override TEvent Clone()
	{ return new AnimationEvent( AnimationEventType, Source, Ttl ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "source=" + Source + " ttl=" + Ttl + " " + base.GetParamString(); }
}
