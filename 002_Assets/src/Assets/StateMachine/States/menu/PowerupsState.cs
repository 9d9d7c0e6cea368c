/*
 * Lists the powerup slots described by an XML config asset and lets the player page through them.
 * OnLoad creates four navigation buttons, then LoadPowerups parses the XML and loads each plugin's
 * icon asset, one per frame. PluginLoaded turns each icon into a slot and files it as standard (no
 * load condition) or under its condition key. On each enable, Layout rebuilds ActivePowerUps from
 * the standard slots plus those whose key appears in the current challenge's powerup list, and
 * works out how many rows fit. Setting DisplayedIndex clamps the scroll window, shows or hides the
 * navigation buttons and repositions the visible slots through LayoutPowerups.
 */
using System;
using System.Xml;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

internal class PowerupsState : ElreviaMenuState {
	private ElreviaPowerUpSlot PowerupSlotPrefab {
		get {
			return powerupSlotPrefab;
		}
	}
	/// <summary>
	/// Instantiated once for each plugin that has both an icon and a tooltip param.
	/// </summary>
	public ElreviaPowerUpSlot powerupSlotPrefab;

	public TextAsset configXmlAsset;
	
	private Sprite2DButton PageButtonPrefab {
		get {
			return pageButtonPrefab;
		}
	}
	public Sprite2DButton pageButtonPrefab;

	private Sprite2DButton TopButtonPrefab {
		get {
			return topButtonPrefab;
		}
	}
	public Sprite2DButton topButtonPrefab;


	/// <summary>
	/// Slots that have a load condition, keyed by that condition string; Layout activates them only
	/// when the current challenge lists the key.
	/// </summary>
	private Dictionary<string, ElreviaPowerUpSlot> PowerUps {
		get {
			return _powerUps;
		}
		set {
			_powerUps = value;
		}
	}
	private Dictionary<string, ElreviaPowerUpSlot> _powerUps;

	/// <summary>
	/// Slots without a load condition; every Layout includes them in the active list.
	/// </summary>
	private List<ElreviaPowerUpSlot> StandardPowerUps {
		get {
			return _standardPowerUps;
		}
		set {
			_standardPowerUps = value;
		}
	}
	private List<ElreviaPowerUpSlot> _standardPowerUps;

	/// <summary>
	/// The ordered list that is actually paged: the standard slots first, then the matching
	/// conditional slots.
	/// </summary>
	private List<ElreviaPowerUpSlot> ActivePowerUps {
		get {
			return _activePowerUps;
		}
		set {
			_activePowerUps = value;
		}
	}
	private List<ElreviaPowerUpSlot> _activePowerUps;


	/// <summary>
	/// The number of rows that fit between the logo and the navigation buttons, recomputed from the
	/// first active slot's height.
	/// </summary>
	private int DisplayableCount {
		get {
			return _displayableCount;
		}
		set {
			_displayableCount = value;
		}
	}
	private int _displayableCount;

	private int DisplayedIndex {
		get {
			return _displayedIndex;
		}
		// The setter clamps the value and needs ActivePowerUps, DisplayableCount and all four
		// navigation buttons to exist. Example: 10 active slots with 4 displayable allow indices 0
		// to 6, so setting 10 stores 6 and hides the bottom and scroll-down buttons. With 3 slots
		// and 4 rows, the index is forced to 0.
		set {
			_displayedIndex = value;
			
			if (DisplayedIndex <= 0) {
				_displayedIndex = 0;
				
				TopButton.GameObject.SetActiveRecursively(false);
				ScrollUpButton.GameObject.SetActiveRecursively(false);
			} else {
				TopButton.GameObject.SetActiveRecursively(true);
				ScrollUpButton.GameObject.SetActiveRecursively(true);
			}
			if (ActivePowerUps.Count <= DisplayableCount) {
				_displayedIndex = 0;
				
				BottomButton.GameObject.SetActiveRecursively(false);
				ScrollDownButton.GameObject.SetActiveRecursively(false);
			} else if (DisplayedIndex >= (ActivePowerUps.Count - DisplayableCount)) {
				_displayedIndex = ActivePowerUps.Count - DisplayableCount;
				
				BottomButton.GameObject.SetActiveRecursively(false);
				ScrollDownButton.GameObject.SetActiveRecursively(false);
			} else {
				BottomButton.GameObject.SetActiveRecursively(true);
				ScrollDownButton.GameObject.SetActiveRecursively(true);
			}
			// Every assignment, including a clamped one, repositions the visible slots.
			LayoutPowerups();
		}
	}
	private int _displayedIndex;


