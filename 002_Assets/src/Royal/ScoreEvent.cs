/// <summary>
/// Event carrying a score and a change amount, both integers that default to 0 when not passed, so
/// a zero Delta can mean no change or an omitted value. The type is private and is used only by
/// Clone to rebuild an identical event. ToString prints score and delta before the base parameters.
/// </summary>
public class ScoreEvent : StateEvent
{
	private ScoreEventTypes mScoreEventType;
	
	private int mScore;
	private int mDelta;
	
	public ScoreEvent( ScoreEventTypes type ) : base( type )
	{
		ScoreEventType = type;
		Score = 0;
		Delta = 0;
	}
	
	public ScoreEvent( ScoreEventTypes type, int score ) : base( type )
	{
		ScoreEventType = type;
		Score = score;
		Delta = 0;
	}
	
	public ScoreEvent( ScoreEventTypes type, int score, int delta ) : base( type )
	{
		ScoreEventType = type;
		Score = score;
		Delta = delta;
	}
	
	private ScoreEventTypes ScoreEventType		{ get { return mScoreEventType; } set { mScoreEventType = value; } }
	
	public int Score { get { return mScore; } private set { mScore = value; } }
	
	public int Delta { get { return mDelta; } private set { mDelta = value; } }
	
	public override TEvent Clone()
	{ return new ScoreEvent( ScoreEventType, Score, Delta ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "score=" + Score + " delta=" + Delta + " " + base.GetParamString(); }
}
