/*
 * Shows a full-screen GUITexture for a set time, then asks the state machine to clear to the next
 * state. OnEnter starts the countdown that Update runs. When the splash is skippable, a
 * TouchButton covering the whole screen ends it early.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class SplashScreenState : GameState {
	
	private GameState NextState { get { return m_NextState; } }
	private float DisplayTime { get { return m_DisplayTime; } }
	private bool Skippable { get { return m_Skippable; } }
	
	
	private float DisplayTimeRemaining { get; set; }
	private GUITexture Texture { get; set; }
	private TouchButton SkipButton { get; set; }
	
	public GameState m_NextState;
	public float m_DisplayTime;
	public bool m_Skippable;
	
	protected override void Awake () {
		base.Awake();
		if (Skippable) {
			SkipButton = (gameObject.AddComponent<TouchButton>()) as TouchButton;
			SkipButton.TouchBounds = new Rect(0, 0, Screen.width, Screen.height);
		}
		
		Texture = GetComponent<GUITexture>();
		// The height is scaled by one minus width over height, so a 480 by 800 screen gives 1 -
		// 0.6 = 0.4.
		float aspectRatio = 1 - ((float)Screen.width / (float)Screen.height);
		Texture.transform.localScale = new Vector3(1, aspectRatio, 1);
		
		// Update does not count down until OnEnter resets the timer and enables the component
		// again.
		enabled = false;
	}
	
	private void Update () {
		DisplayTimeRemaining -= Time.deltaTime;
		if (DisplayTimeRemaining < 0) Complete();
	}
	
	public override void OnEnter(IGameState previous) {
		base.OnEnter(previous);
		
		DisplayTimeRemaining = DisplayTime;
		
		if (SkipButton) SkipButton.AddEventListener(ButtonEventTypes.ACTIVATED, OnSkip);
		
		enabled = true;
	}
	
	/// <summary>
	/// A physical button press returns false, and any other call returns true.
	/// </summary>
	public override bool OnBack (bool button) {
		if (button) return false;
		
		// some splash screens might not want to respond to back
		return true;
	}
	
	private void OnSkip (TEvent e) {
		Complete();
	}
	
	private void Complete ()  {
		EventSystem.TriggerEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, NextState.gameObject));
	}
}
