/// <summary>
/// InstantPlugin hands the game one action, ISEnableAction, for the "PREPROCESS" state at priority
/// 100, and gives null and 0 for every other state. ISEnableAction starts out Ready. Execute clears
/// Ready and makes the shared InstantSlingos play its queued reels. Done comes straight from that
/// object's AllDone flag. Reset sets Ready again for the next spin.
/// </summary>
public class InstantPlugin : IElreviaPlugin
{
	private ISEnableAction mAction;
	private InstantSlingos mIsp;

	public InstantPlugin( InstantSlingos p )
	{
		Isp = p;
		Action = new ISEnableAction( p );
	}

	private ISEnableAction Action
	{
		get { return mAction; }
		set { mAction = value; }
	}

	private InstantSlingos Isp
	{
		get { return mIsp; }
		set { mIsp = value; }
	}

	#region IElreviaInfo Members

	public void Reset()
	{
		Action.Reset();
	}

	#endregion

	#region IStateModule Members

	public IElreviaAction GetStateProcessAction(string state)
	{
		if( state == "PREPROCESS" ) return Action;
		return null;
	}

	public int GetStateProcessPriority(string state)
	{
		if( state == "PREPROCESS" ) return 100;
		return 0;
	}

	#endregion
}

public class ISEnableAction : IElreviaAction
{
	private bool mReady;
	private InstantSlingos mIsp;

	public ISEnableAction( InstantSlingos p )
	{
		Ready = true;
		Isp = p;
	}

	public bool Ready
	{
		get { return mReady; }
		private set { mReady = value; }
	}

    /// <summary>
    /// Done stays false until the delayed SetAllDone callback that TriggerInstantElrevia schedules
    /// has run.
    /// </summary>
    public bool Done
	{
		get { return Isp.AllDone; }
	}

	private InstantSlingos Isp
	{
		get { return mIsp; }
		set { mIsp = value; }
	}

	public void Reset()
	{
		Ready = true;
	}

    public void Execute(IElreviaGameCore game)
	{
		UnityEngine.Debug.Log( "InstantElrevia->ISEnableAction.execute" );
		Ready = false;
		Isp.TriggerInstantElrevia( game );
	}
}
