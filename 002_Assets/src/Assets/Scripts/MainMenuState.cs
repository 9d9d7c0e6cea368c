/*
 * Runs the main menu: it builds a column of buttons below the large logo, shows only the ones that
 * fit the current game mode, and turns each press into a state-machine event. OnLoad registers the
 * sub-states, creates the logo and buttons, and lays them out. OnEnter may offer, once, to submit
 * cached challenge scores. The login, logout and score prompts use the shared confirmation popup;
 * login also uses a web login mediator and a loading overlay. Each flow disables the buttons while
 * a popup or web view is up and enables them again when it closes, and Layout is rerun whenever
 * the game mode may have changed.
 */
using UnityEngine;
using System.Collections;

public class MainMenuState : ElreviaMenuState
{
    /// <summary>
    /// Main menu buttons
    /// </summary>
    
    private LabeledSprite2DButton mPlayChallengeButton;
    private LabeledSprite2DButton PlayChallengeButton
    {
        get { return mPlayChallengeButton; }
        set { mPlayChallengeButton = value; }
    }
    
    private LabeledSprite2DButton mPowerupsButton;
    private LabeledSprite2DButton PowerupsButton
    {
        get { return mPowerupsButton; }
        set { mPowerupsButton = value; }
    }
    
    private LabeledSprite2DButton mOptionsButton;
    private LabeledSprite2DButton OptionsButton
    {
        get { return mOptionsButton; }
        set { mOptionsButton = value; }
    }

    private LabeledSprite2DButton mFriendsLeaderboardsButton;
    private LabeledSprite2DButton FriendsLeaderboardsButton
    {
        get { return mFriendsLeaderboardsButton; }
        set { mFriendsLeaderboardsButton = value; }
    }    
    
    private LabeledSprite2DButton mSignOutButton;
    private LabeledSprite2DButton SignOutButton
    {
        get { return mSignOutButton; }
        set { mSignOutButton = value; }
    }

    private LabeledSprite2DButton mSignInButton;
    private LabeledSprite2DButton SignInButton
    {
        get { return mSignInButton; }
        set { mSignInButton = value; }
    }

    /// <summary>
    /// Reset to false on each entry; no other member of this class reads or writes it.
    /// </summary>
    private bool mBackExitPopedUp;
    private bool BackExitPopedUp
    {
        get { return mBackExitPopedUp; }
        set { mBackExitPopedUp = value; }
    }

    /// <summary>
    /// Lays the buttons out again each time the state is enabled, so their visibility follows the
    /// current game mode.
    /// </summary>
    protected override void EnableState()
    {
        base.EnableState();
        Layout();
    }

    public override IEnumerator OnLoad()
    {
        AssetLoader loader = AssetLoader.Instance;

        // Names of the states this menu can open with GOTO_STATE, each paired with the
        // "states.unity3d" source; they are added before the base load coroutine is awaited.
        SubStates.Add("OptionsState", "states.unity3d");
        SubStates.Add("PowerupsState", "states.unity3d");
        SubStates.Add("FriendLeaderboardState", "states.unity3d");
		SubStates.Add("ScoreSubmissionResultsState", "states.unity3d");

        yield return loader.StartCoroutine(base.OnLoad());
        CreateLargeElreviaLogo();
        // The buttons must exist before Layout runs, because Layout reads
        // PlayChallengeButton.Height and sets every button's position.
        LoadButtons();
        Layout();
    }

    public override void OnEnter(IGameState previous)
    {
        base.OnEnter(previous);

        // A positive stored value marks a first arrival. The key is reset to 0 right away, so the
        // score prompt below can appear at most once each time the key is set positive.
        bool firstTimeToMainMenu = (PlayerPrefs.GetInt("FirstTimeToMainMenu", 0) > 0);
        PlayerPrefs.SetInt("FirstTimeToMainMenu", 0);

        BackExitPopedUp = false;
		
		Debug.Log ("firstTimeToMainMenu: " + firstTimeToMainMenu + "\n" +
		           "ElreviaChallengeManager.Instance.Scores.Length: " + (ElreviaChallengeManager.Instance.Scores != null ? ElreviaChallengeManager.Instance.Scores.Length : 0));

        // The cached-score prompt needs all four conditions: first arrival, ONLINE mode, a
        // non-null Scores array and at least one score. Otherwise the buttons are simply enabled.
        if (firstTimeToMainMenu &&
            (ElreviaChallengeManager.Instance.GameMode == ElreviaGameMode.ONLINE) &&
            (ElreviaChallengeManager.Instance.Scores != null) && 
            (ElreviaChallengeManager.Instance.Scores.Length > 0))
        {
            ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
            popup.Configure("You have " + ElreviaChallengeManager.Instance.Scores.Length + " challenges score cached.  Would you like to submit them now?",
                            "Yes",
                            "No",
                            OnEnterGameSubmissionConfirm);
            popup.Visible = true;
            Layout();
            // The buttons stay disabled until OnEnterGameSubmissionConfirm closes the popup.
            DisableControls();
        }
        else
        {
            EnableControls();
            Layout();
        }
    }

