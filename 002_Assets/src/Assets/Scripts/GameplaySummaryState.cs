/*
 * Shows the results after a game and, based on the challenge manager's game mode, decides what
 * becomes of the score before returning to the main menu. OnEnter picks one popup per mode, and
 * the popup's answer lands in one of the confirmation handlers.
 */
using UnityEngine;

public class GameplaySummaryState : ScoreSubmissionResultState {
	#region Properties
	private int Score {
		get { return mScore; }
		set { mScore = value; }
	}
	#endregion
	
	#region Members
	private int mScore;
	#endregion
	
	#region Methods
	protected override void Awake() {
		base.Awake();
		AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);
	}

	protected override void RefreshElements() {
		base.RefreshElements();
		ConfirmButton.Label = "MAIN MENU";
	}

	protected override void OnConfirm(TEvent e) {
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
	}
	#endregion
	
	#region Event Handlers
	/// <summary>
	/// Records the score of the game carried by the game-over event.
	/// </summary>
	private void OnGameOver(TEvent e) {
		ElreviaEvent evt = e as ElreviaEvent;
		Score = evt.Game.CurrentScore;
	}

	/// <summary>
	/// Hides the popup and passes the YES or NO answer on to SubmitScores.
	/// </summary>
	private void OnSubmitCachedConfirmation(bool confirmed) {
		ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		popup.Visible = false;

		StartCoroutine(SubmitScores(confirmed));
	}

	/// <summary>
	/// Offline play: the only button is OK, so confirmed is not read, and the score is cached
	/// before clearing to the main menu.
	/// </summary>
	private void OnCachedScoreConfirmation(bool confirmed) {
		//Need to cache current score
		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CacheCurrentScore();

		ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		popup.Visible = false;
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
	}

	/// <summary>
	/// Guest play drops the score instead of caching it, then clears to the main menu.
	/// </summary>
	private void OnGuestModeConfirmation(bool confirmed) {
		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore = null;

		ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		popup.Visible = false;
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
	}
	
	public override void OnEnter(IGameState previous) {
		base.OnEnter(previous);

		ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		switch (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.GameMode) {
		case ElreviaGameMode.ONLINE:
			// With no cached scores, submission starts at once with false. Otherwise a prompt asks
			// first, and its wording switches with the count: 1 gives "offline score", 3 gives
			// "offline scores".
			int scoresCached = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Scores.Length;
			if (scoresCached == 0) {
				StartCoroutine(SubmitScores(false));
			}
			else if (scoresCached == 1){
				popup.Configure("You have " + scoresCached + " offline score, would you like to submit it now?",
				                "YES", "NO", OnSubmitCachedConfirmation);
				popup.Visible = true;
			}
			else {
				popup.Configure("You have " + scoresCached + " offline scores, would you like to submit them now?",
				                "YES", "NO", OnSubmitCachedConfirmation);
				popup.Visible = true;
			}
			break;
		case ElreviaGameMode.OfflineMode:
			// CurrentScore must be set here, because its Expire date and time fill the message.
			// The null second label leaves only the OK button.
			popup.Configure("You are playing in \"Offline Mode\". Your score will be cached for " + SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.ScoreSubmissionValidForDays + " " +
			                "days.  It must be submitted before " + SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore.Expire.ToShortDateString() + " " +
			                SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore.Expire.ToShortTimeString() + ".",
			                "OK", null, OnCachedScoreConfirmation);
			popup.Visible = true;
			break;
		// Any other mode is treated as guest play.
		default:
			popup.Configure("You are playing in \"Guest Mode\". Your score cannot be submitted or cached.  Please login to submit your scores.", 
			                "OK", null, OnGuestModeConfirmation);
			popup.Visible = true;
			break;
		}
	}
	
	private void LayoutOfflineMode() {
	}
	
	private void LayoutGuestMode() {
	}
	#endregion
}
