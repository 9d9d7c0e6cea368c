using UnityEngine;

// The plain match: an open cell matches the number on its column's reel. It weighs more than the plugins' match
// modules (config "matchweight"), so a number a reel shows is daubed by that reel before a joker claims the cell.
public class DefaultMatch : IMatchModule
{
	public int Weight
	{
		get { return 1000; }
	}

	public int Match(int column, int row, IElreviaGameCore game)
	{
		MatrixState cell = game.Matrix.Cell[column][row];
		if (cell.State == "MATCH" || !game.Reels.GetEnable(column))
		{
			return -1;
		}
		string state = game.Reels.GetState(column);
		if ((state == null || state == ReelMatrix.VALUE) && game.Reels.GetValue(column) == cell.Value)
		{
			return column;
		}
		return -1;
	}

	public bool HasMatches(int column, IElreviaGameCore game)
	{
		for (int row = 0; row < game.Matrix.Height; row++)
		{
			if (Match(column, row, game) != -1)
			{
				return true;
			}
		}
		return false;
	}

	public int CompareTo(IMatchModule other)
	{
		return Weight.CompareTo(other.Weight);
	}
}
