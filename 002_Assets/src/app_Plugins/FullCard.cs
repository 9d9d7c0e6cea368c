/*
 * Awards a one-off score bonus when every cell of the game matrix is in the "MATCH" state. Each
 * MATCH event rechecks the board, and each INIT_SPIN event clears the result and calls Reset. The
 * plugin hands itself out as the action for the "POSTPROCESS" state. Execute then either spawns
 * the overlay and grants points, or finishes at once. Done stays false until a delayed callback
 * fires after the overlay ends. LoadConfig can replace the default bonus and per-turn decay.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Overlays fullcard onto the playing field when every cell is matched
 * and grants bonus points that decrease with each turn taken.
 * @since 2011-07-13
 */
public class FullCard : MonoEventDispatcher, IPlugin, ISpriteManaged, IElreviaAction, IElreviaPlugin
{
    /** STATIC */
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";
    public TextArtOverlay overlayPrefab;
    private TextArtOverlay mOverlay;
    private TextArtOverlay Overlay
    {
        get { return mOverlay; }
        set { mOverlay = value; }
    }
    private TextArtOverlay OverlayPrefab
    {
        get { return overlayPrefab; }
        set { overlayPrefab = value; }
    }
    private bool mFullcard;
    private bool Fullcard
    {
        get { return mFullcard; }
        set { mFullcard = value; }
    }
    private float mMatchValue;
    private float MatchValue
    {
        get { return mMatchValue; }
        set { mMatchValue = value; }
    }
    private float mMatchDecay;
    private float MatchDecay
    {
        get { return mMatchDecay; }
        set { mMatchDecay = value; }
    }
    private bool mIsReady;
    public bool Ready
    {
        get { return mIsReady; }
        private set { mIsReady = value; }
    }
    private bool mIsDone;
    public bool Done
    {
        get { return mIsDone; }
        set { mIsDone = value; }
    }

    /* initialize */
    protected override void Awake()
    {
        base.Awake();
        // Defaults give a 6000-point bonus, reduced by 100 points per turn; LoadConfig overrides
        // them through the "value" and "decay" params.
        MatchValue = 6000;
        MatchDecay = 100f;
        Ready = true;
        Done = false;

        // setup overlay prefab
        Overlay = Instantiate(OverlayPrefab) as TextArtOverlay;

        // listen
        AddEventListener(ElreviaEventTypes.INIT_SPIN, OnInitSpin);
        AddEventListener(ElreviaEventTypes.MATCH, OnCellMatch);
        enabled = false;
    }

    public void TriggerOverlay(IElreviaGameCore game)
    {
        float show = 1.5f;
        float time = 3f;
        Overlay.Spawn(show, time);

        // The bonus shrinks linearly with the turn and is clamped at zero. For example, turn 12
        // gives 6000 - 12 * 100 = 4800, while turn 70 would give -1000, which becomes 0.
        int score = Mathf.RoundToInt(Mathf.Max(0, MatchValue - game.CurrentTurn * MatchDecay));

        // grant points
        DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, score));

        // SetDone(true) runs after show + time = 4.5 seconds, so Done stays false while the
        // overlay plays.
        DispatchEvent(new FunctionCallbackEvent(SetDone, true), show + time);
        Debug.Log("Executing FC display...");

        // Complete AP
        if (!Fullcard) Done = true;
    }

    // callback for FC 
    public void SetDone(object args)
    {
        Done = (bool)args;
    }

    /* handles new spin */
    private void OnInitSpin(TEvent e)
    {
        // A new spin forgets the previous full-card result and restores Ready = true and Done =
        // false.
        Fullcard = false;
        Reset();
    }

    /* Check if every cell on the board is matched */
    private void OnCellMatch(TEvent e)
    {
        // The flag is cleared first so that the early return on any cell not in "MATCH" leaves it
        // false. It becomes true only when every cell passes, including a matrix with zero width
        // or height.
        Fullcard = false;
        ElreviaEvent evt = e as ElreviaEvent;
        for (int i = 0; i < evt.Game.Matrix.Width; i++)
        {
            for (int j = 0; j < evt.Game.Matrix.Height; j++)
            {
                if (evt.Game.Matrix.Cell[i][j].State != "MATCH")
                {
                    return;
                }
            }
        }
        Fullcard = true;
    }

    public IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < paramaters.Count; i++)
        {
            XmlElement param = paramaters[i] as XmlElement;
            if (!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if (!param.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;

            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
                case "value":
                    // Values are parsed as integers but stored as floats. A value that fails to
                    // parse leaves the previous setting in place.
                    int iValue;
                    if (int.TryParse(value, out iValue))
                    {
                        MatchValue = iValue;
                    }
                    break;
                case "decay":
                    int iDecay;
                    if (int.TryParse(value, out iDecay))
                    {
                        MatchDecay = iDecay;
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
        switch (name)
        {
            // Only "slingoplugin" returns this plugin; any other name yields null.
            case "slingoplugin":
                return this;
        }
        return null;
    }
    public IEnumerator SetSpriteManager(System.Collections.Generic.Dictionary<string, SpriteManager> managers)
    {
        // The overlay sprite is registered only if a manager exists for its tag, and it starts
        // hidden.
        if (managers.ContainsKey(Overlay.Overlay.tag))
        {
            Overlay.Overlay.enabled = true;
            managers[Overlay.Overlay.tag].AddSprite(Overlay.Overlay);
            Overlay.Overlay.Visible = false;
        }
        yield return new WaitForEndOfFrame();
    }

    /* reset logic */
    public void Reset()
    {
        Ready = true;
        Done = false;
    }

    /* gets action index to pick this up */
    public IElreviaAction GetStateProcessAction(string state)
    {
        // This object acts only in the "POSTPROCESS" state; every other state gets null.
        if (state == "POSTPROCESS")
        {
            return this;
        }
        return null;
    }

    /* default priority */
    public int GetStateProcessPriority(string state)
    {
        return 0;
    }

    /* execute logic */
    public void Execute(IElreviaGameCore game)
    {
        // Ready stays false until Reset runs on the next INIT_SPIN. Without a full card, the
        // action reports Done immediately.
        Ready = false;
        if (Fullcard)
        {
            // Trigger FC overlay
            TriggerOverlay(game);
        }
        else
        {
            Done = true;
        }
    }
}
