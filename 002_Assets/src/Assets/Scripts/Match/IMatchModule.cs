/*
 * Weighted match module, comparable to other modules, that returns an int for a cell and checks a
 * column for matches.
 */
using UnityEngine;

public interface IMatchModule : System.IComparable<IMatchModule> 
{
	int Weight	{ get; }

	int Match (int column, int row, IElreviaGameCore game);
	bool HasMatches (int column, IElreviaGameCore game);
}
