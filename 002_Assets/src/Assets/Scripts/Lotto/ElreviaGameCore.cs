/*
 * Runs one Elrevia round as an event-driven state machine. LoadConfig reads XML into the grid,
 * reels, timer, buy rules and solution patterns; StartGame resets the round and schedules the
 * first spin; handlers for spin, reel processing, cell selection and buy events then move each
 * turn forward. After reels stop, OnProcessReels queues sync and plugin actions on ActionManager,
 * which LateUpdate runs each frame after ticking the timer. Selected cells become "MATCH" in
 * Matrix, and TriggerElrevia scans them for completed solutions, scoring each one once with a
 * per-turn bonus. GameOver, FinishTurn and Spinenable gate most handlers, and the round ends on
 * turns running out, time running out, a full card, an unaffordable buy spin or a declined buy
 * under the "gameover" rule.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class ElreviaGameCore : GameController, IElreviaGameCore
{
	/// <summary>
	/// Timer scope codes compared in DoFinishTurn: with spin scope the clock is refilled after a
	/// timed-out turn, with game scope a timed-out clock ends the round.
	/// </summary>
	private static readonly int kTimerScopeSpin = 0;
	#region defaults
	/// <summary>
	/// Fallbacks used when the matching XML element or attribute is absent or does not parse as an
	/// int.
	/// </summary>
	private static readonly int kDefaultRows = 5;
	private static readonly int kDefaultCols = 5;
	private static readonly int kDefaultColspan = 15;
	private static readonly int kDefaultUseSpan = 15;
	private static readonly int kDefaultMaxTurns = 20;
	private static readonly int kDefaultGameTime = 60;
	private static readonly int kTimerScopeGame = 1;
	
	private static readonly int kDefaultMatchValue = 200;
	private static readonly int kDefaultMultiBonus = 500;
	#endregion;
	/// <summary>
	/// Runs as a sync action in the reel-processing chain; returning true completes it as soon as
	/// REELSSET has been dispatched.
	/// </summary>
	private bool FinalizeReelSet()
	{
		DispatchEvent(
			new ElreviaEvent (
				ElreviaEventTypes.REELSSET,
				-1, -1,	// unreferenced here 
				this)
		);

		return true;
	}

	#region events
	/// <summary>
	/// Handles SolutionEventTypes.DONE. The solution's Value was already run through ProcessScore
	/// and bonus-adjusted in TriggerElrevia, so it is added here unchanged. It then looks for the
	/// next completed solution, so several solutions finishing at once are scored one per DONE
	/// event; when none is left, ProcessingSlingos clears, which lets WaitForUIComplete finish.
	/// </summary>
	void OnElreviaComplete( TEvent e )
	{
		if (GameOver) {
				return;
		}
		SolutionEvent elrevia = (SolutionEvent)e;
		CurrentScore += elrevia.Solution.Value;
		if(TriggerElrevia())
		{
			ProcessingSlingos = true;
		}
		else
		{
			FinishTst = true;
			ProcessingSlingos = false;
		}
	}
	#endregion

	#region  Properties (IElreviaGameCore implementation)
	private int mMaxTurns;
	/// <summary>
	/// Configured turn count from "maxspin"; StartGame copies it into MaxTurn, which is the limit
	/// OnSpinDone checks.
	/// </summary>
	public int MaxTurns {
		get {
				return this.mMaxTurns;
		}
		private set {
				mMaxTurns = value;
		}
	}

	private int mMaxTime;
	private int MaxTime {
		get {
				return this.mMaxTime;
		}
		set {
				mMaxTime = value;
		}
	}

	private int mTimerScope;
	private int TimerScope {
		get {
				return this.mTimerScope;
		}
		set {
				mTimerScope = value;
		}
	}

	private int mMatchValue;
	private int MatchValue {
		get {
				return this.mMatchValue;
		}
		set {
				mMatchValue = value;
		}
	}

	private int mMultiBonus;
	private int MultiBonus {
		get {
				return mMultiBonus;
		}
		set {
				mMultiBonus = value;
		}
	}

	private List<MatchSolution> mConfigMatches;
	private List<MatchSolution> ConfigMatches {
		get {
				return this.mConfigMatches;
		}
		set {
				this.mConfigMatches = value;
		}
	}

	private List<IPlugin> mPlugins;
	private List<IPlugin> Plugins {
		get {
				return this.mPlugins;
		}
		set {
				mPlugins = value;
		}
	}

	private int mCurrentTurn;
	/// <summary>
	/// Writes are dropped entirely while LockTurn is true. The dispatched value is capped at
	/// MaxTurn, so after the last turn (for example 21 with MaxTurn 20) listeners still receive 20.
	/// </summary>
	public int CurrentTurn {
		get {
				return mCurrentTurn;
		}
		set {
				if (!LockTurn) {
						mCurrentTurn = value;
						DispatchEvent (
							new TurnEvent (
								TurnEventTypes.SET_CUR,
								Mathf.Min (CurrentTurn, MaxTurn)));
				}
		}
	}

	private int mMaxTurn;
	public int MaxTurn {
		get {
				return mMaxTurn;
		}
		// The event goes out before the field is stored, so a listener that reads MaxTurn during
		// SET_MAX still sees the old value.
		set {
				DispatchEvent (
					new TurnEvent (
						TurnEventTypes.SET_MAX, value));
				mMaxTurn = value;
		}
	}

	private bool mLockTurn;
	public bool LockTurn {
		get {
				return mLockTurn;
		}
		set {
				mLockTurn = value;
		}
	}

	/// <summary>
	/// Backed by Timer.ClockTime; writing it also announces the new value with TimerEventTypes.SET.
	/// </summary>
	public int CurrentTime {
		get {
				return Timer.ClockTime;
		}
		set {
				this.Timer.ClockTime = value;
				DispatchEvent (new TimerEvent (TimerEventTypes.SET, value));
		}
	}

	/// <summary>
	/// All score changes go through this setter so that every change is announced with
	/// ScoreEventTypes.CHANGE.
	/// </summary>
	public int CurrentScore {
		get {
				return Score;
		}
		set {
				Score = value;
				DispatchEvent (new ScoreEvent (ScoreEventTypes.CHANGE, Score));
		}
	}

	public int SpinBuyPrice {
		get {
				return BuyManager.GetBuyPrice (this);
		}
	}

	private GameMatrix mMatrix;
	public GameMatrix Matrix {
		get {
				return mMatrix;
		}
		private set {
				mMatrix = value;
		}
	}

	private bool mRespining;
	public bool Respining {
		get {
				return mRespining;
		}
		set {
				mRespining = value;
		}
	}

	private ReelMatrix mReels;
	public ReelMatrix Reels {
		get {
				return mReels;
		}
		private set {
				mReels = value;
		}
	}

	private List<MatchSolution> mSolutions;
	private List<MatchSolution> Solutions {
		get {
				return mSolutions;
		}
		set {
				mSolutions = value;
		}
	}

	private int mMatches;
	private int Matches {
		get {
				return mMatches;
		}
		set {
				mMatches = value;
		}
	}

	private int mSlingos;
	private int Slingos {
		get {
				return mSlingos;
		}
		set {
				mSlingos = value;
		}
	}

	private bool mProcessingSlingos;
	private bool ProcessingSlingos {
		get {
				return mProcessingSlingos;
		}
		set {
				mProcessingSlingos = value;
		}
	}

	private bool mFullCardComplete;
	private bool FullCardComplete {
		get {
				return mFullCardComplete;
		}
		set {
				mFullCardComplete = value;
		}
	}

	private ElreviaTimer mTimer;
	private ElreviaTimer Timer {
		get {
				return mTimer;
		}
		set {
				mTimer = value;
		}
	}

	private bool mSpinenable;
	private bool Spinenable {
		get {
				return mSpinenable;
		}
		set {
				mSpinenable = value;
		}
	}

	private string mBuyDecline;
	private string BuyDecline {
		get {
				return mBuyDecline;
		}
		set {
				mBuyDecline = value;
		}
	}

	private bool mBuySpin;
	private bool BuySpin {
		get {
				return mBuySpin;
		}
		set {
				mBuySpin = value;
		}
	}

	private bool mFinishTurn;
	private bool FinishTurn {
		get {
				return mFinishTurn;
		}
		set {
				mFinishTurn = value;
		}
	}

	private bool mFinishTst;
	private bool FinishTst {
		get {
				return mFinishTst;
		}
		set {
				mFinishTst = value;
		}
	}

	private int mCurrentElreviaTurn;
	private int CurrentElreviaTurn {
		get {
				return mCurrentElreviaTurn;
		}
		set {
				mCurrentElreviaTurn = value;
		}
	}

	/// <summary>
	/// Completed-solution count per turn, keyed by turn number from 0 to MaxTurns; TriggerElrevia
	/// reads it to size the multi-bonus.
	/// </summary>
	private Dictionary<int, int> mSlingosByTurn;
	private Dictionary<int, int> SlingosByTurn {
		get {
				return mSlingosByTurn;
		}
		set {
				mSlingosByTurn = value;
		}
	}

	private SpinManager mSpinManager;
	private SpinManager SpinManager {
		get {
				return this.mSpinManager;
		}
		set {
				mSpinManager = value;
		}
	}

	private MatchManager mMatchManager;
	public MatchManager MatchManager {
		get {
				return this.mMatchManager;
		}
		private set {
				mMatchManager = value;
		}
	}

	private ScoreManager mScoreManager;
	public ScoreManager ScoreMod {
		get {
				return mScoreManager;
		}
		private set {
				mScoreManager = value;
		}
	}

	private ActionManager mActionManager;
	private ActionManager ActionManager {
		get {
				return mActionManager;
		}
		set {
				mActionManager = value;
		}
	}

	private BuyManager mBuyManager;
	private BuyManager BuyManager {
		get {
				return mBuyManager;
		}
		set {
				mBuyManager = value;
		}
	}
	#endregion

	#region Mono Callbacks
	/// <summary>
	/// The component starts disabled so LateUpdate does not run before StartGame enables it. All
	/// event handlers are registered here, once per instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.enabled = false;
		this.MaxTurns = kDefaultMaxTurns;
		this.MaxTime = kDefaultGameTime;
		this.TimerScope = kTimerScopeSpin;
		this.MatchValue = kDefaultMatchValue;
		this.MultiBonus = kDefaultMultiBonus;
		ConfigMatches = new List<MatchSolution>();
		Score = 0;
		SlingosByTurn = new Dictionary<int, int>();
		CurrentElreviaTurn = 0;
		// Keys 0 to 20 are created with the default turn count; StartGame refills them once the
		// configured count is known.
		for (int i = 0; i <= MaxTurns; i++) {
				SlingosByTurn[i] = 0;
		}
		Plugins = new List<IPlugin>();
		CurrentTurn = 0;
		MaxTurns = 0;
		LockTurn = false;
		Matrix = null;
		Reels = null;
		Solutions = new List<MatchSolution>();
		Matches = 0;
		Slingos = 0;
		Timer = new ElreviaTimer(0.0f);
		Spinenable = true;
		BuyDecline = "nextspin";
		BuySpin = false;
		FinishTurn = false;
		FinishTst = false;
		SpinManager = null;
		MatchManager = new MatchManager();
		ScoreMod = new ScoreManager();
		ActionManager = new ActionManager();
		BuyManager = new BuyManager();
		AddEventListener( PluginEventTypes.LOADED, OnPluginLoad );
		AddEventListener(ElreviaEventTypes.SPIN, OnDoSpin);
		AddEventListener(ElreviaEventTypes.RESPIN, OnPrepareRespin);
		AddEventListener(ElreviaEventTypes.PROCESSREELS, OnProcessReels);
		AddEventListener(ElreviaEventTypes.SELECT, OnMatrixSelect);
		AddEventListener (SolutionEventTypes.DONE, OnElreviaComplete);
		AddEventListener (ElreviaEventTypes.SPIN_DONE, OnSpinDone);
		AddEventListener(ElreviaEventTypes.CHECK, OnCheckTurn);
		AddEventListener(SpinBuyEventTypes.ACCEPT, OnSpinBuyAccept);
		AddEventListener(SpinBuyEventTypes.DECLINE, OnSpinBuyDecline);
		AddEventListener(ElreviaEventTypes.RELOAD_REELS, OnReloadReels);
		AddEventListener(ElreviaEventTypes.SCORE_CHANGE, OnScoreChange);
		AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);
		AddEventListener(ElreviaEventTypes.START, OnStartGame);
	}

	/// <summary>
	/// The timer is ticked before queued actions execute, so a timeout seen in UpdateTimer resets
	/// the queue within the same frame, before it runs.
	/// </summary>
	protected  void LateUpdate()
	{
		UpdateTimer();
		ActionManager.Execute(this);
	}
	#endregion

	#region Setup Callbacks

	/// <summary>
	/// Plugin-supplied solutions go into ConfigMatches, so they only take part in play after the
	/// next ResetSolutions, which StartGame calls.
	/// </summary>
	void OnPluginLoad(TEvent e)
	{
		PluginEvent evt = e as PluginEvent;
		IPlugin pl = evt.Data as IPlugin;
		
		if(pl == null)
		{
			return;
		}
		
		Plugins.Add(pl);

		System.Xml.XmlElement solutions = pl.GetModuleByName("solutions") as System.Xml.XmlElement;
		if (solutions != null)
		{
			System.Xml.XmlNodeList matches = solutions.GetElementsByTagName("solution");
			foreach (System.Xml.XmlNode node in matches)
			{
				System.Xml.XmlElement e2 = node as System.Xml.XmlElement;
				ConfigMatches.Add(new MatchSolution(e2));
			}
		}
	}
	#endregion

	#region game events
	/// <summary>
	/// Spinenable stops a second SPIN from starting reels again until the turn finishes or a respin
	/// is prepared. All reels spin, one per matrix column.
	/// </summary>
	void OnDoSpin(TEvent e)
	{
		if (Spinenable) {
				Spinenable = false;
				FinishTurn = false;
				for (int i = 0; i < Reels.Width; i++) {
						SpinManager.Spin (i, this);
				}
				DispatchEvent (
							new ElreviaEvent (
								ElreviaEventTypes.LOADREEL,
								-1, -1, // no reference, load all
								this)
				);
		}
	}
	/// <summary>
	/// Setting FinishTurn makes DoFinishTurn do nothing while the respin runs, and resetting the
	/// action queue drops whatever was left of the previous processing chain.
	/// </summary>
	void OnPrepareRespin(TEvent e)
	{
		if (GameOver) {
			return;
		}
		Spinenable = true;
		FinishTurn = true;
		ActionManager.Reset();
	}

	/// <summary>
	/// Builds the post-spin chain of sync actions, with plugin actions slotted in at POSTPROCESS,
	/// UIRESOLUTION and PREPROCESS. This method only fixes the order of pushes; the order in which
	/// they run is decided by ActionManager. Running is switched on only after everything is
	/// queued.
	/// </summary>
	void OnProcessReels(TEvent e)
	{
		if (GameOver) {
				return;
		}
		PushElreviaAction (new ElreviaAction_Sync (FinalizeSpin));
		PushElreviaAction (new ElreviaAction_Sync (OnFullCard));
		Debug.Log("SGC.OnProcessReels pushing finalizeSpin");
		EnqueuePluginProcessing ("POSTPROCESS");
		PushElreviaAction (new ElreviaAction_Sync (WaitForUIComplete));
		EnqueuePluginProcessing ("UIRESOLUTION");
		PushElreviaAction (new ElreviaAction_Sync (FinalizeReelSet));
		PushElreviaAction (new ElreviaAction_Sync (PollRespin));
		PushElreviaAction (new ElreviaAction_Sync (CheckForRespin));
		SpinManager.FinishSpin(this);
		EnqueuePluginProcessing ("PREPROCESS");
		ActionManager.Running = true;
	}

	void OnCheckTurn(TEvent e)
	{
		if (GameOver) {
			return;
		}
		if (!TriggerElrevia()) {
			FinishTst = true;
		}
	}
	/// <summary>
	/// A cell counts only when MatchManager returns a reel id rather than -1. CurrentElreviaTurn
	/// records the turn of that match so TriggerElrevia charges the bonus to it.
	/// </summary>
	void OnMatrixSelect(TEvent e)
	{
		if (GameOver) {
				return;
		}
		ElreviaEvent se = (ElreviaEvent) e;
			int match = MatchManager.Match(se.Column, se.Row, this);
			if (match != -1) {
					CurrentElreviaTurn = CurrentTurn;
					TriggerMatch (se.Column, se.Row, match);
			}
		if (!TriggerElrevia()) {
				FinishTst = true;
		}
	}
	/// <summary>
	/// A SPIN_DONE arriving during a respin does not advance the turn. For example, with MaxTurn
	/// 20, finishing turn 20 makes CurrentTurn 21, which ends the round instead of starting another
	/// spin.
	/// </summary>
	void OnSpinDone(TEvent e)
	{
		if (GameOver) {
				return;
		}
		if (Respining) {
				return;
		}
		CurrentTurn++;
		if (CurrentTurn <= MaxTurn) {
				BuySpin = false;
				InitSpin (null);
		} else {
			StopTimer ();
			GameOver = true;
			Debug.Log("-------------SGC.onSpinDone game_over:" + GameOver);
			DispatchEvent (new ElreviaEvent (ElreviaEventTypes.GAME_OVER, -1, -1, this));
		}
	}
	/// <summary>
	/// The price comes from the event and the score is floored at zero, so a score of 300 against a
	/// price of 500 becomes 0 instead of -200.
	/// </summary>
	void OnSpinBuyAccept(TEvent e)
	{
		if (GameOver) {
				return;
		}
		SpinBuyEvent evt = e as SpinBuyEvent;
		if (CurrentScore < evt.Value) {
				CurrentScore = 0;
		} else {
				CurrentScore -= evt.Value;
		}
		BuySpin = true;
		DispatchEvent (new ElreviaEvent (ElreviaEventTypes.FINISH_SPIN, -1, -1, this));
	}
	void OnSpinBuyDecline(TEvent e)
	{
		if (GameOver) {
			return;
		}
 		// BuyDecline is "nextspin" unless the buyspin config set "gameover".
 		if (BuyDecline == "gameover") {
				StopTimer(); 
				GameOver = true;
				Debug.Log("SGC.onSpinBuyDecline game_over:" + GameOver);
				DispatchEvent(new ElreviaEvent(ElreviaEventTypes.GAME_OVER, -1, -1, this));
		} else {
				FinishTst = true;
		}
	}
	void OnReloadReels(TEvent e)
	{
		if (GameOver) {
				return;
		}
		DoReloadReels();
	}
	/// <summary>
	/// ElreviaArgs must hold a boxed int, because unboxing any other type throws. The value passes
	/// through ScoreMod like every other score gain.
	/// </summary>
	void OnScoreChange(TEvent e)
	{
		ElreviaEvent evt = e as ElreviaEvent;
		if (evt == null) {
				return;
		}
		if (evt.ElreviaArgs == null) {
				return;
		}
		int val = (int) evt.ElreviaArgs;
		CurrentScore += ProcessScore (val);
	}
	/// <summary>
	/// Stores the final score against the current challenge target, then updates the persistent
	/// PlayerPrefs counters. A challenge counts as won when Score equals or exceeds the target.
	/// </summary>
	void OnGameOver(TEvent e)
	{
		Debug.Log(">>>>>>>>>>> SGC.OnExitGame");
		GameOver = true;
		SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.CurrentScore = new ElreviaMatchScore(Score, SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.Score);
		
		int proGamesPlayed = PlayerPrefs.GetInt("PRESISTENT.GAMES_PLAYED", 0);
		PlayerPrefs.SetInt("PRESISTENT.GAMES_PLAYED", proGamesPlayed + 1);
		
		int gamesPlayed = PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED", 0);
		PlayerPrefs.SetInt("STATISTIC.GAMES_PLAYED", gamesPlayed + 1);
		
		if(Score >= SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.Score)
		{
			int wins = PlayerPrefs.GetInt("STATISTIC.CHALLENGES_WON", 0) + 1;
			PlayerPrefs.SetInt("STATISTIC.CHALLENGES_WON", wins);
		}
		
		int totalPoints = PlayerPrefs.GetInt("STATISTIC.TOTAL_POINTS_EARNED", 0) + Score;
		PlayerPrefs.SetInt("STATISTIC.TOTAL_POINTS_EARNED", totalPoints);
		
		int highScore = Mathf.Max(PlayerPrefs.GetInt("STATISTIC.HIGHEST_SCORE", 0), Score);
		PlayerPrefs.SetInt("STATISTIC.HIGHEST_SCORE", highScore);

	}
	void OnStartGame(TEvent e)
	{
		Spinenable = true;
		ProcessingSlingos = false;
		FullCardComplete = false;
	}
	#endregion

	#region  API
	/// <summary>
	/// Adds to the live Solutions list only, so the entry is lost at the next ResetSolutions. A
	/// node that MatchSolution cannot parse is logged and skipped.
	/// </summary>
	public void AddSolution(System.Xml.XmlNode node)
	{
		try {
				MatchSolution matchSolution = new MatchSolution(node);
				Solutions.Add(matchSolution);
		} catch (Exception e) {
				Debug.LogError(e.ToString());
		}
	}

	public void PushElreviaAction(IElreviaAction act)
	{
		this.ActionManager.Push(act);
	}

	public bool HasMatches(int r)
	{
		return MatchManager.HasMatches (r, this);
	}

	public bool CheckForMatch(int col, int row)
	{
		int match = MatchManager.Match (col, row, this);
		return match != -1;
	}

	/// <summary>
	/// Returns the reel id that matches the cell, or -1 when none does.
	/// </summary>
	public int GetMatchReel(int col, int row)
	{
		return MatchManager.Match (col, row, this);
	}

	/// <summary>
	/// Accepts only a Dictionary&lt;string,int&gt; with "col", "row" and "reelid" keys; any other
	/// object is ignored, and a missing key throws.
	/// </summary>
	public void TriggerMatch(object obj)
	{
		if (obj is Dictionary<string, int>) {
			var dict = obj as Dictionary<string,int>;
			int col = dict ["col"];
			int row = dict ["row"];
			int reelid = dict ["reelid"];
			TriggerMatch (col, row, reelid);
		}
	}

	/// <summary>
	/// Returns false for a cell that is already "MATCH", so a cell never scores twice. The matched
	/// reel is disabled. The display string joins the ScoreMod flavor parts, or is MatchValue
	/// itself (for example "200") when there are none.
	/// </summary>
	public bool TriggerMatch(int col, int row, int reelid)
	{
		if (Matrix.Cell[col][row].State == "MATCH") {
				return false;
		}
		if (reelid != -1) {
				Reels.SetEnable(reelid, false);
		}
		Matrix.Cell[col][row].State = "MATCH";
		List<string> values = ScoreMod.Flavor(MatchValue);
		string money = String.Empty;
		if (values.Count == 0) {
				money = MatchValue + string.Empty;
		} else {
				foreach (string v in values) {
						money += v;
				}
		}
		ElreviaEventMatchArgs matchArgs = new ElreviaEventMatchArgs(money, reelid);
		CurrentScore += ProcessScore (MatchValue);
		DispatchEvent (new ElreviaEvent(ElreviaEventTypes.MATCH, col, row, this, matchArgs));
		return true;
	}


	/// <summary>
	/// Does the same work as InitSpin followed by OnDoSpin, but clears the action queue first,
	/// skips the Spinenable check and does not start the timer.
	/// </summary>
	public void DoReloadReels() {
		ActionManager.Reset();
		ClearReels ();
		SpinManager.StartSpin(this);
		for (int i = 0; i < Reels.Width; i++) {
				Reels.SetEnable (i, true);
		}
		Spinenable = false;
		FinishTurn = false;
		for (int i = 0; i < Reels.Width; i++) {
				SpinManager.Spin (i, this);
		}
		DispatchEvent (
			new ElreviaEvent (
				ElreviaEventTypes.LOADREEL,
				-1, -1, // no reference, load all
				this)
		);
		PushElreviaAction(new ElreviaAction_Sync(TestDebug));
	}

	/// <summary>
	/// Matrix and Reels are cloned into the snapshot.
	/// </summary>
	public ElreviaGameState GetGameState()
	{
		return new ElreviaGameState(Matrix.Clone(), Reels.Clone(), CurrentTurn, CurrentScore, CurrentTime);
	}
	#endregion
	#region private
	/// <summary>
	/// Collects each plugin's "slingoplugin" action for the given state and pushes them by
	/// ascending priority; plugins that share a priority keep their list order.
	/// ActionManager.Running is restored afterwards to whatever it was before the pushes.
	/// </summary>
	private void EnqueuePluginProcessing(string state)
	{
		bool wasrunning = ActionManager.Running;
		SortedDictionary<int, List<IElreviaAction>> actions = new SortedDictionary<int, List<IElreviaAction>>();
		for (int i = 0; i < Plugins.Count; i++) {
				IElreviaPlugin ip = Plugins[i].GetModuleByName("slingoplugin") as IElreviaPlugin;
				if (ip != null) {
						IElreviaAction act = ip.GetStateProcessAction(state);
						int pri = ip.GetStateProcessPriority(state);
						if (act != null) {
								if (!actions.ContainsKey(pri)) {
										actions.Add(pri, new List<IElreviaAction>());
								}
								actions[pri].Add(act);
						}
				}
		}
		foreach (List<IElreviaAction> acts in actions.Values) {
				foreach (IElreviaAction act in acts) {
						PushElreviaAction(act);
				}
		}
		ActionManager.Running = wasrunning;
	}
	private bool TestDebug()
	{
		Debug.Log (">>> HERE <<<");
		return true; // finished
	}
	/// <summary>
	/// Rebuilds the live solutions from fresh clones of the configured ones, all enabled, so
	/// solutions removed by TriggerElrevia in the last round are back in play.
	/// </summary>
	private void ResetSolutions()
	{
		Solutions = new List<MatchSolution> ();
		for (int i = 0; i < ConfigMatches.Count; i++) {
				MatchSolution ms = ConfigMatches[i].Clone();
				ms.Enable = true;
				Solutions.Add(ms);
		}
		Solutions.Sort ();
	}

	private void LoadNewMatrix()
	{
		Matrix.Random ();
		DispatchEvent (new MatrixEvent(MatrixEventTypes.LOAD, Matrix));
	}

	private void ClearReels()
	{
		Reels.Clear ();
	}

	private void StartTimer()
	{
		Timer.Running = true;
	}
	
	/// <summary>
	/// Once time is up, the round ends, the action queue is cleared and SpinManager's listeners for
	/// INIT_SPIN, SPIN_DONE and RESPIN are removed before GAME_OVER goes out. While the round is
	/// live, DoFinishTurn is called here only when CurrentTurn is 0.
	/// </summary>
	void UpdateTimer()
	{	
		if (Timer.Update(Time.deltaTime)) {
			DispatchEvent(new TimerEvent(TimerEventTypes.SET, CurrentTime));
		}

		if (Timer.IsTimeUp && !GameOver) {
				GameOver = true;
				ActionManager.Reset();
				SpinManager.RemoveEventListener(ElreviaEventTypes.INIT_SPIN, null);
				SpinManager.RemoveEventListener(ElreviaEventTypes.SPIN_DONE, null);
				SpinManager.RemoveEventListener(ElreviaEventTypes.RESPIN, null);
				DispatchEvent(new ElreviaEvent(ElreviaEventTypes.GAME_OVER, -1, -1, this));
		}

		if (GameOver) {
				if (Timer.Running) {
						StopTimer ();
				}
		} else if (CurrentTurn == 0) {
				DoFinishTurn ();
		}
	}
	
	private void StopTimer()
	{
		Timer.Running = false;
		Debug.Log("Sent Pause Event.");
	}
	
	private void ResetTimer()
	{
		CurrentTime = MaxTime;
	}

	/// <summary>
	/// Takes an object so it can be handed to FunctionCallbackEvent in StartGame; the argument is
	/// not read. It resets the per-spin counters, re-enables every reel and restarts the clock.
	/// </summary>
	private void InitSpin(object args)
	{
		Matches = 0;
		Slingos = 0;
		ClearReels ();
		SpinManager.StartSpin(this);
		for (int i = 0; i < Reels.Width; i++) {
				Reels.SetEnable (i, true);
		}
		DispatchEvent (new ElreviaEvent (ElreviaEventTypes.INIT_SPIN, -1, -1, this));
		StartTimer ();
	}

	bool CheckForRespin()
	{
		EventSystem.TriggerEvent (new ElreviaEvent(ElreviaEventTypes.REELSPROCESSED, -1, -1, this));
		return true; // finished
	}

	/// <summary>
	/// Completes only once Respining is false, so the actions queued after it wait for a respin to
	/// finish.
	/// </summary>
	bool PollRespin()
	{
		return !Respining;
	}

	/// <summary>
	/// Completes only when no column has a possible match left and no solution is being processed.
	/// </summary>
	bool WaitForUIComplete()
	{
		if (!CheckForRemainingMatches()) {
				return !ProcessingSlingos;
		}
		return false;
	}

	bool FinalizeSpin()
	{
		DoFinishTurn();
		return true;
	}

	/// <summary>
	/// Always returns true so the chain moves on. The round ends only when every cell in the grid
	/// is "MATCH"; a single unmarked cell leaves the game running.
	/// </summary>
	bool OnFullCard()
	{
		for (int i = 0; i < Matrix.Width; i++) {
				for (int j = 0; j < Matrix.Height; j++) {
						if (Matrix.Cell[i][j].State != "MATCH") {
								return true;
						}
				}
		}
		FullCardComplete = true;
		GameOver = true;
		return true;
	}
	
	/// <summary>
	/// Returns false once the game is over, so WaitForUIComplete cannot wait forever after the
	/// round ends.
	/// </summary>
	private bool CheckForRemainingMatches()
	{
		if (GameOver) {
			return false;
		}
		for (int i = 0; i < Matrix.Width; i++) {
			if (MatchManager.HasMatches(i, this)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes the first completed solution and removes it so it cannot score again. Its value gets
	/// MultiBonus for each solution already completed this turn: a 1000-point solution completed
	/// second in a turn, with MultiBonus 500, is worth 1000 + 1 × 500 = 1500 before ScoreMod. A
	/// full-card solution returns false and leaves ProcessingSlingos off.
	/// </summary>
	private bool TriggerElrevia()
	{
		for (int i = 0; i < Solutions.Count; i++) {
				if (Solutions[i].MatchPattern(Matrix, "MATCH")) {
						MatchSolution ms = Solutions[i];
						Solutions.RemoveAt (i);
						ms.Value = ProcessScore (ms.Value + SlingosByTurn[CurrentElreviaTurn] * MultiBonus);
						SlingosByTurn[CurrentElreviaTurn]++;
						DispatchEvent (new SolutionEvent (SolutionEventTypes.INIT, ms));
						Slingos++;
						ProcessingSlingos = !ms.FullCard;
						return !ms.FullCard;
				}
		}
		return false;
	}

	/// <summary>
	/// With no ScoreMod the raw value is returned unchanged.
	/// </summary>
	private int ProcessScore(int raw)
	{
		if (ScoreMod == null) {
				return raw;
		}
		return ScoreMod.Process (raw);
	}

	/// <summary>
	/// FinishTurn makes this run at most once per turn. With the clock at 0, game scope or the last
	/// turn ends the round; spin scope refills the clock and may offer a buy spin. With time left,
	/// only the buy check applies. A buy spin that is due but cannot be afforded ends the round.
	/// </summary>
	private void DoFinishTurn()
	{
		if (FinishTurn) {
				return;
		}
		FinishTurn = true;
		bool buyspin = false;
		this.StopTimer ();
		if (CurrentTime == 0) {
				if (TimerScope == kTimerScopeGame || CurrentTurn == MaxTurns) {
						GameOver = true;
				} else if (TimerScope == kTimerScopeSpin) {
						ResetTimer ();
						if (this.BuyManager.IsBuySpin(this) ) {
								if (this.BuyManager.CanBuySpin(this)) {
										buyspin = true;
								} else {
										GameOver = true;
								}
						}
				}
		} else if (this.BuyManager.IsBuySpin(this)) {
				if (this.BuyManager.CanBuySpin(this)) {
						buyspin = true;
				} else {
						GameOver = true;
				}
		}
		Spinenable = true;
		Debug.Log("SGC.onFinishSpin game_over:" + GameOver);
		if (GameOver) {
			DispatchEvent(new ElreviaEvent(ElreviaEventTypes.GAME_OVER, -1, -1, this));
		} else if (buyspin) {
			// need an event that triggers a pop-up
			DispatchEvent(new ElreviaEvent(ElreviaEventTypes.BUY_OFFER, -1, -1, this));
		} else {
			DispatchEvent(new ElreviaEvent(ElreviaEventTypes.FINISH_SPIN, -1, -1, this));
		}
	}

	/// <summary>
	/// Only a single buyspin element is used; an unknown "decline" value falls through to
	/// "nextspin". With no such element, a default BuyManager replaces the one made in Awake.
	/// </summary>
	void ConfigBuyManager(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement e = (System.Xml.XmlElement) node;
		System.Xml.XmlNodeList lst = e.GetElementsByTagName ("buyspin");
		if (lst != null && lst.Count == 1) {
			System.Xml.XmlElement buyspin = lst [0] as System.Xml.XmlElement;
			if (buyspin.HasAttribute ("decline")) {
				string opt = buyspin.GetAttribute ("decline");
				switch (opt) {
				default:	// NEXT SPIN
				case "nextspin":
					BuyDecline = "nextspin";
					break;
				case "gameover":
					BuyDecline = "gameover";
					break;
				}
			}
			this.BuyManager = new BuyManager (buyspin);
		} else {
			this.BuyManager = new BuyManager ();
		}
	}

	void ParseParams(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement e = (System.Xml.XmlElement) node;
		System.Xml.XmlNodeList lst = e.GetElementsByTagName ("param");
		foreach (System.Xml.XmlNode x in lst) {
			var el = x as System.Xml.XmlElement;
			try {
			string name = el.GetAttribute("name");
				switch (name) {
				default:
					break;
				}
			} catch (Exception x2) {
				Debug.LogError(x2.ToString());
			}
		}
	}

	/// <summary>
	/// GetElementsByTagName searches all descendants. Anything other than exactly one "solutions"
	/// element adds nothing, and a solution that fails to parse is logged and skipped.
	/// </summary>
	void ParseSolutions(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement elrevia = (System.Xml.XmlElement) node;
		System.Xml.XmlNodeList solutions = elrevia.GetElementsByTagName ("solutions");
		if (solutions == null || solutions.Count != 1) {
			return; // zero solutions
		}
		System.Xml.XmlNodeList matches = ((System.Xml.XmlElement) solutions [0]).GetElementsByTagName ("solution");
		foreach (System.Xml.XmlNode m in matches) {
			try {
			MatchSolution matchSolution = new MatchSolution(m);
			ConfigMatches.Add(matchSolution);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
		}
	}

	/// <summary>
	/// A new matrix is always built, from defaults when there is no single "matrix" element, so 5 ×
	/// 5 with colspans of 15. There is one reel per column.
	/// </summary>
	void ParseMatrixConfig(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement elrevia = (System.Xml.XmlElement) node;
		int rows = ElreviaGameCore.kDefaultRows;
		int cols = ElreviaGameCore.kDefaultCols;
		int colspan = ElreviaGameCore.kDefaultColspan;
		int usespan = ElreviaGameCore.kDefaultUseSpan;

		System.Xml.XmlNodeList matrix = elrevia.GetElementsByTagName ("matrix");
		if (matrix != null && matrix.Count == 1) {
			System.Xml.XmlElement amatrix = (System.Xml.XmlElement) matrix [0];
			rows = ParseIntFromAttribute (amatrix, "rows", rows);
			cols = ParseIntFromAttribute (amatrix, "cols", cols);
			colspan = ParseIntFromAttribute(amatrix, "colspan", colspan);
			usespan = ParseIntFromAttribute(amatrix, "usespan", usespan);
		}
		
		Matrix = new GameMatrix(cols, rows, colspan, usespan);
		Reels = new ReelMatrix(cols);
	}

	/// <summary>
	/// MaxTime comes from the timer element's text. A missing or unrecognised "scope" attribute
	/// falls to spin scope.
	/// </summary>
	void ParseTimerConfig(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement elrevia = (System.Xml.XmlElement) node;
		System.Xml.XmlNodeList tm = elrevia.GetElementsByTagName ("timer");
		if (tm == null || tm.Count != 1) {
				return;
		}
		this.MaxTime = ParseIntFromChildNode (elrevia, "timer", ElreviaGameCore.kDefaultGameTime);
		
		System.Xml.XmlElement timer = tm [0] as System.Xml.XmlElement;
		string scope = timer.GetAttribute ("scope");
		switch (scope) {
		default:
		case "spin":
				TimerScope = ElreviaGameCore.kTimerScopeSpin;
				break;
		case "game":
				TimerScope = ElreviaGameCore.kTimerScopeGame;
				break;
		}
	}

	/// <summary>
	/// A node that is not an XmlElement, or a config that throws, is logged and replaced by a
	/// default SpinManager, so SpinManager is never left null here.
	/// </summary>
	private void ParseSpinMgrConfig(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement elrevia = node as System.Xml.XmlElement;
		try {
			System.Xml.XmlNodeList spinconfig = elrevia.GetElementsByTagName("spinconfig");
			if(spinconfig != null && spinconfig.Count == 1)
			{
				SpinManager = new SpinManager(spinconfig[0]);
			}
			else
			{
				SpinManager = new SpinManager();
			}
		}catch(Exception e){Debug.Log(e.ToString());
			SpinManager = new SpinManager();
		}
	}

	/// <summary>
	/// Needs exactly one descendant with that tag whose text parses as an int. For example,
	/// "&lt;maxspin&gt;abc&lt;/maxspin&gt;" or two maxspin elements both give the default.
	/// </summary>
	private int ParseIntFromChildNode(System.Xml.XmlElement element, string childName, int defaultValue)
	{
		try {
			if (element == null || childName == null) {
					return defaultValue;
			}
			System.Xml.XmlNodeList list = element.GetElementsByTagName (childName);
			if (list != null && list.Count == 1) {
					System.Xml.XmlElement child = list [0] as System.Xml.XmlElement;
					int val;
					if (int.TryParse (child.InnerText, out val)) {
							return val;
					}
			}
		} catch (Exception e) {
				Debug.LogError(e.ToString());
		}
		return defaultValue;
	}

	private int ParseIntFromAttribute(System.Xml.XmlElement element, string attrName, int defaultValue)
	{
		try {
		if (element == null || attrName == null || ! element.HasAttribute (attrName)) {
				return defaultValue;
		}
			int val;
			if (int.TryParse (element.GetAttribute (attrName), out val)) {
					return val;
			}
		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return defaultValue;
	}
	#endregion
	#region INPUT
	/// <summary>
	/// Parsing is split across frames with WaitForEndOfFrame, and the base configuration runs last,
	/// on the AssetLoader singleton's coroutine. The order matters: matrix, timer and spin manager
	/// must all exist before StartGame uses them.
	/// </summary>
	public override System.Collections.IEnumerator LoadConfig(System.Xml.XmlNode node)
	{
		System.Xml.XmlElement elrevia = node as System.Xml.XmlElement;
		ParseParams(node);
		
		this.MaxTurns = ParseIntFromChildNode (elrevia, "maxspin", ElreviaGameCore.kDefaultMaxTurns);
		this.MatchValue = ParseIntFromChildNode (elrevia, "matchvalue", ElreviaGameCore.kDefaultMatchValue);
		this.MultiBonus = ParseIntFromChildNode (elrevia, "multibonus", ElreviaGameCore.kDefaultMultiBonus);
		ConfigBuyManager (node); 
	
		yield return new WaitForEndOfFrame();
		ParseSolutions (node);
		
		yield return new WaitForEndOfFrame();
		ParseMatrixConfig(node);
		
		yield return new WaitForEndOfFrame();
		ParseTimerConfig(node);
		
		yield return new WaitForEndOfFrame();
		ParseSpinMgrConfig(node);
		
		yield return new WaitForEndOfFrame();
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
		yield break;
	}

	/// <summary>
	/// Per-round state is reset before base.StartGame and before the component is enabled. START is
	/// dispatched first so OnStartGame can set the flags; the first InitSpin goes out as a
	/// FunctionCallbackEvent dispatched with a 1.0f argument.
	/// </summary>
	public override void StartGame()
	{
		CurrentElreviaTurn = 0;
		for (int i = 0; i <= MaxTurns; i++) {
				SlingosByTurn[i] = 0;
		}
		CurrentTime = MaxTime;
		MaxTurn = MaxTurns;
		CurrentTurn = 1;
		CurrentScore = 0;
		Matches = 0;
		Slingos = 0;
		FinishTurn = false;
		FinishTst = false;
		ResetSolutions();
		LoadNewMatrix ();
		ClearReels ();
		ResetTimer ();
		SpinManager.Reset (this);

		base.StartGame();
		this.enabled = true;
		DispatchEvent (new ElreviaEvent (ElreviaEventTypes.START, -1, -1, this));
		DispatchEvent (new FunctionCallbackEvent (InitSpin), 1.0f);
	}

	#endregion
}
