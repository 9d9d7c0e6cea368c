/*
 * Submits locally stored match scores and lets the player page through the server's results.
 * SubmitScores starts the submission, shows the loading overlay and polls for up to 5 seconds of
 * real time until OnScoreSubmissionResults fills Results from the SCORE_SUBMIT JSON response; with
 * nothing back, a popup offers Back. RefreshElements turns CurrentPage, CurrentRewardIndex and
 * Results into label texts and button enabled flags. It then calls Layout, which stacks elements
 * top to bottom and pads the reward label to fill spare height, and reapplies Visible so each
 * element follows those flags. The page and reward handlers change the indices and refresh again.
 */
using UnityEngine;
using System.Collections;

public class ScoreSubmissionResultState : ElreviaMenuState
{
    public Sprite2DButton pageButtonPrefab;
    
    public Sprite2D failGraphic;
    public Sprite2D successGraphic;
    
    /// <summary>
    /// True while a submission of cached scores is in flight; the results handler then clears the
    /// stored scores.
    /// </summary>
    private bool mSubmittingCache;
    
    private Sprite2DButton mPreviousChallengeButton;
    private Sprite2DButton mNextChallengeButton;

    private Sprite2DButton mPreviousRewardButton;
    private Sprite2DButton mNextRewardButton;
    
    private LabeledSprite2DButton mConfirmButton;
    
    private Text2D mPageLabel;
    private Text2D mDateLabel;
    private Text2D mScoreLabel;
    private Text2D mChallengeScoreLabel;
    private Text2D mRewardLabel;
    
    /// <summary>
    /// Zero-based index into Results of the shown result; the page label displays it plus one.
    /// </summary>
    private int mCurrentPage;
    /// <summary>
    /// Position in the current result's rewards of the first reward line shown; paging moves it by
    /// RewardsLines.
    /// </summary>
    private int mCurrentRewardIndex;
    /// <summary>
    /// Set by Layout to the number of newline characters in the padded reward text, which is how
    /// many reward lines fit.
    /// </summary>
    private int mRewardsLines;
    
    private ElreviaMatchScore[] mResults;
    
    protected bool SubmittingCache
    {
        get { return mSubmittingCache; }
        set { mSubmittingCache = value; }
    }
     protected Sprite2DButton PageButtonPrefab
    {
        get { return pageButtonPrefab; }
    }
    
    protected Sprite2D FailGraphic
    {
        get { return failGraphic; }
    }
    
    protected Sprite2D SuccessGraphic
    {
        get { return successGraphic; }
    }
    
    protected Sprite2DButton PreviousChallengeButton
    {
        get { return mPreviousChallengeButton; }
        set { mPreviousChallengeButton = value; }
    }
    
    protected Sprite2DButton NextChallengeButton
    {
        get { return mNextChallengeButton; }
        set { mNextChallengeButton = value; }
    }
    
    protected Sprite2DButton PreviousRewardButton
    {
        get { return mPreviousRewardButton; }
        set { mPreviousRewardButton = value; }
    }
    
    protected Sprite2DButton NextRewardButton
    {
        get { return mNextRewardButton; }
        set { mNextRewardButton = value; }
    }
    
    protected LabeledSprite2DButton ConfirmButton
    {
        get { return mConfirmButton; }
        set { mConfirmButton = value; }
    }
    
    protected Text2D PageLabel
    {
        get { return mPageLabel; }
        set { mPageLabel = value; }
    }
    
    protected Text2D DateLabel
    {
        get { return mDateLabel; }
        set { mDateLabel = value; }
    }
    
    protected Text2D ScoreLabel
    {
        get { return mScoreLabel; }
        set { mScoreLabel = value; }
    }
    
    protected Text2D ChallengeScoreLabel
    {
        get { return mChallengeScoreLabel; }
        set { mChallengeScoreLabel = value; }
    }
    
    protected Text2D RewardLabel
    {
        get { return mRewardLabel; }
        set { mRewardLabel = value; }
    }
    
    protected int CurrentPage
    {
        get { return mCurrentPage; }
        set { mCurrentPage = value; }
    }
    
    /// <summary>
    /// Current reward index.
    /// </summary>
    protected int CurrentRewardIndex
    {
        get { return mCurrentRewardIndex; }
        set { mCurrentRewardIndex = value; }
    }
    
