using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Represents an "extra spin" icon on the reels. When it
 * lands, the active game is granted one additional turn.
 * A bubble icon with a tooltip may describe the plugin.
 *
 * @since 20110311
 */
public class ExtraSpin : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    /** TAG NAMES */
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";
    /** ACTION INICIES */
    public static int MAX_EXTRA;
    /// <summary>
    /// Both counters are static and shared by every ExtraSpin instance. They start at 0, so
    /// ExtraSpinMod.Ready accepts nothing until "maxextra" is loaded.
    /// </summary>
    public static int CUR_EXTRA;

    /** THE ICON THAT APEARS ON A REEL DISPLAY */
    public PluginIcon reelIconPrefab;
    public AudioSource soundEffect;
    public BubbleIcon bubbleIconPrefab;
    public Tooltip tooltipPrefab;


    /** THE REEL ICON OBJECT */
    PluginIcon ReelIconPrefab
    {
        get { return reelIconPrefab; }
        set { reelIconPrefab = value; }
    }

    /** THE SOUND PLAYED WHEN EXTRA SPIN IS GIVEN */
    AudioSource SoundEffect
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

    /** SPIN MODIFIER */
    private ISpinModule mSpinMod;
    private ISpinModule SpinMod
    {
        get { return mSpinMod; }
        set { mSpinMod = value; }
    }

    private Tooltip mTooltip;
    private Tooltip Tooltip
    {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    private BubbleIcon mIcon;
    private BubbleIcon Icon
    {
        get { return mIcon; }
        set { mIcon = value; }
    }

    private IElreviaGameCore mGame;
    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    /** INITS THE EXTRA SPIN */
    protected override void Awake()
    {
        base.Awake();
        SpinMod = new ExtraSpinMod();
        Tooltip = null;
        Game = null;

        // The tooltip and bubble icon are only built when both prefabs are assigned. Otherwise
        // Icon and Tooltip stay null, which GetModuleByName and SetSpriteManager check for.
        if (TooltipPrefab != null &&
            BubbleIconPrefab != null)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = this.Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = this.transform;
            // The tooltip is shown on DOWN and hidden on ACTIVATED.
            Icon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            Icon.AddEventListener(ButtonEventTypes.ACTIVATED, HideTooltip);
        }

        // Registers the sound under "EXTRA_SPIN", the key the reel action plays. SoundEffect must
        // be assigned because its gameObject is read without a check.
        DispatchEvent(new SoundEvent("EXTRA_SPIN", SoundEffect.gameObject));

        // Attaches one icon and action to each of reel.0 through reel.4. Each action gets its own
        // icon instance, because the rotate animation moves that instance.
        for (int i = 0; i < 5; i++)
        {
            PluginIcon prefab = Instantiate(ReelIconPrefab) as PluginIcon;
            DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH,
                "reel." + i, "EXTRA_SPIN", new ExtraSpinReelAction(prefab.GameObject, this)));

        }

        // Game stays null until START arrives, and AddExtraSpin does nothing before then.
        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        enabled = false;
    }

    /** adds one turn to the active game */
    public void AddExtraSpin()
    {
        Debug.Log("Add Extra Spin: " + Game);
        if (Game != null)
        {
            // Adds one turn per landed icon. The limit on how many are granted comes from
            // ExtraSpinMod.Ready, not from here.
            Game.MaxTurn++;
            Debug.Log("MaxTurns: " + Game.MaxTurn);
        }
    }

    /**
     * Called by the pluginmanager to import configuration data
     * from the xml reels file.
     * @param {XmlNode} the node that is under the plugins tag		
     * @return {IEnumerator} coroutine 
     */
    public IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < parameters.Count; i++)
        {
            XmlElement param = parameters[i] as XmlElement;
            // A param lacking either attribute is skipped.
            if (!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if (!param.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;

            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
                case "tooltip":
                    if (Tooltip != null)
                    {
                        // The whole param element is handed on, and it is ignored when no tooltip
                        // was built.
                        Tooltip.LoadConfig(param);
                    }
                    break;
                case "maxextra":
                    int iValue = 0;
                    // A non-numeric value leaves MAX_EXTRA unchanged. Because it is static, the
                    // last config loaded applies to every instance.
                    if (int.TryParse(value, out iValue))
                    {
                        MAX_EXTRA = iValue;
                    }
                    break;
            }

        }
        yield return new WaitForEndOfFrame();
    }

    /**
     * Called to get an object for plugins
     * that provide their own achor
     * @param {String} the module sought
     * @return {Object} the object if found
     * 		NULL if no object exists with the given name
     */
    public object GetModuleByName(string name)
    {
        // name must not be null, since Equals is called on it.
        if (name.Equals("spinmod"))
        {
            return SpinMod;
        }
        else if (name.Equals("bubbleicon")
            && Icon != null)
        {
            // Icon and Tooltip are created together in Awake, so "tooltip" is set whenever "icon"
            // is.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("icon", Icon);
            data.Add("tooltip", Tooltip);
            return data;
        }
        return null;
    }

    /**
	 * Registers the bubble icon and the tooltip sprites
	 * @param {Dictionary<string, SpriteManager>}  
	 * @return {IEnumerator} 
	 */
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if (Icon != null && managers.ContainsKey(Icon.IconSprite.tag))
        {
            Icon.IconSprite.enabled = true;
            managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
            // The sprite is enabled so it can be registered, then hidden until it is shown.
            Icon.Visible = false;
        }

        if (Tooltip != null)
        {
            // Waits for the tooltip's own sprite registration to finish before the final frame
            // wait.
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }
        yield return new WaitForEndOfFrame();
    }

    private void OnStartGame(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        Game = evt.Game;
    }

    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = Icon.Transform.position;
        // Anchors the tooltip half the icon height above the icon position; a height of 40 at y
        // 100 gives y 120.
        pos.y += Icon.Height / 2;
        Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt)
    {
        Tooltip.Hide();
    }
}
