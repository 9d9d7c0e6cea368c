using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

// Elrevia asset, challenge, authentication, launcher flow state machine
public class SDCLauncherState : GameState
{
  private bool mExitConfirmMessageDisplayed;
  private ElreviaJSONAssetMessage mReceivedAssetMessage;
  private List<string> mLoadedAssets;
  private DateTime mLastUpdateChallengeTime;
  private bool mGuestModeOffered;

  // properties

  private bool ExitConfirmMessageDisplayed
  {
    get
    {
      return mExitConfirmMessageDisplayed;
    }
    set
    {
      mExitConfirmMessageDisplayed = value;
    }
  }

  private ElreviaJSONAssetMessage ReceivedAssetMessage
  {
    get
    {
      return mReceivedAssetMessage;
    }
    set
    {
      mReceivedAssetMessage = value;
    }
  }

  private List<string> LoadedAssets
  {
    get
    {
      return mLoadedAssets;
    }
    set
    {
      mLoadedAssets = value;
    }
  }

  private DateTime LastUpdateChallengeTime
  {
    get
    {
      return mLastUpdateChallengeTime;
    }
    set
    {
      mLastUpdateChallengeTime = value;
    }
  }

  private bool GuestModeOffered
  {
    get
    {
      return mGuestModeOffered;
    }
    set
    {
      mGuestModeOffered = value;
    }
  }

  protected override void Awake ()
  {
    base.Awake ();
#if !UNITY_EDITOR
    AndroidJNI.AttachCurrentThread();
    AndroidJNIHelper.debug = false;
#endif // !UNITY_EDITOR

    enabled = true;
        
    LoadedAssets = new List<string>();

    ElreviaChallengeManager.Instance.Init();

    AddEventListener(JSONEventTypes.RESPONSE, OnAssetMessageReceived, ElreviaJSONMessageTypes.ASSET_LIST);
    AddEventListener(JSONEventTypes.ERROR, OnAssetMessageError, ElreviaJSONMessageTypes.ASSET_LIST);

    AddEventListener(JSONEventTypes.RESPONSE, OnNewUser, ElreviaJSONMessageTypes.NEW_USER);
  }

  void OnApplicationQuit()
  {
#if !UNITY_EDITOR
    AndroidJNI.DetachCurrentThread();
#endif // !UNITY_EDITOR
  }

  public override void OnEnter (IGameState previous)
  {
    base.OnEnter (previous);
    
    PlayerPrefs.SetInt("FirstTimeToMainMenu", 1);

    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    GuestModeOffered = false;

    CheckForUserFingerprint ();
  }

  public override bool OnBack (bool button)
  {
    bool webLoginVisible = WebLoginMediator.Instance.IsVisible;
    bool webLoginCanGoBack = false;
    string activityClass = GameStateMachine.Instance.PackageName + ".SDCActivity";

    using (AndroidJavaClass unityPlayer = new AndroidJavaClass (activityClass))
    {
      using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("_Instance"))
      {
        webLoginCanGoBack = currentActivity.Call<bool>("webViewCanGoBack");
      }
    }

    // if we are showing the web login and we can go back, go back one in the history, else ignore OnBack
    if (webLoginVisible)
    {
      if (webLoginCanGoBack)
      {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass (activityClass))
        {
          using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("_Instance"))
          {
            currentActivity.Call("webViewGoBack");
          }
        }

