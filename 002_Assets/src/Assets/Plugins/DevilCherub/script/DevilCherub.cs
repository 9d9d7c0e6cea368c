using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class DevilCherub : MonoEventDispatcher, IPlugin, ISpriteManaged
{
	// cherubs and devils appear on the reels; devils steal from the score, double cherubs double it

	// xml node/att names
	protected static readonly string XML_NODE_PARAM = "param";
	protected static readonly string XML_NODE_AMOUNT = "amount";
	protected static readonly string XML_ATTRIBUTE_NAME = "name";
	protected static readonly string XML_ATTRIBUTE_VALUE = "value";
	protected static readonly string XML_ATTRIBUTE_TYPE = "type";
	protected static readonly string XML_ATTRIBUTE_WEIGHT = "weight";

	// serialized objects
	private PluginIcon CherubReelIconPrefab { get { return cherubReelIconPrefab; } set { cherubReelIconPrefab = value; } }
	public PluginIcon cherubReelIconPrefab;
	private PluginIcon DevilReelIconPrefab { get { return devilReelIconPrefab; } set { devilReelIconPrefab = value; } }
	public PluginIcon devilReelIconPrefab;
	
	private TextArtOverlay CherubOverlay { get { return cherubOverlay; } set { cherubOverlay = value; } }
	public TextArtOverlay cherubOverlay;
	private TextArtOverlay DevilOverlay { get { return devilOverlay; } set { devilOverlay = value; } }
	public TextArtOverlay devilOverlay;
	private TextArtOverlay CherubDoubleOverlay { get { return cherubDoubleOverlay; } set { cherubDoubleOverlay = value; } }
	public TextArtOverlay cherubDoubleOverlay;
	private AudioSource CherubAppearsSoundEffectPrefab { get { return cherubAppearsSoundEffectPrefab; } set { cherubAppearsSoundEffectPrefab = value; } }
	public AudioSource cherubAppearsSoundEffectPrefab;
	private AudioSource DevilAppearsSoundEffectPrefab { get { return devilAppearsSoundEffectPrefab; } set { devilAppearsSoundEffectPrefab = value; } }
	public AudioSource devilAppearsSoundEffectPrefab;
	private AudioSource DevilCherubInitSoundEffectPrefab { get { return devilCherubInitSoundEffectPrefab; } set { devilCherubInitSoundEffectPrefab = value; } }
	public AudioSource devilCherubInitSoundEffectPrefab;
	
	// debug flag
	/// <summary>
	/// don't show devils to allow smoother testing of cherubs
	/// </summary>
	public static bool KILL_DEVILS = false;
	
	// plugin parameters
	/// <summary>
	/// chance that a devil will show on a reel
	/// </summary>
	private float DevilPercent { get { return mDevilPercent; } set { mDevilPercent = value; } }
	private float mDevilPercent;
	/// <summary>
	/// max # of devils that can appear per game
	/// </summary>
	private int MaxDevils { get { return mMaxDevils; } set { mMaxDevils = value; } }
	private int mMaxDevils;
	/// <summary>
	/// chance of double cherub
	/// </summary>
	private float DoubleChance { get { return mDoubleChance; } set { mDoubleChance = value; } }
	private float mDoubleChance;
	/// <summary>
	/// weighted table of devil steal amounts, from xml definition
	/// </summary>
	private List<KeyValuePair<string, float>> StealTable { get { return mStealTable; } set { mStealTable = value; } }
	private List<KeyValuePair<string, float>> mStealTable;
	
	// current spin vars
	private int SpinCherub { get { return mSpinCherub; } set { mSpinCherub = value; } }
	private int mSpinCherub;
	private int SpinDevils { get { return mSpinDevils; } set { mSpinDevils = value; } }
	private int mSpinDevils;

	// total game vars
	private int TotalCherubs { get { return mTotalCherubs; } set { mTotalCherubs = value; } }
	private int mTotalCherubs;
	private int TotalDevils { get { return mTotalDevils; } set { mTotalDevils = value; } }
	private int mTotalDevils;
	
	// internal mods/actions
	private DevilCherubSpinMod SpinMod { get { return mSpinMod; } set { mSpinMod = value; } }
	private DevilCherubSpinMod mSpinMod;
	private IElreviaGameCore Game { get { return mGame; } set { mGame = value; } }
	private IElreviaGameCore mGame;
	private DCPlugin ElreviaPlugin { get { return mElreviaPlugin; } set { mElreviaPlugin = value; } }
	private DCPlugin mElreviaPlugin;
	
	// current effects in queue
	private Queue<Dictionary<string, object>> DCQueue { get { return mDCQueue; } set { mDCQueue = value; } }
	private Queue<Dictionary<string, object>> mDCQueue;
	
	// trigger tracking
	public bool AllDone { get { return mAllDone; } private set { mAllDone = value; } }
	private bool mAllDone;
	private ReelBar ReelBar { get { return mReelBar; } set { mReelBar = value; } }
	private ReelBar mReelBar;
	
	#region public functions
	protected override void Awake()
	{
		// setup internal objects
		base.Awake();
		SpinMod = new DevilCherubSpinMod(this);
		Game = null;
		ElreviaPlugin = new DCPlugin(this);
		DCQueue = new Queue<Dictionary<string, object>>();
		StealTable = new List<KeyValuePair<string, float>>();

		// trigger default
		AllDone = true;
		
		// register sound effects
		DispatchEvent(new SoundEvent("CHERUB_APPEARS", CherubAppearsSoundEffectPrefab.gameObject));
		// Each sound prefab must be assigned, because .gameObject on an unassigned one throws here
		// in Awake.
		DispatchEvent(new SoundEvent("DEVIL_APPEARS", DevilAppearsSoundEffectPrefab.gameObject));
		DispatchEvent(new SoundEvent("DEVIL_CHERUB_INIT", DevilCherubInitSoundEffectPrefab.gameObject));

		// create the devil/cherub reel symbols and attach them to each reel
		ReelBar = FindObjectOfType(typeof(ReelBar)) as ReelBar;
		// There are five reels, addressed "reel.0" to "reel.4". Each reel gets its own instance of
		// each icon, and a ReelBar must exist in the scene for DoTriggerDevilCherubs. This runs
		// only in Awake.
		for(int i = 0; i < 5; i++)
		{
			PluginIcon icon = Instantiate(DevilReelIconPrefab) as PluginIcon;
			DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, "DEVIL", new DevilCherubReelAction(icon.GameObject, "DEVIL", this)));
			icon = Instantiate(CherubReelIconPrefab) as PluginIcon;
			DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, "CHERUB", new DevilCherubReelAction(icon.GameObject, "CHERUB", this)));
			// CHERUBX2 uses the plain cherub icon, so on the reel a double looks the same as a
			// single cherub; only its overlay differs.
			icon = Instantiate(CherubReelIconPrefab) as PluginIcon;
			DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, "CHERUBX2", new DevilCherubReelAction(icon.GameObject, "CHERUBX2", this)));

		}
		
		// setup the callback that handles the flow to the next nudge
		AddEventListener(ElreviaEventTypes.NUDGE_RESET, NudgeReset);
		// disable init coroutine
		enabled = false;
	}
	public IEnumerator LoadConfig(XmlNode node)
	{
		// look for specific param nodes
		XmlElement element = node as XmlElement;
		XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
		for(int i = 0; i < paramaters.Count; i++)
		{
			XmlElement param = paramaters[i] as XmlElement;
			// Params without a name, and names not listed below, are ignored. A value that does
			// not parse leaves the previous setting as it was.
			if(!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
			string pname = param.GetAttribute(XML_ATTRIBUTE_NAME);
			switch(pname)
			{
				// use switch to allow for adding more xml "features" in the future
				case "devilpct":
				{
					float pct;
					if(param.HasAttribute(XML_ATTRIBUTE_VALUE) && float.TryParse(param.GetAttribute(XML_ATTRIBUTE_VALUE), out pct))
					{
						// The value is clamped to 0..100 and then scaled. "25" becomes 0.25, "150"
						// becomes 1.0 and "-5" becomes 0.
						DevilPercent = Mathf.Min(Mathf.Max(pct, 0f), 100f)/100f;
					}
				}
				break;
				case "maxdevils":
				{
					int val;
					if(param.HasAttribute(XML_ATTRIBUTE_VALUE) && int.TryParse(param.GetAttribute(XML_ATTRIBUTE_VALUE), out val))
					{
						// This is not clamped. Zero or a negative value blocks all devils, because
						// TotalDevils >= MaxDevils is then always true.
						MaxDevils = val;
					}
				}
				break;
				case "doublepct":
				{
					float pct;
					if(param.HasAttribute(XML_ATTRIBUTE_VALUE) && float.TryParse(param.GetAttribute(XML_ATTRIBUTE_VALUE), out pct))
					{
						DoubleChance = Mathf.Min(Mathf.Max(pct, 0f), 100f)/100f;
					}
				}
				break;
				case "devilsteal":
				{
					// Each devilsteal param replaces the whole table, so only the last one in the
					// config counts. With no entries, GetRandomSteal returns 0.
					StealTable = new List<KeyValuePair<string, float>>();
					XmlNodeList amounts = param.GetElementsByTagName(XML_NODE_AMOUNT);
					for(int j = 0; j < amounts.Count; j++)
					{
						XmlElement amount = amounts[j] as XmlElement;
						// An amount needs both type and value to be used. A missing or unparseable
						// weight counts as 1.
						if(!amount.HasAttribute(XML_ATTRIBUTE_TYPE)) continue;
						if(!amount.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;
						int weight = 1;
						int val;
						if(amount.HasAttribute(XML_ATTRIBUTE_WEIGHT) && int.TryParse(amount.GetAttribute(XML_ATTRIBUTE_WEIGHT), out val))
						{
							weight = val;
						}
						string type = amount.GetAttribute(XML_ATTRIBUTE_TYPE);
						// If the value does not parse, TryParse leaves fValue at 0. The entry is
						// still added, as a steal of nothing.
						float fValue = 0f; float.TryParse(amount.GetAttribute(XML_ATTRIBUTE_VALUE), out fValue);
						// Weight is the number of copies added. A weight of 0 or a negative weight
						// adds nothing, and the entry is then dropped.
						for(;weight-- > 0;) StealTable.Add(new KeyValuePair<string, float>(type, fValue));
					}
				}
				break;
			}
		}
		
		// The config is applied before this yield, so its values are set as soon as the enumerator
		// is first advanced.
		yield return new WaitForEndOfFrame();
	}
	public object GetModuleByName(string name)
	{
		// Names are matched exactly, including case. Any other name returns null.
		if(name.Equals("spinmod")) return SpinMod;
		else if(name.Equals("slingoplugin")) return ElreviaPlugin;
		return null;
	}
	
	public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		// An overlay is registered only if a manager exists for its tag. Registered overlays start
		// hidden until Spawn shows them.
		if(managers.ContainsKey(CherubDoubleOverlay.Overlay.tag)) {CherubDoubleOverlay.Overlay.enabled = true; managers[CherubDoubleOverlay.Overlay.tag].AddSprite(CherubDoubleOverlay.Overlay); CherubDoubleOverlay.Overlay.Visible = false;}
		if(managers.ContainsKey(CherubOverlay.Overlay.tag)) {CherubOverlay.Overlay.enabled = true; managers[CherubOverlay.Overlay.tag].AddSprite(CherubOverlay.Overlay); CherubOverlay.Overlay.Visible = false;}
		if(managers.ContainsKey(DevilOverlay.Overlay.tag)) {DevilOverlay.Overlay.enabled = true; managers[DevilOverlay.Overlay.tag].AddSprite(DevilOverlay.Overlay); DevilOverlay.Overlay.Visible = false;}
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region reel processing
	// called each nudge to check for any devils/cherubs
	public bool Ready()
	{
		// are there any cherubs on the reel?
		if(SpinCherub >= 1) return false; // currently processing a cherub
		// Every Spin call adds one devil or cherub, so after the first Spin of a spin this returns
		// false. Only StartSpin, FinishSpin or Reset clear these counts; draining the queue does
		// not.
		if(SpinDevils >= 1) return false; // currently processing a devil

		// everything is ready for a devil/cherub check
		return true;
	}
	public void StartSpin(IElreviaGameCore game)
	{
		// store the game, reset processing
		Game = game;
		// StartSpin throws away any dcos still queued from before and sets AllDone false, so Done
		// stays false until DoTriggerDevilCherubs drains the new queue.
		ElreviaPlugin.Reset();
		
		// clear any residual devils/cherubs
		DCQueue = new Queue<Dictionary<string, object>>();
		
		// clear processing flag
		AllDone = false;
		SpinCherub = 0;
		SpinDevils = 0;
	}
	public void FinishSpin(IElreviaGameCore game)
	{
		// clear effect processing
		SpinCherub = 0;
		SpinDevils = 0;
	}
	public void Reset(IElreviaGameCore game)
	{
		// reset to initial call
		TotalDevils = 0;
		TotalCherubs = 0;
		SpinCherub = 0;
		SpinDevils = 0;
	}
	#endregion
	
	#region cherub/devil drop process
	/// <summary>
	/// KILL_DEVILS is static, so it affects every instance. TotalDevils counts across spins and is
	/// cleared only by Reset. MaxDevils defaults to 0, so without a maxdevils param no devil ever
	/// appears.
	/// </summary>
	public bool RandomDevilCheck()
	{
		// if debug flag is set, don't show any devils
		if(KILL_DEVILS) return false;
		
		// if max devils have been reached, don't show any devils
		if(TotalDevils >= MaxDevils) return false;
		
		// calc if there is a devil
		return UnityEngine.Random.value < DevilPercent;
	}
	public bool RandomCherubDoubleCheck()
	{
		// calc if there is a double cherub
		return UnityEngine.Random.value < DoubleChance;
	}
	public void AddDevilCherub(int idx, string type)
	{
		switch(type)
		{
			case "CHERUB":
			{
				// create a dco data dictionary that we can reference in the enumerator
				Dictionary<string, object> dco = new Dictionary<string, object>();
				// Plain cherubs change no score; the 0 only satisfies the int unboxing in
				// InitDCOverlay.
				dco.Add("idx", idx); dco.Add("type", type); dco.Add("value", 0);
				
				// insert the dco into the queue
				DCQueue.Enqueue(dco);
				SpinCherub++; TotalCherubs++;
			}
			break;
			case "CHERUBX2":
			{
				// create a dco data dictionary that we can reference in the enumerator
				Dictionary<string, object> dco = new Dictionary<string, object>();
				// The bonus is the score at the moment the symbol is queued, not when its overlay
				// is shown. For example, a score of 400 queues +400; if a devil first takes 100,
				// the result is 700, not 600.
				dco.Add("idx", idx); dco.Add("type", type); dco.Add("value", Game.CurrentScore);
				
				// insert the dco into the queue
				DCQueue.Enqueue(dco);
				SpinCherub++; TotalCherubs++;
			}
			break;
			case "DEVIL":
			{
				// create a dco data dictionary that we can reference in the enumerator
				Dictionary<string, object> dco = new Dictionary<string, object>();
				// The steal is worked out and capped against the score at queue time. It is
				// subtracted later, in InitDCOverlay, without checking the score again.
				dco.Add("idx", idx); dco.Add("type", type); dco.Add("value", GetRandomSteal(Game));
				
				// insert the dco into the queue
				DCQueue.Enqueue(dco);
				SpinDevils++; TotalDevils++;
			}
			break;
			default:
				return;
		}
	}
	public IEnumerator DoTriggerDevilCherubs(IElreviaGameCore game)
	{
		// trigger any active dcos
		while(DCQueue.Count > 0)
		{
			// dequeue a dco
			Dictionary<string, object> dco = DCQueue.Dequeue();
			// InitDCOverlay reads these keys, so they must be added first. Each dco is dequeued
			// only once, so Add never sees a duplicate key. The 2.5 s wait between dcos below
			// matches this 1.5 fade plus 1.0 ttl.
			dco.Add("fade", 1.5f); dco.Add("ttl", 1.0f); 
			string type = (string)dco["type"];
			int idx = (int)dco["idx"];
			
			// wait until the reel is stable, it could be at this point because of a timeout
			while(ReelBar.Reel[idx].Active)
			{
				// This polls once per frame. If the reel never goes inactive, the loop never exits
				// and AllDone stays false, which holds DCEnableAction.Done false.
				yield return new WaitForEndOfFrame();
			}
			
			// trigger it
			InitDCOverlay(dco);
			
			// wait for the next dco
			yield return new WaitForSeconds(2.5f);
		}

		// call to reset the class
		DCQueue = new Queue<Dictionary<string, object>>();		
		// DCEnableAction.Done reports this flag, so the preprocess step counts as finished only
		// after every queued dco has been shown.
		AllDone = true;
	}
	/// <summary>
	/// Every dco type must carry an int "value", because it is unboxed as int for all types. That
	/// is why plain cherubs store 0.
	/// </summary>
	private void InitDCOverlay(Dictionary<string, object> dco)
	{
		// extract data
		int idx = (int)dco["idx"]; string type = (string)dco["type"]; int value = (int)dco["value"];
		float fade = (float)dco["fade"]; float ttl = (float)dco["ttl"];
		
		Debug.Log("Type: " + type);
		if(type == "DEVIL")
		{
			DispatchEvent(new OverlayEvent(OverlayEventTypes.SHOW_MASK));
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "DEVIL_APPEARS"));
			Game.CurrentScore -= value;
			DevilOverlay.Spawn(fade, ttl);
		}
		else if(type == "CHERUB")
		{
			DispatchEvent(new OverlayEvent(OverlayEventTypes.SHOW_MASK));
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "CHERUB_APPEARS"));
			CherubOverlay.Spawn(fade, ttl);
		}
		else if(type == "CHERUBX2")
		{
			DispatchEvent(new OverlayEvent(OverlayEventTypes.SHOW_MASK));
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "CHERUB_APPEARS"));
			Game.CurrentScore += value;
			CherubDoubleOverlay.Spawn(fade, ttl);
		}
	}
	private void OnDelayedSpawn(object args)
	{
		// fire the textart overlay
		Hashtable ht_args = args as Hashtable;
		TextArtOverlay overlay = ht_args["overlay"] as TextArtOverlay;
		float fade = (float)ht_args["fade"]; float ttl = (float)ht_args["ttl"];
		
		overlay.Spawn(fade, ttl);
		DispatchEvent(new OverlayEvent(OverlayEventTypes.SHOW_MASK));
		
	}
	#endregion

	#region devil steal functions
	public int GetRandomSteal(IElreviaGameCore game)
	{
		if(StealTable.Count > 0)
		{
			// Unity's Random.value can return exactly 1.0, which would give an index of Count; the
			// Min clamps that case to the last entry. Because weights are stored as repeated
			// entries, an entry with weight 3 in a table of 4 entries is picked 3 times in 4.
			int idx = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * StealTable.Count), StealTable.Count - 1);
			string key = StealTable[idx].Key; float value = StealTable[idx].Value;
			switch(key)
			{
				case "percent":
					// A percent steal is floored. For example, 10 percent of a score of 255 gives
					// 25. It is then capped so it never exceeds the current score.
					value = Mathf.Floor(game.CurrentScore * (value/100f));
					if(value > game.CurrentScore) value = game.CurrentScore;
					return Mathf.FloorToInt(value);
				default:
					// Any type other than "percent" is a flat amount. It is capped at the current
					// score and floored, so 12.7 becomes 12.
					if(value > game.CurrentScore) value = game.CurrentScore;
					return Mathf.FloorToInt(value);
			}
		}
		return 0;
	}
	#endregion
	
	/// <summary>
	/// Clearing AllDone and resetting the action lets the next nudge's preprocess run the trigger
	/// coroutine again.
	/// </summary>
	protected void NudgeReset(TEvent e)
	{
		// clear triggered flag
		AllDone = false;
		
		// clear any elrevia related passives
		ElreviaPlugin.Reset();
	}
}

