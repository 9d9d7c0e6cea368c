/*
 * Sound event names for the loading stages INIT, LOAD, LOAD_COMPLETE and READY, for playback and
 * volume, and for muting. Each is tagged with a SoundEvent-prefixed string and the SoundEvent
 * type.
 */
using UnityEngine;

public enum SoundEventTypes
{
	[TEvent("SoundEvent.INIT", typeof(SoundEvent), SoundEventTypes.INIT)]INIT,
	[TEvent("SoundEvent.LOAD", typeof(SoundEvent), SoundEventTypes.LOAD)]LOAD,
	[TEvent("SoundEvent.LOAD_COMPLETE", typeof(SoundEvent), SoundEventTypes.LOAD_COMPLETE)]LOAD_COMPLETE,
	[TEvent("SoundEvent.READY", typeof(SoundEvent), SoundEventTypes.READY)]READY,
	[TEvent("SoundEvent.PLAY", typeof(SoundEvent), SoundEventTypes.PLAY)]PLAY,
	[TEvent("SoundEvent.VOLUME", typeof(SoundEvent), SoundEventTypes.VOLUME)]VOLUME,
	/// <summary>
	/// Muting comes in two separate pairs, MUTE/UNMUTE and MUTE_MUSIC/UNMUTE_MUSIC, so each pair
	/// needs its own undo.
	/// </summary>
	[TEvent("SoundEvent.MUTE", typeof(SoundEvent), SoundEventTypes.MUTE)]MUTE,
	[TEvent("SoundEvent.UNMUTE", typeof(SoundEvent), SoundEventTypes.UNMUTE)]UNMUTE,
	[TEvent("SoundEvent.MUTE_MUSIC", typeof(SoundEvent), SoundEventTypes.MUTE_MUSIC)]MUTE_MUSIC,
	[TEvent("SoundEvent.UNMUTE_MUSIC", typeof(SoundEvent), SoundEventTypes.UNMUTE_MUSIC)]UNMUTE_MUSIC,
};