    /// <summary>
    /// Number of reward lines to display.
    /// </summary>
    protected int RewardsLines
    {
        get { return mRewardsLines; }
        set { mRewardsLines = value; }
    }
    
    protected ElreviaMatchScore[] Results
    {
        get { return mResults; }
        set { mResults = value; }
    }
    
    /// <summary>
    /// Returns null instead of throwing when no results have arrived or CurrentPage is out of
    /// range, so callers test a single value.
    /// </summary>
    protected ElreviaMatchScore CurrentResult
    {
        get
        {
            if (Results == null ||
                CurrentPage < 0 ||
                CurrentPage >= Results.Length)
            {
                return null;
            }
            else
            {
                return Results[CurrentPage];
            }
        }
    }
    
    /// <summary>
    /// Reading returns the component's enabled flag. Setting also activates or deactivates the
    /// whole object tree, and setting true reapplies per-element visibility from Results and the
    /// buttons' InteractiveEnabled flags.
    /// </summary>
    protected virtual bool Visible
    {
        get
        {
            return this.enabled;
        }
        set
        {
            this.enabled = value;
            this.gameObject.SetActiveRecursively(value);

            if(value)
            {
                // With no results yet, every element is hidden and every button, including
                // confirm, is made non-interactive.
                if(Results == null)
                {
                    FailGraphic.Visible = false;
                    SuccessGraphic.Visible = false;
                    PageLabel.Visible = false;
                    PreviousChallengeButton.Visible = false;
                    PreviousChallengeButton.InteractiveEnabled = false;
                    NextChallengeButton.Visible = false;
                    NextChallengeButton.InteractiveEnabled = false;
                    DateLabel.Visible = false;
                    ScoreLabel.Visible = false;
                    ChallengeScoreLabel.Visible = false;
                    RewardLabel.Visible = false;
                    PreviousRewardButton.Visible = false;
                    PreviousRewardButton.InteractiveEnabled = false;
                    NextRewardButton.Visible = false;
                    NextRewardButton.InteractiveEnabled = false;
                    ConfirmButton.Visible = false;
                    ConfirmButton.InteractiveEnabled = false;
                }
                else if (CurrentResult != null &&
                         CurrentResult.Accepted)
                {
                    // BeatChallenge 0 shows the fail graphic and above 0 shows the success
                    // graphic; a negative value shows neither.
                    FailGraphic.Visible = CurrentResult != null && CurrentResult.BeatChallenge == 0;
                    SuccessGraphic.Visible = CurrentResult != null && CurrentResult.BeatChallenge > 0;
                    PageLabel.Visible = true;
                    DateLabel.Visible = true;
                    ScoreLabel.Visible = true;
                    ChallengeScoreLabel.Visible = true;
                    RewardLabel.Visible = CurrentResult.Rewards.Count > 0;
                    // The confirm and paging buttons are shown exactly when RefreshElements
                    // enabled them.
                    ConfirmButton.Visible = ConfirmButton.InteractiveEnabled;
                    // The page label shows only when there is more than one result, e.g. it is
                    // hidden for a single result.
                    PageLabel.Visible = (Results != null && Results.Length > 1);
                    PreviousChallengeButton.Visible = PreviousChallengeButton.InteractiveEnabled;
                    NextChallengeButton.Visible = NextChallengeButton.InteractiveEnabled;
                    PreviousRewardButton.Visible = PreviousRewardButton.InteractiveEnabled;
                    NextRewardButton.Visible = NextRewardButton.InteractiveEnabled;
                }
                else
                {
                    // This branch covers an unaccepted result or an out-of-range page: text labels
                    // stay visible, but the graphics, rewards and reward arrows are hidden.
                    FailGraphic.Visible = false;
                    SuccessGraphic.Visible = false;
                    PageLabel.Visible = true;
                    DateLabel.Visible = true;
                    ScoreLabel.Visible = true;
                    ChallengeScoreLabel.Visible = true;
                    RewardLabel.Visible = false;
                    ConfirmButton.Visible = ConfirmButton.InteractiveEnabled;
                    PageLabel.Visible = (Results != null && Results.Length > 1);
                    PreviousChallengeButton.Visible = PreviousChallengeButton.InteractiveEnabled;
                    NextChallengeButton.Visible = NextChallengeButton.InteractiveEnabled;
                    PreviousRewardButton.Visible = false;
                    NextRewardButton.Visible = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Clears Results before starting, so the wait loop below ends only on a fresh response or the
    /// timeout.
    /// </summary>
    public IEnumerator SubmitScores(bool withCached)
    {
        SubmittingCache = withCached;
        Results = null;
        ElreviaChallengeManager.Instance.SubmitScores(withCached);

        LoadingOverlay overlay = GameStateMachine.Instance.LoadingOverlay;
        overlay.StartDownloading();
        overlay.Visible = true;
        overlay.ShowElreviaLogo = false;
        
        // Lets the main camera render both the overlay's loading layers and the non-loading layers
        // while waiting.
        Camera.main.cullingMask = overlay.nonLoadingLayers.value | overlay.loadingLayers.value;
        float startTime = Time.realtimeSinceStartup;
        
        // Polls once per frame for up to 5 seconds of real time, which ignores Time.timeScale;
        // OnScoreSubmissionResults ends the wait by assigning Results.
        while(Results == null &&
              Time.realtimeSinceStartup - startTime < 5f)
        {
            yield return new WaitForEndOfFrame();
        }
        
        overlay.ShowElreviaLogo = true;
        overlay.Visible = false;
        
        // An empty result array is handled the same as no response.
        if(Results == null ||
           Results.Length == 0)
        {
            // network error!!
            ConfirmationPopup popup = GameStateMachine.Instance.ConfirmationPopup;
            popup.Configure("Failed to submit scores, please check your network connection and try again.?", "Back", null, OnBackConfirmation);
            popup.Visible = true;
        }
        else
        {
            RefreshElements();
        }
    }
    
    /// <summary>
    /// The response listener is registered at load. All elements are created before the first
    /// RefreshElements, which reads every one of them.
    /// </summary>
    public override IEnumerator OnLoad()
    {
        AssetLoader loader = AssetLoader.Instance;
        yield return loader.StartCoroutine( base.OnLoad() );
        this.AddEventListener( JSONEventTypes.RESPONSE, OnScoreSubmissionResults, ElreviaJSONMessageTypes.SCORE_SUBMIT );
        
        CreateSmallElreviaLogo();
        CreateHeader();
        LoadElements();
        RefreshElements();
    }
    
    public override void OnEnter(IGameState previous)
    {
        base.OnEnter(previous);
        
        // Every type except exactly GameplaySummaryState submits cached scores on entry, or shows
        // a popup when there is no network.
        if (GetType() != typeof (GameplaySummaryState)) 
        {
            if ( ElreviaChallengeManager.Instance.HasNetworkConnection )
            {
                StartCoroutine (SubmitScores (true));
            }
            else
            {
                ConfirmationPopup popup = GameStateMachine.Instance.ConfirmationPopup;
                popup.Configure ("Network connection unavailable, please check your network connection and try again.", "Back", null, OnBackConfirmation);
                popup.Visible = true;
            }
        }
        
        // StartCoroutine runs SubmitScores up to its first yield, so Results is already null here
        // and the no-results view shows while waiting.
        Visible = true;
    }
    
    public override void OnExit()
    {
        base.OnExit();

        Visible = false;
    }
    
    /// <summary>
    /// Hides this screen when another state is pushed over it.
    /// </summary>
    public override void OnPush()
    {
        base.OnPush ();
        
        Visible = false;
    }
    
    /// <summary>
    /// Makes all four arrows from one prefab, rotated 90 degrees in opposite directions for
    /// previous and next, with the reward arrows at half scale. The label texts are placeholders
    /// until RefreshElements writes them.
    /// </summary>
    protected virtual void LoadElements()
    {
        Sprite2DButton prev = GameObject.Instantiate(PageButtonPrefab) as Sprite2DButton;
        prev.name = "PreviousChallengeButton";
        prev.Transform.parent = this.Transform;
        prev.Transform.Rotate(new Vector3(0f, 0f, 90f));
        prev.AddEventListener(ButtonEventTypes.ACTIVATED, OnPreviousChallenge);
        PreviousChallengeButton = prev;
        
        Sprite2DButton next = GameObject.Instantiate(PageButtonPrefab) as Sprite2DButton;
        next.name = "NextChallengeButton";
        next.Transform.parent = this.Transform;
        next.Transform.Rotate(new Vector3(0f, 0f, -90f));
        next.AddEventListener(ButtonEventTypes.ACTIVATED, OnNextChallenge);
        NextChallengeButton = next;
        
        prev = GameObject.Instantiate(PageButtonPrefab) as Sprite2DButton;
        prev.name = "PreviousResultButton";
        prev.Transform.parent = this.Transform;
        prev.Transform.Rotate(new Vector3(0f, 0f, 90f));
        prev.AddEventListener(ButtonEventTypes.ACTIVATED, OnPreviousReward);
        prev.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        PreviousRewardButton = prev;
        
        next = GameObject.Instantiate(PageButtonPrefab) as Sprite2DButton;
        next.name = "NextResultButton";
        next.Transform.parent = this.Transform;
        next.Transform.Rotate(new Vector3(0f, 0f, -90f));
        next.AddEventListener(ButtonEventTypes.ACTIVATED, OnNextReward);
        next.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        NextRewardButton = next;
        
        ConfirmButton = CreateButton("MAIN MENU", "ScoreSubmissionResultButton");
        ConfirmButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnConfirm);
        
        PageLabel = CreateLabel("1000 / 1000", "PageLabel");
        
        DateLabel = CreateLabel("Default Date", "DateLabel");
        
        ChallengeScoreLabel = CreateLabel("Default Challenge Score", "ChallengeScoreLabel");
        
        ScoreLabel = CreateLabel("Default Score", "ScoreLabel");
        
        RewardLabel = CreateLabel("Rewards\n", "RewardLabel");
    }
    
    /// <summary>
    /// Stacks seven rows downward from just below the logo, then shares the leftover height equally
    /// between the six gaps.
    /// </summary>
    protected virtual void Layout()
    {
        Header.Y = Screen.height / 2;
        
        float top = Screen.height / 2 + 2 * Logo.offset.y - ButtonVerticalMargin;
        float bottom = -Screen.height/2 + ButtonVerticalMargin;
        // available is the height between the two bounds; a top of 300 and bottom of -390 give
        // 690.
        float available = Mathf.Abs(top - bottom);
        
        float usedSpace = 0f;
        // usedSpace sums each row's height plus one margin; the page row counts the tallest of the
        // two arrows and the page label.
        usedSpace += Mathf.Max(new float[3]{
            PreviousChallengeButton.Height,
            NextChallengeButton.Height,
            PageLabel.Height
        }) + ButtonVerticalMargin;
        usedSpace += DateLabel.Height + ButtonVerticalMargin;
        usedSpace += ScoreLabel.Height + ButtonVerticalMargin;
        usedSpace += ChallengeScoreLabel.Height + ButtonVerticalMargin;
        usedSpace += RewardLabel.Height + ButtonVerticalMargin;
        usedSpace += ConfirmButton.Height + ButtonVerticalMargin;
        usedSpace += Mathf.Max(FailGraphic.Height, SuccessGraphic.Height);
        string text = RewardLabel.Text.text;
        
        // lines counts newline characters, so "Rewards\n" starts at 1. The loop adds empty lines
        // and re-measures the label until the rows fill or exceed the available height.
        int lines = text.Split('\n').Length - 1;
        while(available - usedSpace > 0)
        {
            usedSpace -= RewardLabel.Height;
            text += "\n";
            RewardLabel.Text.text = text;
            usedSpace += RewardLabel.Height;
            lines++;
        }
        RewardsLines = lines;
        
        // After padding the leftover is zero or negative and is split over six gaps; a 12-unit
        // overshoot gives 10 - 2 = 8 per gap.
        float space = ButtonVerticalMargin + ((available - usedSpace) / 6f);
        
        float y = top;
        
        // The page label and both challenge arrows share one row centre, and the arrows sit a
        // margin in from each side.
        PageLabel.Y = y - PageLabel.Height / 2f;
        PageLabel.X = 0f;
        PreviousChallengeButton.Y = y - PageLabel.Height / 2f;
        PreviousChallengeButton.X = -Screen.width / 2 + ButtonVerticalMargin + PreviousChallengeButton.Width / 2f;
        NextChallengeButton.Y = y - PageLabel.Height / 2f;
        NextChallengeButton.X = Screen.width / 2 - ButtonVerticalMargin - PreviousChallengeButton.Width / 2f;
        
        y -= PageLabel.Height + space;
        
        if (CurrentResult != null)
        {
            // Both graphics share the slot of the taller one; only the graphic matching
            // BeatChallenge is positioned.
            Sprite2D graphic = CurrentResult.BeatChallenge > 0 ? SuccessGraphic : FailGraphic;
            graphic.Y = y - Mathf.Max(FailGraphic.Height, SuccessGraphic.Height) / 2f;
            graphic.X = 0f;
        }
        
        // The graphic slot is reserved even when no result is shown.
        y -= Mathf.Max(FailGraphic.Height, SuccessGraphic.Height) + space;
        
        DateLabel.Y = y - DateLabel.Height / 2f;
        DateLabel.X = 0f;
        
        y -= DateLabel.Height + space;
        
        ScoreLabel.Y = y - ScoreLabel.Height / 2f;
        ScoreLabel.X = 0f;
        
        y -= ScoreLabel.Height + space;
        
        ChallengeScoreLabel.Y = y - ChallengeScoreLabel.Height / 2f;
        ChallengeScoreLabel.X = 0f;
        
        y -= ChallengeScoreLabel.Height + space;
        
        // The reward arrows flank the reward label at its vertical centre.
        RewardLabel.Y = y - RewardLabel.Height / 2f;
        RewardLabel.X = 0f;
        PreviousRewardButton.Y = y - RewardLabel.Height / 2f;
        PreviousRewardButton.X = -Screen.width / 2 + ButtonVerticalMargin + PreviousChallengeButton.Width / 2f;
        NextRewardButton.Y = y - RewardLabel.Height / 2f;
        NextRewardButton.X = Screen.width / 2 - ButtonVerticalMargin - PreviousChallengeButton.Width / 2f;

        y -= RewardLabel.Height + space;
        
        ConfirmButton.Y = y - ConfirmButton.Height / 2f;
        ConfirmButton.X = 0;
        
        y -= ConfirmButton.Height + space;
    }
    
    /// <summary>
    /// Writes the texts and button enabled flags for CurrentPage and CurrentRewardIndex, then lays
    /// out and reapplies Visible so visibility follows the new flags.
    /// </summary>
    protected virtual void RefreshElements()
    {
        ConfirmButton.Label = "MAIN MENU";
        
        int resultsCount = Results != null ? Results.Length : 0;
        // CurrentPage 0 with 3 results shows "1 / 3"; with no results it shows "1 / 0".
        PageLabel.Text.text = (CurrentPage+1) + " / " + resultsCount;

        PreviousChallengeButton.InteractiveEnabled = CurrentPage > 0;
        ConfirmButton.InteractiveEnabled = Results != null && resultsCount > 0;
        // With 3 results, Next is enabled on pages 0 and 1 and Previous on pages 1 and 2; with
        // none, both are off because 0 < -1 is false.
        NextChallengeButton.InteractiveEnabled = CurrentPage < resultsCount - 1;
        
        if (CurrentResult != null)
        {
            if(CurrentResult.Accepted)
            {
                // Format "d" is the current culture's short date pattern.
                DateLabel.Text.text = "Date: " + CurrentResult.Date.ToString("d");
                ScoreLabel.Text.text = "Score: " + CurrentResult.Score;
                ChallengeScoreLabel.Text.text = "Challenge: " + CurrentResult.ChallengeScore;
                
                if (CurrentResult.Rewards.Count > 0)
                {
                    RewardLabel.Text.text = "Rewards";

                    PreviousRewardButton.InteractiveEnabled = CurrentRewardIndex > 0;
                    // Next stays enabled while a later window exists; with 7 rewards and 3 lines,
                    // indices 0 to 3 enable it.
                    NextRewardButton.InteractiveEnabled = CurrentRewardIndex < CurrentResult.Rewards.Count - RewardsLines;
                    
                    string rewards = "Rewards\n";
                    int i = 0;
                    // Keeps only rewards whose enumeration position falls in the half-open range
                    // from CurrentRewardIndex to CurrentRewardIndex + RewardsLines.
                    foreach(System.Collections.Generic.KeyValuePair<string, string> pair in CurrentResult.Rewards)
                    {
                        if(i >= CurrentRewardIndex &&
                           i < CurrentRewardIndex + RewardsLines)
                        {
                            rewards += pair.Key + " : " + pair.Value + "\n";
                        }
                        i++;
                    }

                    RewardLabel.Text.text = rewards;
                }
                else
                {
                    PreviousRewardButton.InteractiveEnabled = false;
                    NextRewardButton.InteractiveEnabled = false;
                }
            }
            else
            {
                DateLabel.Text.text = "Date: " + CurrentResult.Date.ToString("d");
                ScoreLabel.Text.text = "Score: " + CurrentResult.Score;
                // An unaccepted result keeps its date and score, and the Visible setter hides the
                // reward elements for it.
                ChallengeScoreLabel.Text.text = "Challenge: Expired!";
            }
        }
        
        Layout();
        // Assigning Visible to itself re-runs the setter, which applies per-element visibility for
        // the refreshed state.
        Visible = Visible;
    }

    private void OnPreviousChallenge(TEvent e)
    {
        // Changing page resets the reward window to its first lines; the page is clamped at 0.
        CurrentPage--;
        CurrentPage = Mathf.Max(0, CurrentPage);
        CurrentRewardIndex = 0;
        RefreshElements();
    }
    
    private void OnNextChallenge(TEvent e)
    {
        CurrentPage++;
        CurrentPage = Mathf.Min(Results.Length, CurrentPage);
        CurrentRewardIndex = 0;
        RefreshElements();
    }
    
    private void OnPreviousReward(TEvent e)
    {
        // Moves back one window, not below 0; index 3 with 3 lines goes to 0.
        CurrentRewardIndex -= RewardsLines;
        CurrentRewardIndex = Mathf.Max(0, CurrentRewardIndex);
        RefreshElements();
    }
    
    private void OnNextReward(TEvent e)
    {
        CurrentRewardIndex += RewardsLines;
        // Moves forward one window, but no further than the last full one; with 7 rewards and 3
        // lines, 0 goes to 3, then 3 goes to min(4, 6) = 4.
        CurrentRewardIndex = Mathf.Min(CurrentResult.Rewards.Count - RewardsLines, CurrentRewardIndex);
        RefreshElements();
    }
    
    protected virtual void OnConfirm(TEvent e)
    {
        // Goes to MainMenuState, identified by the states.unity3d and MainMenuState names.
        DispatchEvent( new GameStateMachineEvent( GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "MainMenuState" ) );
    }
    
    private void OnScoreSubmissionResults(TEvent e)
    {
        // Uses the response's first message. Each Results[i] takes Score and ChallengeScore from
        // Scores[i], so Results needs at least as many entries as Scores.
        ElreviaJSONScoreSubmissionMessage message = (e as ElreviaJSONEvent).Messages[0] as ElreviaJSONScoreSubmissionMessage;
        for(int i = 0; i < message.Scores.Length; i++)
        {
            message.Results[i].Score = message.Scores[i].Score;
            message.Results[i].ChallengeScore = message.Scores[i].ChallengeScore;
        }
        // Copies the results in reverse, so the last returned result becomes page 0.
        Results = new ElreviaMatchScore[message.Results.Length];
        for(int i = 0, j = message.Results.Length - 1; i < message.Results.Length && j >= 0; i++, j--)
        {
            Results[i] = message.Results[j];
        }
        CurrentPage = 0;
        CurrentRewardIndex = 0;
        
        // Stored scores are cleared only when this submission was of cached scores.
        if(SubmittingCache)
        {
            ElreviaChallengeManager.Instance.ClearScores();
        }
        SubmittingCache = false;
        RefreshElements();
    }
    
    /// <summary>
    /// Dispatches BACK to return to the previous state whatever the popup's answer was.
    /// </summary>
    private void OnBackConfirmation(bool confirmed)
    {
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
    }
}
