/*
 * Match module for joker reels, weighted by the plugin's match weight. Any cell not yet in the
 * "MATCH" state can be matched by the first enabled reel whose state equals the plugin's action
 * name.
 */
using System;
using UnityEngine;

public class SuperJokerMatchMod : IMatchModule, IComparable<IMatchModule>
{
	#region -- Members --
	private IJokerPlugin mPlug;
	#endregion

    public SuperJokerMatchMod(IJokerPlugin p)
    {
        Plug = p;
    }

	#region -- Properties --
	private IJokerPlugin Plug
	{
		get { return mPlug; }
		set { mPlug = value; }
	}
	#endregion

	#region IMatchModule Implementation
	public int Weight
	{
		get { return Plug.MatchWeight; }
	}
	public int Match(int col, int row, IElreviaGameCore game)
	{
        if (game.Matrix.Cell[col][row].State != "MATCH")
        {
            // The column argument only selects the cell. The reel returned can be in any column,
            // for example reel 3 for a cell in column 0.
            for (int c = 0; c < game.Reels.Width; ++c)
            {
                if (game.Reels.GetState(c) == Plug.ActionName && game.Reels.GetEnable(c))
                    return c;
            }
        }
        return -1;
	}
	public bool HasMatches(int col, IElreviaGameCore game)
	{
        if (!game.Reels.GetEnable(col))
            return false;
        // A column reports matches only when its own reel is an enabled joker reel and at least
        // one cell anywhere in the matrix is not yet matched.
        if (game.Reels.GetState(col) == Plug.ActionName)
        {
            for (int row = 0; row < game.Matrix.Height; ++row)
                for (int c = 0; c < game.Matrix.Width; ++c)
                {
                    if (Match(c, row, game) > -1)
                        return true;
                }
        }
        return false;
	}
	#endregion
	
	#region IComparable Implementation
	public int CompareTo(IMatchModule other)
	{
		return Weight.CompareTo(other.Weight);
	}
	#endregion
}
