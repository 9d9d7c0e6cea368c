/*
 * Wraps a Java-side ad object reached through Unity's Android bridge and tracks how far an ad has
 * progressed. Awake gets the Java instance from a static getter and starts a prefetch at once, and
 * OnDestroy deinitializes it. Each public callback method takes a string payload, sets State, and
 * then raises its matching event with this instance and that string. IsAdReady is true only in
 * Ready, which the received, cached, complete and cancelled callbacks set.
 */
using UnityEngine;

public class YuMeSDKInterface : SingletonMonoEventDispatcher<YuMeSDKInterface>
{
	public event YuMeEventCallback OnAdPlaylistReceived;
	public event YuMeEventCallback OnAdPlaylistCached;
	public event YuMeEventCallback OnAdNotReady;
	public event YuMeEventCallback OnAdPresent;
	public event YuMeEventCallback OnAdPlaying;
	public event YuMeEventCallback OnAdAbsent;
	public event YuMeEventCallback OnAdComplete;
	public event YuMeEventCallback OnAdError;
	public event YuMeEventCallback OnAdCancelled;

	private AndroidJavaObject mYuMeSDKInterface;
	private AndroidJavaObject YuMeSDK { get { return mYuMeSDKInterface; } set { mYuMeSDKInterface = value; } }

	/// <summary>
	/// Starts as Initialized, but Awake moves it to Prefetching straight away.
	/// </summary>
	private YuMeAdState mState = YuMeAdState.Initialized;
	public YuMeAdState State {
		get { return mState; }
		// The setter is private, so only PrefetchAds and the callbacks change state, and each
		// change logs the old and new value.
		private set {
			Debug.Log("YuMe State Changed: " + mState + " >> " + value);
			mState = value;
		}
	}

	public bool IsAdReady { get { return State == YuMeAdState.Ready; } }

	public enum YuMeAdState
	{
		Initialized,
		Prefetching,
		Ready,
		NotReady,
		Present,
		Absent,
		Playing,
		Error,
		Expired,
	}
	public delegate void YuMeEventCallback(YuMeSDKInterface sdk, string eventInfo);

	protected override void Awake()
	{
		base.Awake();
		var YuMeSDKClass = new AndroidJavaClass("com.quarorel.yume.YuMeSDKInterface");
		YuMeSDK = YuMeSDKClass.CallStatic<AndroidJavaObject>("getYuMeSDKInterface");
		PrefetchAds();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		YuMeSDK.Call("deInitYuMeSDK");
	}

	public bool PrefetchAds()
	{
		// State is set before the Java call, so it reads Prefetching even when prefetchAd returns
		// false, until a callback moves it on.
		State = YuMeAdState.Prefetching;
		return YuMeSDK.Call<bool>("prefetchAd");
	}

	public bool StartAd()
	{
		// Leaves State unchanged; it moves only when a callback such as AdPlaying arrives.
		return YuMeSDK.Call<bool>("startAd");
	}

	// YuMe Plugin Callbacks -----

	public void AdPlaylistReceived(string eventInfo) {
		State = YuMeAdState.Ready;
		// The null check skips raising the event when no handler is subscribed.
		if (OnAdPlaylistReceived != null) {
			OnAdPlaylistReceived(this, eventInfo);
		}
	}

	public void AdPlaylistCached(string eventInfo) {
		State = YuMeAdState.Ready;
		if (OnAdPlaylistCached != null) {
			OnAdPlaylistCached(this, eventInfo);
		}
	}

	public void AdNotReady(string eventInfo) {
		State = YuMeAdState.NotReady;
		if (OnAdNotReady != null) {
			OnAdNotReady(this, eventInfo);
		}
	}

	public void AdPresent(string eventInfo) {
		State = YuMeAdState.Present;
		if (OnAdPresent != null) {
			OnAdPresent(this, eventInfo);
		}
	}

	public void AdPlaying(string eventInfo) {
		State = YuMeAdState.Playing;
		if (OnAdPlaying != null) {
			OnAdPlaying(this, eventInfo);
		}
	}

	public void AdAbsent(string eventInfo) {
		State = YuMeAdState.Absent;
		if (OnAdAbsent != null) {
			OnAdAbsent(this, eventInfo);
		}
	}

	public void AdComplete(string eventInfo) {
		// Completion goes back to Ready, so IsAdReady is true again after an ad finishes.
		State = YuMeAdState.Ready;
		if (OnAdComplete != null) {
			OnAdComplete(this, eventInfo);
		}
	}

	public void AdError(string eventInfo) {
		State = YuMeAdState.Error;
		if (OnAdError != null) {
			OnAdError(this, eventInfo);
		}
	}

	public void AdExpired(string eventInfo) {
		State = YuMeAdState.Expired;
		if (OnAdAbsent != null) {
			OnAdAbsent(this, eventInfo);
		}
	}

	public void AdCancelled(string eventInfo) {
		State = YuMeAdState.Ready;
		if (OnAdCancelled != null) {
			OnAdCancelled(this, eventInfo);
		}
	}
}