public class DCPlugin : IElreviaPlugin
{
	// elrevia plugin
	
	public DCPlugin(DevilCherub plugin)
	{
		Plugin = plugin;
		Action = new DCEnableAction(plugin);
		
	}
	
	private DCEnableAction Action { get { return mAction; } set { mAction = value; } }
	private DCEnableAction mAction;
	private DevilCherub Plugin { get { return mPlugin; } set { mPlugin = value; } }
	private DevilCherub mPlugin;
	
	public void Reset()
	{
		Debug.Log("DevilCherub.Reset()");
		Action.Reset();
	}
	public IElreviaAction GetStateProcessAction(string state)
	{
		if(state == "PREPROCESS") return Action;
		return null;
	}
	public int GetStateProcessPriority(string state)
	{
		// preprocess priority is high for the engine to add in any available move bonuses/rules/changes
		if(state == "PREPROCESS") return +1000;
		return 0;
	}
}

public class DCEnableAction : IElreviaAction
{
	private bool mReady;
	private DevilCherub mPlugin;
	public DCEnableAction(DevilCherub plugin)
	{
		Ready = true;
		Plugin = plugin;
	}
	public bool Ready { get { return mReady; } private set { mReady = value; } }
	public DevilCherub Plugin { get { return mPlugin; } private set { mPlugin = value; } }
	public bool Done { get { return Plugin.AllDone; } }
	
