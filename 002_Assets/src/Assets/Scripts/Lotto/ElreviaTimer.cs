using UnityEngine;

// Counts the game clock down in whole seconds while it runs.
public class ElreviaTimer
{
	private int mClockTime;
	private float mElapsed;
	private bool mRunning;

	public ElreviaTimer(float seconds)
	{
		ClockTime = Mathf.CeilToInt(seconds);
		Running = false;
	}

	public int ClockTime
	{
		get { return mClockTime; }
		set { mClockTime = value; mElapsed = 0f; }
	}

	public bool Running
	{
		get { return mRunning; }
		set { mRunning = value; }
	}

	public bool IsTimeUp
	{
		get { return Running && ClockTime <= 0; }
	}

	// Advances the clock; true when the shown time changed.
	public bool Update(float dt)
	{
		if (!Running || mClockTime <= 0)
		{
			return false;
		}
		mElapsed += dt;
		if (mElapsed < 1f)
		{
			return false;
		}
		mElapsed -= 1f;
		mClockTime--;
		return true;
	}
}
