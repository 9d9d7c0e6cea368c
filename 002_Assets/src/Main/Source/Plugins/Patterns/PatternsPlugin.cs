/*
 * Runs the pattern bonus. LoadConfig collects pattern definitions from XML, and RandomPattern
 * picks one, setting its list of (row, column) cells, base value and per-turn decay. On START the
 * plugin picks a fresh pattern and, if not already active, attaches a glowing PatternMatchAction
 * to each pattern cell, and every MATCH event on a pattern cell counts toward completion. When the
 * count reaches the pattern size it plays sounds, adds the decayed score, invokes each cell's
 * animation with PATTERN_ID and shows a score popup. SetSpriteManager must run before START,
 * because attaching the glows needs the components sprite manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class PatternsPlugin : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    #region Members

    /// <summary>
    /// Per-instance id combining a random value in the upper 16 bits with the low 16 bits of the
    /// seconds since startup; the animation actions compare against it so they respond only to this
    /// plugin's invocations.
    /// </summary>
    public readonly int PATTERN_ID = Mathf.RoundToInt(UnityEngine.Random.value * 65535) << 16 | (int)Time.realtimeSinceStartup & 65535;

    /// <summary>
    /// Indexed by the "icon" config value; at least one entry is needed for the tooltip to be built
    /// in Awake.
    /// </summary>
    public BubbleIcon[] bubbleIconPrefabs;
    public UnityEngine.AudioSource soundEffect;
    public PluginIcon patternGlowPrefab;
    public Tooltip tooltipPrefab;

    private Tooltip mTooltip;
    private BubbleIcon mBubbleIcon;
    private int mValue;
    private int mDecay;
    /// <summary>
    /// Key is the row and Value the column of each pattern cell, as ParsePatternXML builds them.
    /// </summary>
    private List<KeyValuePair<int, int>> mPattern;
    /// <summary>
    /// Every "pattern" param element seen in config; RandomPattern picks from these.
    /// </summary>
    private List<XmlNode> mPatternXml;
    /// <summary>
    /// True while cell actions are attached for the current game; it stops START from attaching
    /// them twice.
    /// </summary>
    private bool mPatternEnabled;
    /// <summary>
    /// Number of MATCH events that hit a pattern cell since the last bonus or game over.
    /// </summary>
    private int mMatches;
    private IElreviaGameCore mGame;

    private Color mGlowColor;
    private string mSoundID;
    /// <summary>
    /// The "ComponentsSpriteManager" taken in SetSpriteManager; glow sprites are added to it in
    /// AttachCellActions.
    /// </summary>
    private SpriteManager mSpriteManager;

    // XML CONSTS
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";

    #endregion
    #region Accessors

    #region Pattern Glow Prefab

    public PluginIcon PatternGlowPrefab
    {
        get { return patternGlowPrefab; }
        set { patternGlowPrefab = value; }
    }

    #endregion
    #region BubbleIconPrefabs

    public BubbleIcon[] BubbleIconPrefabs
    {
        get { return bubbleIconPrefabs; }
        set { bubbleIconPrefabs = value; }
    }

    #endregion
    #region Tooltip Prefab

    private Tooltip TooltipPrefab
    {
        get { return tooltipPrefab; }
        set { tooltipPrefab = value; }
    }

    #endregion
    #region Tooltip

    private Tooltip Tooltip
    {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    #endregion
    #region Icon

    private BubbleIcon BubbleIcon
    {
        get { return mBubbleIcon; }
        set { mBubbleIcon = value; }
    }

    #endregion
    #region Sound Effect Prefab
    private AudioSource SoundEffectPrefab
    {
        get{ return soundEffect; }
    }
    #endregion
    #region Ball Matrix Animation TTL

    public float AnimationTTL
    {
        // 0.6 seconds, used by PatternAnimationAction as the length of each of its three phases.
        get { return 600 / 1000.0f; }
    }

    #endregion
    #region Value

    private int Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    #endregion
    #region Decay

    private int Decay
    {
        get { return mDecay; }
        set { mDecay = value; }
    }

    #endregion
    #region Pattern

    private List<KeyValuePair<int, int>> Pattern
    {
        get { return mPattern; }
        set { mPattern = value; }
    }

    #endregion
    #region Pattern XML

    private List<XmlNode> PatternXml
    {
        get { return mPatternXml; }
        set { mPatternXml = value; }
    }

    #endregion
    #region PatternEnabled

    private bool PatternEnabled
    {
        get { return mPatternEnabled; }
        set { mPatternEnabled = value; }
    }

    #endregion
    #region Matches

    private int Matches
    {
        get { return mMatches; }
        set { mMatches = value; }
    }

    #endregion
    #region Game

    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    #endregion
    #region Glow Color

    public Color GlowColor
    {
        get { return mGlowColor; }
        set { mGlowColor = value; }
    }

    #endregion
    #region Sound ID

    private string SoundID
    {
        get { return mSoundID; }
        set { mSoundID = value; }
    }

    #endregion
    #region Sprite Manager

    private SpriteManager SpriteManager
    {
        get { return mSpriteManager; }
        set { mSpriteManager = value; }
    }

    #endregion

    #endregion
    #region Publics

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        Tooltip = null;
        Value = 0;
        Decay = 0;
        Pattern = new List<KeyValuePair<int, int>>();
        PatternXml = new List<XmlNode>();
        BubbleIcon = null;
        PatternEnabled = false;
        Matches = 0;
        Game = null;

        // Default glow is red at 0.9 alpha until config supplies glowcolor or glowalpha.
        Color c = Color.red;
        c.a = 0.9f;
        GlowColor = c;

        SoundID = null;

        // Only the tooltip is made here; the bubble icon waits for the "icon" config param, which
        // picks the prefab to use.
        if (TooltipPrefab != null && BubbleIconPrefabs.Length > 0)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = base.Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();
        }

        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        AddEventListener(ElreviaEventTypes.MATCH, OnCellMatch);
        AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);

        // Disabled so Unity calls no per-frame methods on it; the plugin works through the three
        // listeners above.
        enabled = false;
    }


    public int GetPatternValue()
    {
        int tmpValue = 0;
        if (Game != null)
        {
            tmpValue = Decay * Game.CurrentTurn;
        }
        // Value minus Decay times the current turn, never below 0: with a value of 100 and a decay
        // of 5, turn 8 gives 60 and turn 25 gives 0. Before START, with no game, the full value is
        // returned.
        return Mathf.Max(0, Value - tmpValue);
    }


	public string GetScoreString(int x)
	{
		// Before START the number comes back as plain digits; afterwards the ScoreMod.Flavor
		// pieces are concatenated in order.
		if(Game==null) { return x+""; }
		
		string tmpString = string.Empty;
		List<string> strList = Game.ScoreMod.Flavor(x);
		for (int i = 0; i < strList.Count; i++)
		{
			tmpString += strList[i];
		}
		
        return tmpString;
	}
    
	

    public void OnCellMatch(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        int i = 0;
        // Stops at the first pattern cell with the event's row and column, so each MATCH adds at
        // most one; a repeated match on the same cell counts again.
        for (i = 0; i < Pattern.Count; i++)
        {
            if (evt.Column != Pattern[i].Value)
            {
                continue;
            }
            if (evt.Row != Pattern[i].Key)
            {
                continue;
            }
            ++Matches;
            break;
        }
        // An empty pattern never completes; otherwise the bonus fires only when the count equals
        // the pattern size.
        if (Pattern.Count == 0 || Matches != Pattern.Count)
        {
            return;
        }

        //BONUS FOR PATTERN//
        Matches = 0;

        for (int p = 0; p < 3; p++)
        {
            // Plays the pattern sound three times, at 0, 0.4 and 0.8 seconds.
            DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, SoundID), p * 0.40f);
        }

        // GetPatternValue is computed at this moment, so the decay applies at the current turn.
        DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, GetPatternValue()));

        for (i = 0; i < Pattern.Count; i++)
        {
            int c = Pattern[i].Value;
            int r = Pattern[i].Key;
            String t = "matrix." + c + "." + r;
            // Addresses are built column first, "matrix.{col}.{row}", matching AttachCellActions;
            // PATTERN_ID lets each cell's animation check that the call comes from this plugin.
            DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, t, "PATTERN_MATCH_ANIMATION", PATTERN_ID));
        }

        // The popup shows the same decayed value, formatted by GetScoreString, and is attached to
        // the whole matrix.
        DispatchEvent(new ActionEvent(
                          ActionEventTypes.ATTACH, "matrix",
                          PatternScorePopupAction.ACTION,
                          new PatternScorePopupAction(GetScoreString(GetPatternValue()))));
    }

    #endregion

    #region IPlugin

    private void OnStartGame(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        Game = evt.Game;
        // A new pattern is picked every game before the cells are set up, so the glows go on the
        // newly chosen cells.
        RandomPattern();
        if (PatternEnabled == false)
        {
            PatternEnabled = true;
            Matches = 0;
            // Guarded by PatternEnabled, which OnGameOver clears, so actions are attached once per
            // game.
            AttachCellActions(evt.Game);
        }
    }

    private void OnGameOver(TEvent e)
    {
        PatternEnabled = false;
        // Clearing the flag and the count lets the next START attach and count afresh.
        Matches = 0;
    }

    #region IConfigurable

    public IEnumerator LoadConfig(XmlNode node)
    {
        /*
        <plugin name="patterns" url="~/Plugins/Patterns/PatternsPlugin.prefab">
          <param name="icon" value="0"/>
          <param name="pattern" value="1">
            <cell row="-1" col="-1"/>
            <cell row="4" col="4"/>
          </param>
          <param name="pattern" value="2">
            <cell row="-1" col="-1"/>
            <cell row="4" col="0"/>
          </param>
        </plugin>
        */
        XmlElement element = node as XmlElement;
        // Every param element is considered; ones without both name and value attributes are
        // skipped, and unknown names are ignored.
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);

        foreach (XmlNode nParam in parameters)
        {
            XmlElement param = nParam as XmlElement;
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
                case "icon":
                    int iValue;
                    if (int.TryParse(value, out iValue))
                    {
                        // The icon index also picks the sound id, e.g. "2" gives "PATTERN_SND_2",
                        // registered with the soundEffect object.
                        SoundID = "PATTERN_SND_" + iValue;
                        DispatchEvent(new SoundEvent(SoundID,SoundEffectPrefab.gameObject));

                        if (TooltipPrefab != null)
                        {
                            // The index must lie within BubbleIconPrefabs; the icon is made only
                            // when a tooltip prefab is assigned.
                            BubbleIcon = Instantiate(BubbleIconPrefabs[iValue]) as BubbleIcon;
                            BubbleIcon.Transform.parent = base.Transform;
                            BubbleIcon.AddEventListener(ButtonEventTypes.DOWN, this.ShowTooltip);
                            BubbleIcon.AddEventListener(ButtonEventTypes.ACTIVATED, this.HideTooltip);
                        }
                    }
                    break;
                case "tooltip":
                    if (Tooltip != null)
                    {
                        Tooltip.LoadConfig(param);
                    }
                    break;
                case "pattern":
                    // Stored unparsed; its value and cells are read later by RandomPattern.
                    PatternXml.Add(param);
                    break;
                case "glowcolor":

                    try
                    {
                        // Takes hex text with or without "0x": "0xFF8000" gives r 1, g 128/255 ≈
                        // 0.50 and b 0. The new Color starts with alpha 0, so a glowalpha param
                        // after it sets the alpha; text that is not hex leaves the colour
                        // unchanged.
                        value = value.Replace("0x", string.Empty);
                        int iColor = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                        Color c = new Color();
                        c.r = ((iColor & 0x00ff0000) >> 0x10) / 255.0f;
                        c.g = ((iColor & 0x0000ff00) >> 0x08) / 255.0f;
                        c.b = ((iColor & 0x000000ff) >> 0x00) / 255.0f;

                        GlowColor = c;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "glowalpha":
                    float fAlpha;
                    // Changes only the alpha of the current glow colour.
                    if (float.TryParse(value, out fAlpha))
                    {
                        Color c = GlowColor;
                        c.a = fAlpha;
                        GlowColor = c;
                    }
                    break;
            }

        }

        // Picks a pattern right away so Value, Decay and Pattern are set before the first START.
        RandomPattern();
        yield return new WaitForEndOfFrame();
    }

    #endregion
    #region IModular

    public object GetModuleByName(string name)
    {
        switch (name)
        {
            case "bubbleicon":
                if (BubbleIcon != null)
                {
                    Dictionary<string, object> tmp = new Dictionary<string, object>();
                    tmp.Add("icon", BubbleIcon);
                    tmp.Add("tooltip", Tooltip);
                    return tmp;
                }
                break;
        }
        return null;
    }

    #endregion

    #endregion
    #endregion
    #region Privates

    /// <summary>
    /// Places the tooltip half the bubble icon's height above the icon's centre.
    /// </summary>
    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = BubbleIcon.Transform.position;
        pos.y += BubbleIcon.Height / 2f;
        this.Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt)
    {
        this.Tooltip.Hide();
    }

    private void RandomPattern()
    {
        if (PatternXml.Count == 0)
        {
            return;
        }
        // Random.value can be exactly 1, so the index is clamped to the last entry; with 3
        // patterns, 0.5 gives index 1.
        int r = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * PatternXml.Count), PatternXml.Count - 1);
        XmlElement element = PatternXml[r] as XmlElement;
        int iValue = 0;
        int iDecay = 0;
        // Needs an integer value and, if present, an integer decay (an absent decay means 0); an
        // entry that fails triggers another random pick.
        if ((int.TryParse(element.GetAttribute("value"), out iValue) &&
              (element.HasAttribute("decay") == false || int.TryParse(element.GetAttribute("decay"), out iDecay))) == false)
        {
            RandomPattern();
            return;
        }
        Value = iValue;
        Decay = iDecay;
        Pattern = ParsePatternXML(element);
    }

    private List<KeyValuePair<int, int>> ParsePatternXML(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        List<KeyValuePair<int, int>> pattern = new List<KeyValuePair<int, int>>();
        XmlNodeList cells = element.GetElementsByTagName("cell");
        for (int i = 0; i < cells.Count; ++i)
        {
            XmlElement ce = cells[i] as XmlElement;
            int iCol, iRow;
            if ((ce.HasAttribute("col") && ce.HasAttribute("row")) == false)
            {
                continue;
            }
            if (int.TryParse(ce.GetAttribute("col"), out iCol) == false ||
                int.TryParse(ce.GetAttribute("row"), out iRow) == false)
            {
                continue;
            }
            // Stored as (row, column); cells lacking either attribute or failing to parse are
            // skipped, and negative numbers such as -1 are kept.
            pattern.Add(new KeyValuePair<int, int>(iRow, iCol));
        }
        return pattern;
    }

    private void AttachCellActions(IElreviaGameCore game)
    {
        for (int i = 0; i < Pattern.Count; ++i)
        {
            int c = Pattern[i].Value;
            int r = Pattern[i].Key;
            // Same "matrix.{col}.{row}" address as used in OnCellMatch.
            String t = "matrix." + c + "." + r;

            // One glow per pattern cell, tinted with GlowColor and added to the sprite manager
            // before the match action takes it over.
            PluginIcon tmpGlow = Instantiate(PatternGlowPrefab) as PluginIcon;
            tmpGlow.Icon.SetColor(GlowColor);
            tmpGlow.Icon.enabled = true;
            SpriteManager.AddSprite(tmpGlow.Icon);
            DispatchEvent(new ActionEvent(
                ActionEventTypes.ATTACH, t, Cell.MATCH, new PatternMatchAction(game, this, tmpGlow.GameObject)));
        }
    }
    #endregion

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // The bubble icon sprite goes to the manager keyed by its tag, and the icon is then
        // hidden.
        if (BubbleIcon != null && managers.ContainsKey(BubbleIcon.IconSprite.tag))
        {
            BubbleIcon.IconSprite.enabled = true;
            managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
            
            BubbleIcon.Visible = false;
        }

        // This key must be present, since the dictionary indexer throws otherwise;
        // AttachCellActions relies on the manager stored here.
        SpriteManager = managers["ComponentsSpriteManager"];

        if (Tooltip != null)
        {
            // Waits for the tooltip's sprite setup, run on the AssetLoader's coroutine host.
            yield return AssetLoader.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }

        yield return new WaitForEndOfFrame();
    }
}