	private Sprite2DButton TopButton {
		get {
			return _topButton;
		}
		set {
			_topButton = value;
		}
	}
	private Sprite2DButton _topButton;

	private Sprite2DButton BottomButton {
		get {
			return _bottomButton;
		}
		set {
			_bottomButton = value;
		}
	}
	private Sprite2DButton _bottomButton;

	private Sprite2DButton ScrollUpButton {
		get {
			return _scrollUpButton;
		}
		set {
			_scrollUpButton = value;
		}
	}
	private Sprite2DButton _scrollUpButton;

	private Sprite2DButton ScrollDownButton {
		get {
			return _scrollDownButton;
		}
		set {
			_scrollDownButton = value;
		}
	}
	private Sprite2DButton _scrollDownButton;

	protected override void Awake() {
		base.Awake();
		
		PowerUps = new Dictionary<string, ElreviaPowerUpSlot>();
		StandardPowerUps = new List<ElreviaPowerUpSlot>();
		ActivePowerUps = new List<ElreviaPowerUpSlot>();
	}

	/// <summary>
	/// Every slot is deactivated first, so a conditional slot left over from an earlier challenge
	/// stays hidden. LayoutPowerups re-activates only the active ones.
	/// </summary>
	protected override void EnableState() {
		base.EnableState();

		// ensure the absence of "standard" and "everypowerup in slot collection
		foreach (ElreviaPowerUpSlot slot in StandardPowerUps) {
			slot.GameObject.SetActiveRecursively(false);
		}
		foreach (ElreviaPowerUpSlot slot in PowerUps.Values) {
			slot.GameObject.SetActiveRecursively(false);
		}
		Layout();
	}

	public override IEnumerator OnLoad() {
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;

		// load required assets (but central mono behaviour during its normal update cycle)
		yield return loader.StartCoroutine(base.OnLoad());
		CreateSmallElreviaLogo();
		
		CreateHeader();
		
		Sprite2DButton button;
		button = Instantiate(TopButtonPrefab) as Sprite2DButton;
		button.name = "top button";
		button.Transform.parent = Transform;
		button.AddEventListener(ButtonEventTypes.DOWN, OnGotoTop);
		TopButton = button;

		// The same prefab as the top button, rotated 180° about z so it points the other way; the
		// scroll-down button is made the same way from the page prefab.
		button = Instantiate(TopButtonPrefab) as Sprite2DButton;
		button.name = "bottom button";
		button.Transform.parent = Transform;
		button.Transform.Rotate(new Vector3(0, 0, 180));
		button.AddEventListener(ButtonEventTypes.DOWN, OnGotoBottom);
		BottomButton = button;

		button = Instantiate(PageButtonPrefab) as Sprite2DButton;
		button.name = "scroll up button";
		button.Transform.parent = Transform;
		button.AddEventListener(ButtonEventTypes.DOWN, OnScrollUp);
		ScrollUpButton = button;

		button = Instantiate(PageButtonPrefab) as Sprite2DButton;
		button.name = "scroll down button";
		button.Transform.parent = Transform;
		button.Transform.Rotate(new Vector3(0, 0, 180));
		button.AddEventListener(ButtonEventTypes.DOWN, OnScrollDown);
		ScrollDownButton = button;

		// The slots are built after the navigation buttons, since laying them out depends on the
		// button heights.
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(LoadPowerups());
	}

