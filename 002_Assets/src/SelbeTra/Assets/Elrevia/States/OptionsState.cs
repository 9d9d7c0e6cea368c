/*
 * Runs the options menu: sound and music toggles backed by the SOUND_ENABLED and MUSIC_ENABLED
 * PlayerPrefs keys, buttons that dispatch GOTO_STATE events for the statistics, offline scores and
 * credits states, and a reset that goes through a shared confirmation popup. OnLoad registers
 * substates, awaits the base load, builds the controls, fetches the popup from the
 * ElreviaStateMachine on the main camera, then lays everything out. OnEnter and OnPop re-read the
 * prefs into the toggles. The offline scores button is shown and usable only while the challenge
 * manager holds at least one score. Controls are switched off while the popup is up and switched
 * back on by its callback.
 */
using System.Collections;
using UnityEngine;

public class OptionsState : ElreviaMenuState 
{
	private Text2D mSoundsLabel;
	private ElreviaToggle mSoundToggle;
	private Text2D mMusicLabel;
	private ElreviaToggle mMusicToggle;
	private LabeledSprite2DButton mCachedScoresButton;
	private LabeledSprite2DButton mStatisticsButton;
	private LabeledSprite2DButton mClearButton;
	private LabeledSprite2DButton mCreditsButton;
	
	private ConfirmationPopup mConfirmPopup;

	private Text2D SoundsLabel 
	{ 
		get { return mSoundsLabel; }
		set { mSoundsLabel = value; }
	}
	
	private ElreviaToggle SoundToggle 
	{
		get { return mSoundToggle; } 
		set { mSoundToggle = value; }
	}

	private Text2D MusicLabel 
	{
		get { return mMusicLabel; }
		set { mMusicLabel = value; }
	}

	private ElreviaToggle MusicToggle 
	{
		get { return mMusicToggle; } 
		set { mMusicToggle = value; }
	}

	private LabeledSprite2DButton CachedScoresButton 
	{
		get { return mCachedScoresButton; } 
		set { mCachedScoresButton = value; }
	}

	private LabeledSprite2DButton StatisticsButton 
	{
		get { return mStatisticsButton; } 
		set { mStatisticsButton = value; }
	}

	private LabeledSprite2DButton ClearButton
	{
		get { return mClearButton; }
		set { mClearButton = value; }
	}

	private LabeledSprite2DButton CreditsButton
	{
		get { return mCreditsButton; }
		set { mCreditsButton = value; }
	}

	private ConfirmationPopup ConfirmPopup
	{
		get { return mConfirmPopup; }
		set { mConfirmPopup = value; }
	}

	public override IEnumerator OnLoad()
	{
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		
		// Registered before the base load is awaited, each pairing a state name with the bundle
		// "states.unity3d".
		SubStates.Add ("StatisticsState", "states.unity3d");
		SubStates.Add ("CachedScoreState", "states.unity3d");
		
		yield return loader.StartCoroutine(base.OnLoad());

		CreateSmallElreviaLogo();
		CreateHeader();
		LoadControls();
		// OnBack and OnReset both rely on this popup, so it must be fetched before any input
		// arrives.
		ConfirmPopup = (Camera.mainCamera.GetComponent(typeof(ElreviaStateMachine)) as ElreviaStateMachine).ConfirmationPopup;
		Layout();
	}
	
	/// <summary>
	/// Entering, or returning after a pop, re-reads the prefs so the toggles match what is stored.
	/// </summary>
	public override void OnEnter(IGameState previous) 
	{
		base.OnEnter(previous);
		UpdateToggles();
	}
	
	public override void OnPop(IGameState previous) 
	{
		base.OnPop (previous);
		UpdateToggles();
	}
	
	/// <summary>
	/// While the popup is up, back acts as "NO": the callback gets false, the popup hides and false
	/// is returned; otherwise true.
	/// </summary>
	public override bool OnBack (bool button)
	{
		if(ConfirmPopup.Visible)
		{
			ConfirmPopup.Callback(false);
			ConfirmPopup.Visible = false;
			return false;
		}
		return true;
	}
	
	private void DisableControls()
	{
		SoundToggle.InteractiveEnabled = false;
		MusicToggle.InteractiveEnabled = false;
		CachedScoresButton.InteractiveEnabled = false;
		StatisticsButton.InteractiveEnabled = false;
		ClearButton.InteractiveEnabled = false;
		CreditsButton.InteractiveEnabled = false;
	}
	
	private void EnableControls()
	{
		SoundToggle.InteractiveEnabled = true;
		MusicToggle.InteractiveEnabled = true;
		// The offline scores button is interactive only when at least one score exists.
		CachedScoresButton.InteractiveEnabled = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Scores.Length > 0;
		StatisticsButton.InteractiveEnabled = true;
		ClearButton.InteractiveEnabled = true;
		CreditsButton.InteractiveEnabled = true;
	}
	
