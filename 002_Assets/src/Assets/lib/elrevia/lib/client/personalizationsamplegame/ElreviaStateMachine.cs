/*
 * Acts as the game's persistent state machine. On Awake it finds the scene's Theme and asks the
 * base machine to go to the default state prefab, with success and failure callbacks that only
 * log. It keeps its object across scene loads, and clearing the machine also resets the Theme.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class ElreviaStateMachine : GameStateMachine
{
	public GameObject defaultStatePrefab;
	public GUISkin defaultSkin;
	
	private Theme mTheme;
	
	public GameObject DefaultStatePrefab
	{
		get { return defaultStatePrefab; }
		set { defaultStatePrefab = value; }
	}

	public Theme Theme
	{
		get { return mTheme; }
		private set { mTheme = value; }
	}
	
	public GUISkin DefaultSkin
	{
		get { return defaultSkin; }
	}
	
	protected override void Awake()
	{
		base.Awake();

		Theme = FindObjectOfType(typeof(Theme)) as Theme;
		
		DispatchEvent( new GameStateMachineEvent( GameStateMachineEventTypes.GOTO_STATE, DefaultStatePrefab, OnInitializeSuccess, OnInitializeFail ) );
		
		DontDestroyOnLoad(GameObject);
	}

	protected override void OnStateMachineCleared(GameStateMachineEvent evt, IGameState state)
	{
		base.OnStateMachineCleared(evt, state);
		
		Theme.Reset();
	}
	
	private void OnInitializeSuccess()
	{
		Debug.Log("Success!");
	}
	
	private void OnInitializeFail()
	{
		Debug.Log("Fail!");
	}
}