        return false;
      }
      else
      {
        HideNewUserLogin();
      }
    }

    StopAllCoroutines();

    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;

    if (!GuestModeOffered)
    {
      GuestModeOffered = true;
      confirmationPopup.Configure("Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", "YES", "NO", OnGuestModeConfirmation);
      confirmationPopup.Visible = true;
    }
    else
    {
	    confirmationPopup.Configure("Are you sure you wish to quit?", "YES", "NO", OnBackExitConfirmation);
	    confirmationPopup.Visible = true;
    }

    return false;
  }

  public override void OnExitConfirm ()
  {
    ExitConfirmMessageDisplayed = true;
  }

  public override void OnExitCancelled ()
  {
    ExitConfirmMessageDisplayed = false;
    
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.StartDownloading();
    
    if (ReceivedAssetMessage != null)
    {
      StartCoroutine(AssetDownloadCoroutine(ReceivedAssetMessage));
    }
  }

  private void OnAssetMessageReceived(TEvent e)
  {
    ElreviaJSONEvent elreviaEvent = e as ElreviaJSONEvent;
    ElreviaJSONAssetMessage message = elreviaEvent.Messages[0] as ElreviaJSONAssetMessage;
    int currentAssetVersion = PlayerPrefs.GetInt("ASSET_VERSION", -1);
    int requiredAssetVersion = message.AssetBundleVersion;

    Debug.Log("CurrentVersion: " + currentAssetVersion + "\nRequiredVersion: " + requiredAssetVersion);
    if (currentAssetVersion == requiredAssetVersion)
    {
      StartCoroutine(CheckForChallenges(10.0f));
    }
    else
    {
      ReceivedAssetMessage = message;

      StartCoroutine(AssetDownloadCoroutine(message));
    }
  }

  private void OnAssetMessageError(TEvent e)
  {
    int currentAssetVersion = PlayerPrefs.GetInt("ASSET_VERSION", -1);

    if (currentAssetVersion > -1)
    {
      StartCoroutine(CheckForChallenges(10.0f));
    }
    else
    {
      ElreviaJSONEvent elreviaEvent = e as ElreviaJSONEvent;

      OnAssetDownloadFail(elreviaEvent.Error);
    }
  }

  private void OnNewUser(TEvent e)
  {
    ElreviaJSONEvent elreviaEvent = e as ElreviaJSONEvent;
    ElreviaJSONNewUserMessage message = elreviaEvent.Messages[0] as ElreviaJSONNewUserMessage;

    HideNewUserLogin();

    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    if (message.Success)
    {
      ElreviaChallengeManager.Instance.Fingerprint = message.Fingerprint;
      CheckForGameAssets();
    }
    else if (message.Cancelled)
    {
      // clear the WebView history
      string activityClass = GameStateMachine.Instance.PackageName + ".SDCActivity";

      using (AndroidJavaClass unityPlayer = new AndroidJavaClass (activityClass))
      {
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("_Instance"))
        {
          currentActivity.Call<bool>("webViewClearHistory");
        }
      }

      if (ElreviaChallengeManager.Instance.HasUserFingerprint)
      {
        CheckForGameAssets();
      }
      else
      {
        if (!GuestModeOffered)
        {
          ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
          GuestModeOffered = true;
          confirmationPopup.Configure("Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", "YES", "NO", OnGuestModeConfirmation);
          confirmationPopup.Visible = true;
        }
        else
        {
          DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.RESET));
        }
      }
    }
    else if (message.ErrorMessage != null)
    {
      if (!GuestModeOffered)
      {
        ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
        GuestModeOffered = true;
        confirmationPopup.Configure("Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", "YES", "NO", OnGuestModeConfirmation);
        confirmationPopup.Visible = true;
      }
      else
      {
        ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
        confirmationPopup.Configure(message.ErrorMessage, "OK", null, OnWebLoginErrorConfirmed);
        confirmationPopup.Visible = true;
      }
    }
  }

  private void OnAssetDownloadFail(string error)
  {
    StopAllCoroutines();
    CancelInvoke();

    ExitGameAssetDownloadFailed (error);
  }

  private void OnErrorConfirmed(bool confirmed)
  {
    Debug.Log("Application.Quit()");
    
    Application.Quit();
  }

  private IEnumerator AssetDownloadCoroutine(ElreviaJSONAssetMessage message)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.StartDownloading();
    
    float time = Time.realtimeSinceStartup;
    
    Uri uri = new Uri(AssetLoader.Instance.AssetBundleBaseURL);
    DirectoryInfo dirInfo = new DirectoryInfo(uri.LocalPath);
    
    if (!dirInfo.Exists)
    {
      dirInfo.Create();
    }
    
    Hashtable headers = new Hashtable();
    headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("ASSET_USER:ASSET_PASSWORD"));
    
    bool error = false;
    
    foreach (string url in message.AssetList)
    {
      if (!error && !LoadedAssets.Contains(url))
      {
        string sUrl = url;
        
        if (Debug.isDebugBuild)
        {
          sUrl = sUrl.Replace("http://www.asset-host.example/", "http://staging.asset-host.example/");
        }
        
        WWW www = new WWW (sUrl, new byte[1], headers);
        
        Debug.Log("www.url: " + www.url);
        
        while (!www.isDone && www.error == null)
        {
          yield return new WaitForEndOfFrame ();
        }
        
        if (www.error != null)
        {
          error = true;
          OnAssetDownloadFail(www.error);
        }
        else if (www.bytes.Length < 500) // A 404 returns a 200 with HTML signaling the error so we need to check
        {
          error = true;
          OnAssetDownloadFail("Failed to locate asset \"" + www.url + "\"");
        }
        
        if (!error)
        {
          int lastIndex = url.LastIndexOf("/");
          
          uri = new Uri(AssetLoader.Instance.AssetBundleBaseURL + url.Substring(lastIndex, url.Length - lastIndex));
          
          FileInfo fileInfo = new FileInfo(uri.LocalPath);
          
          if (!fileInfo.Directory.Exists)
          {
            fileInfo.Directory.Create();
          }
          
          FileStream fileStream;
          if (fileInfo.Exists)
          {
            fileStream = fileInfo.Open(FileMode.Truncate);
          }
          else
          {
            fileStream = fileInfo.Create();
          }
          
          fileStream.Write(www.bytes, 0, www.bytes.Length);
          fileStream.Flush();
          fileStream.Close();
          
          LoadedAssets.Add(url);
        }
      }
    }
    
    if (!error)
    {
      PlayerPrefs.SetInt("ASSET_VERSION", message.AssetBundleVersion);
      
      float timeout = 10.0f - (Time.realtimeSinceStartup - time);
      
      yield return StartCoroutine(CheckForChallenges(timeout));
    }
  }
  
  private IEnumerator CheckForChallenges(float timeout)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.StartDownloading();
    
    float time = Time.realtimeSinceStartup;
    
    while (Time.realtimeSinceStartup - time < timeout && ElreviaChallengeManager.Instance.TimeOfLastUpdate == LastUpdateChallengeTime)
    {
      yield return new WaitForSeconds (0.25f);
    }
    
    if (ElreviaChallengeManager.Instance.Current != null)
    {
      PlayGame();
    }
    else
    {
      LoadGameInGuestModeNoChallenges();
    }
  }
  
  private void CheckForUserFingerprint()
  { 
    Debug.Log ("HasUserFingerprint: " + ElreviaChallengeManager.Instance.HasUserFingerprint + "\nFingerprint: " + ElreviaChallengeManager.Instance.Fingerprint);
    
    if (ElreviaChallengeManager.Instance.HasUserFingerprint)
    {
      CheckForGameAssets();
    }
    else
    {
    	// Disable first-time-user flow in the editor
    	if (Application.isEditor)
			{
				CheckForGameAssets();
			}
			else if (ElreviaChallengeManager.Instance.HasNetworkConnection)
			{
				ShowNewUserLogin();
			}
      else
      {      
        ExitGameInOfflineNoFingerprint();
      }
    }
  }
  
  private void ShowNewUserLogin()
  {
    WebLoginMediator webLogin = WebLoginMediator.Instance;
    
    webLogin.LoadUrl(webLogin.AndroidJoinUrl);
    
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    
    overlay.StartDownloading();
    overlay.Visible = true;
    
    StartCoroutine (CheckForLoginPageLoaded());
  }
  
  private IEnumerator CheckForLoginPageLoaded()
  {
    string packageName = GameStateMachine.Instance.PackageName + ".SDCActivity";
    
    using (AndroidJavaClass playerClass = new AndroidJavaClass (packageName))
    {
      using (AndroidJavaObject unityPlayer = playerClass.GetStatic<AndroidJavaObject> ("_Instance"))
      {
        float percent = 0.0f;
        
        while (percent < 1.0f)
        {
          yield return null;
          
          percent = unityPlayer.Call<float>("GetWebViewLoadPercent");
        }
      }
    }
    
    WebLoginMediator.Instance.Show();
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    
    overlay.Stop();
    overlay.Visible = false;
  }
  
  private void HideNewUserLogin()
  {
    WebLoginMediator.Instance.Hide();
  }
  
  private void CheckForGameAssets()
  {
    ElreviaChallengeManager challengeManager = ElreviaChallengeManager.Instance;
    if (!challengeManager.HasNetworkConnection)
    {
      if (challengeManager.HasGameAssets)
      {
        if (challengeManager.HasUserFingerprint && challengeManager.HasDailyChallenge)
        {
          LoadGameInOfflineMode ();
        }
        else
        {
          LoadGameInGuestMode ();
        }
      }
      else
      {
        ExitGameInOfflineNoAssetsMode();
      }
    }
    else
    {
      Debug.Log ("Sending Challenge and Asset Request");
      
      LastUpdateChallengeTime = challengeManager.TimeOfLastUpdate;
      
      ElreviaJSONEvent eventSent = new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] { new ElreviaJSONAssetMessage(AssetLoader.GetAssetPack()), new ElreviaJSONReqChalCfg(DateTime.Now) });
      
      DispatchEvent(eventSent);
    }
  }

  private void PlayGame()
  {
    DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
  }

  private void LoadGameInOfflineMode()
  {			
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Internet access unavailable.  Do you wish to play in \"Offline Mode\" and play daily challenges, caching results to be submitted at a later date?", "YES", "NO", OnOfflineModeSelected);
    confirmationPopup.Visible = true;
  }

  private void LoadGameInGuestMode()
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Internet access unavailable.  Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", "YES", "NO", OnGuestModeSelected);
    confirmationPopup.Visible = true;
  }

  private void ExitGameInOfflineNoFingerprint()
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Internet access unavailable and is required to login/register a Elrevia account.  Please setup a network connection and restart the application.", "OK", null, OnNoAssetsModeSelected);
    confirmationPopup.Visible = true;
  }
  
  private void ExitGameInOfflineNoAssetsMode()
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Internet access unavailable and is required to download assets.  Please setup a network connection and restart the application.", "OK", null, OnNoAssetsModeSelected);
    confirmationPopup.Visible = true;
  }

  private void ExitGameAssetDownloadFailed (string error)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Asset download failed with error \"" + error + "\".  Exit Game?", "OK", null, OnExitGameAssetDownloadFailed);
    confirmationPopup.Visible = true;
  }

  private void LoadGameInGuestModeNoChallenges()
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Configure("Failed to update daily challenges.  Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", "YES", "NO", OnGuestModeSelected);
    confirmationPopup.Visible = true;
  }

  private void OnOfflineModeSelected (bool accepted)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = false;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;

    if (accepted)
    {
      PlayGame();
    }
    else
    {
      Application.Quit();
    }
  }
  
  private void OnGuestModeSelected (bool accepted)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = false;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;

    if (accepted)
    {
      PlayGame();
    }
    else
    {
      Application.Quit();
    }
  }
  
  private void OnNoAssetsModeSelected (bool accepted)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = false;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;

    Application.Quit();
  }
  
  private void OnExitGameAssetDownloadFailed (bool accepted)
  {
    LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
    overlay.Stop();
    overlay.Visible = true;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;

    Application.Quit();
  }

  private void OnGuestModeConfirmation(bool confirmed)
  {
    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;

    if (confirmed)
    {
      CheckForGameAssets();
    }
    else
    {
      DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.RESET));
    }
  }

  private void OnBackExitConfirmation(bool confirmed)
  {
    GuestModeOffered = false;

    ConfirmationPopup confirmationPopup = GameStateMachine.Instance.ConfirmationPopup;
    confirmationPopup.Visible = false;
    
    if (confirmed)
    {
      GameStateMachine.Instance.OnBackExitConfirmation(confirmed);
    }
    else
    {
      GameStateMachine.Instance.CurrentState.OnExitCancelled();
      CheckForUserFingerprint();
    }
  }
  
  private void OnWebLoginErrorConfirmed(bool confirmed)
  {
    Application.Quit();
  }
}
