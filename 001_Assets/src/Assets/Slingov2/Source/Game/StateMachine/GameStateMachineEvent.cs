/*
 * Carries a game state machine request: its enum type plus either an asset bundle path and prefab
 * name, or an already loaded state prefab, with optional success and failure callbacks. Each
 * public constructor fills one of these combinations and sets the rest to null. Clone rebuilds a
 * copy through the protected constructor, which accepts every field at once. ToString and
 * GetParamString report all fields as text.
 */
using UnityEngine;

public class GameStateMachineEvent : TEvent
{
	#region Public

	public GameStateMachineEvent(GameStateMachineEventTypes type) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = null;
		PrefabName = null;
		StatePrefab = null;
		LoadSuccessCallback = null;
		LoadFailedCallback = null;
	}

	public GameStateMachineEvent(GameStateMachineEventTypes type, string bundlePath, string prefabName) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = bundlePath;
		PrefabName = prefabName;
		StatePrefab = null;
		LoadSuccessCallback = null;
		LoadFailedCallback = null;
	}

	/// <summary>
	/// The bundle path and prefab name identify an asset, StatePrefab starts null, and the two
	/// callbacks are only stored here for whichever code handles the event.
	/// </summary>
	public GameStateMachineEvent(GameStateMachineEventTypes type, string bundlePath, string prefabName, GameStateMachineEventLoadedCallback onSuccess, GameStateMachineEventLoadedCallback onFail) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = bundlePath;
		PrefabName = prefabName;
		StatePrefab = null;
		LoadSuccessCallback = onSuccess;
		LoadFailedCallback = onFail;
	}

	public GameStateMachineEvent(GameStateMachineEventTypes type, GameObject statePrefab) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = null;
		PrefabName = null;
		StatePrefab = statePrefab;
		LoadSuccessCallback = null;
		LoadFailedCallback = null;
	}

	public GameStateMachineEvent(GameStateMachineEventTypes type, GameObject statePrefab, GameStateMachineEventLoadedCallback onSuccess, GameStateMachineEventLoadedCallback onFail) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = null;
		PrefabName = null;
		StatePrefab = statePrefab;
		LoadSuccessCallback = onSuccess;
		LoadFailedCallback = onFail;
	}

	#endregion

	#region Protected

	/// <summary>
	/// Takes every field so that Clone can reproduce an event that has both a prefab and a bundle
	/// path set, a combination no public constructor produces.
	/// </summary>
	protected GameStateMachineEvent(GameStateMachineEventTypes type, GameObject statePrefab, string bundlePath, string prefabName, GameStateMachineEventLoadedCallback onSuccess, GameStateMachineEventLoadedCallback onFail) : base(type)
	{
		GameStateMachineEventType = type;
		BundlePath = bundlePath;
		PrefabName = prefabName;
		StatePrefab = statePrefab;
		LoadSuccessCallback = onSuccess;
		LoadFailedCallback = onFail;
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Holds the same value passed to the base constructor, exposed under its concrete enum type.
	/// </summary>
	public GameStateMachineEventTypes GameStateMachineEventType
	{
		get { return mGameStateMachineEventType; }
		private set { mGameStateMachineEventType = value; }
	}

	public string BundlePath
	{
		get { return mBundlePath; }
		private set { mBundlePath = value; }
	}

	public string PrefabName
	{
		get { return mPrefabName; }
		private set { mPrefabName = value; }
	}

	/// <summary>
	/// This is the only property with a public setter, so code holding the event can attach or
	/// replace the prefab after construction.
	/// </summary>
	public GameObject StatePrefab
	{
		get { return mStatePrefab; }
		set { mStatePrefab = value; }
	}

	public GameStateMachineEventLoadedCallback LoadSuccessCallback
	{
		get { return mLoadSuccessCallback; }
		private set { mLoadSuccessCallback = value; }
	}

	public GameStateMachineEventLoadedCallback LoadFailedCallback
	{
		get { return mLoadFailedCallback; }
		private set { mLoadFailedCallback = value; }
	}

	#endregion

	#region Public Methods

	public override TEvent Clone()
	{
		// The copy shares the same prefab and callback references rather than duplicating them, so
		// a callback taken from the clone runs the same delegates.
		return new GameStateMachineEvent(GameStateMachineEventType, StatePrefab, BundlePath, PrefabName, LoadSuccessCallback, LoadFailedCallback);
	}

	public override string ToString()
	{
		// GetType returns the runtime type, so a subclass prints its own name inside the brackets.
		return "[" + GetType().Name + " " + GetParamString() + "]";
	}

	#endregion

	#region Protected Methods

	protected override string GetParamString()
	{
		// Null fields concatenate as empty text, so an event built from a bundle path prints
		// statePrefab= with nothing after it; the base class parameters come last.
		return "statePrefab=" + StatePrefab + " bundlePath=" + BundlePath + " prefabName=" + PrefabName + " LoadSuccessCallback=" + LoadSuccessCallback + " LoadFailedCallback=" + LoadFailedCallback + " " + base.GetParamString();
	}

	#endregion

	#region Private Fields

	private GameStateMachineEventTypes mGameStateMachineEventType;
	private string mBundlePath;
	private string mPrefabName;
	private GameObject mStatePrefab;
	private GameStateMachineEventLoadedCallback mLoadSuccessCallback;
	private GameStateMachineEventLoadedCallback mLoadFailedCallback;

	#endregion
}
