using System;

public class PSMatchMod : IMatchModule, IComparable<IMatchModule>
{
	#region IMatchModule Implementation
	public int Weight {
		get { return PowerShot.MATCH_WEIGHT; }
	}
	/// <summary>
	/// Returns the tile in the specified column that should be matched by Power Shot
	/// </summary>
	/// <param name="col"></param>
	/// <param name="row"></param>
	/// <param name="game"></param>
	/// <returns></returns>
	public int Match(int col, int row, IElreviaGameCore game)
	{
        // The result is the column itself, not a row. A cell already in "MATCH" state is never
        // reported again. The reel must be both "POWERSHOT" and enabled.
        if (game.Matrix.Cell[col][row].State != "MATCH" && game.Reels.GetState(col) == "POWERSHOT" && game.Reels.GetEnable(col))
			return col;
		return -1;
	}
	/// <summary>
	/// Returns if there's cells in the specified column that should be matched by Power Shot
	/// </summary>
	/// <param name="col"></param>
	/// <param name="game"></param>
	/// <returns></returns>
	public bool HasMatches(int col, IElreviaGameCore game)
	{
		// While PowerShot.MATCHING is set, every column reports matches whatever its reel state or
		// enable flag.
		if (PowerShot.MATCHING)
			return true;

		if (!game.Reels.GetEnable(col))
		    return false;

		for (int row = 0; row < game.Matrix.Height; ++row)
		if (Match(col, row, game) != -1)
			return true;
		return false;
	}
	#endregion

	#region IComparable Implementation
	public int CompareTo(IMatchModule other)
	{
		// A null module sorts below any module.
		if (other == null)
			return 1;
		return Weight.CompareTo(other.Weight);
	}
	#endregion
}