	public void Reset()
	{
		Ready = true;
	}
	/// <summary>
	/// Ready stays false until Reset, so the coroutine starts at most once per reset. The game must
	/// be a MonoBehaviour, or the cast gives null.
	/// </summary>
	public void Execute(IElreviaGameCore game)
	{
		// copy ready so that the process gets to Execute and allows Done to be set
		Ready = false;
		
		// load the coroutine
		(game as MonoBehaviour).StartCoroutine(Plugin.DoTriggerDevilCherubs(game));
	}
}

public class DevilCherubReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
	public GameObject OwningGameObject { get { return IconGameObject; } }
	private IReelCell Target { get { return mTarget; } set { mTarget = value; } }
	private IReelCell mTarget;
	private GameObject IconGameObject { get { return mIconGameObject; } set { mIconGameObject = value; } }
	private GameObject mIconGameObject;
	private PluginIcon Icon { get { return mIcon; } set { mIcon = value; } }
	private PluginIcon mIcon;
	private string Name { get { return mName; } set { mName = value; } }
	private string mName;
	private DevilCherub Plug { get { return mPlug; } set { mPlug = value; } }
	private DevilCherub mPlug;
	private float InitSoundDuration { get { return mInitSoundDuration; } set { mInitSoundDuration = value; } }
	private float mInitSoundDuration;

	public DevilCherubReelAction(GameObject iconGO, string action_name, DevilCherub plug)
	{
		Target = null;
		IconGameObject = iconGO;
		Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
		Name = action_name;
		Plug = plug;
		InitSoundDuration = 2.0f;
	}
	
	public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		if(managers.ContainsKey(Icon.Icon.tag)) {Icon.Icon.enabled = true; managers[Icon.Icon.tag].AddSprite(Icon.Icon); Icon.Icon.Hide(true); }
		yield return new WaitForEndOfFrame();
	}
	
	
	/// <summary>
	/// Attach the specified ide
	/// </summary>
	/// <param name='ide'>
	/// Ide.
	/// </param>
	public void Attach(IDisplayElement ide)
	{
		// add state mask for the icon to the cell
		Target = ide as IReelCell;
		if(Target != null)
		{
			Target.AddState(Name, Icon);
		}
	}
	/// <summary>
	/// Remove the specified ide
	/// </summary>
	/// <param name='ide'>
	/// Ide.
	/// </param>
	public void Remove(IDisplayElement ide)
	{
	}
	/// <summary>
	/// Invocation call
	/// </summary>
	public void Invoke()
	{
		Invoke(null);
	}
	/// <summary>
	/// Invocation call
	/// </summary>
	public void Invoke(object args)
	{
		// this is just for visual icon processing - the value of the reel is already calc'd in count
		
		// this is really the key to getting the symbol in the right place
		Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener(OnReelSpinStop));
	}
	/// <summary>
	/// This runs only once the cell raises SHOW, so the icon animates only after its reel has
	/// stopped.
	/// </summary>
	private void OnReelSpinStop(object args)
	{
		// play the idle and create an ending dco listener
		Icon.Icon.enabled = true;
		Icon.Icon.PlayAnim(0);
		DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "DEVIL_CHERUB_INIT"));
		// OnDCInitComplete fires after InitSoundDuration, which is 2.0 s.
		DispatchEvent(new FunctionCallbackEvent(OnDCInitComplete), InitSoundDuration);
	}
	private void OnDCInitComplete(object args)
	{
		// revert the icon to static and deactivate the reel cell
		Icon.Icon.enabled = true;
		Icon.Icon.RevertToStatic();
		DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, Target.ID, "active", false));
	}
}