    /// <summary>
    /// Hooks for exit confirmation: the buttons are locked while quitting is confirmed and unlocked
    /// again if the exit is cancelled.
    /// </summary>
    public override void OnExitConfirm()
    {
        DisableControls();
    }

    public override void OnExitCancelled()
    {
        EnableControls();
    }
    
    /// <summary>
    /// Each button only gets its label, name and ACTIVATED listener here; position and visibility
    /// are left to Layout.
    /// </summary>
    private void LoadButtons()
    {
        /// Play Challenge Button
        PlayChallengeButton = CreateButton("PLAY CHALLENGE", "PlayChallengeButton");
        PlayChallengeButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnPlayChallenge);
        
        /// Options Button
        OptionsButton = CreateButton("OPTIONS", "OptionsButton");
        OptionsButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnOptions);
        
        /// Powerups Button
        PowerupsButton = CreateButton("POWERUPS", "PowerupsButton");
        PowerupsButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnPowerups);

        /// FriendsLeaderboards Button
        FriendsLeaderboardsButton = CreateButton("FRIENDS LEADERBOARD", "FriendsLeaderboardsButtons");
        FriendsLeaderboardsButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnFirendsLeaderboards);

        /// Sign Out Button
        SignOutButton = CreateButton("LOGOUT", "LogoutButton");
        SignOutButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnLogout);
        
        /// Sign In Buton
        SignInButton = CreateButton("LOGIN", "LoginButton");
        SignInButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnLogin);
    }

    private void Layout()
    {
        // Positions use a space centred on the screen, with the bottom edge at -Screen.height/2
        // and larger Y higher up. The button count is Play and Options always, Powerups if the
        // current challenge has them, Friends Leaderboard in ONLINE mode, and one of Login/Logout
        // unless the player is a guest with no network connection.
        ElreviaGameMode gameMode = ElreviaChallengeManager.Instance.GameMode;
        // Buttons are layed out between the ElreviaLogo and the bottom edge 
        // of the screen.  The spacing between the buttons is equal to the 
        //spacing between the logo and the top of the have the buttons
        float topLine = (Screen.height/2) + 2.0f * Logo.offset.y - ButtonVerticalMargin;

        // Bottom is bottom line of screen
        float bottomLine = -Screen.height/2;

        // Compute The number of buttons
        int buttonCount = 2;

        // Counting powerups button
        buttonCount += ElreviaChallengeManager.Instance.Current.HasPowerups ? 1 : 0;

        // By default the fbl button is always active unless it's logged off
        buttonCount += gameMode == ElreviaGameMode.ONLINE ? 1 : 0;

        // And finally one of fb login or logout would be active based on login status
        buttonCount += (((gameMode != ElreviaGameMode.GUEST) ||
                        ((gameMode == ElreviaGameMode.GUEST) && ElreviaChallengeManager.Instance.HasNetworkConnection))) ? 1 : 0;

        // spacing is the height left after the buttons and the margins between them. E.g. topLine
        // 180, bottomLine -400, five buttons of height 60 and a margin of 20 give 580 - 300 - 80 =
        // 200.
        float spacing = Mathf.Abs(topLine - bottomLine) - buttonCount * PlayChallengeButton.Height - (buttonCount - 1)*ButtonVerticalMargin;

        // The first button sits half of (spacing + one button height) below topLine. In the
        // example above, 180 - (200 + 60)/2 = 50, and each later shown button is 60 + 20 = 80
        // lower.
        float nextTop = topLine - (spacing + PlayChallengeButton.Height)/2.0f;

        // Place the Play Challenge Button
        PlayChallengeButton.Label = "PLAY CHALLENGE";
        PlayChallengeButton.Y = nextTop;
        nextTop = nextTop - (PlayChallengeButton.Height + ButtonVerticalMargin);

        // Show or Hide the Powerups button
        if (ElreviaChallengeManager.Instance.Current.HasPowerups)
        {
            PowerupsButton.Label = "POWERUPS";
            PowerupsButton.Y = nextTop;
            nextTop = nextTop - (PowerupsButton.Height + ButtonVerticalMargin);

            // A shown Powerups button takes the next slot and is made active, visible and
            // interactive.
            PowerupsButton.GameObject.SetActiveRecursively(true);    
            PowerupsButton.Visible = true;
            PowerupsButton.InteractiveEnabled = true;
        }
        else
        {
            PowerupsButton.GameObject.SetActiveRecursively(false);    
            PowerupsButton.Visible = false;
            PowerupsButton.InteractiveEnabled = false;
            // Hidden buttons are deactivated, made non-interactive and parked at Y 2000, away from
            // the laid-out column; the other hidden branches below do the same.
            PowerupsButton.Y = 2000;
        }

        // Next the Options button
        OptionsButton.Label = "OPTIONS";
        OptionsButton.Y = nextTop;
        nextTop = nextTop - (OptionsButton.Height + ButtonVerticalMargin);

        // Next the FriendsLeaderboards button
        if (gameMode == ElreviaGameMode.ONLINE)
        {
            // Only ONLINE mode shows the leaderboard button.
            FriendsLeaderboardsButton.GameObject.SetActiveRecursively(true);  
            FriendsLeaderboardsButton.Visible = true;
            FriendsLeaderboardsButton.Label = "FRIENDS LEADERBOARD";
            FriendsLeaderboardsButton.Y = nextTop;
            nextTop = nextTop - (FriendsLeaderboardsButton.Height + ButtonVerticalMargin);
        }
        else
        {
            FriendsLeaderboardsButton.GameObject.SetActiveRecursively(false);    
            FriendsLeaderboardsButton.Visible = false;
            FriendsLeaderboardsButton.InteractiveEnabled = false;
            FriendsLeaderboardsButton.Y = 2000;
        }

        // And finally the login button
        
        if (gameMode != ElreviaGameMode.GUEST)
        {
            // Non-guest modes show Logout, guests with a network connection get Login, and offline
            // guests get neither. This matches the last term of buttonCount.
            SignInButton.GameObject.SetActiveRecursively(false);
            SignInButton.Visible = false;
            SignInButton.InteractiveEnabled = false;
            SignInButton.Y = 2000;

            SignOutButton.GameObject.SetActiveRecursively(true);
            SignOutButton.Visible = true;
            SignOutButton.InteractiveEnabled = true;
            SignOutButton.Y = nextTop;
            // Nothing is placed after this button, so this nextTop value is not read again.
            nextTop = nextTop - (SignOutButton.Height + ButtonHorizontalMargin);
        }
        else if ((gameMode == ElreviaGameMode.GUEST) && ElreviaChallengeManager.Instance.HasNetworkConnection)
        {
            SignOutButton.GameObject.SetActiveRecursively(false);
            SignOutButton.Visible = false;
            SignOutButton.InteractiveEnabled = false;
            SignOutButton.Y = 2000;

            SignInButton.GameObject.SetActiveRecursively(true);
            SignInButton.Visible = true;
            SignInButton.InteractiveEnabled = true;
            SignInButton.Y = nextTop;
            nextTop = nextTop - (SignInButton.Height + ButtonHorizontalMargin);
        }
        else
        {
            SignInButton.GameObject.SetActiveRecursively(false);
            SignInButton.Visible = false;
            SignInButton.InteractiveEnabled = false;
            SignInButton.Y = 2000;

            SignOutButton.GameObject.SetActiveRecursively(false);
            SignOutButton.Visible = false;
            SignOutButton.InteractiveEnabled = false;
            SignOutButton.Y = 2000;
        }


    }
    
    /// <summary>
    /// Only interaction is switched off here; visibility is untouched. The null checks let this run
    /// before LoadButtons has created the buttons.
    /// </summary>
    private void DisableControls()
    {
        if (PlayChallengeButton != null)
        {
            PlayChallengeButton.InteractiveEnabled = false;
        }
        
        if (PowerupsButton != null)
        {
            PowerupsButton.InteractiveEnabled = false;
        }
        
        if (OptionsButton != null)
        {
            OptionsButton.InteractiveEnabled = false;
        }

        if (FriendsLeaderboardsButton != null)
        {
            FriendsLeaderboardsButton.InteractiveEnabled = false;
        }
       
        if (SignInButton != null)
        {
            SignInButton.InteractiveEnabled = false;
        }       

        if (SignOutButton != null)
        {
            SignOutButton.InteractiveEnabled = false;
        } 
    }

    /// <summary>
    /// Sets InteractiveEnabled on every existing button, hidden ones included; which buttons are
    /// shown is left to Layout.
    /// </summary>
    private void EnableControls()
    {
        if (PlayChallengeButton != null)
        {
            PlayChallengeButton.InteractiveEnabled = true;
        }
        
        if (PowerupsButton != null)
        {
            PowerupsButton.InteractiveEnabled = true;
        }
        
        if (OptionsButton != null)
        {
            OptionsButton.InteractiveEnabled = true;
        }

        if (FriendsLeaderboardsButton != null)
        {
            FriendsLeaderboardsButton.InteractiveEnabled = true;
        }
       
        if (SignInButton != null)
        {
            SignInButton.InteractiveEnabled = true;
        }       

        if (SignOutButton != null)
        {
            SignOutButton.InteractiveEnabled = true;
        } 
    }

    /// <summary>
    /// Event Handlers for buttons
    /// </summary>
    /// <param name="evt"></param>
    private void OnPlayChallenge(TEvent evt)
    {
        // Uses CLEAR with GameplayState, where the other buttons use GOTO_STATE into the
        // registered sub-states.
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "GameplayState",
                                                OnPlayChallengeSuccess, OnPlayChallengeFail));
    }
    
    private void OnPlayChallengeSuccess()
    {   
    }
    
    private void OnPlayChallengeFail()
    {
        Debug.LogError("\"Play Challenge\" option failed!");
    }
    
    private void OnOptions(TEvent evt)
    {
        // Options, Powerups and Friends Leaderboard each open a state registered in SubStates
        // during OnLoad. Each passes a success and a failure callback.
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "OptionsState",
                                                OnOptionsSuccess,
                                                OnOptionsFail));
    }
    
    private void OnOptionsSuccess()
    {
        Debug.LogError("\"Options\" option suceeded!");
    }
    private void OnOptionsFail()
    {
        Debug.LogError("\"Options\" option failed!");
    }
    
    private void OnPowerups(TEvent evt)
    {
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "PowerupsState",
                                                OnPowerupsSuccess,
                                                OnPowerupsFail));
    }
    
    private void OnPowerupsSuccess()
    {
    }

    private void OnPowerupsFail()
    {
        Debug.LogError("\"Statistics\" option failed!");
    }

    private void OnFirendsLeaderboards(TEvent evt)
    {
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "FriendLeaderboardState",
                                                OnFirendsLeaderboardsSuccess,
                                                OnFirendsLeaderboardsFail));
    }

    private void OnFirendsLeaderboardsSuccess()
    {
    }

    private void OnFirendsLeaderboardsFail()
    {
        Debug.LogError("\"Friends Leadersboards\" option failed!");
    }

    private void OnLogout(TEvent e)
    {
        // Logout is confirmed first, and the buttons stay disabled until OnLogoutConfirmed runs.
        ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
        popup.Configure("Are you sure you wish to logout of your elrevia.com account? All cached scores will be lost.",
                        "Yes",
                        "No",
                        OnLogoutConfirmed);
        popup.Visible = true;
        
        DisableControls();
    }

    private void OnLogoutConfirmed(bool confirmed)
    {
        ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
        popup.Visible = false;

        if(confirmed)
        {
            // A confirmed logout clears the fingerprint, relabels the mode as guest, lays out the
            // buttons again, then replaces the cached scores with an empty array and saves.
            ElreviaChallengeManager.Instance.Fingerprint = null;

            GameModeLabel.Text.text = ElreviaGameMode.GUEST.ToString() + "\nMode";

            // Layout the buttons based on the logged in user state
            Layout();
            
            ElreviaChallengeManager.Instance.Scores = new ElreviaMatchScore[]{};
            ElreviaChallengeManager.Instance.Save();
        }

		// The buttons come back whether or not the logout was confirmed.
		EnableControls();
    }

    private void OnLogin(TEvent e)
    {
        // The listener only receives NEW_USER responses, which OnNewUser handles once the web
        // login finishes.
        AddEventListener(JSONEventTypes.RESPONSE, OnNewUser, ElreviaJSONMessageTypes.NEW_USER);
        ShowNewUserLogin();
    }
    
    private void OnNewUser(TEvent evt)
    {
        ElreviaJSONEvent jsonEvent = evt as ElreviaJSONEvent;
        // Only the first message in the event is read.
        ElreviaJSONNewUserMessage message = jsonEvent.Messages[0] as ElreviaJSONNewUserMessage;

        // The web view and loading overlay started in ShowNewUserLogin are closed before the
        // result is acted on.
        SingletonMonoBehaviour<WebLoginMediator>.Instance.Hide();

        LoadingOverlay loadingOverlay = SingletonMonoBehaviour<GameStateMachine>.Instance.LoadingOverlay; 
        loadingOverlay.Stop();
        loadingOverlay.Visible = false;

        // Three outcomes: success stores the fingerprint and shows the ONLINE layout; a failure
        // that was not a cancel shows an OK-only popup leading to guest mode; a cancel just
        // enables the buttons again.
        if (message.Success)
        {
            ElreviaChallengeManager.Instance.Fingerprint = message.Fingerprint;
      
            GameModeLabel.Text.text = ElreviaGameMode.ONLINE.ToString() + "\nMode";

            // Layout the buttons based on the logged in user state
            Layout();						           
            
            EnableControls();
        }
        else if (!message.Cancelled)
        {   
            ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
            // A null second label sets up the popup with the single "OK" choice.
            popup.Configure("Login Failed, Entering Guest Mode!",
                            "OK",
                            null,
                            OnEnterGuestmodeConfirmed);
            popup.Visible = true;
        }
        else
        {
            EnableControls();
        }
    }
        
    private void OnEnterGuestmodeConfirmed(bool confirmed)
    {
        ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
        popup.Visible = false;
            
  
        // No fingerprint changes here; only the mode label, the layout and the buttons are
        // refreshed.
        GameModeLabel.Text.text = ElreviaGameMode.GUEST.ToString() + "\nMode";

        // Layout the buttons based on the logged in user state
        Layout();
        
        EnableControls();
    }

    private void ShowNewUserLogin()
    {
        WebLoginMediator loginMediator = SingletonMonoBehaviour<WebLoginMediator>.Instance;

        // Need to start loaidng the url but not show the meidator since
        // the native plugin has not had a chance to prepare for us to draw 
        // yet.  The call to CheckForLoginPageLoaded will load that
        // coroutine that will reach into the native plugin once it's ready 
        // and initiate the slide in of the browser contents.
        loginMediator.LoadUrl(loginMediator.AndroidJoinUrl);
        
        // The overlay and the disabled buttons cover the wait; OnNewUser later stops and hides the
        // overlay.
        LoadingOverlay loadingOverlay = SingletonMonoBehaviour<GameStateMachine>.Instance.LoadingOverlay;         
        loadingOverlay.StartDownloading();
        loadingOverlay.Visible = true;
        DisableControls();
        StartCoroutine(CheckForLoginPageLoaded());
    }

    private IEnumerator CheckForLoginPageLoaded()
    {       
        // The Android activity class is named from PackageName plus ".SDCActivity", and its static
        // "_Instance" object reports the web view's load percent.
        string packageName = SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName + ".SDCActivity"; 
        // The using blocks release both Java references once polling ends.
        using (AndroidJavaClass playerClass = new AndroidJavaClass(packageName))
        {
            using (AndroidJavaObject unityPlayer = playerClass.GetStatic<AndroidJavaObject>("_Instance"))
            {
                float percent = 0.0f;

                // Checks once per frame and loops until the reported value reaches 1.0 or more;
                // only then does the mediator slide in.
                while (percent < 1.0f)
                {
                    yield return null;
                    percent = unityPlayer.Call<float>("GetWebViewLoadPercent");
                }
            }
        }
        
        SingletonMonoBehaviour<WebLoginMediator>.Instance.Show();
    }

	private void OnEnterGameSubmissionConfirm(bool confirmed)
    {
        ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
        popup.Visible = false;
		
		// The buttons are enabled again before any state change. A yes opens
		// ScoreSubmissionResultsState, which OnLoad registered as a sub-state.
		EnableControls();
		
		if(confirmed)
		{	
	        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "ScoreSubmissionResultsState"));
		}
    }
}
