/*
 * Score modifier with a name that transforms an integer score through Process and describes it
 * through Flavor.
 */
using UnityEngine;

public interface IScoreModifier
{
	string Name { get; }
	int Process(int val);
	string Flavor(int val);
}
