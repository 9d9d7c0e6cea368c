/*
 * Builds a paged settings screen of on/off toggles. There is one toggle for ads, whose state lives
 * in a static instance on the Android side, one for cheats stored in PlayerPrefs, and one per
 * powerup listed in the challenge manager's cheat XML. OnLoad awaits the base loading, then
 * LoadControls creates and seeds every toggle, then Layout splits the toggles into pages that fit
 * between the arrow row and the screen bottom. The Page property shows one page at a time, and the
 * arrows step it. Powerup changes are gathered from all powerup toggles and saved through the
 * challenge manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MenuCheatsState : ElreviaMenuState
{
	/// <summary>
	/// Prefabs that LoadControls clones: one toggle per setting and one arrow for each direction.
	/// </summary>
	public SDCCheatToggle cheatTogglePrefab;
	public Arrow arrowPrefab;
	
	/// <summary>
	/// Keyed by "ADS", "CHEATS" and each powerup name from the XML; a clashing key makes
	/// Dictionary.Add throw ArgumentException.
	/// </summary>
	private Dictionary<string, SDCCheatToggle> mSDCToggles;
	/// <summary>
	/// Only the powerup toggles; OnToggle rebuilds the saved list from these, so the ads and cheats
	/// toggles never reach SaveCheatsConfiguration.
	/// </summary>
	private List<SDCCheatToggle> mPowerupSDCToggles;
	/// <summary>
	/// Filled by Layout; index is the page number the Page setter compares against.
	/// </summary>
	private List<List<SDCCheatToggle>> mPagedSDCToggles;
	private int mPage;
	private int mTotalPages;
	
	private Arrow mLeftArrow;
	private Arrow mRightArrow;
	
	private SDCCheatToggle CheatTogglePrefab { get { return cheatTogglePrefab; } }
	private Arrow ArrowPrefab { get { return arrowPrefab; } }
	private Dictionary<string, SDCCheatToggle> SDCToggles { get { return mSDCToggles; } set { mSDCToggles = value; } }
	private List<SDCCheatToggle> PowerupSDCToggles { get { return mPowerupSDCToggles; } set { mPowerupSDCToggles = value; } }
	private List<List<SDCCheatToggle>> PagedSDCToggles { get { return mPagedSDCToggles; } set { mPagedSDCToggles = value; } }
	/// <summary>
	/// Setting Page shows and enables the toggles of that page and hides and disables the toggles
	/// of every other page, so Layout must have built PagedSDCToggles first.
	/// </summary>
	private int Page
	{ 
		get { return mPage; }
		set { 
			mPage = value; 
			for(int i = 0; i < PagedSDCToggles.Count; i++)
			{
				bool activeState = (i == value);
				foreach(SDCCheatToggle toggle in PagedSDCToggles[i])
				{
					toggle.Visible = activeState;
					toggle.enabled = activeState;
					if (activeState)
					{
						// A pair of Toggle calls runs on each toggle of the shown page;
						// OnToggleCheats treats one call as a flip, so the pair ends on the prior
						// IsToggled.
						toggle.Toggle();
						toggle.Toggle();
					}
				}
			}
			// Left arrow shows past page 0; right arrow shows while value is below TotalPages.
			LeftArrow.Visible = value > 0;
			RightArrow.Visible = value < TotalPages;
		}
	}
	private int TotalPages { get { return mTotalPages; } set { mTotalPages = value; } }
	private Arrow LeftArrow { get { return mLeftArrow; } set { mLeftArrow = value; } }
	private Arrow RightArrow { get { return mRightArrow; } set { mRightArrow = value; } }

	public override IEnumerator OnLoad()
	{
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		
		// The base load finishes before any control is made; the logo is created before Layout,
		// which reads Logo.offset.
		yield return loader.StartCoroutine(base.OnLoad());

		CreateLargeElreviaLogo();
		LoadControls();
		Layout();
	}
	
	private void LoadControls()
	{
		Arrow arrow = Instantiate(ArrowPrefab) as Arrow;
		arrow.name = "LeftArrow";
		arrow.Transform.parent = Transform;
		LeftArrow = arrow;
		
		arrow = Instantiate(ArrowPrefab) as Arrow;
		arrow.name = "RightArrow";
		arrow.Transform.parent = Transform;
		// Turned 180 degrees about z so the copy of the same prefab faces the other way.
		arrow.Transform.Rotate(0f,0f,180f);
		RightArrow = arrow;
		
		RightArrow.AddEventListener(ButtonEventTypes.ACTIVATED, PageUp);
		LeftArrow.AddEventListener(ButtonEventTypes.ACTIVATED, PageDown);
		LeftArrow.Enable = false;
		RightArrow.Enable = false;
		
		SDCToggles = new Dictionary<string, SDCCheatToggle>();
		PowerupSDCToggles = new List<SDCCheatToggle>();
	
		SDCCheatToggle toggle = Instantiate(CheatTogglePrefab) as SDCCheatToggle;
		toggle.name = "ADS";
		toggle.Transform.parent = Transform;
		toggle.Configure("Ads Enabled");
		toggle.Visible = false;
		toggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnToggleAds);
		SDCToggles.Add("ADS", toggle);
		
		string packageName = SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName;
		// Reads the ads flag through the static "_Instance" field of the Java class packageName +
		// ".SDCActivity"; the using blocks dispose the Java references.
		using(AndroidJavaClass jClass = new AndroidJavaClass(packageName + ".SDCActivity"))
		{
			using(AndroidJavaObject activity = jClass.GetStatic<AndroidJavaObject>("_Instance"))
			{
				toggle.IsToggled = activity.Call<bool>("getAdsEnabled");
			}
		}

		toggle = Instantiate(CheatTogglePrefab) as SDCCheatToggle;
		toggle.name = "Cheats";
		toggle.Transform.parent = Transform;
		toggle.Configure("Cheats Enabled");
		toggle.Visible = false;
		toggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnToggleCheats);
		// A missing key reads as 0, so cheats start off.
		toggle.IsToggled = PlayerPrefs.GetInt("PPK_CHEATS_ENABLED", 0) > 0;
		SDCToggles.Add("CHEATS", toggle);
		
		XmlElement xml = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.GetCheatPowerupXml();
		XmlNodeList powerupsNode = xml.GetElementsByTagName("powerups");
		XmlNodeList unusedNode = xml.GetElementsByTagName("UNUSED_ALL");
		
		// GetElementsByTagName searches all descendants, so exactly one of each tag anywhere in
		// the tree is required.
		if(powerupsNode.Count != 1 || unusedNode.Count != 1)
		{
			throw new XmlException("SDC powerups xml must have only one of each \"powerups\" and \"UNUSED_ALL\" child nodes.");
		}
		
		// Entries are read from the "UNUSED_ALL" element; the "powerups" element is only counted.
		XmlElement powerups = unusedNode[0] as XmlElement;
		List<string> enabledPowerups = new List<string>();
		// With no CheatConfig or no powerups in it, the list stays empty and every powerup toggle
		// starts off.
		if(SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CheatConfig != null && 
		   SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CheatConfig.HasPowerups)
			enabledPowerups.AddRange(SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CheatConfig.Powerups);
		
		// Children are read as pairs: even index is the label shown, the next one is the name used
		// as key and saved value.
		for(int i = 0; i < powerups.ChildNodes.Count; i += 2)
		{
			string label = powerups.ChildNodes[i].InnerText.Trim();
			string name = powerups.ChildNodes[i+1].InnerText.Trim();
			
			toggle = Instantiate(CheatTogglePrefab) as SDCCheatToggle;
			toggle.name = name;
			toggle.Transform.parent = Transform;
			toggle.Configure(label);
			toggle.IsToggled = enabledPowerups.Contains(name);
			toggle.Visible = false;
			toggle.enabled = false;
			toggle.AddEventListener(ButtonEventTypes.ACTIVATED, OnToggle);
			SDCToggles.Add(name, toggle);
			PowerupSDCToggles.Add(toggle);
		}
	}
	
	private void Layout()
	{
		
		// Space runs from just under the logo down to one margin above the screen bottom; the
		// arrow row takes the top, and toggles share what is left.
		float menuButtonY = Screen.height/2 + Logo.offset.y*2 - ButtonVerticalMargin;
		float bottom = -Screen.height/2 + ButtonVerticalMargin;
		float total = Mathf.Abs(menuButtonY - bottom);
		float y = menuButtonY;

		LeftArrow.Y = Mathf.Floor(y - LeftArrow.Height/2f);
		LeftArrow.X = -Mathf.Floor(Screen.width/4);
		RightArrow.Y = LeftArrow.Y;
		RightArrow.X = -LeftArrow.X;
		
		y -= LeftArrow.Height + ButtonVerticalMargin;
		menuButtonY = y;
		total = Mathf.Abs(menuButtonY - bottom);
		
		float toggleHeight = SDCToggles["ADS"].Height + 10.0f;
		int total_positions = Mathf.FloorToInt(total / toggleHeight);
		// Example: 500 units left and 50-unit toggles give toggleHeight 60, total_positions 8 and
		// spacing 62.5; with 10 toggles, 10 / 8 is integer division, so TotalPages is 1.
		TotalPages = Mathf.CeilToInt(SDCToggles.Count / total_positions);
		float toggleSpacing = (total/total_positions);
		
		PagedSDCToggles = new List<List<SDCCheatToggle>>();
		
		int count = 0;
		int page = 0;
		PagedSDCToggles.Add(new List<SDCCheatToggle>());
		
		// count is raised before the test, so with total_positions 3 the first two toggles go on
		// page 0, then toggles three to five on page 1; order follows the dictionary's
		// enumeration.
		foreach(SDCCheatToggle toggle in SDCToggles.Values)
		{
			count++;
			if(count >= total_positions)
			{
				count = 0;
				++page;
				PagedSDCToggles.Add(new List<SDCCheatToggle>());
				y = menuButtonY;
			}
			
			toggle.Visible = true;
			toggle.Y = Mathf.Floor(y - toggleHeight/2f);
			y -= toggleSpacing;
			toggle.Configure(toggle.Label.Label);
			PagedSDCToggles[page].Add(toggle);
			// Everything is hidden here; the Page = 0 assignment below reveals the first page.
			toggle.Visible = false;
			toggle.enabled = false;
		}
		
		Page = 0;
	}
	
	private void OnToggleAds(TEvent e)
	{
		string packageName = SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName;
		using(AndroidJavaClass jClass = new AndroidJavaClass(packageName + ".SDCActivity"))
		{
			using(AndroidJavaObject activity = jClass.GetStatic<AndroidJavaObject>("_Instance"))
			{
				// The Android side gets the negation of the current state before the local toggle
				// flips, so both end on the same new value.
				activity.Call("setAdsEnabled", !SDCToggles["ADS"].IsToggled);
			}
		}
		
		SDCToggles["ADS"].Toggle();
		Debug.Log("ADS_ENABLED: " + SDCToggles["ADS"].IsToggled);
	}
	
	private void OnToggleCheats(TEvent e)
	{
		SDCToggles["CHEATS"].Toggle();
		PlayerPrefs.SetInt("PPK_CHEATS_ENABLED", SDCToggles["CHEATS"].IsToggled ? 1 : 0);
	}
	
	/// <summary>
	/// The sender's GameObject name is the dictionary key, so only toggles named after a powerup
	/// are flipped here.
	/// </summary>
	private void OnToggle(TEvent e)
	{
		ButtonEvent be = e as ButtonEvent;
		
		if(SDCToggles.ContainsKey(be.Sender.name))
		{
			SDCToggles[be.Sender.name].Toggle();
		}
		
		List<string> enabledPowerups = new List<string>();
		foreach(SDCCheatToggle toggle in PowerupSDCToggles)
		{
			if(toggle.IsToggled && !enabledPowerups.Contains(toggle.name))
				enabledPowerups.Add(toggle.name);
		}

		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.SaveCheatsConfiguration(enabledPowerups);
	}
	
	/// <summary>
	/// Both go through the Page setter, which redoes visibility and arrow state.
	/// </summary>
	private void PageUp(TEvent evt)
	{
		Page++;
	}
	
	private void PageDown(TEvent evt)
	{
		Page--;
	}
}
