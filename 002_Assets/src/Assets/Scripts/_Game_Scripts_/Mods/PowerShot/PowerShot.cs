/*
 * Plugin behaviour for the Power Shot feature. It builds its spin and match modules, an optional
 * bubble icon with a tooltip, a sound and one reel action per reel. When a Power Shot reel matches
 * a cell, it also matches the four neighbouring cells. Its static fields are shared by every
 * instance and read by PSSpinMod and PSMatchMod; LoadConfig can change them, and GetModuleByName
 * hands the modules and the icon package to the host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;

public class PowerShot : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    public PluginIcon reelIconPrefab;
    public AudioSource soundEffect;
    public BubbleIcon bubbleIconPrefab;
    public Tooltip tooltipPrefab;
    #region -- Members --
	private ISpinModule mSpinMod;
	private IMatchModule mMatchMod;
	private Tooltip mTooltip;
	private BubbleIcon mIcon;
	private IElreviaGameCore mGame;
	#endregion

	#region -- Config --
	/// <summary>
	/// LoadConfig never sets this below 1. PSSpinMod compares USED_THIS_SPIN against it.
	/// </summary>
	public static int LIMIT_PER_SPIN = 1;
	#endregion
	/// <summary>
	/// Returned as PSMatchMod's weight; it stays 0 unless a "matchweight" parameter is loaded.
	/// </summary>
	public static int MATCH_WEIGHT;
	/// <summary>
	/// Keeps track of how many power shots the player as used this spin.
	/// </summary>
	public static int USED_THIS_SPIN;
	/// <summary>
	/// While true, PSMatchMod.HasMatches reports matches for every column without checking the
	/// cells.
	/// </summary>
	public static bool MATCHING;

	#region -- XML Macros --
	protected static readonly string XML_NODE_PARAM = "param";
	protected static readonly string XML_ATTRIBUTE_NAME = "name";
	protected static readonly string XML_ATTRIBUTE_VALUE = "value";
	#endregion

	#region -- Properties --
	private PluginIcon ReelIconPrefab
	{
		get { return reelIconPrefab; }
		set { reelIconPrefab = value; }
	}
	private AudioSource SoundEffect
	{
		get { return soundEffect; }
		set { soundEffect = value; }
	}
	public BubbleIcon BubbleIconPrefab
	{
		get { return bubbleIconPrefab; }
		set { bubbleIconPrefab = value; }
	}
	private Tooltip TooltipPrefab
	{
		get { return tooltipPrefab; }
		set { tooltipPrefab = value; }
	}
	private ISpinModule SpinMod {
		get { return mSpinMod; }
		set { mSpinMod = value; }
	}
	private IMatchModule MatchMod {
		get { return mMatchMod; }
		set { mMatchMod = value; }
	}
	private Tooltip Tooltip {
		get { return mTooltip; }
		set { mTooltip = value; }
	}
	private BubbleIcon Icon {
		get { return mIcon; }
		set { mIcon = value; }
	}
	private IElreviaGameCore Game {
		get { return mGame; }
		set { mGame = value; }
	}
	#endregion

	#region -- Unity Functions --
	protected override void Awake()
	{
		base.Awake();
		Init();
		// Turns off Unity's per-frame callbacks for this component right after Init has run.
		enabled = false;
	}
	#endregion

	private void Init()
	{
        SpinMod = new PSSpinMod();
		MatchMod = new PSMatchMod();
		Tooltip = null;
		Game = null;
        // Both prefabs are required. If either is missing, Icon and Tooltip stay null, and the
        // tooltip, package and sprite code later skips them.
        if (TooltipPrefab != null && BubbleIconPrefab != null)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();
            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = Transform;
            // Pressing the icon shows the tooltip, and releasing it hides the tooltip.
            Icon.AddEventListener(ButtonEventTypes.DOWN, new EventListenerCallback(ShowTooltip));
            Icon.AddEventListener(ButtonEventTypes.UP, new EventListenerCallback(HideTooltip));
        }

        // Registers the sound under "POWERSHOT_SND", the key OnMatch plays later. soundEffect must
        // be assigned, because its gameObject is read here.
        DispatchEvent(new SoundEvent("POWERSHOT_SND", SoundEffect.gameObject));

        // Attaches five reel actions, to "reel.0" through "reel.4", each under the "POWERSHOT"
        // state and with no stop sound.
        for (int i = 0; i < 5; ++i)
        {
            PluginIcon ri = Instantiate(ReelIconPrefab) as PluginIcon;
            DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, "POWERSHOT",
                                          new PSReelAction(ri.GameObject, "POWERSHOT", null)));
        }

		AddEventListener(ElreviaEventTypes.MATCH, new EventListenerCallback(OnMatch));
		AddEventListener(ElreviaEventTypes.CHECK, new EventListenerCallback(OnCheck));
	}

	#region -- Event Listeners --
	private void OnMatch(TEvent e)
	{
		ElreviaEvent evt = e as ElreviaEvent;
		// Game is updated only from events that carry one.
		if (evt.Game != null)
			Game = evt.Game;
		if (evt.ElreviaArgs != null)
		{
			ElreviaEventMatchArgs args = evt.ElreviaArgs as ElreviaEventMatchArgs;
			// Only a match produced by the reel of the same column spreads, and only while that
			// reel is in the "POWERSHOT" state.
			if (args.ReelId == evt.Column && evt.Game.Reels.GetState(args.ReelId) == "POWERSHOT")
			{
				// Each neighbour that lies inside the matrix is matched. For example, a hit at
				// column 0, row 2 of a 5 by 5 matrix triggers (1,2), (0,1) and (0,3); the missing
				// left neighbour is skipped.
				if (evt.Column > 0)
					evt.Game.TriggerMatch(evt.Column-1, evt.Row, -1);
				if (evt.Column < evt.Game.Matrix.Width-1)
					evt.Game.TriggerMatch(evt.Column+1, evt.Row, -1);
				if (evt.Row > 0)
					evt.Game.TriggerMatch(evt.Column, evt.Row-1, -1);
				if (evt.Row < evt.Game.Matrix.Height-1)
					evt.Game.TriggerMatch(evt.Column, evt.Row+1, -1);
				DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "POWERSHOT_SND"));
                // A CHECK event follows the sound; this class's own OnCheck listener does nothing
                // with it.
                DispatchEvent(new ElreviaEvent(ElreviaEventTypes.CHECK));
			}
		}
	}
	private void OnCheck(TEvent e)
	{
	}
    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = Icon.Transform.position;
        // Places the tooltip half the icon's height above the icon's position, so an icon at y 100
        // that is 40 high gives y 120.
        pos.y += Icon.Height / 2f;
        Tooltip.Show(pos);
    }
    private void HideTooltip(TEvent evt)
    {
        Tooltip.Hide();
    }
	#endregion

        #region -- IPlugin Implementation --
    public IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < parameters.Count; ++i)
        {
            XmlElement param = parameters[i] as XmlElement;
            // A param missing either attribute is skipped, including "tooltip", whose value is
            // otherwise not used.
            if (!param.HasAttribute(XML_ATTRIBUTE_NAME))
                continue;
            if (!param.HasAttribute(XML_ATTRIBUTE_VALUE))
                continue;
            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
                case "tooltip":
                    if (Tooltip != null)
                        Tooltip.LoadConfig(param);
                    break;
                case "matchweight":
                    int weight;
                    if (int.TryParse(value, out weight))
                        MATCH_WEIGHT = weight;
                    break;
                case "limit":
                    int limit;
                    if (int.TryParse(value, out limit))
                        LIMIT_PER_SPIN = Math.Max(1, limit);
                    break;
            }
        }
        yield return new WaitForEndOfFrame();
    }
    public object GetModuleByName(string name)
    {
        // Unknown names return null, and so does "bubbleicon" when no icon was built.
        if (name.Equals("spinmod"))
            return SpinMod;
        if (name.Equals("matchmod"))
            return MatchMod;
        if (name.Equals("bubbleicon"))
        {
            if (Icon != null)
            {
                // The package pairs the icon with its tooltip under the keys "icon" and "tooltip".
                Dictionary<string, object> outPackage = new Dictionary<string, object>();
                outPackage.Add("icon", Icon);
                outPackage.Add("tooltip", Tooltip);
                return outPackage;
            }
        }
        return null;
    }
    #endregion

    #region -- IGameProcess/IPlugin Implementation --
    // IGameProcess, IPlugin
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
    	// The bubble icon's sprite goes to the manager for its tag, and the icon is then set
    	// invisible.
    	if (Icon != null && managers.ContainsKey(Icon.IconSprite.tag))
    	{
    		Icon.IconSprite.enabled = true;
    		managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
    		Icon.Visible = false;
    	}
        if (Tooltip != null)
        {
            // The tooltip's own sprite setup runs as a coroutine on the AssetLoader singleton and
            // finishes before the final frame wait.
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }
    	yield return new WaitForEndOfFrame();
    }
    #endregion
}
