using UnityEngine;

// The game's wrapper of the BrightRoll video-ad SDK, beside YuMeSDKInterface: StartAd fetches an ad and shows it; the
// Java side answers through the AdFetched, AdDismissed and AdCancelled messages.
public class BrightRollSDKInterface : SingletonMonoEventDispatcher<BrightRollSDKInterface>
{
	public event BrightRollFetchCallback OnAdFetched;
	public event BrightRollEventCallback OnAdDismissed;
	public event BrightRollEventCallback OnAdCancelled;

	public delegate void BrightRollFetchCallback(bool success);
	public delegate void BrightRollEventCallback();

	private AndroidJavaObject mBrightRollSDKInterface;
	private AndroidJavaObject BrightRollSDK { get { return mBrightRollSDKInterface; } set { mBrightRollSDKInterface = value; } }

	protected override void Awake()
	{
		base.Awake();
		var BrightRollSDKClass = new AndroidJavaClass("com.quarorel.brightroll.BrightRollSDKInterface");
		BrightRollSDK = BrightRollSDKClass.CallStatic<AndroidJavaObject>("getBrightRollSDKInterface");
	}

	public bool StartAd()
	{
		return BrightRollSDK.Call<bool>("startAd");
	}

	// BrightRoll Plugin Callbacks -----

	public void AdFetched(string success) {
		if (OnAdFetched != null) {
			OnAdFetched(success == "true");
		}
	}

	public void AdDismissed(string eventInfo) {
		if (OnAdDismissed != null) {
			OnAdDismissed();
		}
	}

	public void AdCancelled(string eventInfo) {
		if (OnAdCancelled != null) {
			OnAdCancelled();
		}
	}
}
