/*
 * Adapter that offers Super Joker's enable action to the host only for the "UIRESOLUTION" state,
 * with the plugin's match weight as its priority. Other states get no action and priority 0. Reset
 * re-arms the single shared action.
 */
using System;
using UnityEngine;

public class SJVisionPlugin : IElreviaPlugin
{
	#region -- Members --
	private SJEnableAction mAction;
	private SuperJokerSpin mSjs;
	#endregion

	public SJVisionPlugin(SuperJokerSpin s)
	{
		Sjs = s;
		Action = new SJEnableAction(s);
	}

    #region -- Properties --
	private SJEnableAction Action {
		get { return mAction; }
		set { mAction = value; }
	}
	private SuperJokerSpin Sjs
	{
		get { return mSjs; }
		set { mSjs = value; }
	}
	#endregion
	
    public void Reset()
    {
        Action.Reset();
    }

	#region -- IElreviaPlugin Implementation --
	public IElreviaAction GetStateProcessAction(string state)
	{
		if (state == "UIRESOLUTION")
        {
            return Action;
        }
		return null;
	}
	public int GetStateProcessPriority(string state)
	{
		if (state == "UIRESOLUTION")
			return Sjs.MatchWeight;
		return 0;
	}
	#endregion
}
