using UnityEngine;

// A snapshot of a game: the card, the reels, the turn, the score and the time.
public class ElreviaGameState
{
	private GameMatrix mMatrix;
	private ReelMatrix mReels;
	private int mTurn;
	private int mScore;
	private int mTime;

	/// <summary>
	/// Holds the values exactly as passed. Nothing here checks them.
	/// </summary>
	public ElreviaGameState(GameMatrix matrix, ReelMatrix reels, int turn, int score, int time)
	{
		mMatrix = matrix;
		mReels = reels;
		mTurn = turn;
		mScore = score;
		mTime = time;
	}
}
