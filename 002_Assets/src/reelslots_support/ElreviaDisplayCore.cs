/*
 * Drives the on-screen side of a reel-and-grid matching game. It reacts to game, animation and UI
 * events by dispatching display property changes, cell and reel actions and sounds, many of them
 * scheduled with delays. LoadConfig reads reveal patterns and timing parameters from XML in
 * milliseconds and stores them in seconds. The start and game-over handlers each replay one
 * randomly chosen pattern, completed so every matrix cell appears. A spin runs from a SPIN
 * selection through staggered reel animations, reel loading, cell matches and spin finish, with
 * SpinEnable blocking a second spin until the finish; AnimationTimeout holds the wall-clock end of
 * announced animations and pushes back spin starts and game over, while solution highlights pass
 * through a private queue that Update releases one event at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ElreviaDisplayCore : DisplayController {
	//Default Font
	public Font defaultFont;
	private Font DefaultFont {
		get {return defaultFont;}
		set {defaultFont = value;}
	}

	// tostring
	private static string SOLUTION_ACTION;

	//Configuration variables
	private float mReelSpinDelay;
	/// <summary>
	/// Timing values here are in seconds; LoadConfig reads their replacements as integer
	/// milliseconds and divides by 1000.
	/// </summary>
	private float ReelSpinDelay {
		get {return mReelSpinDelay;}
		set {mReelSpinDelay = value;}
	}

	private float mReelSpinDuration;
	private float ReelSpinDuration {
		get {return mReelSpinDuration;}
		set {mReelSpinDuration = value;}
	}

	private float mNoMatchDelay;
	private float NoMatchDelay {
		get {return mNoMatchDelay;}
		set {mNoMatchDelay = value;}
	}

	private float mTurnDelay;
	private float TurnDelay {
		get {return mTurnDelay;}
		set {mTurnDelay = value;}
	}

	private float mSlingosSpeed;
	private float SlingosSpeed {
		get {return mSlingosSpeed;}
		set {mSlingosSpeed = value;}
	}

	private float mEndGameDelay;
	private float EndGameDelay {
		get {return mEndGameDelay;}
		set {mEndGameDelay = value;}
	}

	private float mInitSpinStartDelay;
	private float InitSpinStartDelay {
		get {return mInitSpinStartDelay;}
		set {mInitSpinStartDelay = value;}
	}

	private float mGameOverMinDelay;
	private float GameOverMinDelay {
		get {return mGameOverMinDelay;}
		set {mGameOverMinDelay = value;}
	}

	private float mSpinFinishMinDelay;
	private float SpinFinishMinDelay {
		get {return mSpinFinishMinDelay;}
		set {mSpinFinishMinDelay = value;}
	}

	private ActionEvent mFullCard;
	private ActionEvent FullCard {
		get {return mFullCard;}
		set {mFullCard = value;}
	}

	private ActionEvent mGameOver;
	private ActionEvent GameOver {
		get {return mGameOver;}
		set {mGameOver = value;}
	}

	// Game Runtime variables
	private int mSlingosThisSpin;
	private int SlingosThisSpin {
		get {return mSlingosThisSpin;}
		set {mSlingosThisSpin = value;}
	}

	private int mMatchesThisSpin;
	private int MatchesThisSpin {
		get {return mMatchesThisSpin;}
		set {mMatchesThisSpin = value;}
	}

	/// <summary>
	/// Absolute Time.realtimeSinceStartup value at which announced animations end, or zero when
	/// none is pending; OnAniDelay extends it, and OnInitSpin, OnGameOver and HandleGameOver wait
	/// for it.
	/// </summary>
	private float mAnimationTimeout;
	private float AnimationTimeout {
		get {return mAnimationTimeout;}
		set {mAnimationTimeout = value;}
	}

	private float mSpinStartTime;
	private float SpinStartTime {
		get {return mSpinStartTime;}
		set {mSpinStartTime = value;}
	}

	private IElreviaGameCore mGameRef;
	private IElreviaGameCore GameRef {
		get {return mGameRef;}
		set {mGameRef = value;}
	}

	// Reveal map
	private List<List<PatternRevealInstruction>> mReveal;
	/// <summary>
	/// One list per reveal pattern; LoadConfig leaves at least one entry, so the random pick in
	/// OnStartGame and HandleGameOver always has an index.
	/// </summary>
	private List<List<PatternRevealInstruction>> Reveal {
		get {return mReveal;}
		set {mReveal = value;}
	}

	/// <summary>
	/// Runs the base Awake first, then sets default timings that LoadConfig may replace, resets
	/// per-game state and subscribes each handler; NoMatchDelay is not set here and keeps its float
	/// default of zero unless a "nomatchdelay" parameter is loaded.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Cached once as the action name sent to matrix cells for solution highlights in
		// OnSolution and HandleGameOver.
		SOLUTION_ACTION = TEventAttribute.GetName(SolutionEventTypes.INIT);
		Debug.Log("ElreviaDisplayCore created");

		// initialize
		ReelSpinDelay 			= 	0.09f;
		ReelSpinDuration 		= 	0.25f;
		SlingosSpeed 			= 	0.04f;
		EndGameDelay 			= 	1.00f;
		TurnDelay				=	0.10f;
		InitSpinStartDelay		=	0.05f;
		GameOverMinDelay		=	1.00f;
		SpinFinishMinDelay		=	1.00f;

		FullCard				=	null;
		GameOver				=	null;

		SlingosThisSpin			= 	0;
		MatchesThisSpin			=	0;
		AnimationTimeout		=	0;
		SpinStartTime			= 	0;
		GameRef 				= 	null;
		Reveal					=	new List<List<PatternRevealInstruction>>();
		AutoClick				=	false;
		MatchWait				=	false;
		EventQueue				=	new Queue<TEvent>();
		SpinEnable				=	true;

		// Event handlers
		AddEventListener(ElreviaEventTypes.START, 			new EventListenerCallback(OnStartGame) );
		AddEventListener(ElreviaEventTypes.INIT_SPIN, 		new EventListenerCallback(OnInitSpin) );
		AddEventListener(ElreviaEventTypes.RESPIN, 			new EventListenerCallback(OnInitRespin) );
		AddEventListener(ElreviaEventTypes.MATCH, 			new EventListenerCallback(OnCellMatch) );
		AddEventListener(ElreviaEventTypes.FINISH_SPIN, 		new EventListenerCallback(OnSpinFinish) );
		AddEventListener(ElreviaEventTypes.LOADREEL,			new EventListenerCallback(OnLoadReel) );
		AddEventListener(ElreviaEventTypes.REELSSET,			new EventListenerCallback(OnReelsSet) );
		AddEventListener(SolutionEventTypes.INIT, 	        new EventListenerCallback(OnSolution) );
		AddEventListener(ElreviaEventTypes.GAME_OVER,		new EventListenerCallback(OnGameOver) );
		AddEventListener(ElreviaEventTypes.BUY_OFFER,		new EventListenerCallback(OnBuyOffer) );
		AddEventListener(AnimationEventTypes.START,			new EventListenerCallback(OnAniDelay) );
		AddEventListener(ElreviaEventTypes.NUDGE_RESET,		new EventListenerCallback(OnNudgeReset) );
		AddEventListener(DisplayEventTypes.SELECT, 			new EventListenerCallback(OnUISelect) );
	}

	// Event stuff
	private bool mAutoClick;
	/// <summary>
	/// Set by a BUY_SPIN selection so the next OnInitSpin presses the spin button itself instead of
	/// waiting for the player.
	/// </summary>
	private bool AutoClick {
		get {return mAutoClick;}
		set {mAutoClick = value;}
	}

	private bool mMatchWait;
	private bool MatchWait {
		get {return mMatchWait;}
		set {mMatchWait = value;}
	}


	/// <summary>
	/// Events waiting for Update; each event's Delay counts from the moment the event before it
	/// leaves the queue, not from when it was queued.
	/// </summary>
	private Queue<TEvent> mEventQueue;
	private Queue<TEvent> EventQueue {
		get {return mEventQueue;}
		set {mEventQueue = value;}
	}

	/// <summary>
	/// Cleared when a SPIN selection is accepted and set again by OnStartGame,
	/// HandleSpinFinishDelay and RESPIN, so repeated SPIN clicks during a spin are ignored.
	/// </summary>
	private bool mSpinEnable;
	private bool SpinEnable {
		get {return mSpinEnable;}
		set {mSpinEnable = value;}
	}

	// QUEUE UPDATE

	protected void Update() {
		// Only the head event's delay is counted down, and at most one event leaves per frame.
		// Example: three events queued with 0.04 each dispatch about 0.04, 0.08 and 0.12 seconds
		// after the first Update, as frame timing allows.
		if (EventQueue.Count > 0) {
			TEvent nextEvt = EventQueue.Peek();
			nextEvt.Delay -= Time.deltaTime;
			if (nextEvt.Delay <= 0) {
				EventQueue.Dequeue();
				DispatchEvent(nextEvt);
			}
		}
	}

	// CONFIGURATION

	private static readonly string XML_NODE_REVEAL = "reveal";
	private static readonly string XML_NODE_PATTERN = "patt";
	private static readonly string XML_NODE_CELL = "cell";
	private static readonly string XML_NODE_PARAM = "param";

	private static readonly string XML_ATTRIBUTE_NAME = "name";
	private static readonly string XML_ATTRIBUTE_VALUE = "value";
	private static readonly string XML_ATTRIBUTE_DELAY = "delay";
	private static readonly string XML_ATTRIBUTE_COLUMN = "col";
	private static readonly string XML_ATTRIBUTE_ROW = "row";
	private static readonly string XML_ATTRIBUTE_ORDER = "order";
	private static readonly string XML_ATTRIBUTE_ACTION ="action";
	private static readonly string XML_ATTRIBUTE_TTL = "ttl";

	/// <summary>
	/// Runs as a coroutine: parses reveal patterns, yielding a frame after each non-empty one, then
	/// timing and action parameters, and finally waits for the base class to load the same node
	/// through the AssetLoader singleton.
	/// </summary>
	override public IEnumerator LoadConfig( XmlNode node ) {
		if (node == null) {
			throw new System.InvalidOperationException("Xml node cannot be null.");
		}

		if (node.NodeType != XmlNodeType.Element) {
			throw new System.Xml.XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
		}

		if (!node.HasChildNodes) {
			throw new System.Xml.XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
		}

		XmlElement element = node as XmlElement;
		Debug.Log("Display Core Config:\n" + node.OuterXml);
		// GetElementsByTagName searches all descendants, so only the first reveal element anywhere
		// under the node is read, and param elements nested inside it are also found later.
		XmlNodeList reveals = element.GetElementsByTagName(XML_NODE_REVEAL);
		if (reveals.Count > 0) {
			XmlElement reveal = reveals[0] as XmlElement;
			XmlNodeList patterns = reveal.GetElementsByTagName(XML_NODE_PATTERN);
			for (int i = 0; i < patterns.Count; i++) {
				XmlElement pattern = patterns[i] as XmlElement;
				XmlNodeList cells = pattern.GetElementsByTagName(XML_NODE_CELL);
				List<PatternRevealInstruction> revealInsts = new List<PatternRevealInstruction>(cells.Count);
				float delay = 0f;
				// Pattern delay is given in milliseconds; "250" becomes 0.25 seconds. A missing
				// attribute leaves 0, and so does a failed parse, since TryParse writes zero on
				// failure.
				if (pattern.HasAttribute(XML_ATTRIBUTE_DELAY) && float.TryParse(pattern.GetAttribute(XML_ATTRIBUTE_DELAY), out delay)) {
					delay = delay / 1000;
				}
				// c counts every cell element, including ones skipped below for a missing col or
				// row, so default orders follow document position.
				int c = -1;
				foreach (XmlNode cellNode in cells) {
					++c;
					XmlElement cell = cellNode as XmlElement;
					// Cells without both coordinates are dropped silently, while present but
					// unparsable coordinates throw.
					if (!cell.HasAttribute(XML_ATTRIBUTE_COLUMN)) {
						continue;
					}
					if (!cell.HasAttribute(XML_ATTRIBUTE_ROW)) {
						continue;
					}

					int ord = -1;
					// A missing or unparsable order falls back to the cell's position c.
					if (cell.HasAttribute(XML_ATTRIBUTE_ORDER)) {
						if (!int.TryParse(cell.GetAttribute(XML_ATTRIBUTE_ORDER), out ord)) {
							ord = c;
						}
					} else {
						ord = c;
					}

					int col = -1;
					if (!int.TryParse(cell.GetAttribute(XML_ATTRIBUTE_COLUMN), out col)) {
						throw new System.Xml.XmlException("Unable to parse \"col\" attribute!");
					}

					int row = -1;
					if (!int.TryParse(cell.GetAttribute(XML_ATTRIBUTE_ROW), out row)) {
						throw new System.Xml.XmlException("Unable to parse \"row\" attribute!");
					}
					float del = 0f;
					// A cell's own delay, in milliseconds, overrides the pattern delay; a missing
					// or unparsable value inherits the pattern delay, which is already in seconds.
					if (cell.HasAttribute(XML_ATTRIBUTE_DELAY)) {
						if (float.TryParse(cell.GetAttribute(XML_ATTRIBUTE_DELAY), out del)){
							del = del / 1000;
						} else {
							del = delay;
						}
					} else {
						del = delay;
					}

					revealInsts.Add(new PatternRevealInstruction(ord, col, row, del));
				}
				if (revealInsts.Count > 0) {
					// Sorted with PatternRevealInstruction's own comparison; CheckRevealPattern
					// later continues numbering from the last entry's Order.
					revealInsts.Sort();
					Reveal.Add(revealInsts);
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// Adds a single empty pattern when none was loaded; CheckRevealPattern then fills it with
		// every matrix cell in row-major order, numbered from 1, with zero delay.
		if (Reveal.Count == 0) {
			Reveal.Add(new List<PatternRevealInstruction>());
		}
		Debug.Log("Parsed Reveals!");
		// Parameter names are compared case-sensitively and unknown names are ignored; timing
		// values are integer milliseconds, so "120" sets 0.12 seconds, while a non-integer such as
		// "1.5" leaves the previous value.
		XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
		if (parameters.Count > 0) {
			for (int i = 0; i < parameters.Count; ++i) {
				XmlElement parameter = parameters[i] as XmlElement;
				if (!parameter.HasAttribute(XML_ATTRIBUTE_NAME)) {
					continue;
				}
				if (!parameter.HasAttribute(XML_ATTRIBUTE_VALUE)) {
					continue;
				}
				string name = parameter.GetAttribute(XML_ATTRIBUTE_NAME);
				string value = parameter.GetAttribute(XML_ATTRIBUTE_VALUE);
				if (name.Equals("matchwait")) {
					string matchwait = value.ToLower();
					// The value is lowercased first, so "Yes" or "TRUE" enable it; any other text
					// disables it.
					if (matchwait.Equals("enable") || matchwait.Equals("true")
					    || matchwait.Equals("yes") || matchwait.Equals("1")) {
						MatchWait = true;
					} else {
						MatchWait = false;
					}
				} else if (name.Equals("reelspinduration")) {
					int duration = 0;
					if (int.TryParse(value, out duration)) {ReelSpinDuration = duration/1000f;}
				} else if (name.Equals("reelspindelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {ReelSpinDelay = delay/1000f;}
				} else if (name.Equals("slingospeed")) {
					int speed = 0;
					if (int.TryParse(value, out speed)) {SlingosSpeed = speed/1000f;}
				}	else if (name.Equals("endgamedelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {EndGameDelay = delay/1000f;}
				}	else if (name.Equals("nomatchdelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {NoMatchDelay = delay/1000f;}
				}	else if (name.Equals("turndelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {TurnDelay = delay/1000f;}
				}	else if (name.Equals("initspinstartdelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {InitSpinStartDelay = delay/1000f;}
				}	else if (name.Equals("gameovermindelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {GameOverMinDelay = delay/1000f;}
				}	else if (name.Equals("spinfinishmindelay")) {
					int delay = 0;
					if (int.TryParse(value, out delay)) {SpinFinishMinDelay = delay/1000f;}
				}	else if (name.Equals("fullcard"))	{
					// The parameter's value fills the element-address position of the ActionEvent,
					// the optional action attribute replaces the default action name, and ttl is
					// read in milliseconds with a default of one second.
					string action = "DISPLAY_FULLCARD";
					if (parameter.HasAttribute(XML_ATTRIBUTE_ACTION)) {
						action = parameter.GetAttribute(XML_ATTRIBUTE_ACTION);
					}
					float ttl = 1.0f;
					int iTtl;
					if (parameter.HasAttribute(XML_ATTRIBUTE_TTL) && int.TryParse(parameter.GetAttribute(XML_ATTRIBUTE_TTL), out iTtl)) {
						ttl = (float)iTtl/1000;
					}
					FullCard = new ActionEvent(ActionEventTypes.INVOKE, value, action, ttl);
				}	else if (name.Equals("gameover"))	{
					// Same layout as the fullcard parameter, with its own default action name.
					string action = "DISPLAY_GAMEOVER";
					if (parameter.HasAttribute(XML_ATTRIBUTE_ACTION)) {
						action = parameter.GetAttribute(XML_ATTRIBUTE_ACTION);
					}
					float ttl = 1.0f;
					int iTtl;
					if (parameter.HasAttribute(XML_ATTRIBUTE_TTL) && int.TryParse(parameter.GetAttribute(XML_ATTRIBUTE_TTL), out iTtl)) {
						ttl = (float)iTtl/1000;
					}
					GameOver = new ActionEvent(ActionEventTypes.INVOKE, value, action, ttl);
				}
			}
		}
		Debug.Log("Loaded elrevia Display Config");
		// Runs the base configuration as a coroutine on the AssetLoader singleton and waits for
		// it, so this class's settings are in place before the base ones load.
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
	}

	// EVENT HANDLERS

	private void OnStartGame(TEvent e) {
		// Starts a game: stores the game reference, clears auto-click and spin timing, then
		// reveals one random pattern by enabling each matrix cell at its cumulative delay while
		// keeping it unclickable until OnReelsSet.
		ElreviaEvent elreviaEvent = e as ElreviaEvent;
		GameIsOver = false;
		GameRef = elreviaEvent.Game;
		AutoClick = false;
		SpinStartTime = 0;

		// Pre-INIT code
		DispatchEvent(new DisplayEvent(DisplayEventTypes.START));
		// Unity's Random.value can return exactly 1, and the Min clamps that case. Example: with 3
		// patterns, 1.0 gives Floor(3) = 3, clamped to index 2; 0.5 gives index 1.
		int psn = Mathf.Min((int)(Mathf.Floor(Random.value * Reveal.Count)), Reveal.Count - 1);
		float revealDelay = 0;
		CheckRevealPattern(psn, elreviaEvent.Game.Matrix.Width, elreviaEvent.Game.Matrix.Height );
		for (int i = 0; i < Reveal[psn].Count; i++) {
			int c = Reveal[psn][i].Column;
			int r = Reveal[psn][i].Row;
			float cd = Reveal[psn][i].Delay;
			// Delays accumulate along the pattern: cell delays 0.1, 0.0 and 0.2 enable the cells
			// at 0.1, 0.1 and 0.3 seconds.
			revealDelay += cd;
			DispatchEvent(new MatrixEvent(MatrixEventTypes.ENABLE, null, c, r), revealDelay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "matrix." + c + "." + r, "clickable", false), revealDelay);
		}

		SpinEnable = true;

		DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
	}

	/// <summary>
	/// Completes pattern p so it covers every cell of a w by h matrix. Listed cells are marked in a
	/// flat map indexed column + row * w, and each unmarked cell is appended with the next order
	/// number and no delay. Listed coordinates must lie inside the matrix for the right cells to be
	/// marked. The list changes in place, so a later call with the same size adds nothing. Example:
	/// w = 2, h = 2 and a pattern holding (0,0) with order 3 gain (1,0), (0,1) and (1,1) with
	/// orders 4, 5 and 6.
	/// </summary>
	private void CheckRevealPattern(int p, int w, int h) {
		int i;
		int m = (Reveal[p].Count > 0)?Reveal[p][Reveal[p].Count-1].Order:0;
		bool[] map = new bool[w * h];

		for (i = 0; i < map.Length; i++) {
			map[i] = false;
		}
		for (i = 0; i < Reveal[p].Count; i++) {
			map[Reveal[p][i].Column + (Reveal[p][i].Row * w)] = true;
		}
		for (i = 0; i < map.Length; i++) {
			if (!map[i]) {
				int col = i % w;
				int row = i / w;
				Reveal[p].Add(new PatternRevealInstruction(++m, col, row, 0));
			}
		}
	}

	/// <summary>
	/// Prepares the next spin unless the game is over: resets per-spin counters, clears every reel,
	/// then enables the spin button after InitSpinStartDelay or after any longer remaining
	/// animation time.
	/// </summary>
	private void OnInitSpin(TEvent e) {
		float delay = 0f;

		if (GameRef.GameOver) {
			return;
		}

		SlingosThisSpin = 0;
		MatchesThisSpin = 0;

		for (int i = 0; i < GameRef.Reels.Width; i++) {
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "state", ReelMatrix.VALUE), delay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "value", GameMatrix.EMPTY_VALUE), delay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "active", true), delay);
		}

		delay += InitSpinStartDelay;

		// If announced animations end later than the start delay, the wait is stretched to their
		// end and the timeout is cleared. Example: a timeout 0.8 seconds ahead and a start delay
		// of 0.05 give a delay of 0.8.
		if ((AnimationTimeout - Time.realtimeSinceStartup) > delay) {
			delay = AnimationTimeout - Time.realtimeSinceStartup;
			AnimationTimeout = 0;
		}

		// After a bought spin the button is enabled, selected with SPIN and disabled again at the
		// same delay, in place of the player's click.
		if (AutoClick) {
			AutoClick = false;
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", true), delay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, "spinbtn", "SPIN"), delay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", false), delay);
		} else {
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "SPINNER_ACTIVE"), delay);
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", true), delay);
		}
	}

	/// <summary>
	/// Clears every reel for a respin at once, without the start delay, spin-button handling or
	/// counter reset used by OnInitSpin.
	/// </summary>
	private void OnInitRespin(TEvent e) {
		if (GameRef.GameOver) {
			return;
		}

		for (int i = 0; i < GameRef.Reels.Width; i++) {
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "state", ReelMatrix.VALUE));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "value", GameMatrix.EMPTY_VALUE));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+i, "active", true));
		}
	}

	/// <summary>
	/// Column -1 marks a match without a cell and is ignored; otherwise every reel the game reports
	/// as disabled is deactivated, and the cell plays its match action with the matched value.
	/// </summary>
	private void OnCellMatch(TEvent e) {
		ElreviaEvent elreviaEvent = e as ElreviaEvent;
		ElreviaEventMatchArgs args = elreviaEvent.ElreviaArgs as ElreviaEventMatchArgs;
		if (elreviaEvent.Column == -1) {
			return;
		}
		for (int i = 0; i < GameRef.Reels.Width; i++) {
			if (!GameRef.Reels.GetEnable(i)) {
				Debug.Log("SDCore.OnCellMatch sending SETPROP for reel #" + i + "active:false");
				DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel." + i, "active", false));
			}
		}

		Dictionary<string, object> aArgs = new Dictionary<string, object>(1);
		aArgs.Add("value", args.Value);
		DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + elreviaEvent.Column + "." + elreviaEvent.Row, Cell.MATCH, aArgs));
		// Only matches from a reel (ReelId other than -1) are counted, and the sound index is
		// capped at 5, so the sixth match of a spin still plays MATCH_5.
		if (args.ReelId != -1) {
			MatchesThisSpin++;
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "MATCH_" + System.Math.Min(MatchesThisSpin, 5)));
		}
	}

	/// <summary>
	/// Locks every matrix cell and deactivates every reel, then hands over to HandleSpinFinishDelay
	/// to schedule the end of the spin.
	/// </summary>
	private void OnSpinFinish(TEvent e) {
		int col = 0;
		int row = 0;
		for (col = 0; col < GameRef.Matrix.Width; col++) {
			for (row = 0; row < GameRef.Matrix.Height; row++) {
				DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "matrix."+col+"."+row, "clickable", false));
			}
		}
		for (col = 0; col < GameRef.Reels.Width; col++) {
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel."+col, "active", false));
		}
		for (col = 0; col < GameRef.Matrix.Width; col++) {
			for (row = 0; row < GameRef.Matrix.Height; row++) {
				DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "matrix."+col+"."+row, "clickable", false));
			}
		}

		HandleSpinFinishDelay(null);
	}

	/// <summary>
	/// Sets each reel's value and state at once, then staggers its show action and stop sound: reel
	/// i appears at ReelSpinDuration + i * ReelSpinDelay, and PROCESSREELS follows one more
	/// ReelSpinDelay after the last. Example with the defaults and 5 reels: shows at 0.25, 0.34,
	/// 0.43, 0.52 and 0.61, PROCESSREELS at 0.70.
	/// </summary>
	private void OnLoadReel(TEvent e) {
		float delay = ReelSpinDuration;

		ElreviaEvent elreviaEvent = e as ElreviaEvent;
		for (int i = 0; i < elreviaEvent.Game.Reels.Width; i++) {
			int rc = i;

			string ra = "reel."+rc;
			int rv = elreviaEvent.Game.Reels.GetValue(rc);
			string rs = elreviaEvent.Game.Reels.GetState(rc);

			Dictionary<string, object> aArgs = new Dictionary<string, object>();
			aArgs.Add("index", rc);
			aArgs.Add("count", elreviaEvent.Game.Reels.Width);
			aArgs.Add("spind", ReelSpinDuration);
			aArgs.Add("spint", ReelSpinDelay);
			ActionEvent aEvt = new ActionEvent(ActionEventTypes.INVOKE, ra, DisplayActionTypes.SHOW, aArgs);
			// Stop sounds are numbered from 1 and capped at 5, so a sixth reel reuses REEL_STOP5.
			SoundEvent soundEvt = new SoundEvent(SoundEventTypes.PLAY, "REEL_STOP" + System.Math.Min(rc+1, 5));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, ra, "value", rv));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, ra, "state", rs));
			DispatchEvent(aEvt, delay);
			DispatchEvent(soundEvt, delay);
			delay += ReelSpinDelay;
		}

		DispatchEvent(new ElreviaEvent(ElreviaEventTypes.PROCESSREELS), delay);
	}

	/// <summary>
	/// Makes every matrix cell clickable once the reels have settled, so the player can select
	/// cells.
	/// </summary>
	private void OnReelsSet(TEvent e) {
		for (int i = 0; i < GameRef.Matrix.Width; i++) {
			for (int j = 0; j < GameRef.Matrix.Height; j++) {
				DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "matrix."+i+"."+j, "clickable", true));
			}
		}
	}

	/// <summary>
	/// Queues the highlight through EventQueue rather than timed dispatch, so several solutions in
	/// one spin play one after another: the sound, then each matched cell SlingosSpeed after the
	/// previous one, then DONE right after the last cell.
	/// </summary>
	private void OnSolution(TEvent e) {
		SolutionEvent solEvt = e as SolutionEvent;
		// SlingosThisSpin is read before it is incremented, so the first solution of a spin plays
		// ELREVIA_1, and the fifth and later ones play ELREVIA_5.
		PushNextEvent(new SoundEvent(SoundEventTypes.PLAY, "ELREVIA_" + System.Math.Min(SlingosThisSpin + 1, 5)));

		for (int i = 0; i < solEvt.Solution.Match.Count; i++) {
			int x = solEvt.Solution.Match[i].Column;
			int y = solEvt.Solution.Match[i].Row;
			Dictionary<string, object> args = new Dictionary<string, object>(4);
			args.Add("font", DefaultFont);
			args.Add("index", i);
			args.Add("solution", solEvt.Solution);
			args.Add("interval", SlingosSpeed);
			PushNextEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix."+x+"."+y, SOLUTION_ACTION, args), SlingosSpeed);
		}
		PushNextEvent(new SolutionEvent(SolutionEventTypes.DONE, solEvt.Solution));
		SlingosThisSpin++;
	}

	/// <summary>
	/// While announced animations are still running, the same event is dispatched again one second
	/// after they end and this check repeats then; otherwise the game-over sequence starts.
	/// </summary>
	private void OnGameOver(TEvent e) {
		Debug.Log(Time.realtimeSinceStartup + " OnExitGame()");
		if (AnimationTimeout > Time.realtimeSinceStartup) {
			float delay = AnimationTimeout-Time.realtimeSinceStartup + 1;
			DispatchEvent(e, delay);
		} else {
			HandleGameOver();
		}
	}

	private void OnBuyOffer(TEvent e) {
		DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", false));
	}

	/// <summary>
	/// Each animation start extends the shared end time by its Ttl, counting from now only when
	/// nothing is pending; two starts with Ttl 1 in a row give now + 2.
	/// </summary>
	private void OnAniDelay(TEvent e) {
		AnimationEvent aniEvent = e as AnimationEvent;
		if (AnimationTimeout == 0) {
			AnimationTimeout = Time.realtimeSinceStartup;
		}
		AnimationTimeout += aniEvent.Ttl;
	}

	private void OnUISelect(TEvent e) {
		DisplayEvent disEvt = e as DisplayEvent;
		// RESPIN goes to the global event system instead of this controller's dispatch, re-enables
		// spinning and starts the respin animation without checking SpinEnable.
		if (disEvt.Prop.Equals("RESPIN")) {
			EventSystem.TriggerEvent(new ElreviaEvent(ElreviaEventTypes.RESPIN));
			SpinEnable = true;
			DoReelSpinAnim(true);
		} else if (disEvt.Prop.Equals("SPIN")) {
			if (SpinEnable) {
				SpinEnable = false;
				DoReelSpinAnim(false);
			}
		} else if (disEvt.Prop.Equals("BUY_SPIN")) {
			if (disEvt.Value != null && disEvt.Value is int) {
				int price = (int)disEvt.Value;
				AutoClick = true;
				DispatchEvent(new SpinBuyEvent(SpinBuyEventTypes.ACCEPT, price));
			}
		} else if (disEvt.Prop.Equals("PASS_SPIN")) {
			DispatchEvent(new SpinBuyEvent(SpinBuyEventTypes.DECLINE));
		} else if (disEvt.Prop.Equals("CELL_SELECT") && disEvt.Element.StartsWith("matrix")) {
			string[] els = disEvt.Element.Split('.');
			int c;
			int r;
			if (int.TryParse(els[1], out c) && int.TryParse(els[2], out r)) {
				DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SELECT, c, r));
			}
		}
	}

	private void OnNudgeReset(TEvent e) {
	}

	private void PushNextEvent(TEvent evt) {
		PushNextEvent(evt, 0);
	}

	/// <summary>
	/// Overwrites any delay already on the event; the delay counts from when the previous queued
	/// event is released, not from now.
	/// </summary>
	private void PushNextEvent(TEvent evt, float delay) {
		evt.Delay = delay;
		EventQueue.Enqueue(evt);
	}

	/// <summary>
	/// Plays the spin sound, disables the button and starts each reel ReelSpinDelay after the
	/// previous one, with the reel sound alongside the first. The game's SPIN event is dispatched
	/// at half a reel delay and again after the last reel. Example with the defaults and 5 reels:
	/// reels at 0, 0.09, 0.18, 0.27 and 0.36, SPIN at 0.045 and 0.45.
	/// </summary>
	private void DoReelSpinAnim(bool respin) {
		DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "SPIN"));
		DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", false));
		float reelSpinDelay = 0;
		for (int i = 0; i < GameRef.Reels.Width; i++) {
			DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "reel."+i, "SPIN", respin), reelSpinDelay);
			if (i==0) {
				DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "REEL_SPIN"), reelSpinDelay);
			}
			reelSpinDelay += ReelSpinDelay;
		}
		DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SPIN), reelSpinDelay);
		DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SPIN), (ReelSpinDelay/2));
	}

	/// <summary>
	/// Re-enables spinning and schedules SPIN_DONE after NoMatchDelay when no reel match was
	/// counted this spin, otherwise after TurnDelay.
	/// </summary>
	private void HandleSpinFinishDelay(object args) {
		SpinEnable = true;
		if (MatchesThisSpin == 0)
			DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SPIN_DONE), NoMatchDelay);
		else
			DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SPIN_DONE), TurnDelay);
	}

	/// <summary>
	/// Disables the button, clears every reel and replays one random reveal pattern. Each cell is
	/// locked at once, plays its match and solution actions at the cumulative reveal delay and
	/// resets delay seconds later, where delay is GameOverMinDelay plus any remaining animation
	/// time. FinishSession follows EndGameDelay after the last reveal. Example: defaults, no
	/// pending animation, two cells with 0.1 each: actions at 0.1 and 0.2, resets at 1.1 and 1.2,
	/// FinishSession at 1.2.
	/// </summary>
	private void HandleGameOver() {
		Debug.Log(Time.realtimeSinceStartup + " HandleGameOver()");
		float delay = GameOverMinDelay + Mathf.Max(0, AnimationTimeout - Time.realtimeSinceStartup);
		DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "spinbtn", "enable", false));
		for (int i = 0; i < GameRef.Reels.Width; i++) {
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel." + i, "active", false));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel." + i, "state", ReelMatrix.VALUE));
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "reel." + i, "value", GameMatrix.EMPTY_VALUE));
		}

		int psn = Mathf.Min((int)(Mathf.Floor(Random.value * Reveal.Count)), Reveal.Count - 1);
		float revealDelay = 0;
		CheckRevealPattern(psn, GameRef.Matrix.Width, GameRef.Matrix.Height );
		DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "GAME_OVER"));
		for (int i = 0; i < Reveal[psn].Count; i++) {
			int c = Reveal[psn][i].Column;
			int r = Reveal[psn][i].Row;
			float cd = Reveal[psn][i].Delay;
			revealDelay += cd;
			DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, "matrix." + c + "." + r, "clickable", false));
			DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + c + "." + r, Cell.MATCH), revealDelay);
			DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + c + "." + r, SOLUTION_ACTION), revealDelay);
			DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + c + "." + r, Cell.RESET), revealDelay + delay);
		}

		revealDelay += EndGameDelay;
		DispatchEvent(new FunctionCallbackEvent(FinishSession), revealDelay);
	}

	/// <summary>
	/// Sets the inherited GameIsOver flag, then dispatches EXIT_GAME to end the session.
	/// </summary>
	private void FinishSession(object args) {
		Debug.Log("finish_session");
		GameIsOver = true;
		DispatchEvent(new ElreviaEvent(ElreviaEventTypes.EXIT_GAME));
	}
}
