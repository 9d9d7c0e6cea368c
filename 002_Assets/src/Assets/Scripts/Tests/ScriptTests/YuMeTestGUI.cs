/*
 * Android test GUI for YuMeSDKInterface. Its buttons prefetch and start an ad and are enabled only
 * when the SDK state allows it; a label shows the state, and ad completion or cancellation is
 * logged.
 */
using UnityEngine;

public class YuMeTestGUI : MonoBehaviour
{
	void Awake() 
	{
		// Attaches the current thread to JNI here; OnDestroy detaches it.
		AndroidJNI.AttachCurrentThread();
	}

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so a disabled component gets no ad
		// callbacks.
		YuMeSDKInterface.Instance.OnAdComplete += OnAdComplete;
		YuMeSDKInterface.Instance.OnAdCancelled += OnAdCancelled;
	}
	
	void OnDisable()
	{
		YuMeSDKInterface.Instance.OnAdComplete -= OnAdComplete;
		YuMeSDKInterface.Instance.OnAdCancelled -= OnAdCancelled;
	}

	private void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	private void OnGUI()
	{
		float buttonWidth = Screen.width - 40;
		float buttonHeight = 40;
		float buttonYSpacing = buttonHeight + 20.0f;
		float buttonY = 20.0f;
		
		// buttonY grows by 60 before each control. With Screen.width 480, every control is 440
		// wide at x 20, and the rows sit at y 80, 140 and 200.
		float midX = (Screen.width/2) - (buttonWidth / 2.0f);

		// Show the Prefetch Ad button
		GUI.enabled = YuMeSDKInterface.Instance.State == YuMeSDKInterface.YuMeAdState.Initialized;
		if(GUI.Button(new Rect(midX, buttonY += buttonYSpacing, 
			buttonWidth, buttonHeight), "Prefetch Ad"))
		{
			YuMeSDKInterface.Instance.PrefetchAds();
		}

		GUI.enabled = YuMeSDKInterface.Instance.IsAdReady;
		if(GUI.Button(new Rect(midX, buttonY += buttonYSpacing, 
			buttonWidth, buttonHeight), "Start Ad"))
		{
			YuMeSDKInterface.Instance.StartAd();
		}
		// Resets GUI.enabled so the state label is not greyed out.
		GUI.enabled = true;

		// Show YuMe State
		GUI.Label(new Rect(midX, buttonY += buttonYSpacing, 
			buttonWidth, buttonHeight), 
			"State: " + YuMeSDKInterface.Instance.State);
	}

	private void OnDestroy()
	{
		AndroidJNI.DetachCurrentThread();
	}

	private void OnAdComplete(YuMeSDKInterface sdk, string eventInfo)
	{
		Debug.Log("Ad Complete!");
	}

	private void OnAdCancelled(YuMeSDKInterface sdk, string eventInfo)
	{
		Debug.Log("Ad Cancelled!");
	}
}
