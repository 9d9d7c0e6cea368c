/*
 * Match-module plugin that grants a nudge respin when the reels stop with no match anywhere. From
 * INIT_SPIN, HasMatches reports true through Checking. Each REELSPROCESSED runs OnLoadReels, which
 * scans the game matrix; if no cell matches and nudges remain, it sets NoMatch (mirrored to
 * Game.Respining) and counts a nudge. OnReelProcessed then dispatches, after NudgeDelay, a
 * NUDGE_RESET event, a RESPIN selection and the nudge sound. A match, or reaching MaxNudge, clears
 * Checking. NudgeReelAction instances, attached to every reel at START, read IsNudging to play the
 * burst effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class NudgePlugin : MonoEventDispatcher, IPlugin, ISpriteManaged, IMatchModule
{
    public BubbleIcon bubbleIconPrefab;
    public AudioSource soundEffect;
    public ParticleEffect burstEffect;
    public Tooltip tooltipPrefab;
    public Multipliers multipliersPrefab;
    private int mMaxNudge;
    private float mNudgeDelay;
    private Tooltip mTooltip;
    private BubbleIcon mBubbleIcon;
    private bool mChecking;
    private int mNudges;
    private IElreviaGameCore mGame;
    private int mShowing;
    private bool mNoMatch;

    
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";
 
	
	public NudgePlugin():
        base()
    {
    }

    #region Properties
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

    public ParticleEffect BurstEffect
    {
        get { return burstEffect; }
        set { burstEffect = value; }
    }

    private int MaxNudge
    {
        get { return mMaxNudge; }
        set { mMaxNudge = value; }
    }

    private float NudgeDelay
    {
        get { return mNudgeDelay; }
        set { mNudgeDelay = value; }
    }

    private Tooltip Tooltip
    {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    private BubbleIcon BubbleIcon
    {
        get { return mBubbleIcon; }
        set { mBubbleIcon = value; }
    }

    private bool Checking
    {
        get { return mChecking; }
        set { mChecking = value; }
    }

    private int Nudges
    {
        get { return mNudges; }
        set { mNudges = value; }
    }

    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    private int Showing
    {
        get { return mShowing; }
        set { mShowing = value; }
    }

    private bool NoMatch
    {
        get { return mNoMatch; }
        // Setting NoMatch also sets Game.Respining once a game is known; before START the value is
        // only stored.
        set { mNoMatch = value; if(Game != null) Game.Respining = value; }
    }

    /// <summary>
    /// True from the first nudge of a spin until INIT_SPIN, START or GAME_OVER resets the count.
    /// </summary>
    public bool IsNudging
    {
        get { return Nudges > 0; }
    }

	#endregion
    protected override void Awake()
    {
        base.Awake();

        if (TooltipPrefab != null && BubbleIconPrefab != null)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            BubbleIcon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            BubbleIcon.Transform.parent = Transform;           
            BubbleIcon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            BubbleIcon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
        }

        // Defaults: one nudge per spin and a one-second delay, until LoadConfig or REELSSET
        // changes them.
        MaxNudge = 1;
        NudgeDelay = 1f;
        Checking = false;
        Nudges = 0;
        Game = null;
        Showing = 0;
        NoMatch = false;

        // Registers the nudge sound under NUDGE_SND and the burst effect under nudge, the names
        // that the respin sound and NudgeReelAction play later.
        DispatchEvent(new SoundEvent("NUDGE_SND", SoundEffect.gameObject));
        DispatchEvent(new ParticleEvent(BurstEffect, "nudge"));
        

        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        AddEventListener(ElreviaEventTypes.INIT_SPIN, OnInitSpin);
        AddEventListener(ElreviaEventTypes.REELSPROCESSED, OnReelProcessed);
        AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);
        AddEventListener(ElreviaEventTypes.REELSSET, OnReelSet);

        enabled = false;
    }

    private void OnReelSet(TEvent e)
    {
        // Every REELSSET event sets the delay to a quarter second, replacing the default or a
        // configured value.
        NudgeDelay = .25f;
    }

    public void OnStartGame(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;

        Game = evt.Game;
        Nudges = 0;
        Showing = 0;
        NoMatch = false;
        Checking = false;

        // One NudgeReelAction per reel column, attached to that reel's SPIN action.
        for (int i = 0; i < evt.Game.Reels.Width; i++)
            DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, "SPIN", new NudgeReelAction(this)));
    }

    public void OnInitSpin(TEvent e)
    {
        Nudges = 0;
        Showing = 0;
        NoMatch = false;
        // Checking stays true, so HasMatches reports true, until OnLoadReels finds a match or runs
        // out of nudges.
        Checking = true;
    }

    public void OnLoadReels(TEvent e)
    {
        // Example with MaxNudge 1: a first matchless REELSPROCESSED sets NoMatch and makes Nudges
        // 1; the next one lands here and ends checking without a respin.
        if (Nudges >= MaxNudge)
        {
            NoMatch = false;
            Checking = false;
            return; 
        }

        // Any single cell for which Game.CheckForMatch is true ends checking with no nudge.
        for (int row = 0; row < Game.Matrix.Height; row++)
            for (int col = 0; col < Game.Matrix.Width; col++)
                if (Game.CheckForMatch(row, col))
                {
                    NoMatch = false;
                    Checking = false;
                    return;
                }

        NoMatch = true;
        Nudges ++;
        
    }

    private void OnReelProcessed(TEvent e)
    {
        OnLoadReels(e);
        if(NoMatch)
        {
            // All three events are delayed by NudgeDelay seconds and go out only when OnLoadReels
            // found no match.
            DispatchEvent(new ElreviaEvent(ElreviaEventTypes.NUDGE_RESET), NudgeDelay);
            DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, null, "RESPIN", true), NudgeDelay);
            DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "NUDGE_SND"), NudgeDelay);            
        }
    }

    public void OnGameOver(TEvent e)
    {
        Nudges = 0;
        Showing = 0;
        NoMatch = false;
        // Unlike START, game over leaves Checking true.
        Checking = true;
    }

    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = BubbleIcon.Transform.position;
        pos.y += BubbleIcon.Height/2 ;        
        Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt)
    {
        Tooltip.Hide();
    }

    #region IPlugin Members

    public IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);

        for (int i = 0; i < paramaters.Count; i++)
        {
            XmlElement param = paramaters[i] as XmlElement;
            if(!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if(!param.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;
            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);

            switch (name)
            {
                case ("tooltip"):
                    if(Tooltip != null)Tooltip.LoadConfig(param);
                    break;
                case ("maxnudge"):
                    int iMaxNudge;
                    if (Int32.TryParse(value, out iMaxNudge)) MaxNudge = iMaxNudge;
                    break;

                case ("nudgedelay"):
                    int iNudgeDelay;
                    // The config value is in milliseconds, e.g. "250" gives 0.25 seconds; a value
                    // that does not parse keeps the current delay.
                    if (int.TryParse(value, out iNudgeDelay)) NudgeDelay = iNudgeDelay / 1000f;
                    break;
                
            }
        }
        yield return new WaitForEndOfFrame();
      
    }

    public object GetModuleByName(string name)
    {
        // Returns this plugin itself as the match module. The bubbleicon name returns the icon and
        // tooltip only when the icon exists, and any other name gives null.
        if (name.Equals("matchmod")) return this;
        if (name.Equals("bubbleicon") && BubbleIcon != null)
        {
            Dictionary<string, object> bubbleicon = new Dictionary<string, object>();        
            bubbleicon.Add("icon", BubbleIcon);
            bubbleicon.Add("tooltip", Tooltip);
            return bubbleicon;
        }
        return null;
    }

    #endregion

    #region ISpriteManaged Members

    /// <summary>
    /// Registers the bubble sprite with its tag's manager and hides the icon, then runs the
    /// tooltip's sprite setup through AssetLoader and waits for it.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if (BubbleIcon != null && managers.ContainsKey(BubbleIcon.IconSprite.tag))
        {
            BubbleIcon.IconSprite.enabled = true;
            managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
            BubbleIcon.Visible = false;
        }

        if (Tooltip != null) yield return AssetLoader.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));


        yield return new WaitForEndOfFrame();
    }


    #endregion
    #region IMatchModule Members

    public int Weight
    {
        get { return 1; }
    }

    public int Match(int col, int row, IElreviaGameCore game)
    {
        // Returns -1 for every cell; this module's effect on matching comes from HasMatches.
        return -1;
    }

    public bool HasMatches(int col, IElreviaGameCore game)
    {
        return Checking;
    }

    #endregion

    #region IComparable<IMatchModule> Members


    public int CompareTo(IMatchModule other)
    {
        // A null other sorts before this module; otherwise modules order by Weight, which is
        // always 1 here.
        if (other == null) return 1;

        return Weight.CompareTo(other.Weight);
    }
    #endregion
}
