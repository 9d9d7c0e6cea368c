// Stand in for the Java sides of the two video-ad SDK wrappers, reached through AndroidJavaClass by class name:
// com.quarorel.yume.YuMeSDKInterface (YuMe) and com.quarorel.brightroll.BrightRollSDKInterface (BrightRoll).
// Ad services are not rebuilt: no ad is ever ready, so the game takes its own no-ad path.
public class YuMeSDK
{
	public const string ClassName = "com.quarorel.yume.YuMeSDKInterface";

	private static YuMeSDK sInstance = new YuMeSDK();

	public static YuMeSDK getYuMeSDKInterface()
	{
		return sInstance;
	}

	// No playlist can be fetched: the SDK tells the wrapper object (UnitySendMessage) that no ad is ready.
	public bool prefetchAd()
	{
		UnityEngine.GameObject wrapper = UnityEngine.GameObject.Find("YuMeSDKInterface");
		if (wrapper != null)
		{
			wrapper.SendMessage("AdNotReady", "");
		}
		return false;
	}

	public bool startAd()
	{
		return false;
	}

	public void deInitYuMeSDK()
	{
	}
}

public class BrightRollSDK
{
	public const string ClassName = "com.quarorel.brightroll.BrightRollSDKInterface";

	private static BrightRollSDK sInstance = new BrightRollSDK();

	public static BrightRollSDK getBrightRollSDKInterface()
	{
		return sInstance;
	}

	// No ad can be fetched: the SDK tells the wrapper object (UnitySendMessage) that the fetch failed.
	public bool startAd()
	{
		UnityEngine.GameObject wrapper = UnityEngine.GameObject.Find("BrightRollSDKInterface");
		if (wrapper != null)
		{
			wrapper.SendMessage("AdFetched", "false");
		}
		return false;
	}
}
