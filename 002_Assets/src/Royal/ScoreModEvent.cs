/// <summary>
/// A state event that names a score modifier. It is built either from the module, copying the
/// module's Name, or from a name alone with no module. Clone calls whichever constructor matches
/// whether a module is held, so a clone keeps the same module reference and name.
/// </summary>
public class ScoreModEvent : StateEvent
{
	private ScoreModEventTypes mScoreModEventType;
	private IScoreModifier mModule;
	private string mName;

	public ScoreModEvent( ScoreModEventTypes type, IScoreModifier module ) : base( type )
	{
		ScoreModEventType = type;
		Module = module;
		Name = module != null ? module.Name : null;
	}

	public ScoreModEvent( ScoreModEventTypes type, string name ) : base( type )
	{
		ScoreModEventType = type;
		Module = null;
		Name = name;
	}

	private ScoreModEventTypes ScoreModEventType { get { return mScoreModEventType; } set { mScoreModEventType = value; } }

	public IScoreModifier Module { get { return mModule; } private set { mModule = value; } }

	public string Name { get { return mName; } private set { mName = value; } }

	public override TEvent Clone()
	{ return Module != null ? new ScoreModEvent( ScoreModEventType, Module ) : new ScoreModEvent( ScoreModEventType, Name ); }
}
