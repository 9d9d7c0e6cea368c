/// <summary>
/// Event pairing an ElreviaTurn with an optional untyped argument object, which is null when the
/// two-argument constructor is used. The event type is kept in a private property so Clone can
/// rebuild an event of the same type with the same turn and argument references. GetParamString
/// starts with a space, so ToString prints two spaces after the class name.
/// </summary>
public class ElreviaTurnEvent : StateEvent
{
	private ElreviaTurnEventTypes mElreviaTurnEventType;
	private ElreviaTurn mTurn;
	private object mTurnArgs;
	
	public ElreviaTurnEvent( ElreviaTurnEventTypes type, ElreviaTurn turn ) : base( type )
	{
		ElreviaTurnEventType = type;
		Turn = turn;
		TurnArgs = null;
	}
	
	public ElreviaTurnEvent( ElreviaTurnEventTypes type, ElreviaTurn turn, object turnArgs ) : base( type )
	{
		ElreviaTurnEventType = type;
		Turn = turn;
		TurnArgs = turnArgs;
	}
	
	private ElreviaTurnEventTypes ElreviaTurnEventType
	{ get { return mElreviaTurnEventType; } set { mElreviaTurnEventType = value; } }
	
	public ElreviaTurn Turn
	{ get { return mTurn; } private set { mTurn = value; } }
	
	public object TurnArgs
	{ get { return mTurnArgs; } private set { mTurnArgs = value; } }
	
	public override TEvent Clone()
	{ return new ElreviaTurnEvent( ElreviaTurnEventType, Turn, TurnArgs ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return " turn=" + Turn + " turnArgs=" + TurnArgs + " " + base.GetParamString(); }
}
