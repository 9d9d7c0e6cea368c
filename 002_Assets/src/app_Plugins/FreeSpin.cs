using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Represents a free spin icon on the reels. When it lands,
 * a free spin is stored that the player can use later
 * through the spin buy button.
 *
 * @since 20110311
 */
public class FreeSpin : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    /** TAG NAMES */
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    /** ACTION INICIES */
    public static int MAX_FREE;
    public static int CUR_FREE;
    /// <summary>
    /// CUR_FREE counts free spins landed since reset and is capped by MAX_FREE. AVAILABLE_FREE
    /// counts stored spins not yet used. All three are static and shared.
    /// </summary>
    public static int AVAILABLE_FREE;

    /** THE ICON THAT APEARS ON A REEL DISPLAY */
    public PluginIcon reelIcon;
    public AudioSource soundEffect;

    /** THE REEL ICON OBJECT */
    protected PluginIcon ReelIcon
    {
        get { return reelIcon; }
    }

    /** THE SOUND PLAYED WHEN FREESPIN IS GIVEN */
    protected AudioSource SoundEffect
    {
        get { return soundEffect; }
    }

    /** SPIN MODIFIER */
    private ISpinModule mSpinMod;
    private ISpinModule SpinMod
    {
        get { return mSpinMod; }
        set { mSpinMod = value; }
    }

    /** GAME REFERENCE */
    private IElreviaGameCore mGame;
    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    /** INITS THE FREE SPIN */
    protected override void Awake()
    {
        base.Awake();
        SpinMod = new FreeSpinMod(this);
        Game = null;

        // Registers the sound under "FREE_SPIN", the key the reel action plays. SoundEffect must
        // be assigned.
        DispatchEvent(new SoundEvent("FREE_SPIN", SoundEffect.gameObject));

        // Attaches one icon and action to each of reel.0 through reel.4, each with its own icon
        // instance.
        for (int i = 0; i < 5; i++)
        {
            PluginIcon prefab = Instantiate(ReelIcon) as PluginIcon;
            DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH,
                "reel." + i, "FREE_SPIN", new FreeSpinReelAction(prefab.GameObject, this)));

        }

        /** ADD THE FREE SPIN BUTTON */
        Dictionary<string, object> dict_data = new Dictionary<string, object>();
        SpinBuyButtonOnShowCallback onShow = new SpinBuyButtonOnShowCallback(DoFreeSpinShow);
        EventListenerCallback onClick = new EventListenerCallback(DoFreeSpinBuy);

        dict_data.Add("name", "FREE_SPIN");
        dict_data.Add("text", "FREE SPIN");
        dict_data.Add("index", 1);
        dict_data.Add("onShow", onShow);
        dict_data.Add("onClick", onClick);
        // Asks the spinbuy module to add a "FREE_SPIN" button. onShow refreshes which buttons are
        // active, and onClick spends a stored spin.
        DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "ADD_BUTTON", dict_data));

        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        enabled = false;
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
        XmlNodeList param = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < param.Count; i++)
        {
            XmlElement eParam = param[i] as XmlElement;
            if (!eParam.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if (!eParam.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;

            string name = eParam.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = eParam.GetAttribute(XML_ATTRIBUTE_VALUE);
            int iValue;
            // Only "maxfree" is read. A non-numeric value leaves MAX_FREE unchanged.
            if (name.Equals("maxfree")
                && int.TryParse(value, out iValue))
            {
                MAX_FREE = iValue;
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
        if (name.Equals("spinmod"))
        {
            return SpinMod;
        }
        return null;
    }

    /**
	 * Does not do anything
	 * @param {Dictionary<string, SpriteManager>}  
	 * @return {IEnumerator} 
	 */
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        yield return new WaitForEndOfFrame();
    }

    private void OnStartGame(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        Game = evt.Game;
    }

    private void DoFreeSpinShow(SpinBuyButton button)
    {
        if (Game != null)
        {
            string action = string.Empty;
            Debug.Log("AVAILABLE_FREE: " + AVAILABLE_FREE);
            // With MaxTurn 10 and CurrentTurn 7, 3 turns are left. If 3 or more free spins are
            // stored, BUY is deactivated.
            action = ((Game.MaxTurn - Game.CurrentTurn) <= AVAILABLE_FREE) ? "DEACTIVATE_BUTTON" : "ACTIVATE_BUTTON";
            DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", action, "BUY"));
            // The FREE_SPIN button is active only while a stored spin remains.
            action = (AVAILABLE_FREE > 0) ? "ACTIVATE_BUTTON" : "DEACTIVATE_BUTTON";
            DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", action, "FREE_SPIN"));
        }
    }

    private void DoFreeSpinBuy(TEvent e)
    {
        // DoFreeSpinShow deactivates the button at zero. This decrement has no lower bound of its
        // own.
        AVAILABLE_FREE--;
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_CURFREE, AVAILABLE_FREE));
        DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, "PLUGIN::FREE_SPIN", "BUY_SPIN", 0));
        DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "BUY_SPIN_BUTTON"));
        DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
    }

    /**
     * Proxies the choice of whether to enable 
     * this spin mod or not.
     * @return {boolean} true if the free spin mod has been enabled
     */
    public bool Ready(IElreviaGameCore game)
    {
        // With MAX_FREE 2, CUR_FREE 1 and MaxTurn 10: turn 8 passes (1+8=9 < 10), but turn 9 fails
        // (1+9=10).
        if (CUR_FREE >= MAX_FREE) return false;
        if ((CUR_FREE + game.CurrentTurn) >= game.MaxTurn) return false;
        if (game.CurrentTurn >= game.MaxTurn) return false;

        return true;
    }

    /** updates the free spin counters */
    public void AddFreeSpin()
    {
        // The counters are not changed here, since FreeSpinMod.Spin already raised them. This only
        // publishes the current values.
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_MAXFREE, MAX_FREE));
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_CURFREE, AVAILABLE_FREE));
    }

    /**
     * Resets the cur free spin. 
     */
    public void ResetFreeSpins()
    {
        // Clears both the landed and the stored count, then publishes them.
        CUR_FREE = 0;
        AVAILABLE_FREE = 0;
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_MAXFREE, MAX_FREE));
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_CURFREE, AVAILABLE_FREE));
    }
}