	private void LoadControls()
	{
		SoundsLabel = CreateLabel("Sound", "soundlabel");
		SoundToggle = CreateToggle("Off", "On", "soundtoggle");
		// A missing key reads as 0, so sound shows as off until it has been saved once.
		SoundToggle.IsToggled = PlayerPrefs.GetInt("SOUND_ENABLED", 0) > 0;
		MusicLabel = CreateLabel("Music", "musiclabel");
		MusicToggle = CreateToggle("Off", "On", "musictoggle");
		MusicToggle.IsToggled = PlayerPrefs.GetInt("MUSIC_ENABLED", 0) > 0;
		
		// This label is replaced by "OFFLINE SCORES" in Layout when scores exist.
		CachedScoresButton = CreateButton("OFFILINE SCORES", "OfflineScoresButton");
		CachedScoresButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnOfflineScores);
		StatisticsButton = CreateButton("STATISTICS", "statisticsbutton");
		ClearButton = CreateButton("RESET TO DEFAULTS", "resetbutton");
		CreditsButton = CreateButton("CREDITS", "creditbutton");
		
		SoundToggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnSoundToggle);
		MusicToggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnMusicToggle);
		
		StatisticsButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnStatistics);
		ClearButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnReset);
		CreditsButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnCredits);
	}
	
	private void Layout()
	{
		Header.Y = Screen.height/2;
		
		float menuButtonY = Screen.height/2 + Logo.offset.y*2 - ButtonVerticalMargin;
		float bottom = -Screen.height/2 + ButtonVerticalMargin;
		float total = Mathf.Abs(menuButtonY - bottom);
		
		// Every row is given the tallest of these heights.
		float buttonHeight = Mathf.Max(StatisticsButton.Height, SoundsLabel.Height, SoundToggle.Height);
		
		int numControls = 5;
		numControls += SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Scores.Length > 0 ? 1 : 0;
		
		// Leftover height after the controls and the margins between them. Example: 600 available,
		// 50 per row, margin 10 and 6 controls give 600 - 300 - 50 = 250, so the first row starts
		// 150 below the top.
		float spacing = Mathf.Abs(menuButtonY - bottom)-numControls*buttonHeight-(numControls-1)*ButtonVerticalMargin;
		
		float y = menuButtonY - (spacing+buttonHeight)/2;
		
		menuButtonY = Header.Y - Header.Height/2;
	
		float labelWidth = Screen.width - 2 * ButtonHorizontalMargin;
		
		// Each toggle is a third of the width between the side margins, and its centre is placed
		// so its right edge meets the right margin.
		MusicToggle.Width = labelWidth/3;
		MusicToggle.X = (Screen.width / 2) - ButtonHorizontalMargin - MusicToggle.Width/2;
		MusicToggle.Y = Mathf.Floor(y);

		// Labels start at the left margin on the same row as their toggle.
		MusicLabel.X = -Screen.width/2 + ButtonHorizontalMargin;
		MusicLabel.Y = Mathf.Floor(y);
		y -= MusicToggle.Height+ButtonVerticalMargin;
		
		SoundToggle.Width = labelWidth/3;
		SoundToggle.X = (Screen.width / 2) - ButtonHorizontalMargin - SoundToggle.Width/2;
		SoundToggle.Y = Mathf.Floor(y);
		
		SoundsLabel.X = -Screen.width/2 + ButtonHorizontalMargin;
		SoundsLabel.Y = Mathf.Floor(y);
		// Double margin separates the toggles from the button column.
		y -= Mathf.Max(SoundToggle.Height, SoundsLabel.Height) + ButtonVerticalMargin*2;
		
		StatisticsButton.Y = Mathf.Floor(y);
		y -= StatisticsButton.Height + ButtonVerticalMargin;
		 
		// Without scores the button is deactivated, hidden, made non-interactive and parked at Y
		// 200, and its row is not reserved.
		if(SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Scores.Length > 0)
		{
			CachedScoresButton.GameObject.SetActiveRecursively(true);
			CachedScoresButton.Visible = true;
			CachedScoresButton.Label = "OFFLINE SCORES";

			CachedScoresButton.Y = y;
			y -= CachedScoresButton.Height + ButtonVerticalMargin;
		}
		else
		{
			CachedScoresButton.GameObject.SetActiveRecursively(false);
			CachedScoresButton.Visible = false;
			CachedScoresButton.InteractiveEnabled = false;
			
			CachedScoresButton.Y = 200;
		}
		
		CreditsButton.Y = Mathf.Floor(y);
		y -= CreditsButton.Height + ButtonVerticalMargin;
		ClearButton.Y = Mathf.Floor(y);
		y -= ClearButton.Height + ButtonVerticalMargin;
	}
	
	/// <summary>
	/// Same as EnableControls but skips controls that are not yet created; used when the popup
	/// closes.
	/// </summary>
	private void ActivateControls()
	{
		if(SoundToggle != null)
		{
			SoundToggle.InteractiveEnabled = true;
		}
		
		if(MusicToggle != null)
		{
			MusicToggle.InteractiveEnabled = true;
		}
		
		if(CachedScoresButton != null)
		{
			CachedScoresButton.InteractiveEnabled = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Scores.Length > 0;
		}
		
		if(StatisticsButton != null)
		{
			StatisticsButton.InteractiveEnabled = true;
		}
		
		if(ClearButton != null)
		{
			ClearButton.InteractiveEnabled = true;
		}
		
		if(CreditsButton != null)
		{
			CreditsButton.InteractiveEnabled = true;
		}
	}
	
	private void DeactivateControls()
	{		
		if(SoundToggle != null)
		{
			SoundToggle.InteractiveEnabled = false;
		}
		
		if(MusicToggle != null)
		{
			MusicToggle.InteractiveEnabled = false;
		}
		
		if(CachedScoresButton != null)
		{
			CachedScoresButton.InteractiveEnabled = false;
		}
		
		if(StatisticsButton != null)
		{
			StatisticsButton.InteractiveEnabled = false;
		}
		
		if(ClearButton != null)
		{
			ClearButton.InteractiveEnabled = false;
		}
		
		if(CreditsButton != null)
		{
			CreditsButton.InteractiveEnabled = false;
		}
	}
	
	/// <summary>
	/// The null checks let this run before LoadControls has created the toggles.
	/// </summary>
	public void UpdateToggles()
	{
		if(SoundToggle != null)
		{
			SoundToggle.IsToggled = PlayerPrefs.GetInt("SOUND_ENABLED", 0) > 0;
		}
		if(MusicToggle != null)
		{
			MusicToggle.IsToggled = PlayerPrefs.GetInt("MUSIC_ENABLED", 0) > 0;
		}
	}
	
	/// <summary>
	/// Reads IsToggled as it stands when the event arrives and does not flip it itself; the stored
	/// value and the MUTE or UNMUTE event follow it.
	/// </summary>
	private void OnSoundToggle(TEvent evt)
	{
		if(SoundToggle.IsToggled)
		{
			PlayerPrefs.SetInt("SOUND_ENABLED", 1);
			DispatchEvent(new SoundEvent(SoundEventTypes.UNMUTE));
		}
		else
		{
			PlayerPrefs.SetInt("SOUND_ENABLED", 0);
			DispatchEvent(new SoundEvent(SoundEventTypes.MUTE));
		}
	}
	
	private void OnMusicToggle(TEvent evt)
	{
		if(MusicToggle.IsToggled)
		{
			PlayerPrefs.SetInt("MUSIC_ENABLED", 1);
			DispatchEvent(new SoundEvent(SoundEventTypes.UNMUTE_MUSIC));
		}
		else
		{
			PlayerPrefs.SetInt("MUSIC_ENABLED", 0);
			DispatchEvent(new SoundEvent(SoundEventTypes.MUTE_MUSIC));
		}
	}
	
	private void OnOfflineScores(TEvent e)
	{
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, 
			"states.unity3d", 
			"CachedScoreState"));
	}
	
	private void OnStatistics(TEvent e)
	{
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, 
			"states.unity3d", 
			"StatisticsState"));
	}
	
	private void OnReset(TEvent e)
	{
		// Controls stay inert until ClearDataConfirmationCallback runs.
		DeactivateControls();
		
		ConfirmPopup.Configure("This will reset all saved statistics and settings.  "+
			"Are you sure you want to proceed?", 
			"YES", "NO", ClearDataConfirmationCallback);
		ConfirmPopup.Visible = true;
	}
	
	private void OnCredits(TEvent e)
	{
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, 
			"states.unity3d", 
			"CreditsState"));
	}
	
	/// <summary>
	/// On confirm, sound and music are turned on, and the handlers are called with null so their
	/// UNMUTE events go out; then the four statistics are zeroed. In both cases the popup hides and
	/// controls come back.
	/// </summary>
	private void ClearDataConfirmationCallback(bool confirmed)
	{
		if(confirmed)
		{
			PlayerPrefs.SetInt("SOUND_ENABLED", 1);
			PlayerPrefs.SetInt("MUSIC_ENABLED", 1);
			SoundToggle.IsToggled = true;
			MusicToggle.IsToggled = true;
			OnSoundToggle(null);
			OnMusicToggle(null);

			PlayerPrefs.SetInt("STATISTIC.GAMES_PLAYED", 0);
			PlayerPrefs.SetInt("STATISTIC.CHALLENGES_WON", 0);
			PlayerPrefs.SetInt("STATISTIC.TOTAL_POINTS_EARNED", 0);
			PlayerPrefs.SetInt("STATISTIC.HIGHEST_SCORE", 0);
		}
		ConfirmPopup.Visible = false;
		ActivateControls();
	}
}
