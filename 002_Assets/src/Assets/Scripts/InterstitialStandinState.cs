/*
 * Shows a house-ad texture as a timed interstitial, fitted to the screen, with a progress bar
 * along the bottom that fills over ten seconds. OnEnter starts the countdown and enables the
 * component, so Unity runs Update and OnGUI only while the interstitial is active. When time runs
 * out the state moves to GameplaySummaryState. A back press raises a shared confirmation popup,
 * fetched in OnLoad, and a confirmed quit clears the states down to MainMenuState.
 */
using UnityEngine;
using System.Collections;

public class InterstitialStandinState : GameState
{
    /// <summary>
    /// Countdown length in seconds, and also the divisor that turns the remaining time into the
    /// progress fraction.
    /// </summary>
    private static float _DEFAULT_INTERSTITIAL_DISPLAY_TIME = 10.0f;

    /// <summary>
    /// Must be assigned before Awake runs, because Awake reads its width and height.
    /// </summary>
    public Texture2D m_HouseAd;

    private Texture2D HouseAd
    {
        get { return m_HouseAd; }
    }

    private float mTimeRemaining;
    private float TimeRemaining
    {
        get { return mTimeRemaining; }
        set { mTimeRemaining = value; }
    }

    private Rect mDrawRect;
    private Rect DrawRect
    {
        get { return mDrawRect; }
        set { mDrawRect = value; }
    }

    private Texture2D mProgressBarBG;
    private Texture2D ProgressBarBG
    {
        get { return mProgressBarBG; }
        set { mProgressBarBG = value; }
    }

    private Texture2D mProgressBarProgress;
    private Texture2D ProgressBarProgress 
    {
        get { return mProgressBarProgress; }
        set { mProgressBarProgress = value; }
    }

    private ConfirmationPopup mConfirmPopup;
    private ConfirmationPopup ConfirmPopup
    {
        get { return mConfirmPopup; }
        set { mConfirmPopup = value; }
    }

    /// <summary>
    /// Maps onto the behaviour's enabled flag, so hiding the state also stops Unity calling Update
    /// and OnGUI.
    /// </summary>
    private bool Visible
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        // 1x1 textures for the bar, stretched to size with StretchToFill and tinted through
        // GUI.color in OnGUI.
        ProgressBarBG = new Texture2D(1, 1);
        ProgressBarProgress = new Texture2D(1, 1);
        ProgressBarBG.SetPixel(0, 0, Color.gray);
        ProgressBarProgress.SetPixel(0, 0, Color.green);

        float screenAR = ((float) Screen.width) / ((float) Screen.height);
        float adAR = ((float) HouseAd.width) / ((float) HouseAd.height);

        Rect adRect = DrawRect;
        // Fits the ad inside the screen and keeps its aspect ratio: a wider screen fills the
        // height, otherwise the width is filled. E.g. a 1280x720 screen (1.78) and a 1024x1024 ad
        // (1.0) give height 720 and width 720, then x = (1280-720)/2 = 280 and y = 0.
        if (screenAR > adAR)
        {
            adRect.height = (float) Screen.height;
            adRect.width = adAR * (float)Screen.height;
        }
        else
        {
            adRect.width = (float) Screen.width;
            adRect.height = ((float)Screen.width) / adAR;
        }

        adRect.x = (((float)Screen.width) - adRect.width) / 2.0f;
        adRect.y = (((float)Screen.height) - adRect.height) / 2.0f;

        DrawRect = adRect;

        // Starts hidden, and OnEnter turns it on.
        Visible = false;
    }

    protected void Update()
    {
        TimeRemaining = TimeRemaining - Time.deltaTime;

        if (TimeRemaining < 0)
        {
            OnComplete();
        }
    }

    protected void OnGUI()
    {
        GUI.DrawTexture(DrawRect, HouseAd, ScaleMode.ScaleToFit);

        // Fraction elapsed, from 0 on entry up to 1. E.g. 7.5 s left gives 1 - 7.5/10 = 0.25, so
        // the green bar spans a quarter of the screen width.
        float progress = 1.0f - (TimeRemaining / _DEFAULT_INTERSTITIAL_DISPLAY_TIME);

        GUI.color = Color.gray;
        GUI.DrawTexture(new Rect(0, Screen.height - 16, Screen.width, 16), ProgressBarBG, ScaleMode.StretchToFill);

        GUI.color = Color.green;
        GUI.DrawTexture(new Rect(0, Screen.height - 16, progress * Screen.width, 16), ProgressBarProgress, ScaleMode.StretchToFill);

        // Resets the tint so later GUI drawing is not coloured green.
        GUI.color = Color.white;

        if (ConfirmPopup.Visible)
        {
            ConfirmPopup.Draw();
        }
    }

    public override IEnumerator OnLoad()
    {
        AssetLoader loader = AssetLoader.Instance;
        yield return loader.StartCoroutine(base.OnLoad());

        // The popup comes from the ElreviaStateMachine component on the main camera. OnGUI, OnBack
        // and OnComplete all use it, so they depend on this load having finished.
        ConfirmPopup = (Camera.mainCamera.GetComponent(typeof(ElreviaStateMachine)) as ElreviaStateMachine).ConfirmationPopup;
    }

    public override void OnEnter(IGameState previous)
    {
        base.OnEnter(previous);

        TimeRemaining = _DEFAULT_INTERSTITIAL_DISPLAY_TIME;
        Visible = true;
    }

    public override bool OnBack(bool button)
    {
        // A second back press while the prompt is open counts as a yes and quits to the main menu.
        if (ConfirmPopup.Visible)
        {
            OnBackConfirmation(true);
        }
        else
        {
            ConfirmPopup.Configure("Are you sure you wish to quit, all game progress and scores will be lost.", "YES", "NO", OnBackConfirmation);
            ConfirmPopup.Visible = true;
        }

        // Returns false in both branches.
        return false;
    }

    private void OnComplete()
    {
        // Hides any open quit prompt before leaving, so it does not stay on screen.
        ConfirmPopup.Visible = false;
        DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "GameplaySummaryState"));
    }

    private void OnBackConfirmation(bool confirmed)
    {
        ConfirmPopup.Visible = false;
        if (confirmed)
        {
            DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
        }
    }
}
