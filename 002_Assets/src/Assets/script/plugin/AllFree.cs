/*
 * Plugin that adds a FREE SPIN button to the spin-buy panel and exposes a buy module and optional
 * bubble icon with tooltip. Awake builds the icon and tooltip from prefabs, creates an
 * AllFreeBuyModule and waits for the game's START event. OnStartGame stores the game, zeroes
 * FreeSpin.MAX_FREE and asks the spinbuy action to add the FREE_SPIN_ALL button, deactivate BUY
 * and remove FREE_SPIN. DoFreeSpinShow repeats the last two requests whenever the button is shown.
 * LoadConfig and SetSpriteManager are coroutines that pass config and sprite managers on to the
 * tooltip and icon.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class AllFree : MonoEventDispatcher, IPlugin, ISpriteManaged {
    public BubbleIcon bubbleIconPrefab;
    public Tooltip tooltipPrefab;

    private IBuyModule mBuyMod;
    private Tooltip mTooltip;
    private BubbleIcon mIcon;
    private IElreviaGameCore mGame;

    private BubbleIcon BubbleIconPrefab {
        get { return bubbleIconPrefab; }
        set { bubbleIconPrefab = value; }
    }

    private Tooltip TooltipPrefab {
        get { return tooltipPrefab; }
        set { tooltipPrefab = value; }
    }

    private IBuyModule BuyMod {
        get { return mBuyMod; }
        set { mBuyMod = value; }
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

    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";

    protected override void Awake() {
        base.Awake();

        // Both prefabs must be assigned for anything to be built. If either is null, Icon and
        // Tooltip stay null, and LoadConfig, GetModuleByName and SetSpriteManager skip them.
        if (TooltipPrefab != null && BubbleIconPrefab != null) {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = Transform;
            // Pressing the icon shows the tooltip and releasing it hides it.
            Icon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            Icon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
        }

        BuyMod = new AllFreeBuyModule();
        Game = null;

        // OnStartGame removes this listener itself, so the button setup runs on the first START
        // only.
        AddEventListener(ElreviaEventTypes.START, OnStartGame);

        // The component is left disabled, and everything below runs from event handlers and
        // coroutines.
        enabled = false;
    }

    private void OnStartGame(TEvent e) {
        ElreviaEvent evt = (e as ElreviaEvent);
        // This is a shared static, so the zero is seen by every reader of FreeSpin.MAX_FREE, not
        // just this plugin.
        FreeSpin.MAX_FREE = 0;
        Game = evt.Game;

        Dictionary<string, object> param = new Dictionary<string, object>();
        SpinBuyButtonOnShowCallback onShow = new SpinBuyButtonOnShowCallback(DoFreeSpinShow);
        EventListenerCallback onClick = new EventListenerCallback(DoFreeSpinBuy);
        param.Add("name", "FREE_SPIN_ALL"); //button name
        param.Add("text", "FREE SPIN"); //button text
        param.Add("index", 1);  //button position
        param.Add("onShow", onShow); //button on callback
        param.Add("onClick", onClick); //button onclick eventhandler
        // Three INVOKE events go to the action named spinbuy in order: add the new button, then
        // deactivate BUY, then remove FREE_SPIN.
        DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "ADD_BUTTON", param));
        DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "DEACTIVATE_BUTTON", "BUY"));
        DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "REMOVE_BUTTON", "FREE_SPIN"));

        RemoveEventListener(ElreviaEventTypes.START, OnStartGame);
    }

    /// <summary>
    /// Runs each time the added button is shown. Game is only set in OnStartGame, so before START
    /// nothing is requested.
    /// </summary>
    private void DoFreeSpinShow(SpinBuyButton button) {
        if (Game != null) {
            DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "DEACTIVATE_BUTTON", "BUY"));
            DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "REMOVE_BUTTON", "FREE_SPIN"));
        }
    }

    /// <summary>
    /// Click handler for the added button. It selects BUY_SPIN under the PLUGIN::ALL_FREE_SPIN name
    /// with 0 as the last argument, plays the buy-spin sound and hides the overlay mask. The event
    /// argument is unused.
    /// </summary>
    private void DoFreeSpinBuy(TEvent e) {
        Debug.Log("DoFreeSpinBuy");
        DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, "PLUGIN::ALL_FREE_SPIN", "BUY_SPIN", 0));
        DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "BUY_SPIN_BUTTON"));
        DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
    }

    /// <summary>
    /// Places the tooltip at the icon position raised by half its height. For example, a
    /// 40-unit-high icon at y 100 shows the tooltip at y 120.
    /// </summary>
    private void ShowTooltip(TEvent e) {
        Vector3 pos = Icon.Transform.position;
        pos.y += Icon.Height / 2f;
        Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt) {
        Tooltip.Hide();
    }

    /// <summary>
    /// Only param elements carrying both name and value attributes count, and only the name tooltip
    /// is acted on. The whole element goes to Tooltip.LoadConfig, and value is not read here.
    /// GetElementsByTagName searches all descendants, not just direct children.
    /// </summary>
    public IEnumerator LoadConfig(XmlNode node) {
        XmlElement element = node as XmlElement;

        //load tooltip config
        XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < paramaters.Count; ++i) {
            XmlElement param = paramaters[i] as XmlElement;

            if(!param.HasAttribute(XML_ATTRIBUTE_NAME)) {
                continue;
            }

            if(!param.HasAttribute(XML_ATTRIBUTE_VALUE)) {
                continue;
            }

            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            switch(name) {
                case "tooltip":
                    if(Tooltip != null) {
                        Tooltip.LoadConfig(param);
                        yield return new WaitForEndOfFrame();
                    }
                    break;
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Names are matched exactly and case-sensitively. buymod returns the AllFreeBuyModule.
    /// bubbleicon returns a new dictionary with icon and tooltip, but only when the icon was built.
    /// Anything else returns null.
    /// </summary>
    public object GetModuleByName(string name) {
        if(name.Equals("buymod")) {
            return BuyMod;
        }

        if(name.Equals("bubbleicon")) {
            if(Icon != null) {
                Dictionary<string, object> modules = new Dictionary<string, object>();
                modules.Add("icon", Icon);
                modules.Add("tooltip", Tooltip);

                return modules;
            }
        }

        return null;
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        // The icon sprite is enabled, registered with the manager keyed by its tag, and then set
        // invisible. Without a matching manager it is left as it was.
        if(Icon != null && managers.ContainsKey(Icon.IconSprite.tag)) {
            Icon.IconSprite.enabled = true;
            managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
            Icon.IconSprite.Visible = false;
        }

        if(Tooltip != null) {
            // The tooltip's sprite setup runs as a coroutine on the AssetLoader singleton, and
            // this coroutine waits for it to finish.
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }

        yield return new WaitForEndOfFrame();
    }
}
