/*
 * Runs the gameplay screen as a game state. It builds every gameplay part from an XML config, then
 * starts, pauses, resumes and ends the game as the state machine enters, covers, uncovers and
 * leaves it. OnLoad registers the follow-up sub-states and then runs LoadConfig. LoadConfig loads
 * the game controller, display controller, sound manager, optional plugins and a screen-sized
 * layout in that order, each as a coroutine on the shared asset loader. IsLoading stays true until
 * that chain finishes, and it decides what the back button does. Ad event handlers stay attached
 * only while this state is on top, and the end of a game either plays a video ad or moves to the
 * summary state.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GameplayState : GameState
{
	#region Statics
        /// <summary>
        /// Element names are looked up anywhere under the config root. Display, game, sounds and
        /// layouts must each occur exactly once; plugins is optional, and only its first match is
        /// used.
        /// </summary>
        protected static readonly string XML_NODE_DISPLAY = "display";
        protected static readonly string XML_NODE_GAME = "game";
        protected static readonly string XML_NODE_SOUNDS = "sounds";
        protected static readonly string XML_NODE_PLUGINS = "plugins";
        protected static readonly string XML_NODE_LAYOUTS = "layouts";
        /// <summary>
        /// Each required element except plugins names what to load by these two attributes: the
        /// bundle to load from and the asset inside it.
        /// </summary>
        protected static readonly string XML_ATTRIBUTE_BUNDLE = "bundle";
        protected static readonly string XML_ATTRIBUTE_ASSET = "asset";
	#endregion

	#region Inspector
	/// <summary>
	/// The config XML. Its name becomes Config in Awake, and LoadConfig parses its text.
	/// </summary>
	public TextAsset configXmlAsset;
	#endregion

	#region Properties
	private string AssetPath {
		get { return mAssetPath; }
		set { mAssetPath = value; }
	}
	
	private string Config {
		get { return mConfig; }
		set { mConfig = value; }
	}

	private PluginManager Plugins {
		get { return mPlugins; }
		set { mPlugins = value; }
	}
	
	private SoundManager Sounds {
		get { return mSounds; }
		set { mSounds = value; }
	}

	private IGameController GameController {
		get { return mGameController; }
		set { mGameController = value; }
	}
	
	private IDisplayController DisplayController {
		get { return mDisplayController; }
		set { mDisplayController = value; }
	}
	
	private XmlNode ConfigXml {
		get { return mConfigXml; }
		set { mConfigXml = value; }
	}

	private LinearLayout Layout {
		get { return mLayout; }
		set { mLayout = value; }
	}

	private bool InitComplete {
		get { return mInitComplete; }
		set { mInitComplete = value; }
	}

	private bool IsLoading {
		get { return mIsLoading; }
		set { mIsLoading = value; }
	}

	private ConfirmationPopup ConfirmPopup {
		get { return mConfirmPopup; }
		set { mConfirmPopup = value; }
	}
	#endregion

	#region Members
	/// <summary>
	/// Set only once LoadConfig has run to its end. An exception part-way leaves IsLoading true, so
	/// the back button keeps showing the quit prompt.
	/// </summary>
	private string mAssetPath;
	private string mConfig;
	private PluginManager mPlugins;
	private SoundManager mSounds;
	private IGameController mGameController;
	private IDisplayController mDisplayController;
	private XmlNode mConfigXml;
	private LinearLayout mLayout; 
	/// <summary>
	/// Set after the display and game controllers have run Init, so later entries only reset and
	/// restart the game.
	/// </summary>
	private bool mInitComplete;
	private ConfirmationPopup mConfirmPopup;
	private bool mIsLoading;
	#endregion

	#region Methods
	/// <summary>
	/// Resets the state and hooks the game-end and back-button events to this state's handlers.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		AssetPath = string.Empty;
		Config = configXmlAsset.name;
		Plugins = null;
		Sounds = null;
		GameController = null;
		DisplayController = null;
		ConfigXml = null;
		InitComplete = false;
		IsLoading = true;

		// The main camera must carry this state machine component. Otherwise the cast yields null
		// and reading ConfirmationPopup throws.
		ConfirmPopup = (Camera.mainCamera.GetComponent(typeof(ElreviaStateMachine)) as ElreviaStateMachine).ConfirmationPopup;

		AddEventListener(ElreviaEventTypes.EXIT_GAME, OnExitGame);
		AddEventListener(GameStateMachineEventTypes.BACK_BUTTON, OnBackButton);
	}

	/// <summary>
	/// Coroutine that builds the gameplay parts in a fixed order, each step waiting on the asset
	/// loader before the next starts. Later steps rely on earlier ones: the layout step hands
	/// sprite managers to the display controller and plugins loaded before it. A missing or
	/// duplicated required element throws XmlException and ends the chain.
	/// </summary>
	private IEnumerator LoadConfig() {
                AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		AssetLoadEvent evt = null;

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(configXmlAsset.text);
		
		// The root element must be the document's first node. A leading declaration or comment
		// would make this cast null.
		XmlElement rootXmlElement = doc.FirstChild as XmlElement;
		ConfigXml = rootXmlElement;
		
		//
		// Load the Game Controller
		//
		Debug.Log("Loading Game Core");
		// GetElementsByTagName searches every descendant, so a second game element nested anywhere
		// also fails the exactly-one check.
		XmlNodeList gameNodes = rootXmlElement.GetElementsByTagName(XML_NODE_GAME);
		if (gameNodes.Count != 1) {
			throw new XmlException("Unable to find the \"game\" node in the config.xml");
		}
		XmlElement gameElement = gameNodes[0] as XmlElement;
		if (gameElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && gameElement.HasAttribute(XML_ATTRIBUTE_ASSET)) {
			string bundle = gameElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
			string asset = gameElement.GetAttribute(XML_ATTRIBUTE_ASSET);
			evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, bundle, asset);
			// Waits until the loader has filled evt.Asset. The prefab is then instantiated and
			// parented under this state's transform.
			yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
			
			GameObject obj = Instantiate(evt.Asset) as GameObject;
			GameController = obj.GetComponent(typeof(IGameController)) as IGameController;
			obj.transform.parent = Transform;
			// The controller reads its own settings from the same game element.
			yield return loader.StartCoroutine(GameController.LoadConfig(gameElement));
		}
		else {
			throw new XmlException("Expected attributes \"" + XML_ATTRIBUTE_BUNDLE + "\" and \"" + XML_ATTRIBUTE_ASSET + "\" in XML:\n" + gameElement.ToString());
		}

		//
		// Load the Display Controller
		//
		Debug.Log("Loading Display Core");
		XmlNodeList displayNodes = rootXmlElement.GetElementsByTagName(XML_NODE_DISPLAY);
		if (displayNodes.Count != 1) {
			throw new XmlException("Unable to find the \"display\" node in the config.xml");
		}
		XmlElement displayElement = displayNodes[0] as XmlElement;
		if (displayElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && displayElement.HasAttribute(XML_ATTRIBUTE_ASSET)) {
			string bundle = displayElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
			string asset = displayElement.GetAttribute(XML_ATTRIBUTE_ASSET);
			evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, bundle, asset);
			yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
			
			GameObject obj = Instantiate(evt.Asset) as GameObject;
			// The display prefab must carry both a 2D display object, pinned here to the origin,
			// and the display controller.
			IDisplayObject2D displayObject = obj.GetComponent(typeof(IDisplayObject2D)) as IDisplayObject2D;
			DisplayController = obj.GetComponent(typeof(IDisplayController)) as IDisplayController;
			obj.transform.parent = Transform;
			displayObject.X = 0;
			displayObject.Y = 0;
			// AssetPath is handed over before the controller reads its config.
			DisplayController.AssetPath = AssetPath;
			// displayNodes[0] is the same node as displayElement.
			yield return loader.StartCoroutine(DisplayController.LoadConfig(displayNodes[0]));
		}
		else {
			throw new XmlException("Expected attributes \"" + XML_ATTRIBUTE_BUNDLE + "\" and \"" + XML_ATTRIBUTE_ASSET + "\" in XML:\n" + gameElement.ToString());
		}

		//
		// Load the Sound Core
		//
		Debug.Log("Loading Sound Manager");
		XmlNodeList soundsNodes = rootXmlElement.GetElementsByTagName(XML_NODE_SOUNDS);
		if (soundsNodes.Count != 1) {
			throw new XmlException("Unable to find the \"sounds\" node in the config.xml");
		}
		XmlElement soundsElement = soundsNodes[0] as XmlElement;
		if (soundsElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && soundsElement.HasAttribute(XML_ATTRIBUTE_ASSET)) {
			string bundle = soundsElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
			string asset = soundsElement.GetAttribute(XML_ATTRIBUTE_ASSET);
			evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, bundle, asset);
			yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
			
			GameObject obj = Instantiate(evt.Asset) as GameObject;
			Sounds = obj.GetComponent(typeof(SoundManager)) as SoundManager;
			obj.transform.parent = Transform;
			yield return loader.StartCoroutine(Sounds.LoadSounds(soundsElement));
		}
		else {
			throw new XmlException("Expected attributes \"" + XML_ATTRIBUTE_BUNDLE + "\" and \"" + XML_ATTRIBUTE_ASSET + "\" in XML:\n" + gameElement.ToString());
		}

		//
		// Load the plugin manager and plugins
		//
		Debug.Log("Loading Plugins");
		// The plugin manager is created even when no plugins element exists, because the layout
		// step later hands it the sprite managers.
		Plugins = new PluginManager(Transform);
		XmlNodeList pluginsNodes = rootXmlElement.GetElementsByTagName(XML_NODE_PLUGINS);
		if (pluginsNodes.Count >= 1) {
			yield return loader.StartCoroutine(Plugins.LoadPlugins(pluginsNodes[0]));
		}

		Debug.Log("Loading Layout");
		XmlNodeList layoutsNodes = rootXmlElement.GetElementsByTagName(XML_NODE_LAYOUTS);
		if (layoutsNodes.Count != 1) {
			throw new XmlException("Unable to find required node named: " + XML_NODE_LAYOUTS);
		}
		XmlElement layoutsElement = layoutsNodes[0] as XmlElement;
		// Unlike the other required elements, missing attributes here throw nothing. The whole
		// layout block is skipped and loading still completes.
		if (layoutsElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && layoutsElement.HasAttribute(XML_ATTRIBUTE_ASSET)) {
			string bundle = layoutsElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
			string asset = layoutsElement.GetAttribute(XML_ATTRIBUTE_ASSET);
			evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, bundle, asset);
			yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
			
			TextAsset layouts = evt.Asset as TextAsset;
			// The first asset is an index of layouts. The manager picks the entry matching the
			// current screen width and height, and that entry's own bundle and asset are loaded
			// next.
			ElreviaLayoutManager manager = new ElreviaLayoutManager(layouts);
			SupportedLayout layout = manager.GetSupportedLayout(Screen.width, Screen.height);
			if (layout == null) {
				throw new InvalidOperationException("Unable to find a Supported Layout for screen size: " + Screen.width + ", " + Screen.height);
			}
			
			evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, layout.AssetBundle, layout.Asset);
			yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
			
			TextAsset supportedLayout = evt.Asset as TextAsset;
			XmlDocument layoutDoc = new XmlDocument();
			layoutDoc.LoadXml(supportedLayout.text);
			XmlElement layoutDocRootXmlElement = layoutDoc.FirstChild as XmlElement;
			Layout = new LinearLayout(Transform);
			yield return loader.StartCoroutine(Layout.Load(layoutDocRootXmlElement));
			// This first pass places the loaded elements; a second pass follows once sprite
			// managers are assigned.
			Layout.Layout(Screen.width, Screen.height);
			
			SpriteManager[] spriteManagers = FindObjectsOfType(typeof(SpriteManager)) as SpriteManager[];
			// Keyed by GameObject tag. Two sprite managers sharing a tag make Add throw
			// ArgumentException and stop loading.
			Dictionary<string, SpriteManager> spriteManagerLookup = new Dictionary<string, SpriteManager>(spriteManagers.Length);
			foreach (SpriteManager spriteManager in spriteManagers) {
				spriteManagerLookup.Add(spriteManager.gameObject.tag, spriteManager);
			}
			
			yield return loader.StartCoroutine(DisplayController.SetSpriteManager(spriteManagerLookup));
			yield return loader.StartCoroutine(Plugins.SetSpriteManager(spriteManagerLookup));
			
			// Second pass, run after the display controller and plugins have their sprite
			// managers.
			Layout.Layout(Screen.width, Screen.height);
		}

                // Reached only when every step succeeded. From here on, back opens the pause state
                // instead of the quit prompt.
                IsLoading = false;
	}

	/// <summary>
	/// Stops timers and unmutes music when the MUSIC_ENABLED preference is above zero, then pauses
	/// the game and any sound manager. Resume undoes each step and mutes music again, matching the
	/// mute sent in OnEnter.
	/// </summary>
	private void Pause() {
		DispatchEvent(new TimerEvent(TimerEventTypes.PAUSE));
		if (PlayerPrefs.GetInt("MUSIC_ENABLED", 0) > 0) {
			EventSystem.TriggerEvent(new SoundEvent(SoundEventTypes.UNMUTE_MUSIC));
		}
		GameController.PauseGame();
		if (Sounds != null) {
			Sounds.Pause();
		}
	}

	private void Resume() {
		DispatchEvent(new TimerEvent(TimerEventTypes.UNPAUSE));
		EventSystem.TriggerEvent(new SoundEvent(SoundEventTypes.MUTE_MUSIC));
		GameController.ResumeGame();
		if (Sounds != null) {
			Sounds.Resume();
		}
	}

	/// <summary>
	/// Answer from the quit prompt. On YES, every coroutine on the shared asset loader is stopped,
	/// which halts a LoadConfig still in progress. The stack is then cleared to the main menu and
	/// the GameplayState object is destroyed. The popup is hidden either way.
	/// </summary>
	private void OnMainMenuConfirmation(bool confirmed) {
		if (confirmed) {
                        SingletonMonoBehaviour<AssetLoader>._Instance.StopAllCoroutines();
			DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
			
			GameObject go = GameObject.Find("GameplayState");
			Destroy(go);
		}

		ConfirmPopup.Visible = false;
	}
	#endregion

	#region GameState Methods
	public override IEnumerator OnLoad() {
		// Each sub-state is removed before it is added, so the Add calls meet no key already
		// present when OnLoad runs again.
		SubStates.Remove("PauseState");
                SubStates.Remove("InterstitialStandinState");
                SubStates.Remove("GameplaySummaryState");
                
		SubStates.Add("PauseState", "states.unity3d");
                SubStates.Add("InterstitialStandinState", "states.unity3d");
                SubStates.Add("GameplaySummaryState", "states.unity3d");

                AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
                // The base load finishes before LoadConfig starts. Both run on the asset loader,
                // which lets OnMainMenuConfirmation stop them.
                yield return loader.StartCoroutine(base.OnLoad());
		yield return loader.StartCoroutine(LoadConfig());
	}

	/// <summary>
	/// Attaches the handlers for whichever of the two ad providers is selected, when ads are
	/// enabled. On every entry it then resets and starts a fresh game and mutes music.
	/// </summary>
	public override void OnEnter(IGameState previous) {
		base.OnEnter(previous);

		if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.AdsEnabled) {
                        if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.YuMe) {
                                SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdComplete += YuMeAdComplete;
				SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdCancelled += YuMeAdCancelled;
			}
			else if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.BrightRoll) {
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdFetched += BrightRollAdFetched;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdDismissed += BrightRollAdDismissed;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdCancelled += BrightRollAdCancelled;
			}
		}
                
		// Display is initialised before the game controller, and only on the first entry.
		if (!InitComplete) {
			DisplayController.Init();
			GameController.Init();
			InitComplete = true;
		}

		GameController.ResetGame();
		GameController.StartGame();

		DispatchEvent(new SoundEvent(SoundEventTypes.MUTE_MUSIC));
	}

	/// <summary>
	/// Another state now covers this one. The game pauses and the ad handlers are detached so ad
	/// events do not act on a covered state; OnPop re-attaches them and resumes.
	/// </summary>
	public override void OnPush() {
		Pause();
		
                if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.AdsEnabled) {
                        if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.YuMe) {
				SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdComplete -= YuMeAdComplete;
				SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdCancelled -= YuMeAdCancelled;
			}
			else if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.BrightRoll) {
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdFetched -= BrightRollAdFetched;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdDismissed -= BrightRollAdDismissed;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdCancelled -= BrightRollAdCancelled;
			}
		}
                

		base.OnPush();
	}

	public override void OnPop(IGameState previous) {
		base.OnPop(previous);

                if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.AdsEnabled) {
                        if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.YuMe) {
                                SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdComplete += YuMeAdComplete;
				SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdCancelled += YuMeAdCancelled;
			}
			else if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.BrightRoll) {
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdFetched += BrightRollAdFetched;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdDismissed += BrightRollAdDismissed;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdCancelled += BrightRollAdCancelled;
			}
		}
                
		Resume();
	}

	/// <summary>
	/// Pauses and detaches the ad handlers attached in OnEnter or OnPop before the base exit.
	/// </summary>
	public override void OnExit() {
		Pause();

                if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.AdsEnabled) {
                        if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.YuMe) {
                                SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdComplete -= YuMeAdComplete;
				SingletonMonoBehaviour<YuMeSDKInterface>.Instance.OnAdCancelled -= YuMeAdCancelled;
			}
			else if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.BrightRoll) {
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdFetched -= BrightRollAdFetched;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdDismissed -= BrightRollAdDismissed;
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.OnAdCancelled -= BrightRollAdCancelled;
			}
		}
                
		base.OnExit();
	}

	/// <summary>
	/// Once loading is done, back opens the pause state. It returns false whether or not it acts.
	/// </summary>
	public override bool OnBack(bool button) {
		if (!IsLoading) {
			DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "PauseState"));
		}
		return false;
	}

	public override bool OnBackExit() {
		return false; //Consume the event
	}

	/// <summary>
	/// While loading, the back-button event shows the quit prompt instead, and its answer goes to
	/// OnMainMenuConfirmation.
	/// </summary>
	public void OnBackButton(TEvent e) {
                if (IsLoading) {
			ConfirmPopup.Configure("Are you sure you wish to quit, all game progress and scores will be lost.", "YES", "NO", OnMainMenuConfirmation);
			ConfirmPopup.Visible = true;
		}
	}
	#endregion

	#region Event Handlers
	public void OnExitGame(TEvent evt) {
                if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.AdsEnabled) {
			int gamesPlayed = PlayerPrefs.GetInt("PRESISTENT.GAMES_PLAYED", 0);
			gamesPlayed = 0;
                        if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.YuMe) {
				Debug.Log("YuMe State: " + SingletonMonoBehaviour<YuMeSDKInterface>.Instance.State);
				if ((gamesPlayed % 3) == 0) {
					if (SingletonMonoBehaviour<YuMeSDKInterface>.Instance.IsAdReady) {
						SingletonMonoBehaviour<YuMeSDKInterface>.Instance.StartAd();	
					}
					else {
						DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "InterstitialStandinState"));
					}
				}
				else {
					DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "GameplaySummaryState"));
				}
			}
			else if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.VideoAdProvider == ElreviaChallengeManager.VideoAdProviders.BrightRoll) {
				// No transition happens here; the fetched, dismissed and cancelled handlers below
				// decide where to go.
				SingletonMonoBehaviour<BrightRollSDKInterface>.Instance.StartAd();
			}
		}
		else {
			DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "GameplaySummaryState"));
		}
	}

	/// <summary>
	/// An ad watched to the end leads to the summary state.
	/// </summary>
	private void YuMeAdComplete(YuMeSDKInterface sdk, string eventInfo) {
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "GameplaySummaryState"));
	}

	/// <summary>
	/// Cancelling the ad discards the current score and clears the stack to the main menu, skipping
	/// the summary.
	/// </summary>
	private void YuMeAdCancelled(YuMeSDKInterface sdk, string eventInfo) {
		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore = null;
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
	}

	private void BrightRollAdFetched(bool success) {
		if (!success) {
			DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "InterstitialStandinState"));
		}
	}

	private void BrightRollAdDismissed() {
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "GameplaySummaryState"));
	}

	private void BrightRollAdCancelled() {
		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore = null;
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "MainMenuState"));
	}
	#endregion
}
