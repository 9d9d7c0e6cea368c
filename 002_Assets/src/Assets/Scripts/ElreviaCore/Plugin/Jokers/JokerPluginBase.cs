/*
 * JokerPluginBase reads joker settings from XML "param" elements and attaches one reel action per
 * reel for the configured action name. It also keeps per-plugin and shared joker counts that gate
 * the bonus. Subclasses supply SpinMod, MatchMod, FinishSpin and Resolved. The game reference is
 * cached on START and used to format scores, and GAME_OVER removes the attached reel actions.
 * Defaults are set in Awake before any config loads, so a config value overrides them.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// This class handles loading the xml configuration. It also handles behaviors that are the 
/// same regardless of joker plugin. Subclasses of this class will implement the given behavior
/// but will have a common run framework.
/// 
/// </summary>
public abstract class JokerPluginBase : MonoEventDispatcher, IPlugin, ISpriteManaged, IJokerPlugin
{
	public PluginIcon reelIcon;
	public AudioSource soundEffect;
	public string soundEffectName;

	public BubbleIcon bubbleIconPrefab;
	public Tooltip tooltipPrefab;

	/// <summary>
	/// Static, so one count is shared by every joker plugin; each plugin's Awake sets it back to 0,
	/// and IncrementCount on any of them raises it.
	/// </summary>
	private static int TOTAL_JOKERS;

	protected static readonly string XML_NODE_PARAM = "param";
	protected static readonly string XML_ATTRIBUTE_NAME = "name";
	protected static readonly string XML_ATTRIBUTE_VALUE = "value";

	// prefab pointers
	protected PluginIcon ReelIconPrefab { get { return reelIcon; } }
	protected AudioSource SoundEffectPrefab { get { return soundEffect; } }
	protected string SoundEffectName { get { return soundEffectName; } }
	protected Tooltip TooltipPrefab { get { return tooltipPrefab; } }

	// loaded variables
	private string mActionName;
	private int mBonus;
	private int mLimit;
	private int mThreshold;

	private int mCurCount;
	private int mMatchWeight;
	private ISpinModule mSpinMod;
	private IMatchModule mMatchMod;
	private BubbleIcon mBubbleIcon;
	private Tooltip mTooltip;
	private Dictionary<string, IActionElement> mActions;
	
	// cached
	private IElreviaGameCore mGame;

	#region Properties

	public string ActionName
	{ 
		get { return mActionName; }
		private set { mActionName = value; }
	}

	public int Bonus
	{ 
		// The bonus is withheld until the shared total reaches Threshold. Example: threshold 3 and
		// bonus 500 give 0 at total 2 and 500 at total 3. With the default threshold of
		// int.MaxValue, the bonus is 0 unless "bonusthreshold" is configured.
		get { return ( TOTAL_JOKERS < Threshold ) ? 0 : mBonus; }
		protected set { mBonus = value; }
	}

	public int Limit
	{
		get { return mLimit; }
		protected set { mLimit = value; }
	}

	protected int Threshold
	{ 
		get { return mThreshold; }
		set { mThreshold = value; }
	}

	public int CurCount
	{
		get { return mCurCount; }
		private set { mCurCount = value; }
	}

	public int MatchWeight
	{
		get { return mMatchWeight; }
		set { mMatchWeight = value; }
	}

	public ISpinModule SpinMod
	{
		get { return mSpinMod; }
		protected set { mSpinMod = value; }
	}

	public IMatchModule MatchMod
	{
		get { return mMatchMod; }
		protected set { mMatchMod = value; }
	}

	public BubbleIcon BubbleIcon
	{
		get { return mBubbleIcon; }
		private set { mBubbleIcon = value; }
	}

	public IActionElement ReelAction
	{
		get
		{
			// Each read instantiates a new icon and builds a new action, so read it once per reel.
			PluginIcon pi = Instantiate( reelIcon ) as PluginIcon;
			return new JokerReelAction( pi.gameObject, SoundEffectName, this );
		}
	}

	protected Tooltip Tooltip
	{
		get { return mTooltip; }
		set { mTooltip = value; }
	}

	protected Dictionary<string, IActionElement> Actions
	{
		get { return mActions; }
		set { mActions = value; }
	}

	protected IElreviaGameCore Game
	{
		get { return mGame; }
		set { mGame = value; }
	}

	#endregion

	#region Overrides

	protected override void Awake()
    {
        base.Awake();

        // Both prefabs must be set for the bubble icon and tooltip to exist; GetModuleByName and
        // SetSpriteManager check the same pair.
        if (bubbleIconPrefab != null && TooltipPrefab != null)
        {
            BubbleIcon = Instantiate(bubbleIconPrefab) as BubbleIcon;
            BubbleIcon.Transform.parent = this.Transform;
            BubbleIcon.Visible = false;

            //Adding event listeners to the bubbleIcon
            BubbleIcon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            BubbleIcon.AddEventListener(ButtonEventTypes.ACTIVATED, HideTooltip);

            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = this.Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();
        }

		Actions = new Dictionary<string, IActionElement>();

		MatchWeight = 0;
		Bonus = 0;
		// int.MaxValue works as "no limit" and "no bonus threshold" until config sets real values.
		Limit = int.MaxValue;
		Threshold = int.MaxValue;

		TOTAL_JOKERS = 0;
		CurCount = 0;

		Game = null;

		// soundEffect must be set, since its gameObject is read here; the sound is registered
		// under SoundEffectName.
		DispatchEvent( new SoundEvent( SoundEffectName, SoundEffectPrefab.gameObject ) );

        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);

        //dont start until set off by the event
		enabled = false;
	}

	#endregion

    #region Methods

    public bool LoadComplete()
	{
		return true;
	}

	/// <summary>
	/// Raises both the shared total and this plugin's own count; the two reset methods clear them
	/// separately.
	/// </summary>
	public void IncrementCount()
	{
		TOTAL_JOKERS++;
		CurCount = CurCount + 1;
	}

	public void ResetModCount()
	{
		CurCount = 0;
	}

	public void ResetTotalCount()
	{
		TOTAL_JOKERS = 0;
	}

    public string GetScoreString(int x)
    {
        if (Game == null)
        {
            // Before START caches the game, the score is plain digits; after that, the game's
            // score module supplies the words, which are joined with no separator.
            return x + string.Empty;
        }

        string returnString = string.Empty;
        List<string> wordList = Game.ScoreMod.Flavor(x);
        
        foreach (string word in wordList)
        {
            returnString += word;
        }

        return returnString;
    }

    public virtual void FinishSpin()
	{
	}

	public virtual bool Resolved(IElreviaGameCore game)
	{
		return true;
	}

	#endregion

	#region IMonoPlugin Members

	public virtual System.Collections.IEnumerator LoadConfig(XmlNode node)
	{
		XmlElement element = node as XmlElement;

		XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
		foreach( XmlNode nParam in parameters )
		{
			XmlElement param = nParam as XmlElement;
			if (param.HasAttribute(XML_ATTRIBUTE_NAME) == false) continue;
            if (param.HasAttribute(XML_ATTRIBUTE_VALUE) == false) continue;

            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
                case "action":
                    // ActionName is set before the loop because every attached action is
                    // registered under it.
                    ActionName = value;
					// load reel icons
					for( int i = 0; i < 5; i++ )
					{
						IActionElement ia = ReelAction;
						DispatchEvent( new ActionEvent( ActionEventTypes.ATTACH, "reel." + i, ActionName, ia ) );
						Actions[ "reel." + i ] = ia;
					}
					break;

                case "matchweight":
					int w;
					// A value that does not parse keeps the earlier setting, which here is the
					// Awake default.
					if (int.TryParse(value, out w)) MatchWeight = w;
					break;

				case "jokerbonus":
					int b;
					if (int.TryParse(value, out b)) Bonus = b;
					break;

				case "limit":
					int l;
					if (int.TryParse(value, out l)) Limit = l;
					break;

				case "bonusthreshold":
					int t;
					if( int.TryParse(value, out t)) Threshold = t;
					break;

                case "tooltip": 
					if (Tooltip != null)
					{
						Tooltip.LoadConfig(param);
					}
					break;
            }
        }

        yield return new WaitForEndOfFrame();
    }

    public virtual object GetModuleByName(string name)
    {
        switch (name)
        {
            case "spinmod":
                return SpinMod;
            case "matchmod":
                return MatchMod;
            case "bubbleicon":
                // Returns null when either prefab is missing, the same as for an unknown name.
                if (bubbleIconPrefab != null && TooltipPrefab != null)
                {
                    Dictionary<string, System.Object> o = new Dictionary<string, System.Object>();
                    o.Add("icon", BubbleIcon);
                    o.Add("tooltip", Tooltip);
                    return o;
                }
                break;
        }

        return null;
    }

    #endregion

    #region ISpriteManaged members [methods] 

    public System.Collections.IEnumerator SetSpriteManager( System.Collections.Generic.Dictionary<string, SpriteManager> managers )
	{
        if (bubbleIconPrefab != null && TooltipPrefab != null)
        {
            // The sprite is added only if a manager exists for its tag, then the icon is hidden
            // until shown elsewhere.
            if (BubbleIcon != null && managers.ContainsKey(BubbleIcon.IconSprite.tag))
            {
                BubbleIcon.IconSprite.enabled = true;
                managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
                BubbleIcon.Visible = false;
            }
            if (Tooltip != null)
            {
                // Waits for the tooltip to register its own sprites before the final frame wait.
                yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
            }
        }

        yield return new WaitForEndOfFrame();
	}

	#endregion

    #region Listeners

    private void OnStartGame(TEvent e)
	{
		ElreviaEvent se = e as ElreviaEvent;
		// Expects the START event to be an ElreviaEvent that carries the game.
		Game = se.Game;
	}

	private void OnGameOver(TEvent e)
    {
		// Removes each stored action from its reel position under ActionName, then empties the map
		// so the next "action" config starts fresh.
		foreach ( string pos in Actions.Keys )
		{
			DispatchEvent( new ActionEvent( ActionEventTypes.REMOVE, pos, ActionName, Actions[ pos ] ) );
		}
		Actions.Clear();
    }

    private void ShowTooltip(TEvent e)
    {
        Vector3 v = BubbleIcon.Transform.position;
        // Shows the tooltip half the bubble icon's height above its position.
        v.y += BubbleIcon.Height/2f;
        Tooltip.Show(v);
    }

    private void HideTooltip(TEvent evt)
    {
        Tooltip.Hide();
    }

    #endregion
}
