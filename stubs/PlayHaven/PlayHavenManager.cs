// Stand-in for the PlayHaven Unity SDK (ad content requests): the members the game calls, and no ad is ever shown.

namespace PlayHaven
{
	public enum DismissType
	{
	}

	public class Error
	{
		public string description;
	}

	public delegate void DismissHandler(int requestId, DismissType dismissType);
	public delegate void ErrorHandler(int requestId, Error error);
}

public class PlayHavenManager
{
	private static PlayHavenManager mInstance;

	public static PlayHavenManager instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new PlayHavenManager();
			}
			return mInstance;
		}
	}

	public event PlayHaven.DismissHandler OnDismissContent;
	public event PlayHaven.ErrorHandler OnErrorContentRequest;

	// No placement has content here: every placement is suppressed and no request is sent (0).
	public bool IsPlacementSuppressed(string placement)
	{
		return true;
	}

	public int ContentRequest(string placement, bool showsOverlayImmediately)
	{
		return 0;
	}
}