	private IEnumerator LoadPowerups() {

		// load config XML from bound asset
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(configXmlAsset.text);
		// The first child of the document is taken as the root element.
		XmlElement rootXmlElement = doc.FirstChild as XmlElement;

		// load all the described powerups
		XmlNodeList pluginsParents = rootXmlElement.GetElementsByTagName("plugins");
		// GetElementsByTagName searches all descendants, so a nested second <plugins> also counts
		// toward this limit.
		if (pluginsParents.Count != 1) {
			throw new XmlException("Config XML must have only one \"<plugins>\" node,");
		}

		XmlNodeList plugins = (pluginsParents[0] as XmlElement).GetElementsByTagName("plugin");
		string sBundle = null, sAsset = null;
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		foreach (XmlNode node in plugins) {
			if (node.NodeType != XmlNodeType.Element) {
				continue; // XML can have various other element types
			}
			XmlElement element = node as XmlElement;

			sBundle = null;
			sAsset = null;
			// careful, its actually an icon
			if (element.HasAttribute("bubbleIconAsset") && element.HasAttribute("bundle")) {
				sBundle = element.GetAttribute("bundle");
				sAsset = element.GetAttribute("bubbleIconAsset");
			}
			
			// load condition, null == display always
			string sLoadCondition = null;
			XmlNodeList loadConditions = element.GetElementsByTagName("loadcondition");
			// The condition is used only when there is exactly one loadcondition element and it
			// has a value attribute; otherwise the plugin becomes standard.
			if (loadConditions.Count == 1) {
				XmlElement loadCondition = loadConditions[0] as XmlElement;
				if (loadCondition.HasAttribute("value")) {
					sLoadCondition = loadCondition.GetAttribute("value");
				}
			}
			
			if ((sAsset != null) && (sBundle != null)) {
				AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset);
				
				yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
				
				// continue our processing with real asset from parsed
				PluginLoaded(evt.Asset as GameObject, element, sLoadCondition);

				// ensure entire series is loaded, only one per frame please
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private void Layout() {
		List<string> loadedPowerups = new List<string>();
		// Only challenges with powerups contribute keys; otherwise only the standard slots are
		// shown.
		if (SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.HasPowerups) {
			loadedPowerups.AddRange(SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.Powerups);
		}

		ActivePowerUps.Clear();
		ActivePowerUps.AddRange(StandardPowerUps);
		foreach (KeyValuePair<string, ElreviaPowerUpSlot> kvp in PowerUps) {
			if (loadedPowerups.Contains(kvp.Key)) {
				ActivePowerUps.Add(kvp.Value);
			}
		}

		// layout logo - anchored center already
		Header.Y = Mathf.FloorToInt(Screen.height / 2);
		
		float controlsY = -Screen.height / 2 + ButtonVerticalMargin + Mathf.Max(TopButton.Height, ScrollUpButton.Height) / 2;
		// The four navigation buttons sit at the centres of four equal columns. Example: a width
		// of 800 gives x = 100 and positions -300, -100, 100 and 300.
		float x = Screen.width / 8;
		TopButton.X = -3f * x;
		TopButton.Y = Mathf.FloorToInt(controlsY);
		ScrollUpButton.X = -x;
		ScrollUpButton.Y = Mathf.FloorToInt(controlsY);
		BottomButton.X = 3f * x;
		BottomButton.Y = Mathf.FloorToInt(controlsY);
		ScrollDownButton.X = x;
		ScrollDownButton.Y = Mathf.FloorToInt(controlsY);
		
		// With no active slots, DisplayableCount and DisplayedIndex keep their old values and no
		// slot is laid out.
		if (ActivePowerUps.Count > 0) {
			float tGap = (Screen.height / 2) + 2 * Logo.offset.y - ButtonVerticalMargin; // space between logo and top of screen
			float bGap = -Screen.height / 2 + ButtonVerticalMargin + Mathf.Max(TopButton.Height, ScrollUpButton.Height);
			float gap = Mathf.Abs(tGap -  bGap); // available from top of tGap to bottom of screen at bottom of screen
			
			float rowHeight = ActivePowerUps[0].Height + (ButtonVerticalMargin / 2);
			// Example: a 500-unit gap with 100-high slots and a 40 margin gives a rowHeight of
			// 120, which fits 4 rows.
			DisplayableCount = Mathf.FloorToInt(gap / rowHeight);
			// This assignment resets scrolling to the top and, through the setter, performs the
			// slot layout.
			DisplayedIndex = 0;
		}
	}

	private void LayoutPowerups() {
		// this positions the *visible* ones, note vis belong to the 'display end'
		if (ActivePowerUps.Count > 0) {
			float tGap = (Screen.height / 2) + 2 * Logo.offset.y - ButtonVerticalMargin; // space between logo and top of screen
			float bGap = -Screen.height / 2 + ButtonVerticalMargin + Mathf.Max(TopButton.Height, ScrollUpButton.Height);
			float gap = Mathf.Abs(tGap -  bGap); // available from top of tGap to bottom of screen at bottom of screen
			
			float rowHeight = ActivePowerUps[0].Height + (ButtonVerticalMargin / 2);
			DisplayableCount = Mathf.FloorToInt(gap / rowHeight);
			// Spreads the whole gap across the rows that fit. In the 500/4 example, rows land 125
			// apart instead of 120.
			rowHeight = gap / DisplayableCount;
			
			// Every active slot is activated but hidden, and only the window starting at
			// DisplayedIndex is then made visible.
			foreach (ElreviaPowerUpSlot slot in ActivePowerUps) {
				slot.GameObject.SetActiveRecursively(true);
				slot.Visible = false;
			}
			for (int i = 0, offset = DisplayedIndex; (i < DisplayableCount) && (offset < ActivePowerUps.Count); i += 1, offset += 1) {
				// Row i is centred half a slot below tGap, then moved down i row heights.
				ActivePowerUps[offset].Y = Mathf.RoundToInt(tGap - (ActivePowerUps[offset].Height / 2) + (-i * rowHeight));
				ActivePowerUps[offset].Visible = true;
			}
		}
	}

	private void PluginLoaded(GameObject bubbleIconPrefab, XmlElement element, string loadCondition) {
		// validate any parameters
		XmlNodeList paramList = element.GetElementsByTagName("param");
		XmlElement pluginTip = null;
		// If more than one param is named tooltip, the last one wins.
		foreach(XmlNode param in paramList) {
			if (param.NodeType == XmlNodeType.Element) {
				XmlElement xParam = param as XmlElement;
				// "tooltip" has been used as a generic descriptor, *really* old
				if (xParam.HasAttribute("name") && xParam.GetAttribute("name").Equals("tooltip")) {
					pluginTip = xParam;
				}
			}
		}

		// A slot is created only when both the icon and a tooltip exist; otherwise the plugin is
		// dropped.
		if((bubbleIconPrefab != null) && (pluginTip != null)) {
			ElreviaPowerUpSlot slot = Instantiate(PowerupSlotPrefab) as ElreviaPowerUpSlot;
			slot.Transform.parent = Transform;
			slot.LoadConfig(bubbleIconPrefab, pluginTip);
			if (loadCondition == null) {
				StandardPowerUps.Add(slot);
			} else {
				// Dictionary.Add throws on a duplicate key, so two plugins may not share a load
				// condition.
				PowerUps.Add(loadCondition, slot);
			}
		}
	}

	#region loader button callbacks
	public void OnGotoTop(TEvent e) {
		DisplayedIndex = 0;
	}

	public void OnGotoBottom(TEvent e) {
		// Relies on the DisplayedIndex setter to clamp this to the last full page.
		DisplayedIndex = ActivePowerUps.Count;
	}

	public void OnScrollUp(TEvent e) {
		DisplayedIndex -= 1;
	}

	public void OnScrollDown(TEvent e) {
		// Scrolling past either end is clamped by the setter, which also hides the button for that
		// direction.
		DisplayedIndex += 1;
	}
	#endregion
}
