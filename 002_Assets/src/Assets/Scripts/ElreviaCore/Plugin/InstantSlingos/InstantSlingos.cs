/*
 * InstantSlingos queues the reels that ISSpinMod turns into instant reels, then plays them out as
 * timed per-cell match callbacks when its PREPROCESS action runs. ISSpinMod, InstantPlugin and the
 * five ISReelAction icons are created in Init during Awake and share this object's queue and
 * AllDone flag. Each spin goes StartSpin (clear queue), then Spin pushes reels, then
 * TriggerInstantElrevia drains the queue, then SetAllDone. As the match module, it answers whether
 * a queued column still has cells to match. The "speed" and "limit" config values control the
 * timing between cells and how many reels one spin may take.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class InstantSlingos : MonoEventDispatcher, IPlugin, ISpriteManaged, IMatchModule
{
	public PluginIcon reelIconPrefab;
	public AudioSource soundEffect;
	public BubbleIcon bubbleIconPrefab;
	public Tooltip tooltipPrefab;

	/// <summary>
	/// Time in seconds added per cell while the queue is played out; it comes from the "speed"
	/// param in milliseconds.
	/// </summary>
	private float mPropagateSpeed;
	/// <summary>
	/// Stays 0 until a "limit" param is loaded, and while it is 0 IsReady is false, so no reel
	/// becomes instant.
	/// </summary>
	private int mLimitPerSpin;
	private ISpinModule mSpinMod;
	private Tooltip mTooltip;
	private BubbleIcon mIcon;
	private InstantPlugin mElreviaPlugin;
	private Queue<int> mElreviaQueue;
	private bool mAllDone;

    #region Config file tags

    protected static readonly string XML_NODE_PARAM = "param";
	protected static readonly string XML_ATTRIBUTE_NAME = "name";
	protected static readonly string XML_ATTRIBUTE_VALUE = "value";

	#endregion

    //Methods
    public void TriggerInstantElrevia(IElreviaGameCore game)
	{
		float time = 0;
		while( ElreviaQueue.Count > 0 )
		{
			int reelId = ElreviaQueue.Dequeue();
			Debug.Log( "IS.triggerInstantElrevia reel:" + reelId );

			for( int i = 0; i < game.Matrix.Height; i++ )
			{
				time += PropagateSpeed;
				Dictionary<string, int> args = new Dictionary<string, int>();
				args["col"] = reelId;
				args["row"] = i;
				args["reelid"] = reelId;
				DispatchEvent( new FunctionCallbackEvent( game.TriggerMatch, args ), time );
			}
		}

		// The queue is already empty after the loop; it is replaced with a new queue so no entry
		// carries over to the next trigger.
		ElreviaQueue = new Queue<int>();
		DispatchEvent( new FunctionCallbackEvent( SetAllDone ), time );
	}

    private PluginIcon ReelIconPrefab {	get { return reelIconPrefab; } set {reelIconPrefab = value;} }
    private Tooltip TooltipPrefab {	get { return tooltipPrefab; } set {tooltipPrefab = value;} }
    private AudioSource SoundEffect	{ get { return soundEffect; } set {soundEffect = value;} }
    public BubbleIcon BubbleIconPrefab {	get { return bubbleIconPrefab; } set {bubbleIconPrefab = value;} }
    private float PropagateSpeed { get { return mPropagateSpeed; } set { mPropagateSpeed = value; } }
	private int LimitPerSpin { get { return mLimitPerSpin; } set { mLimitPerSpin = value; } }
	private ISpinModule SpinMod { get { return mSpinMod; } set { mSpinMod = value; } }
	private Tooltip Tooltip { get { return mTooltip; } set { mTooltip = value; } }
	private BubbleIcon Icon { get { return mIcon; } set { mIcon = value; } }
	private InstantPlugin ElreviaPlugin { get { return mElreviaPlugin; } set { mElreviaPlugin = value; } }
	private Queue<int> ElreviaQueue { get { return mElreviaQueue; } set { mElreviaQueue = value; } }
	public bool AllDone { get { return mAllDone; } private set { mAllDone = value; } }

    protected override void Awake()
	{
		base.Awake();

		// Init dispatches events and adds listeners, so it must run after base.Awake has set up
		// the dispatcher.
		Init();

		//don't start until set off by the event
		enabled = false;
	}

    /// <summary>
    /// Called through ISSpinMod.StartSpin at the start of each spin, so queued reels and the done
    /// flag never carry over from the last spin.
    /// </summary>
    public void StartSpin(IElreviaGameCore game)
	{
		ElreviaPlugin.Reset();
		ElreviaQueue = new Queue<int>();
		AllDone = false;
	}

    public void FinishSpin(IElreviaGameCore game)
	{
		AllDone = false;
	}

	public bool IsReady()
	{
		// Counts reels queued this spin. Example: with limit 2, the third Spin call of a spin
		// finds Count 2 and falls back to a normal spin.
		return ElreviaQueue.Count < LimitPerSpin;
	}

	/// <summary>
	/// No check for duplicates: one reel id can be queued more than once, and each copy schedules
	/// its own row callbacks.
	/// </summary>
	public void PushNextElrevia(int rid)
	{
		ElreviaQueue.Enqueue( rid );

		Debug.Log( "IS.pushNextElrevia IS : " + rid );
	}

	private void Init()
	{
		SpinMod = new ISSpinMod( this );

		Tooltip = null;

		ElreviaPlugin = new InstantPlugin( this );

		ElreviaQueue = new Queue<int>();

		AllDone = false;

		// The tooltip and bubble icon are only built when both prefabs are set, so Tooltip and
		// Icon can stay null for the object's whole life.
		if( TooltipPrefab != null && BubbleIconPrefab != null )
		{
			Tooltip = Instantiate( TooltipPrefab ) as Tooltip;
			Tooltip.Transform.parent = Transform;
			Tooltip.name = "tooltip";
			Tooltip.Hide();

			Icon = Instantiate( BubbleIconPrefab ) as BubbleIcon;
			Icon.Transform.parent = Transform;
			Icon.AddEventListener( ButtonEventTypes.DOWN, ShowTooltip );
			Icon.AddEventListener( ButtonEventTypes.ACTIVATED, HideTooltip );
		}

		AddEventListener( ElreviaEventTypes.RESPIN, ReSpin );

		// Registers the sound under "INSTANTS_SND" before the reel actions that play it by that
		// name are attached.
		DispatchEvent( new SoundEvent( "INSTANTS_SND", SoundEffect.gameObject ) );
		// Attaches one ISReelAction, each with its own icon, to "reel.0" through "reel.4" under
		// the "INSTANT_ELREVIA" state that ISSpinMod sets on a reel.
		for( int i = 0; i < 5; i++ )
		{
			PluginIcon pi = Instantiate( ReelIconPrefab ) as PluginIcon;
			DispatchEvent( new ActionEvent( ActionEventTypes.ATTACH, "reel." + i, "INSTANT_ELREVIA", new ISReelAction( pi.GameObject, "INSTANT_ELREVIA", "INSTANTS_SND", i, this ) ) );
		}
	}

	private void SetAllDone(object args)
	{
		// CHECK is dispatched before AllDone becomes true.
		DispatchEvent( new ElreviaEvent( ElreviaEventTypes.CHECK ) );

		AllDone = true;
	}

	/// <summary>
	/// Clears the same state as StartSpin for a respin.
	/// </summary>
	private void ReSpin( TEvent e )
	{
		ElreviaPlugin.Reset();
		ElreviaQueue = new Queue<int>();
		AllDone = false;
	}

	private void ShowTooltip(TEvent e)
	{
		Vector3 v = Icon.Transform.position;
		// Places the tooltip half the icon's height above the icon's position.
		v.y += Icon.Height / 2f;
		Tooltip.Show( v );
	}

	private void HideTooltip(TEvent evt)
	{
		Tooltip.Hide();
	}

    #region IMonoPlugin Members

    public System.Collections.IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;

        XmlNodeList parameters = element.GetElementsByTagName( XML_NODE_PARAM );
        for( int i = 0; i < parameters.Count; i++ )
        {
            XmlElement param = parameters[i] as XmlElement;
            if( param.HasAttribute( XML_ATTRIBUTE_NAME ) == false ) continue;
            if( param.HasAttribute( XML_ATTRIBUTE_VALUE ) == false ) continue;

            string name = param.GetAttribute( XML_ATTRIBUTE_NAME );
            string value = param.GetAttribute( XML_ATTRIBUTE_VALUE );
            switch( name )
            {
                case "tooltip": 
					if( Tooltip != null )
					{
						Tooltip.LoadConfig( param );
					}
					break;
                case "speed": 
					int speed;
					// The value is in milliseconds with a floor of 1. Example: "50" gives 0.05 s,
					// and "0" or "-5" gives 0.001 s. A value that does not parse leaves the speed
					// unchanged.
					if( int.TryParse( value, out speed ) ) PropagateSpeed = Math.Max( 1, speed ) / 1000f;
					break;
				case "limit":
					int limit;
					// Floors the limit at 1, so a configured limit always lets at least one reel
					// become instant.
					if (int.TryParse(value, out limit)) LimitPerSpin = Math.Max(1, limit);
					break;
            }
        }

        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region IModulePlugin Members

    public object GetModuleByName(string name)
    {
        if (name.Equals("spinmod"))
        {
            return SpinMod;
        }
        else if (name.Equals("matchmod"))
        {
            return this;
        }
        else if (name.Equals("bubbleicon"))
        {
			// With no bubble icon this branch falls through and returns null.
			if( Icon != null )
			{
				Dictionary<string, object> o = new Dictionary<string, object>();
				o.Add( "icon", Icon );
				o.Add( "tooltip", Tooltip );
				return o;
			}
        }
		else if( name.Equals( "slingoplugin" ) )
		{
			return ElreviaPlugin;
		}

        return null;
    }

    #endregion

    #region ISpriteManaged members [methods] 

    public System.Collections.IEnumerator SetSpriteManager( System.Collections.Generic.Dictionary<string, SpriteManager> managers )
	{
		// The icon sprite joins the manager that matches its tag and is then hidden; it is skipped
		// if no such manager exists.
		if( Icon != null && managers.ContainsKey( Icon.IconSprite.tag ) )
		{
			Icon.IconSprite.enabled = true;
			managers[ Icon.IconSprite.tag ].AddSprite( Icon.IconSprite );
			Icon.Visible = false;
		}

		if( Tooltip != null )
		{
			yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine( Tooltip.SetSpriteManager( managers ) );
		}

		yield return new WaitForEndOfFrame();
	}

	#endregion

	#region IMatchModule Members

	public int Weight
	{
		get { return 1; }
	}

	/// <summary>
	/// Row is ignored. It returns col when col is queued and any cell in that column is not
	/// "MATCHED"; otherwise -1. Once the queue has been drained by TriggerInstantElrevia, it finds
	/// no queued column.
	/// </summary>
	public int Match(int col, int row, IElreviaGameCore game)
	{
		int col2;
		for (int i = 0; i < ElreviaQueue.Count; i++)
		{
			col2 = ElreviaQueue.ElementAt(i);
			if (col2 == col)
			{
				for (int j = 0; j < game.Matrix.Height; j++)
				{
					//sloppy with collisions
					if (game.Matrix.Cell[col2][j].State != "MATCHED")
					{
						return col2;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// True only when col is queued and the game reports a match in at least one of its rows.
	/// </summary>
	public bool HasMatches(int col, IElreviaGameCore game)
	{
		int col2;
		for (int i = 0; i < ElreviaQueue.Count; i++)
		{
			col2 = ElreviaQueue.ElementAt(i);
			if (col2 == col)
			{
				for (int j = 0; j < game.Matrix.Height; j++)
				{
					if (game.CheckForMatch(col, j)) return true;
				}
			}
		}
		return false;
	}

	#endregion

	#region IComparable<IMatchModule> Members

	/// <summary>
	/// Orders match modules by Weight, lowest first; this module's weight is always 1.
	/// </summary>
	public int CompareTo(IMatchModule other)
	{
		return Weight.CompareTo(other.Weight);
	}

	#endregion
}
