/*
 * Keeps the game's screens on a stack, with the top as the current state, plus a dictionary of
 * loaded but inactive states keyed by object name. Events drive it. GOTO_STATE and PRELOAD_STATE
 * start coroutines on AssetLoader that reuse a preloaded state, instantiate a given prefab, or
 * load one from a bundle. BACK and BACK_BUTTON pop the top state or, at the last state, ask to
 * quit, and RESET pops down to one state. CLEAR exits every state, keeps only the target among the
 * parked ones, resets EventSystem and then goes to the target. Quitting unloads all parked states
 * and may show an exit advert first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public abstract class GameStateMachine : SingletonMonoEventDispatcher< GameStateMachine >
{
	/// <summary>
	/// Called once a state operation finishes; the state argument may be null.
	/// </summary>
	private delegate void GameStateLoadedCallback( GameStateMachineEvent evt, IGameState state );
	
	//###################################
	// Editable Properties
	//###################################
	
	public ConfirmationPopup confirmationPopup;
	public LoadingOverlay m_LoadingOverlay;
	
	/// <summary>
	/// Set in the inspector; WebLoginMediator builds its Java class name from it.
	/// </summary>
	public string packageName;
	public string PackageName
	{
		get { return packageName;    }
	}
	
	
	
	//###################################
	// Declarations
	//###################################
	private Stack< IGameState > mStateStack = null;
	/// <summary>
	/// Parked states, keyed by the GameObject name given when they were loaded or instantiated.
	/// </summary>
	private Dictionary< string, IGameState > mPreloadedStates = null;
	private Camera mCamera;
	private bool m_exitAdvertShown;
	
	//###################################
	// Properties
	//###################################
	
	private Stack< IGameState > StateStack
	{
		get { return mStateStack;	}
		set { mStateStack = value; }
	}
	
	private Dictionary< string, IGameState > PreloadedStates
	{
		get { return mPreloadedStates;	}
		set { mPreloadedStates = value; }
	}
	
	private Camera Camera
	{
		get { return mCamera;	}
		set { mCamera = value; }
	}
	
	public IGameState CurrentState
	{
		get {
			if( StateStack.Count > 0 )
			{
				return StateStack.Peek();
			}
			return null;
		}
	}
	
	public ConfirmationPopup ConfirmationPopup
	{
		get { return confirmationPopup; }
	}
	
	public LoadingOverlay LoadingOverlay
	{
		get { return m_LoadingOverlay; }
	}

	private bool ExitAdvertShown {
		get { return m_exitAdvertShown; }
		set { m_exitAdvertShown = value; }
	}
	
	//###################################
	// MonoBehaviour Methods
	//###################################
	protected override void Awake()
	{
		base.Awake();
		
		Camera = Camera.mainCamera;
		ExitAdvertShown = false;

		StateStack = new Stack< IGameState >();
		PreloadedStates = new Dictionary<string, IGameState>();
		
		
		AddEventListener( GameStateMachineEventTypes.CLEAR, OnClear );
		AddEventListener( GameStateMachineEventTypes.RESET, OnReset );
		AddEventListener( GameStateMachineEventTypes.BACK, OnBack );
		AddEventListener( GameStateMachineEventTypes.BACK_BUTTON, OnBack );
		
		
		AddEventListener( GameStateMachineEventTypes.GOTO_STATE, OnGotoState );
		AddEventListener( GameStateMachineEventTypes.PRELOAD_STATE, OnPreloadState );
	}
	
	
	protected virtual void Update()
	{
		// The Escape key is dispatched as BACK_BUTTON, the hardware back path, which is distinct
		// from BACK.
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			DispatchEvent( new GameStateMachineEvent( GameStateMachineEventTypes.BACK_BUTTON ) );
		}
	}
	
	
	
	
	
	//###################################
	IEnumerator GotoState( GameStateMachineEvent evt )
	{
		// First choice: a state already preloaded under PrefabName is taken out of the dictionary
		// and entered without running OnLoad again.
		if( evt.PrefabName != null && PreloadedStates.ContainsKey( evt.PrefabName ) )
		{
			IGameState state = PreloadedStates[ evt.PrefabName ];
			PreloadedStates.Remove( evt.PrefabName );
			OnStateGoto( evt, state );
		}
		else if( evt.StatePrefab != null )
		{
			GameObject stateClone = Instantiate( evt.StatePrefab ) as GameObject;
			IGameState state = stateClone.GetComponent( typeof( IGameState ) ) as IGameState;
			// Cloned prefabs are named after their state type, which is the key they are parked
			// under when popped.
			stateClone.name = state.GetType().Name;
			
			
			AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
			yield return loader.StartCoroutine( state.OnLoad() );
			OnStateGoto( evt, state );
		}
		else
		{
			AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
			yield return loader.StartCoroutine( LoadState( evt ) );
			
			// LoadState has replaced evt.StatePrefab with the new instance, so the state is read
			// from it.
			IGameState state = evt.StatePrefab.GetComponent( typeof( IGameState ) ) as IGameState;
			OnStateGoto( evt, state );
		}
	}
	
	//*****************************
	public IEnumerator PreloadState( GameStateMachineEvent evt )
	{
		AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
		yield return loader.StartCoroutine( LoadState( evt ) );

		IGameState state = evt.StatePrefab.GetComponent( typeof( IGameState ) ) as IGameState;
		
		// OnExit deactivates the freshly loaded hierarchy so it stays hidden until entered; Add
		// throws if PrefabName is already parked.
		state.OnExit();
		PreloadedStates.Add( evt.PrefabName, state );
	}
	
	//*****************************
	private IEnumerator LoadState( GameStateMachineEvent stateEvent )
	{
		AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
		AssetLoadEvent evt = new AssetLoadEvent( AssetLoadEventTypes.LOAD, stateEvent.BundlePath, stateEvent.PrefabName );
		yield return loader.StartCoroutine( loader.DoLoadAsset( evt ) );
		
		GameObject go = Instantiate( evt.Asset ) as GameObject;
		// Named after PrefabName so that GotoState can later find it in PreloadedStates under that
		// key.
		go.name = stateEvent.PrefabName;
		
		IGameState state = go.GetComponent( typeof( IGameState ) ) as IGameState;
		// Stored on the event before the check so that callers read the instance from the event.
		stateEvent.StatePrefab = go;
		
		if( state == null )
		{
			DestroyObject( go );
			throw new System.InvalidOperationException( "Failed to load state: " + stateEvent.PrefabName + "." );
		}
		
		// OnLoad runs only after the component check passes.
		yield return loader.StartCoroutine( state.OnLoad() );
	}
	
	//*****************************
	private void UnloadPreloadedState( GameStateMachineEvent evt, GameStateLoadedCallback onSuccess )
	{
		Dictionary< string, IGameState > clone = new Dictionary<string, IGameState>();
		
		// Drains the dictionary. For a CLEAR event, the entry whose key equals PrefabName is kept,
		// and every other one is unloaded and destroyed.
		while( PreloadedStates.Count > 0 )
		{
			string key = PreloadedStates.Keys.First();
			IGameState state = PreloadedStates[ key ];
			PreloadedStates.Remove( key );
			
			if( evt.PrefabName == key && evt.GameStateMachineEventType == GameStateMachineEventTypes.CLEAR)
			{
				clone.Add( key, state );
			}
			else
			{
				state.OnUnload();
				Destroy( state.GameObject );
			}
		}
		
		PreloadedStates = clone;
		
		onSuccess( evt, null );
	}
	
	
	
	//##############################
	
	
	
	//**************
	private void OnClear( TEvent e )
	{
		StartCoroutine( DoClear( e ) );
	}
	
	private IEnumerator DoClear( TEvent e )
	{
		GameStateMachineEvent evt = e as GameStateMachineEvent;
		
		
		// Splash screen targets skip the loading overlay; for any other target the overlay is
		// shown and two frame ends pass before the teardown begins.
		if( evt.StatePrefab == null || evt.StatePrefab.GetComponent< SplashScreenState >() == null )
		{
			LoadingOverlay.StartLoading();
			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
		
		
		while( StateStack.Count > 0 )
		{
			IGameState state = StateStack.Pop();
			state.OnExit();
			
			// Exited states are parked by name unless a state with that name is already parked;
			// UnloadPreloadedState then prunes them.
			if( !PreloadedStates.ContainsKey( state.GameObject.name ) )
			{
				PreloadedStates.Add( state.GameObject.name, state );
			}
		}
		
		// keep the cached state that is being cleared to, unload the rest
		UnloadPreloadedState( evt, OnStateMachineCleared );
	}
	
	private void OnReset( TEvent e )
	{
		// Each pass pops one state; the RESET type bypasses the state's refusal in OnBack.
		while( StateStack.Count > 1 )
		{
			OnBack( e );
		}
	}
	
	private void OnBack( TEvent e )
	{
		GameStateMachineEvent gsme = e as GameStateMachineEvent;
		// a screen may refuse a back action, not a reset, which goes back to the first screen
		if( gsme.GameStateMachineEventType != GameStateMachineEventTypes.RESET && !CurrentState.OnBack( gsme.GameStateMachineEventType == GameStateMachineEventTypes.BACK_BUTTON ) )
		{
			Debug.Log( ":::: EARLY RETURN:" );
			return;
		}
		
		
		// At the bottom state, the first back shows the quit popup and stops here; a back while
		// the popup is visible confirms the quit.
		if( StateStack.Count == 1 && CurrentState.OnBackExit() )
		{
			if( !ConfirmationPopup.Visible )
			{
				CurrentState.OnExitConfirm();
				ConfirmationPopup.Configure( "Are you sure you wish to quit?", "YES", "NO", OnBackExitConfirmation );
				ConfirmationPopup.Visible = true;
				return;
			}
			else
			{
				OnBackExitConfirmation( true );
			}
		}
		
		IGameState prev = CurrentState;
		CurrentState.OnExit();
		// The popped state is parked under its object name, replacing any entry with that name,
		// and the new top, if any, then gets OnPop.
		PreloadedStates[ CurrentState.GameObject.name ] = StateStack.Pop();
		if( CurrentState != null)
		{
			CurrentState.OnPop( prev );
		}
	}
	
	private void OnGotoState( TEvent e )
	{
		if( !( e is GameStateMachineEvent ) )
		{
			return;
		}
		
		GameStateMachineEvent evt = e as GameStateMachineEvent;
		
		AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
		loader.StartCoroutine( GotoState( evt ) );
	}
	
	private void OnPreloadState( TEvent e )
	{
		if( !( e is GameStateMachineEvent ) )
		{
			return;
		}
		
		GameStateMachineEvent evt = e as GameStateMachineEvent;
		
		AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
		loader.StartCoroutine( PreloadState( evt ) );
	}
	
	
	
	/// <summary>
	/// The outgoing top gets OnPush, which disables it but keeps it on the stack; an empty stack
	/// means first entry, so the loading overlay is hidden.
	/// </summary>
	private void OnStateGoto( GameStateMachineEvent evt, IGameState state )
	{
		IGameState prev = null;
		
		// previous
		if( StateStack.Count > 0 )
		{
			Debug.Log( "Current State: " + CurrentState.GetType() + " | Event: " + evt.PrefabName + " | State: " + state );
			
			prev = CurrentState;
			CurrentState.OnPush();
		}
		else
		{
			this.LoadingOverlay.Visible = false;
		}
		
		// current
		StateStack.Push( state );
		CurrentState.OnEnter( prev );
	}
	
	
	
	//###############################
	// Events
	//###############################
	protected virtual void OnStateMachineCleared( GameStateMachineEvent evt, IGameState state )
	{
		// The listeners registered in Awake are added again after the EventSystem reset. The clear
		// event itself is then used as the goto request, so a kept preloaded target is reused.
		SingletonMonoBehaviour< EventSystem >.Instance.Reset();
		
		AddEventListener( GameStateMachineEventTypes.CLEAR, OnClear );
		AddEventListener( GameStateMachineEventTypes.RESET, OnReset );
		AddEventListener( GameStateMachineEventTypes.BACK, OnBack );
		AddEventListener( GameStateMachineEventTypes.BACK_BUTTON, OnBack );
		
		AddEventListener( GameStateMachineEventTypes.GOTO_STATE, OnGotoState );
		AddEventListener( GameStateMachineEventTypes.PRELOAD_STATE, OnPreloadState );
		
		OnGotoState( evt );
	}
	
	//*****************************
	public void OnBackExitConfirmation( bool confirmed )
	{
		if( confirmed )
		{
			while( PreloadedStates.Count > 0 )
			{
				string key = PreloadedStates.Keys.First();
				IGameState state = PreloadedStates[ key ];
				state.OnUnload();
				PreloadedStates.Remove( key );
				
				Destroy( state.GameObject );
			}
			
			StopAllCoroutines();
			CancelInvoke();
			
			bool connectionAvailable = false;
			
			// Only LAN or carrier data reachability counts as a connection; without one the app
			// quits at once.
			connectionAvailable = (( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ) 
									|| ( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ));
			if( !connectionAvailable )
			{
				Debug.Log( "Application.Quit()" );
				Application.Quit();
			}
			else
			{
				PlayHavenManager.instance.OnDismissContent		+=	OnExitAdvertDismissed;
		  		PlayHavenManager.instance.OnErrorContentRequest	+=	OnErrorContentRequest;
			
				// A zero status quits immediately. Any other status waits for the dismiss or error
				// handler, each of which unsubscribes both handlers and quits.
				int status = PlayHavenManager.instance.ContentRequest( "end_of_line", true );
				
				if( status == 0 )
				{
					Debug.Log( "Placement Supressed: " + PlayHavenManager.instance.IsPlacementSuppressed("end_of_line"));
				  	PlayHavenManager.instance.OnDismissContent		-=	OnExitAdvertDismissed;
		  			PlayHavenManager.instance.OnErrorContentRequest	-=	OnErrorContentRequest;
					Debug.Log( "Application.Quit()" );
					Application.Quit();
				}
			}
		}
		else
		{
			// Cancelling hides the popup and lets the current state react.
			ConfirmationPopup.Visible = false;
			CurrentState.OnExitCancelled();
		}
	}
	
	
	private void OnExitAdvertDismissed( int requestId, PlayHaven.DismissType dismissType )
	{
		PlayHavenManager.instance.OnDismissContent		-=	OnExitAdvertDismissed;
		PlayHavenManager.instance.OnErrorContentRequest	-=	OnErrorContentRequest;
		
		Debug.Log( "Application.Quit()" );
		Application.Quit();
	}
	
	private void OnErrorContentRequest( int requestId, PlayHaven.Error error )
	{
		PlayHavenManager.instance.OnDismissContent		-=	OnExitAdvertDismissed;
		PlayHavenManager.instance.OnErrorContentRequest	-=	OnErrorContentRequest;
		
		Debug.Log( "Play Haven Content Request Failed: " + error.description );
		
		Debug.Log( "Application.Quit()" );
		Application.Quit();
	}
}
