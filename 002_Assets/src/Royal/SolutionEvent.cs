/// <summary>
/// Event carrying a MatchSolution and an untyped argument object, each null when its constructor
/// argument is omitted. Constructors pass the type to StateEvent and also keep it in a private
/// property that only Clone reads, to rebuild an event of the same type holding the same solution
/// and argument references. Both payload properties are set only in constructors, so an event does
/// not change after it is built. ToString gives, for example, "[SolutionEvent solution=...
/// solutionArgs= ...]" when the argument is null, with the base parameters last.
/// </summary>
public class SolutionEvent : StateEvent
{
	private SolutionEventTypes mSolutionEventType;
	private MatchSolution mSolution;
	private object mSolutionArgs;
    #region Constructors
    public SolutionEvent( SolutionEventTypes type )
        : base( type )
    {
        SolutionEventType = type;
        Solution = null;
        SolutionArgs = null;
    }
    public SolutionEvent(SolutionEventTypes type, MatchSolution solution)
        : base(type)
    {
        SolutionEventType = type;
        Solution = solution;
        SolutionArgs = null;
    }
    public SolutionEvent(SolutionEventTypes type, MatchSolution solution, object solutionArgs)
        : base(type)
    {
        SolutionEventType = type;
        Solution = solution;
        SolutionArgs = solutionArgs;
    }
    #endregion
    #region Properties
    #region private SolutionEventTypes SolutionEventType;
    private SolutionEventTypes SolutionEventType
    {
        get { return mSolutionEventType; }
        set { mSolutionEventType = value; }
    }
    #endregion
    #region public Solution;
    public MatchSolution Solution
    {
        get { return mSolution; }
        private set { mSolution = value;  }
    }
    #endregion
    #region public SolutionArgs;
    public object SolutionArgs
    {
        get{ return mSolutionArgs; }
        private set{ mSolutionArgs = value; }
    }
    #endregion
    #endregion
    #region Methods
    #region public override TEvent Clone()
    public override TEvent Clone()
    { return new SolutionEvent( SolutionEventType, Solution, SolutionArgs ); }
    #endregion
    #region public override string ToString()
    public override string ToString()
    {return "[" + GetType().Name + " " + GetParamString() + "]";}
    #endregion
    #region protected override string GetParamString()
    protected override string GetParamString()
    {return "solution=" + Solution + " solutionArgs=" + SolutionArgs + " " + base.GetParamString();}
    #endregion
    #endregion
}
