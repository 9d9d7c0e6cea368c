// Stands in for the app's Android activity <packageName>.SDCActivity (Java), reached by the game through AndroidJavaClass: its "_Instance",
// version getters, ads flag (kept in the phone's data folder), and the native web view that shows the Elrevia join page and queues the page's NEW_USER messages for WebLoginMediator.
// The Player (the device) sets ServerUrl, reads Screen and presses the page's buttons with Press.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;

public class SDCActivity
{
	#region Java side
	public static SDCActivity _Instance = new SDCActivity();

	private readonly Queue<string> mMessages = new Queue<string>();
	private readonly List<string> mHistory = new List<string>();
	private float mLoadPercent;
	private float mLoadStart;
	private bool mLoading;
	private bool mVisible;

	public string getApplicationVersion()
	{
		return ApplicationVersion;
	}

	// The asset bundle version shipped inside the app: none.
	public string getAssetBundleVersion()
	{
		return "0";
	}

	// The ads flag is kept on the phone (its data folder): ads are on until it is set off.
	public bool getAdsEnabled()
	{
		return !File.Exists(AdsOffFile);
	}

	public void setAdsEnabled(bool enabled)
	{
		if (enabled)
		{
			File.Delete(AdsOffFile);
		}
		else
		{
			File.WriteAllText(AdsOffFile, "");
		}
	}

	// Called by WebLoginMediator each frame: loads the url when loadRequest is set, shows or hides the view; a page
	// takes LoadSeconds to load.
	public void updateWebView(string url, bool loadRequest, bool visible)
	{
		if (loadRequest && !string.IsNullOrEmpty(url))
		{
			string target = MapUrl(url);
			if (mHistory.Count == 0 || mHistory[mHistory.Count - 1] != target)
			{
				mHistory.Add(target);
			}
			StartLoad();
		}
		mVisible = visible;
		if (mLoading)
		{
			mLoadPercent = Math.Min(1.0f, (UnityEngine.Time.time - mLoadStart) / LoadSeconds);
			mLoading = mLoadPercent < 1.0f;
		}
	}

	// Progress of the current page load, 0 to 1.
	public float GetWebViewLoadPercent()
	{
		return mLoadPercent;
	}

	public int GetMessageCount()
	{
		return mMessages.Count;
	}

	public string DequeueMessage()
	{
		return mMessages.Count > 0 ? mMessages.Dequeue() : null;
	}

	public bool webViewCanGoBack()
	{
		return mHistory.Count > 1;
	}

	public void webViewGoBack()
	{
		if (mHistory.Count > 1)
		{
			mHistory.RemoveAt(mHistory.Count - 1);
			StartLoad();
		}
	}

	public bool webViewClearHistory()
	{
		if (mHistory.Count > 1)
		{
			mHistory.RemoveRange(0, mHistory.Count - 1);
		}
		return true;
	}
	#endregion

	#region Device side (the Player and tests)
	// Where the web view's pages go: the path and query of the url the game loads, on this server (e.g. "http://127.0.0.1:PORT/").
	public string ServerUrl;
	private const string ApplicationVersion = "1.0";
	private const float LoadSeconds = 0.5f;

	private static string AdsOffFile
	{
		get { return Path.Combine(UnityEngine.Application.persistentDataPath, "ads-off"); }
	}

	private bool Loaded { get { return mHistory.Count > 0 && !mLoading && mLoadPercent >= 1.0f; } }
	private string Url { get { return mHistory.Count > 0 ? mHistory[mHistory.Count - 1] : null; } }

	// What the web view shows: empty when hidden; the join page is a title and its buttons.
	public string[] Screen
	{
		get
		{
			if (!mVisible || Url == null) { return new string[0]; }
			if (!Loaded) { return new string[] { "Loading " + (int)(mLoadPercent * 100) + "%" }; }
			if (IsJoinPage) { return new string[] { "Join Elrevia", "Sign in", "Cancel" }; }
			return new string[] { Url };
		}
	}

	// Presses a button of the page shown; false when there is no such button.
	public bool Press(string label)
	{
		if (Array.IndexOf(Screen, label) < 1 || !IsJoinPage) { return false; }
		if (label == "Cancel")
		{
			Enqueue(null, null, false, true);
		}
		else if (label == "Sign in")
		{
			SignIn();
		}
		return true;
	}

	private bool IsJoinPage
	{
		get { return Url != null && new Uri(Url).AbsolutePath.TrimEnd('/').EndsWith("/join", StringComparison.Ordinal); }
	}

	private void StartLoad()
	{
		mLoadPercent = 0.0f;
		mLoadStart = UnityEngine.Time.time;
		mLoading = true;
	}

	private string MapUrl(string url)
	{
		Uri uri;
		if (ServerUrl == null || !Uri.TryCreate(url, UriKind.Absolute, out uri)) { return url; }
		return new Uri(new Uri(ServerUrl), uri.PathAndQuery).ToString();
	}

	// Posts the join form to the page's url and queues the page's answer.
	private void SignIn()
	{
		if (ServerUrl == null)
		{
			Enqueue(null, "No server is set for the web view.", false, false);
			return;
		}
		try
		{
			using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				HttpResponseMessage response = client.PostAsync(Url, new FormUrlEncodedContent(form)).GetAwaiter().GetResult();
				string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				JsonObject reply = null;
				try { reply = JsonNode.Parse(body) as JsonObject; } catch (JsonException) { }
				string fingerprint = reply != null && reply["fingerprint"] != null ? reply["fingerprint"].ToString() : null;
				string error = reply != null && reply["error"] != null ? reply["error"].ToString() : null;
				bool success = response.IsSuccessStatusCode && reply != null && reply["success"] != null && reply["success"].ToString() == "true" && !string.IsNullOrEmpty(fingerprint);
				if (success)
				{
					Enqueue(fingerprint, null, true, false);
				}
				else
				{
					Enqueue(null, error ?? "Registration failed (HTTP " + (int)response.StatusCode + ").", false, false);
				}
			}
		}
		catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is InvalidOperationException)
		{
			Enqueue(null, "Unable to reach the Elrevia server: " + e.Message, false, false);
		}
	}

	private void Enqueue(string fingerprint, string error, bool success, bool cancelled)
	{
		JsonObject message = new JsonObject
		{
			["msg_type"] = "NEW_USER",
			["fingerprint"] = fingerprint,
			["error"] = error,
			["success"] = success ? "true" : "false",
			["cancelled"] = cancelled ? "true" : "false"
		};
		mMessages.Enqueue(message.ToJsonString());
	}
	#endregion
}
