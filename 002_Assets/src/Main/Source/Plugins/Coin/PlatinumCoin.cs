/*
 * Sets up the platinum coin plugin. On Awake it builds its spin module, an optional tooltip and
 * bubble icon, registers its sound and attaches a PlatinumCoinReelAction to each of five reels,
 * then waits for the START event to learn the game core. LoadConfig reads the plugin's parameters,
 * including a bonus value written into a static on PlatinumCoinSpinMod. Other code reaches the
 * spin module and the icon/tooltip pair through GetModuleByName. SetSpriteManager must run for the
 * icon and tooltip sprites to be drawn, and GetScoreString formats numbers through the game's
 * score module once START has supplied it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PlatinumCoin : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    public PluginIcon reelIconPrefab;
    public AudioSource soundEffect;
    public BubbleIcon bubbleIconPrefab;
    public Tooltip tooltipPrefab;

    /// <summary>
    /// Created in Awake and handed out by GetModuleByName("spinmod").
    /// </summary>
    private ISpinModule mSpinMod;
    private Tooltip mTooltip;
    private BubbleIcon mIcon;

    // XML CONSTS
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";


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

    private ISpinModule SpinMod
    {
        get { return mSpinMod; }
        set { mSpinMod = value; }
    }

    private Tooltip Tooltip
    {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    private BubbleIcon Icon
    {
        get { return mIcon; }
        set { mIcon = value; }
    }

    /// <summary>
    /// Null until the START event arrives; GetScoreString falls back to plain digits while it is
    /// null.
    /// </summary>
    private IElreviaGameCore Game { get; set; }

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        SpinMod = new PlatinumCoinSpinMod();
        Tooltip = null;
        Game = null;

        // Tooltip and bubble icon are built only when both prefabs are assigned; otherwise both
        // stay null, no tooltip listeners are added, and GetModuleByName("bubbleicon") returns
        // null.
        if (TooltipPrefab != null && BubbleIconPrefab != null)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = base.Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = base.Transform;
            // Pressing the icon shows the tooltip, and activating it hides it again.
            Icon.AddEventListener(ButtonEventTypes.DOWN, this.ShowTooltip);
            Icon.AddEventListener(ButtonEventTypes.ACTIVATED, this.HideTooltip);
        }

        // soundEffect must be assigned, since its GameObject is read here to register the sound
        // under the "PLATINUM_COIN" id.
        DispatchEvent(new SoundEvent("PLATINUM_COIN",SoundEffect.gameObject));

        // Attaches one reel action to each of the addresses "reel.0" to "reel.4", each with its
        // own fresh instance of the reel icon prefab.
        for (int i = 0; i < 5; ++i)
        {
            PluginIcon icon = Instantiate(ReelIconPrefab) as PluginIcon;
            DispatchEvent(new ActionEvent(
                ActionEventTypes.ATTACH, "reel." + i, "PLATINUM_COIN", new PlatinumCoinReelAction(icon.GameObject, null, this)));
        }

        AddEventListener(ElreviaEventTypes.START, OnGameStart);

        // Disabled so Unity calls no per-frame methods on it; the plugin reacts only through the
        // listeners registered above.
        enabled = false;
    }
    #endregion

    #region Scoring

    public string GetScoreString(int x)
    {
        // Before START the number comes back as plain digits, e.g. 150 becomes "150"; afterwards
        // the pieces from ScoreMod.Flavor are joined in order.
        if (Game == null) { return x + ""; }

        string tmpString = string.Empty;
        List<string> strList;
        strList = Game.ScoreMod.Flavor(x);
        foreach (var y in strList)
        {
            tmpString += y;
        }

        return tmpString;
    }

    #endregion

    #region IPlugin

    private void OnGameStart(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        // Expects the START event to be an ElreviaEvent carrying the game core.
        Game = evt.Game;
    }

    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = Icon.Transform.position;
        // Anchors the tooltip half the icon's height above the icon's centre, e.g. a height of 40
        // puts it 20 units up.
        pos.y += Icon.Height / 2f;
        this.Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt)
    {
        this.Tooltip.Hide();
    }

    #region IConfigurable

    public IEnumerator LoadConfig(XmlNode node)
    {
        /*        
        <plugin name="platinumcoin" url="~/Plugins/Coin/PlatinumCoin.prefab">
          <param name="bonus" value="20"/>
        </plugin>
        */
        XmlElement element = node as XmlElement;
        // Reads every descendant param element; those missing a name or value attribute are
        // skipped, and unknown names are ignored.
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);

        for (int i = 0; i < parameters.Count; ++i)
        {
            XmlElement param = parameters[i] as XmlElement;
            if (param.HasAttribute(XML_ATTRIBUTE_NAME) == false)
            {
                continue;
            }
            if (param.HasAttribute(XML_ATTRIBUTE_VALUE) == false)
            {
                continue;
            }
            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);

            switch (name)
            {
                case "tooltip":
                    if (Tooltip != null)
                    {
                        // The whole param element is passed on, so the tooltip reads its own
                        // settings from it.
                        Tooltip.LoadConfig(param);
                    }
                    break;
                case "bonus":
                    int bonus;
                    if (int.TryParse(value, out bonus))
                    {
                        // BONUS_POINTS is static, so the value is shared by every
                        // PlatinumCoinSpinMod, not just this plugin's; an unparsable value leaves
                        // it unchanged.
                        PlatinumCoinSpinMod.BONUS_POINTS = bonus;
                    }
                    break;
            }
        }
        // Yields until the end of the frame so the loader running this coroutine resumes after
        // rendering.
        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region IModular

    public object GetModuleByName(string name)
    {
        if (name.Equals("spinmod"))
        {
            return SpinMod;
        }
        // Returns the icon and tooltip in a dictionary under "icon" and "tooltip" only when the
        // icon exists; any other name gives null.
        if (name.Equals("bubbleicon") && Icon != null)
        {
            Dictionary<string, object> tmp = new Dictionary<string, object>();
            tmp.Add("icon", Icon);
            tmp.Add("tooltip", Tooltip);
            return tmp;
        }
        return null;
    }
    #endregion

    #endregion

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // The icon sprite is registered only with the manager whose key equals the sprite's tag,
        // and the icon is then hidden.
        if (Icon!=null && managers.ContainsKey(Icon.IconSprite.tag))
        {
            Icon.IconSprite.enabled = true;
            managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
            Icon.Visible = false;
        }

        if (Tooltip != null)
        {
            // Waits for the tooltip's own sprite registration to finish, run on the AssetLoader's
            // coroutine host.
            yield return AssetLoader.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }

        yield return new WaitForEndOfFrame();
    }
}
