/*
 * Builds the in-game pause menu and stacks its controls vertically between the header and the
 * bottom of the screen. OnLoad lets the base state load its assets, then creates the logo, header,
 * resume, powerups and quit buttons and the sound and music toggles. Layout positions them, both
 * at the end of OnLoad and each time the state is enabled. Resume sends BACK, powerups moves to
 * the powerups sub-state, and quit or the hardware back key opens the shared confirmation popup
 * with every control disabled until the popup answers. Toggles store their setting in PlayerPrefs
 * and dispatch mute or unmute sound events.
 */
using System.Collections;

using UnityEngine;

internal class PauseMenuState : ElreviaMenuState {
	protected override void EnableState() {
		base.EnableState();
		Layout();
	}

	public override IEnumerator OnLoad() {
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;

		// This bundle/state pair is the same one OnPowerups targets with GOTO_STATE.
		SubStates.Add("PowerupsState", "states.unity3d");

		// load required assets (but central mono behaviour during its normal update cycle)
		yield return loader.StartCoroutine(base.OnLoad());

		CreateLargeElreviaLogo();

		CreateHeader();

		ResumeButton = CreateButton("Resume Game", "resume button");
		ResumeButton.AddEventListener(ButtonEventTypes.DOWN, OnResume);
		
		PowerupsButton = CreateButton("Powerups", "powerups button");
		PowerupsButton.AddEventListener(ButtonEventTypes.DOWN, OnPowerups);

		MainMenuButton = CreateButton("Quit to Main Menu", "quit button");
		MainMenuButton.AddEventListener(ButtonEventTypes.DOWN, OnQuit);
		
		SoundsLabel = CreateLabel("Sound", "soundlabel");
		SoundToggle = CreateToggle("Off", "On", "soundtoggle");
		// A missing key reads as 0, so the toggle starts off unless SOUND_ENABLED was stored as a
		// positive value.
		SoundToggle.IsToggled = PlayerPrefs.GetInt("SOUND_ENABLED", 0) > 0;
		SoundToggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnSoundToggle);
		
