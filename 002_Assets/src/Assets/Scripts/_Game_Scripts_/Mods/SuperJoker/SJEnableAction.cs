/*
 * Action run during UI resolution for Super Joker. Executing it turns on joker vision once. It
 * counts as done only when the joker spin reports no remaining joker matches on its stored game,
 * and Reset re-arms it.
 */
using UnityEngine;

public class SJEnableAction : IElreviaAction
{
	#region -- Members --
	private bool mReady;
	private SuperJokerSpin mSjs;
	#endregion

	public SJEnableAction(SuperJokerSpin s)
	{
		Ready = true;
        Sjs = s;
	}

    #region -- IElreviaAction Implementation --
	public bool Ready
	{
		get { return mReady; }
		private set { mReady = value; }
	}
	public bool Done
	{
      	get { return Sjs.Resolved(null); }
	}
	public void Reset()
	{
		Ready = true;
	}
    private SuperJokerSpin Sjs {
        get { return mSjs; }
        set { mSjs = value; }
    }
	public void Execute(IElreviaGameCore game)
	{
		Ready = false;

        Sjs.EnableSJVision(game);
	}
    #endregion
}
