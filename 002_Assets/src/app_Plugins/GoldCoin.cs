using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Places a gold coin icon on the reels that grants bonus points.
 * @since 2011-09-05
 */
public class GoldCoin : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    /** RESOURCES */
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    public PluginIcon reelIcon;
    public AudioSource soundEffect;

    protected PluginIcon ReelIcon
    {
        get { return reelIcon; }
    }
    protected AudioSource SoundEffect
    {
        get { return soundEffect; }
    }

    private ISpinModule mSpinMod;
    private ISpinModule SpinMod
    {
        get { return mSpinMod; }
        set { mSpinMod = value; }
    }
    private Tooltip mTooltip;
    private IElreviaGameCore mGame;
    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        SpinMod = new GoldCoinSpinMod();
        Game = null;

        // Registers the sound under "GOLD_COIN". SoundEffect must be assigned because its
        // gameObject is read without a check.
        DispatchEvent(new SoundEvent("GOLD_COIN", SoundEffect.gameObject));

        // Attaches one icon and action to each of reel.0 through reel.4, each with its own icon
        // instance.
        for (int i = 0; i < 5; i++)
        {
            PluginIcon prefab = Instantiate(ReelIcon) as PluginIcon;
            DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH,
                "reel." + i, "GOLD_COIN", new GoldCoinReelAction(prefab.GameObject, this)));

        }

        AddEventListener(ElreviaEventTypes.START, OnGameStart);
        enabled = false;
    }

    /**
     * Returns a "scoreable" version of the score.
     */
    public string GetScoreString(int x)
    {
        // Before START, the number is returned as plain digits; 250 gives "250".
        if (Game == null) return x + string.Empty;
        string str = string.Empty;
        // Joins the pieces returned by ScoreMod.Flavor in order, with no separator.
        List<string> score = Game.ScoreMod.Flavor(x);
        foreach (string s in score)
        {
            str += s;
        }
        return str;
    }

    /**
     * Stores the active game
     */
    private void OnGameStart(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        Game = evt.Game;
    }

    /**
     * Sets the bonus points
     * @param {XmlNode} node
     * @return {IEnumerator} the iterator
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
            if (name.Equals("bonus")
                && int.TryParse(value, out iValue))
            {
                // BONUS_POINTS is static on GoldCoinSpinMod, so this value applies to every
                // instance. A non-numeric value leaves it unchanged.
                GoldCoinSpinMod.BONUS_POINTS = iValue;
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
}