public class DevilCherubSpinMod : DefaultSpin
{
	private DevilCherub Plug { get { return mPlug; } set { mPlug = value; } }
	private DevilCherub mPlug;
	
	public DevilCherubSpinMod(DevilCherub plug)
	{
		Plug = plug;
	}
	
	public override bool Ready(int idx, IElreviaGameCore game)
	{
		// dont count, pipe the call to the plugin
		return Plug.Ready();
	}
	public override void StartSpin(IElreviaGameCore game)
	{
		// just pipe this one to the plugin to begin processing for devils/cherubs
		Plug.StartSpin(game);
	}
	/// <summary>
	/// Every call puts exactly one symbol on the cell, and both branches clear its value. The
	/// double roll happens only when the devil roll fails, so with devil 0.2 and double 0.5 the
	/// chance of a double is 0.8 × 0.5 = 0.4 per call.
	/// </summary>
	public override void Spin(int idx, IElreviaGameCore game)
	{
		if(Plug.RandomDevilCheck())
		{
			// set devil symbol and state
			game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
			game.Reels.SetState(idx, "DEVIL");
			Plug.AddDevilCherub(idx, "DEVIL");
		}
		else
		{
			// set empty symbol and cherub state
			game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
			if(Plug.RandomCherubDoubleCheck())
			{
				game.Reels.SetState(idx, "CHERUBX2");
				Plug.AddDevilCherub(idx, "CHERUBX2");
			}
			else
			{
				game.Reels.SetState(idx, "CHERUB");
				Plug.AddDevilCherub(idx, "CHERUB");
			}
		}
		
	}
	public override void FinishSpin(IElreviaGameCore game)
	{
		Plug.FinishSpin(game);
	}
	public override void Reset(IElreviaGameCore game)
	{
		Plug.Reset(game);
	}
}

