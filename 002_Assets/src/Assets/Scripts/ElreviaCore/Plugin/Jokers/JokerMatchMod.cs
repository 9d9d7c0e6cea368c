/*
 * JokerMatchMod is a joker match module: a cell matches when it is not "MATCH", its reel is
 * enabled and the reel's state equals the plugin's ActionName. It returns the column in that case.
 * HasMatches stops at the first matching row of an enabled reel. Weight comes from the plugin's
 * MatchWeight, and CompareTo ranks any module above null.
 */
using System;

public class JokerMatchMod : IMatchModule
{
	private IJokerPlugin mPlugin;

	public JokerMatchMod( IJokerPlugin plugin )
	{
		Plugin = plugin;
	}

	private IJokerPlugin Plugin
	{
		get { return mPlugin; }
		set { mPlugin = value; }
	}

	#region IComparable<IMatchModule> Members

	public int Weight
	{
		get { return Plugin.MatchWeight; }
	}

	#endregion

	#region IMatchModule Members

	public int Match(int col, int row, IElreviaGameCore game)
	{
		if (game.Matrix.Cell[col][row].State != "MATCH" && game.Reels.GetState(col) == Plugin.ActionName && game.Reels.GetEnable(col)) return col;
		return -1;
	}

    public bool HasMatches(int col, IElreviaGameCore game)
	{
		// Checks the enabled flag first so a disabled reel is rejected without scanning rows.
		if (game.Reels.GetEnable(col) == false) return false;

		for (int i = 0; i < game.Matrix.Height; i++)
		{
			if( Match( col, i, game ) != -1 ) return true;
		}
		return false;
	}

	#endregion

	#region IComparable<IMatchModule> Members

	public int CompareTo(IMatchModule other)
	{
		if (other == null) return 1;
		return Weight.CompareTo(other.Weight);
	}

	#endregion
}
