/*
 * Event names for the main game flow, running from START through the spin, reel, match, purchase
 * and completion stages to GAME_OVER and EXIT_GAME. Every member's TEvent attribute pairs an
 * "ElreviaEvent."-prefixed string with the ElreviaEvent class and the member itself.
 */
using UnityEngine;

public enum ElreviaEventTypes
{
	/// <summary>
	/// No member has an explicit value, so each one takes its position counted from zero. Inserting
	/// or reordering members renumbers every member that follows, which matters anywhere the
	/// integer value is stored or compared.
	/// </summary>
	[TEvent("ElreviaEvent.START", typeof(ElreviaEvent), ElreviaEventTypes.START)]START,
	/// <summary>
	/// The spin-stage names INIT_SPIN, START_SPIN, SPIN and RESPIN sit together here; FINISH_SPIN,
	/// SPIN_DONE and SPIN_STOP are declared further down.
	/// </summary>
	[TEvent("ElreviaEvent.INIT_SPIN", typeof(ElreviaEvent), ElreviaEventTypes.INIT_SPIN)]INIT_SPIN,
	[TEvent("ElreviaEvent.START_SPIN", typeof(ElreviaEvent), ElreviaEventTypes.START_SPIN)]START_SPIN,
	[TEvent("ElreviaEvent.SPIN", typeof(ElreviaEvent), ElreviaEventTypes.SPIN)]SPIN,
	[TEvent("ElreviaEvent.RESPIN", typeof(ElreviaEvent), ElreviaEventTypes.RESPIN)]RESPIN,
	[TEvent("ElreviaEvent.LOADREEL", typeof(ElreviaEvent), ElreviaEventTypes.LOADREEL)]LOADREEL,
	[TEvent("ElreviaEvent.PROCESSREELS", typeof(ElreviaEvent), ElreviaEventTypes.PROCESSREELS)]PROCESSREELS,
	[TEvent("ElreviaEvent.REELSPROCESSED", typeof(ElreviaEvent), ElreviaEventTypes.REELSPROCESSED)]REELSPROCESSED,
	[TEvent("ElreviaEvent.REELSSET", typeof(ElreviaEvent), ElreviaEventTypes.REELSSET)]REELSSET,
	[TEvent("ElreviaEvent.SELECT", typeof(ElreviaEvent), ElreviaEventTypes.SELECT)]SELECT,
	[TEvent("ElreviaEvent.CHECK", typeof(ElreviaEvent), ElreviaEventTypes.CHECK)]CHECK,
	[TEvent("ElreviaEvent.MATCH", typeof(ElreviaEvent), ElreviaEventTypes.MATCH)]MATCH,
	/// <summary>
	/// TRIGGER_MATCH shares the ElreviaEvent type with MATCH, so only their strings and members
	/// tell them apart.
	/// </summary>
	[TEvent("ElreviaEvent.TRIGGER_MATCH", typeof(ElreviaEvent), ElreviaEventTypes.TRIGGER_MATCH)]TRIGGER_MATCH,
	[TEvent("ElreviaEvent.ELREVIA_COMPLETE", typeof(ElreviaEvent), ElreviaEventTypes.ELREVIA_COMPLETE)]ELREVIA_COMPLETE,
	[TEvent("ElreviaEvent.BUY_OFFER", typeof(ElreviaEvent), ElreviaEventTypes.BUY_OFFER)]BUY_OFFER,
	[TEvent("ElreviaEvent.TRIGGER", typeof(ElreviaEvent), ElreviaEventTypes.TRIGGER)]TRIGGER,
	[TEvent("ElreviaEvent.FINISH_SPIN", typeof(ElreviaEvent), ElreviaEventTypes.FINISH_SPIN)]FINISH_SPIN,
	[TEvent("ElreviaEvent.SPIN_DONE", typeof(ElreviaEvent), ElreviaEventTypes.SPIN_DONE)]SPIN_DONE,
	[TEvent("ElreviaEvent.GAME_OVER", typeof(ElreviaEvent), ElreviaEventTypes.GAME_OVER)]GAME_OVER,
	[TEvent("ElreviaEvent.EXIT_GAME", typeof(ElreviaEvent), ElreviaEventTypes.EXIT_GAME)]EXIT_GAME,
	[TEvent("ElreviaEvent.SCORE_CHANGE", typeof(ElreviaEvent), ElreviaEventTypes.SCORE_CHANGE)]SCORE_CHANGE,
	[TEvent("ElreviaEvent.RELOAD_REELS", typeof(ElreviaEvent), ElreviaEventTypes.RELOAD_REELS)]RELOAD_REELS,
	[TEvent("ElreviaEvent.NUDGE_RESET", typeof(ElreviaEvent), ElreviaEventTypes.NUDGE_RESET)]NUDGE_RESET,
	[TEvent("ElreviaEvent.SPIN_STOP", typeof(ElreviaEvent), ElreviaEventTypes.SPIN_STOP)]SPIN_STOP
};