public class CellMatchHandler : EventDispatcher, IActionElement, ISpriteManaged
{
	private Cell Cell { get { return mCell; } set { mCell = value; } }
	private Cell mCell;
	private IElreviaGameCore Game { get { return mGame; } set { mGame = value; } }
	private IElreviaGameCore mGame;
	private string Name { get { return mName; } set { mName = value; } }
	private string mName;
	private DevilImpPlugin Plug { get { return mPlug; } set { mPlug = value; } }
	private DevilImpPlugin mPlug;
	private DevilImpCellAction CellAction { get { return mCellAction; } set { mCellAction = value; } }
	private DevilImpCellAction mCellAction;
	
	public CellMatchHandler(IElreviaGameCore game, string name, DevilImpPlugin plug, DevilImpCellAction cellAction)
	{
		Cell = null;
		Game = game;
		Name = name;
		Plug = plug;
		CellAction = cellAction;
	}
	public GameObject OwningGameObject { get { return null; } }
	
	public void Attach(IDisplayElement ide)
	{
		Cell = ide as Cell;
	}
	public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> manager)
	{
		yield return new WaitForEndOfFrame();
	}
	public void Invoke()
	{
		Invoke(null);
	}
	public void Invoke(object args)
	{
		
		// delete the icon
		GameObject.Destroy(CellAction.Icon.GameObject);
		
		// increment the counter or scorer - and trigger a damage score animation and add an event listener
		int val = Plug.MatchValue;
		// As a percent, the value is floored. For example, 20 with a score of 350 gives 70.
		if(Plug.MatchPercent) val = Mathf.FloorToInt((val/100f)*Game.CurrentScore);
		Game.DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, val));
		string val_txt = CellAction.GetScoreString(val);
		DispatchEvent(new FloatingTextEvent(val_txt, Color.red, Cell.Transform.position, 1.0f, new Vector3(0f, Screen.height/8, 0f)));
		
		// remove the action
		Cell.RemoveAction(Cell.MATCH, this);
		// Both actions are removed here, so one match fires this handler only once.
		Cell.RemoveAction(Name, CellAction);
	}
	
	public void Remove(IDisplayElement ide)
	{
		// remove any and all icons that haven't been killed yet
		GameObject go = GameObject.Find(Cell.GameObject.name + "/" + Name);
		if(go != null)
		{
			// Destroy takes effect only at the end of the frame. Detaching first means the cell
			// stops listing the icon as a child straight away.
			go.transform.parent = null;
			GameObject.Destroy(go);
		}
	}
}
