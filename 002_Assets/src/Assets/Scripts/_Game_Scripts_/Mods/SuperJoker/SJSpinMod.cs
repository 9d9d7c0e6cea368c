/*
 * Super Joker plugin that runs "joker vision". When a spin leaves joker reels, it highlights every
 * matrix cell and dims the other reels until the player has selected as many cells as there are
 * joker reels, then restores everything. Awake wires a joker spin module, a match module and a
 * vision plugin whose UI-resolution action calls EnableSJVision. The first START attaches a
 * HighlightAction to every cell, and each INIT_SPIN clears the selection count and re-arms the
 * vision action. SELECT events count selections, and MATCH events compare that count with the
 * number of joker reels.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections;

public class SuperJokerSpin : JokerPluginBase
{
	#region -- Members --
	private string mVisName;
	private SJVisionPlugin mElreviaPlugin;
	private bool mEnable;
	private int mShowing;
	private int mUsed;
	private bool mFirstRun;

	private Color mTextColor;
	private Color mGlowColor;
	#endregion

    #region -- Properties --
	public string VisName
	{
		get { return mVisName; }
		set { mVisName = value; }
	}
	protected SJVisionPlugin ElreviaPlugin
	{
		get { return mElreviaPlugin; }
		set { mElreviaPlugin = value; }
	}
	protected bool Enable
	{
		get { return mEnable; }
		set { mEnable = value; }
	}
	protected int Showing
	{
		get { return mShowing; }
		set { mShowing = value; }
	}
	protected int Used
	{
		get { return mUsed; }
		set { mUsed = value; }
	}
	protected bool FirstRun {
		get { return mFirstRun; }
		set { mFirstRun = value; }
	}
	protected Color TextColor
	{
		get { return mTextColor; }
		set { mTextColor = value; }
	}
	protected Color GlowColor
	{
		get { return mGlowColor; }
		set { mGlowColor = value; }
	}
	#endregion
	
    #region -- Unity Functions --
    protected override void Awake()
    {
        base.Awake();
        Init();
		Enable = false;
        Game = null;
        Showing = 0;
        FirstRun = true;
		TextColor = Color.white;
		GlowColor = Color.black;
    }
    #endregion

    protected virtual void Init()
    {
        VisName = "SUPER_JOKER_VISION";
        SpinMod = new JokerSpinMod(this);
        MatchMod = new SuperJokerMatchMod(this);
		ElreviaPlugin = new SJVisionPlugin(this);

        AddEventListener(ElreviaEventTypes.START, new EventListenerCallback(StartGame));
        AddEventListener(ElreviaEventTypes.INIT_SPIN, new EventListenerCallback(InitSpin));
		AddEventListener(ElreviaEventTypes.MATCH, new EventListenerCallback(OnMatch));
        AddEventListener(ElreviaEventTypes.REELSSET, new EventListenerCallback(ActivateVision));
        AddEventListener(ElreviaEventTypes.NUDGE_RESET, new EventListenerCallback(NudgeReset));
        AddEventListener(ElreviaEventTypes.SELECT, new EventListenerCallback(CellSelected));
    }
	public override IEnumerator LoadConfig(XmlNode node)
	{
		XmlElement element = node as XmlElement;
		XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
		foreach(XmlNode nParam in parameters)
		{
			XmlElement param = nParam as XmlElement;
			if (!param.HasAttribute(XML_ATTRIBUTE_NAME))
				continue;
			if (!param.HasAttribute(XML_ATTRIBUTE_VALUE))
				continue;

			string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
			string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
			switch (name)
			{
				case "textcolor":
					try { 
						// Strips a "0x" prefix and reads the rest as a hex RGB integer. For
						// example, "0xFF8000" gives r 1, g 128/255 (about 0.5) and b 0, with alpha
						// fixed at 1. Any parse failure leaves the colour unchanged.
						value = value.Replace("0x", string.Empty); 
						int iColor = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
						Color c = new Color();
						c.r = ((iColor & 0xFF0000) >> 16) / 255f;
						c.g = ((iColor & 0xFF00) >> 8) / 255f;
						c.b = (iColor & 0xFF) / 255f;
						c.a = 1f;
						TextColor = c;
					}
					catch (Exception ignore) {}
					break;
				// Decoded the same way as the text colour, and stored as the glow colour.
				case "glowcolor":
					try { 
						value = value.Replace("0x", string.Empty); 
						int iColor = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
						Color c = new Color();
						c.r = ((iColor & 0xFF0000) >> 16) / 255f;
						c.g = ((iColor & 0xFF00) >> 8) / 255f;
						c.b = (iColor & 0xFF) / 255f;
						c.a = 1f;
						GlowColor = c;
					}
					catch (Exception ignore) {}
					break;
			}
		}
		yield return new WaitForEndOfFrame();
		// The base plugin's own configuration loads after this class's parameters, through a
		// coroutine on the AssetLoader singleton.
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
	}
	public override bool Resolved(IElreviaGameCore game)
	{
		// A null argument falls back to the game stored at START. With neither, the joker is
		// treated as unresolved.
		IElreviaGameCore g = game ?? Game;

		if (g == null)
			return false;

		// The joker counts as resolved only once no reel column reports joker matches.
		for (int col = 0; col < g.Reels.Width; ++col)
			if (MatchMod.HasMatches(col, g))
				return false;
		return true;
	}
	public override object GetModuleByName(string name)
	{
		switch (name)
		{
			// "slingoplugin" returns the vision plugin; every other name goes to the base class.
			case "slingoplugin":
				return ElreviaPlugin;
			default:
				return base.GetModuleByName(name);
		}
	}
	#region -- Event Listeners --
	protected void StartGame(TEvent e)
	{
		ElreviaEvent evt = e as ElreviaEvent;
		Game = evt.Game;
        if (FirstRun)
        {
			// Called here only on the first run of the game, otherwise called at end of last one.
			Enable = false;
            FirstRun = false;
            // Each HighlightAction receives TextColor and GlowColor by value at this point.
            // Colours loaded after the first START therefore never reach them.
            for (int c = 0; c < evt.Game.Matrix.Width; ++c)
                for (int r = 0; r < evt.Game.Matrix.Height; ++r)
                    DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "matrix." + c + "." + r, VisName,
                                                  new HighlightAction(TextColor, GlowColor)));
        }
        else
        {
			// Later starts only run the per-spin reset.
			InitSpin(evt);
        }
	}
	protected void InitSpin(TEvent e)
	{
		ElreviaEvent evt = e as ElreviaEvent;
		Enable = true;	// Whoops, going to spin!
		// OnMatch runs here with the previous spin's Used count, before Used is cleared; it does
		// not read Enable.
		OnMatch(evt);	// Enable match check...
		Used = 0;
        Enable = false; //...oops, was wrong
        // Re-arms the vision action so the next UI resolution can run it again.
        ElreviaPlugin.Reset();
	}
    protected void CellSelected(TEvent e)
    {
        // int.MaxValue marks the joker as spent, so selections stop counting until InitSpin sets
        // Used back to 0.
        if (Used != int.MaxValue)
            Used++;
    }
	/// <summary>
	/// Checks if all super joker tiles have been matched, if so locks it out
	/// </summary>
	/// <param name="e"></param>
	protected void OnMatch(TEvent e)
	{
		ElreviaEvent evt = e as ElreviaEvent;
        int count = 0;
        int extraSJCount = 0;
        if (evt != null && evt.Game != null && evt.Game.Reels != null)
        {
            for (int c = 0; c < evt.Game.Reels.Width; ++c)
            {
                // Both joker reel states count. With two joker reels and one selection, Used 1 is
                // below count 2, so the reels stay dimmed.
                if (evt.Game.Reels.GetState(c) == "SUPER_JOKER" || evt.Game.Reels.GetState(c) == "EXTRA_SJOKER")
                {
                    count++;
                    if (evt.Game.Reels.GetState(c) == "EXTRA_SJOKER")
                        extraSJCount++;
                }
            }
        }
        if (Used < count)
        {
            DimReels(evt.Game);
        }
        else if (count > 0 && count == Used)
        {
			// When selections equal joker reels, for example 2 and 2, the reels are reactivated,
			// every cell's highlight is switched off and Used becomes int.MaxValue. Neither branch
			// then fires again this spin.
			Used = int.MaxValue;
            DimReels(evt.Game, true);
			for (int c = 0; c < evt.Game.Matrix.Width; ++c)
				for (int r = 0; r < evt.Game.Matrix.Height; ++r)
				    DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + c + "." + r, VisName, false));
        }
        if (evt != null && evt.Game != null && evt.Game.Reels != null)
        {
            for (int c = 0; c < evt.Game.Reels.Width; ++c)
            {
                if (evt.Game.Reels.GetState(c) == "INSTANT_ELREVIA")
                {
                    for (int row = 0; row < evt.Game.Matrix.Width; ++row)
                    {
                        for (int col = 0; col < evt.Game.Matrix.Height; ++col)
                        {
                            if (evt.Game.Matrix.Cell[c][row].State != "MATCH")
                            {
                                return;
                            }
                        }
                    }
                    
                }
            }
        }
	}
    protected void ActivateVision(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;
        
        // Only an earlier EnableSJVision that found joker matches leaves Enable true, so REELSSET
        // re-applies vision only in that case.
        if (Enable)
            EnableSJVision(evt.Game);
    }
    protected void NudgeReset(TEvent e)
    {
        ElreviaPlugin.Reset();
    }
	#endregion

    #region -- Protected Functions --

    public void EnableSJVision(IElreviaGameCore game)
    {
        // Requires a game stored by START. The match check uses the passed game, while dimming and
        // highlighting use the stored one.
        if (Game == null)
            return;

        Enable = false;
        // Enable ends true if any reel column has joker matches; otherwise the method returns and
        // no cell is highlighted.
        for (int c = 0; c < game.Reels.Width; ++c)
        {
            if (MatchMod.HasMatches(c, game))
            {
                Enable = true;
            }
        }
        if (!Enable)
            return;
        DimReels(Game);
        
        for (int c = 0; c < Game.Matrix.Width; ++c)
        {
            for (int r = 0; r < Game.Matrix.Height; ++r) 
            {
                // Sends true to each cell's HighlightAction, which then applies the configured
                // colours.
                DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix."+c+"."+r, VisName, Enable));
            }
        }
    }
    protected void DimReels(IElreviaGameCore game)
    {
        DimReels(game, false);
    }
    protected void DimReels(IElreviaGameCore game, bool active)
    {
        // Reads reels from the stored Game. Joker reels are never touched, and neither are reels
        // with no matches unless their state is ReelMatrix.VALUE. The remaining reels get "active"
        // set to the given flag, and false dims them.
        for (int c = 0; c < Game.Reels.Width; ++c)
        {
            if (Game.Reels.GetState(c) == "SUPER_JOKER" || Game.Reels.GetState(c) == "EXTRA_SJOKER")
                continue;
            if (!Game.MatchManager.HasMatches(c, Game) && Game.Reels.GetState(c) != ReelMatrix.VALUE)
                continue;
            DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+c, "active", active));
        }
    }

    #endregion
}
