using UnityEngine;

// The plain score: a match scores its value. A multiplier plugin replaces it under the same name.
public class DefaultScore : IScoreModifier
{
	public string Name
	{
		get { return "DEFAULT_SCORE"; }
	}

	public int Process(int val)
	{
		return val;
	}

	public string Flavor(int val)
	{
		return "" + val;
	}
}
