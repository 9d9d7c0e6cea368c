/*
 * Base class for the screens that GameStateMachine runs. The machine calls OnLoad once after
 * instantiating a screen, then OnEnter, OnPush, OnPop and OnExit as the screen moves on and off
 * the stack, and OnUnload when discarding it. Leaving the foreground (push or exit) records which
 * objects in the hierarchy were active, deactivates the whole tree and parks its pending events
 * with EventSystem. Returning to the foreground (enter or pop) reactivates just those objects and
 * requeues the events. Subclasses may fill SubStates so that OnLoad preloads them.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;






public abstract class GameState : MonoEventDispatcher, IGameState
{
	//###################################
	// Declarations
	//###################################
	Dictionary< string, string > mSubStates = null;
	/// <summary>
	/// Active objects recorded by DisableState; null while the state is enabled.
	/// </summary>
	List< GameObject> mActiveGameObjects = null;
	List< StateEvent > mStateEventCache = null;
	List< StateEvent > mDelayedStateEventCache = null;
	
	
	//###################################
	// Properties
	//###################################
	protected Dictionary< string, string > SubStates
	{
		get { return mSubStates;	}
		set { mSubStates = value; }
	}
	protected List< GameObject > ActiveGameObjects
	{
		get { return mActiveGameObjects;	}
		set { mActiveGameObjects = value; }
	}
	
	
	IEnumerator LoadSubStates()
	{
		// Each pair becomes a PRELOAD_STATE event and is preloaded in turn, each one waiting for
		// the previous to finish.
		if( SubStates.Count > 0 )
		{
			AssetLoader loader = SingletonMonoBehaviour< AssetLoader >.Instance;
			GameStateMachine machine = SingletonMonoBehaviour< GameStateMachine >.Instance;
			
			foreach( KeyValuePair< string, string > pair in SubStates )
			{
				GameStateMachineEvent evt = new GameStateMachineEvent( GameStateMachineEventTypes.PRELOAD_STATE, pair.Value, pair.Key );
				yield return loader.StartCoroutine( machine.PreloadState( evt ) );
			}
		}
		else
		{
			yield return null;
		}
	}
	
	
	//###################################
	// IGameState Methods
	//###################################
	protected override void Awake()
	{
		base.Awake();
		
		SubStates = new Dictionary< string, string >();
		StateEventCache = new List< StateEvent >();
		DelayedStateEventCache = new List< StateEvent >();
	}
	
	public virtual IEnumerator LoadLayout( XmlElement node )
	{
		yield return null;
	}
	
	public virtual IEnumerator OnLoad()
	{
		yield return SingletonMonoBehaviour< AssetLoader >.Instance.StartCoroutine( LoadSubStates() );
	}
	
	public virtual void OnEnter( IGameState previous )
	{
		EnableState();
	}
	
	public virtual void OnPush()
	{
		DisableState();
	}
	
	public virtual void OnPop( IGameState previous )
	{
		EnableState();
	}
	
	public virtual void OnExit()
	{
		DisableState();
	}
	
	public virtual void OnUnload()
	{
		Destroy( GameObject );
	}
	
	/// <summary>
	/// Returning true lets the machine carry out a back action; the flag is true for the hardware
	/// back key.
	/// </summary>
	public virtual bool OnBack( bool button )
	{
		return true;
	}
	
	/// <summary>
	/// True makes the machine ask for quit confirmation when this is the only state on the stack.
	/// </summary>
	public virtual bool OnBackExit()
	{
		return true;
	}
	
	
	public virtual void OnExitConfirm()
	{
	}
	
	public virtual void OnExitCancelled()
	{
	}
	
	//***************************
	
	public List< StateEvent > StateEventCache
	{
		get { return mStateEventCache;	}
		set { mStateEventCache = value; }
	}
	
	public List< StateEvent > DelayedStateEventCache
	{
		get { return mDelayedStateEventCache;	}
		set { mDelayedStateEventCache = value; }
	}
	
	private void DisableState()
	{
		List< GameObject > activeObjects = new List< GameObject >();
		CacheActiveGameObjects( activeObjects, GameObject );
		ActiveGameObjects = activeObjects;
		
		// Deactivates the whole tree, including the objects the cache just recorded.
		GameObject.SetActiveRecursively( false );
		
		EventSystem.CacheStateEvents( this, StateEventCache, DelayedStateEventCache );
	}
	
	protected virtual void EnableState()
	{
		if( ActiveGameObjects != null )
		{
			foreach( GameObject go in ActiveGameObjects )
			{
				// Recorded objects may have been destroyed while the state was disabled.
				if( go != null)
				{
					go.active = true;
					if( go.GetComponent< Sprite2D >() != null )
					{
						// Restores the sprite's enabled flag from its own Visible value rather
						// than leaving it switched on.
						go.GetComponent< Sprite2D >().enabled = go.GetComponent< Sprite2D >().Visible;
					}
				}
			}
		}
		ActiveGameObjects = null;
		
		// Events are requeued before the lists are cleared, since EventSystem reads them from
		// these same lists.
		EventSystem.RequeueStateEvents( this, StateEventCache, DelayedStateEventCache );
		StateEventCache.Clear();
		DelayedStateEventCache.Clear();
	}
	
	public static void CacheActiveGameObjects( List< GameObject > cache, GameObject obj )
	{
		// Checks each object's own active flag and still recurses into inactive ones. For an
		// active root, an inactive child A and an active grandchild B, the cache becomes root and
		// B.
		if( obj.active )
		{
			cache.Add( obj );
		}
		
		foreach( Transform child in obj.transform )
		{
			CacheActiveGameObjects( cache, child.gameObject );
		}
	}
	
	
	GameObject IGameState.GameObject
	{
		get { return this.GameObject;	}
	}
}