		MusicLabel = CreateLabel("Music", "musiclabel");
		MusicToggle = CreateToggle("Off", "On", "musictoggle");
		MusicToggle.IsToggled = PlayerPrefs.GetInt("MUSIC_ENABLED", 0) > 0;
		MusicToggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnMusicToggle);

		// The popup belongs to the ElreviaStateMachine on the main camera and is shared, which is
		// why each caller configures its text and callback before showing it.
		ConfirmPopup = (Camera.mainCamera.GetComponent(typeof(ElreviaStateMachine)) as ElreviaStateMachine).ConfirmationPopup;

		Layout();
	}

	/// <summary>
	/// Returns true for a non-button back so the event passes on down the stack. Returns false
	/// after a button back so nothing below reacts while the confirmation is pending.
	/// </summary>
	public override bool OnBack(bool button) {
		// drain this event: we never respond to HW back, but need to send one down the stack
		if (!button) {
			return true;
		}

		// back key has same effect as 'quit' button
		if (ConfirmPopup.Visible) {
			// A second back press while the popup is showing counts as "YES", so pressing back
			// twice quits to the main menu.
			OnMainMenuConfirmation(true);
		} else {
			ConfirmPopup.Configure("Are you sure you wish to quit, all game progress and scores will be lost.", "YES", "NO", OnMainMenuConfirmation);
			DisableControls();
			ConfirmPopup.Visible = true;
		}

		// block remainder, 'confirmation' will continue after either OK/CANCEL
		return false;
	}

	#region properties
	private Sprite2DButton ResumeButton {
		get {
			return _resumeButton;
		}
		set {
			_resumeButton = value;
		}
	}

	private Text2D SoundsLabel {
		get {
			return _soundsLabel;
		}
		set {
			_soundsLabel = value;
		}
	}

	private ElreviaToggle SoundToggle {
		get {
			return _soundToggle;
		}
		set {
			_soundToggle = value;
		}
	}

	private Text2D MusicLabel {
		get {
			return _musicLabel;
		}
		set {
			_musicLabel = value;
		}
	}

	private ElreviaToggle MusicToggle {
		get {
			return _musicToggle;
		}
		set {
			_musicToggle = value;
		}
	}

	private Sprite2DButton PowerupsButton {
		get {
			return _powerupsButton;
		}
		set {
			_powerupsButton = value;
		}
	}

	private Sprite2DButton MainMenuButton {
		get {
			return _mainMenuButton;
		}
		set {
			_mainMenuButton = value;
		}
	}
	
	private ConfirmationPopup ConfirmPopup {
		get {
			return _confirmPopup;
		}
		set {
			_confirmPopup = value;
		}
	}
	private Sprite2DButton _resumeButton;
	private Text2D _soundsLabel;
	private ElreviaToggle _soundToggle;
	private Text2D _musicLabel;
	private ElreviaToggle _musicToggle;
	private Sprite2DButton _powerupsButton;
	private Sprite2DButton _mainMenuButton;
	private ConfirmationPopup _confirmPopup;
	#endregion

	#region pause button callbacks
	private void OnResume(TEvent e) {
		Debug.Log("OnResume");
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
	}

	private void OnPowerups(TEvent e) {
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "PowerupsState"));
	}

	private void OnQuit(TEvent e) {
		ConfirmPopup.Configure("Are you sure you wish to quit, all game progress and scores will be lost.", "YES", "NO", OnMainMenuConfirmation);
		DisableControls();
		ConfirmPopup.Visible = true;
	}

	private void OnSoundToggle(TEvent evt) {
		if (SoundToggle.IsToggled) {
			PlayerPrefs.SetInt("SOUND_ENABLED", 1);
			DispatchEvent(new SoundEvent(SoundEventTypes.UNMUTE));
		} else {
			PlayerPrefs.SetInt("SOUND_ENABLED", 0);
			DispatchEvent(new SoundEvent(SoundEventTypes.MUTE));
		}
	}

	private void OnMusicToggle(TEvent evt) {
		if (MusicToggle.IsToggled) {
			PlayerPrefs.SetInt("MUSIC_ENABLED", 1);
			DispatchEvent(new SoundEvent(SoundEventTypes.UNMUTE_MUSIC));
		} else {
			PlayerPrefs.SetInt("MUSIC_ENABLED", 0);
			DispatchEvent(new SoundEvent(SoundEventTypes.MUTE_MUSIC));
		}
	}

	private void OnMainMenuConfirmation(bool confirmed) {
		if (confirmed) {
			DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState", null, null));
		}
		ConfirmPopup.Visible = false;
		EnableControls();
	}
	#endregion


	private void Layout() {
		// Example: Screen.height 800 and Logo.offset.y -100 give 400 - 200 = 200. Screen.height /
		// 2 is integer division.
		float logoBottomEdge = (Screen.height / 2) + 2 * Logo.offset.y;
		float buttonWidth = Screen.width - (2 * ButtonHorizontalMargin);

		// header sits directly below the logo
		float yloc = logoBottomEdge - Header.Height / 2;
		Header.Y = yloc;
		yloc -= Header.Height / 2;
		float bottomEdge = (Screen.height / -2) + ButtonHorizontalMargin;
		float bottomBarHeight = Mathf.Abs(logoBottomEdge - bottomEdge);
		// The stack height is the sum of the control heights plus three half-margin gaps. Whatever
		// space is left over (movement) is split, so half of it goes above the resume button.
		float stackHeight = SoundToggle.Height +
							MusicToggle.Height +
							MainMenuButton.Height +
							ResumeButton.Height +
							(3 * ButtonHorizontalMargin / 2);
		// The powerups button only takes up room in the stack when the current challenge has
		// powerups.
		if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.HasPowerups) {
			stackHeight += PowerupsButton.Height;
		}
		float movement = bottomBarHeight - stackHeight;

		yloc -= movement / 2;
		ResumeButton.Y = yloc;
		
		if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.HasPowerups) {
			// Each step moves down by half the current control, half a margin and half the next
			// control, so the gap between control edges is half a margin.
			yloc -= (ResumeButton.Height / 2) + (ButtonHorizontalMargin / 2) + (PowerupsButton.Height / 2);
			PowerupsButton.GameObject.SetActiveRecursively(true);
			PowerupsButton.Visible = true;
			PowerupsButton.Y = yloc;
			PowerupsButton.InteractiveEnabled = true;
			yloc -= (PowerupsButton.Height / 2) + (ButtonHorizontalMargin / 2) + (MusicToggle.Height / 2);
		} else {
			yloc -= (ResumeButton.Height / 2) + (ButtonHorizontalMargin / 2) + (MusicToggle.Height / 2);
			PowerupsButton.GameObject.SetActiveRecursively(false);
			PowerupsButton.Visible = false;
			PowerupsButton.InteractiveEnabled = false;
			// Besides being deactivated and made non-interactive, the hidden button is parked far
			// off screen.
			PowerupsButton.Y = 2000;
		}
		
		// Each toggle is a third of the inner width, with its right edge on the right margin. Its
		// label is anchored middle-left at the left margin on the same row.
		MusicToggle.Width = buttonWidth / 3;
		MusicToggle.X = (Screen.width / 2) - ButtonHorizontalMargin - (MusicToggle.Width / 2);
		MusicToggle.Y = yloc;
		MusicLabel.Text.anchor = TextAnchor.MiddleLeft;
		MusicLabel.X = (-Screen.width / 2) + ButtonHorizontalMargin;
		MusicLabel.Y = yloc;
		
		yloc -= (MusicToggle.Height / 2) + (ButtonHorizontalMargin / 2) + (SoundToggle.Height / 2);
		SoundToggle.Width = buttonWidth / 3;
		SoundToggle.X = (Screen.width / 2) - ButtonHorizontalMargin - (SoundToggle.Width / 2);
		SoundToggle.Y = yloc;
		SoundsLabel.Text.anchor = TextAnchor.MiddleLeft;
		SoundsLabel.X = (-Screen.width / 2) + ButtonHorizontalMargin;
		SoundsLabel.Y = yloc;
		
		yloc -= (SoundsLabel.Height / 2) + (ButtonHorizontalMargin / 2) + (MainMenuButton.Height / 2);
		MainMenuButton.Y = yloc;
	}

	/// <summary>
	/// Reverses DisableControls after the confirmation popup closes. Each control is skipped while
	/// it is still null, for example before OnLoad has created it.
	/// </summary>
	private void EnableControls() {
		if (ResumeButton != null) {
			ResumeButton.InteractiveEnabled = true;
		}
		if (SoundToggle != null) {
			SoundToggle.InteractiveEnabled = true;
		}
		if (MusicToggle != null) {
			MusicToggle.InteractiveEnabled = true;
		}
		if (PowerupsButton != null) {
			PowerupsButton.InteractiveEnabled = true;
		}
		if (MainMenuButton != null) {
			MainMenuButton.InteractiveEnabled = true;
		}
	}

	/// <summary>
	/// Called before the confirmation popup is shown, so the menu underneath cannot be pressed
	/// while it is open.
	/// </summary>
	private void DisableControls() {
		if (ResumeButton != null) {
			ResumeButton.InteractiveEnabled = false;
		}
		if (SoundToggle != null) {
			SoundToggle.InteractiveEnabled = false;
		}
		if (MusicToggle != null) {
			MusicToggle.InteractiveEnabled = false;
		}
		if (PowerupsButton != null) {
			PowerupsButton.InteractiveEnabled = false;
		}
		if (MainMenuButton != null) {
			MainMenuButton.InteractiveEnabled = false;
		}
	}
}
