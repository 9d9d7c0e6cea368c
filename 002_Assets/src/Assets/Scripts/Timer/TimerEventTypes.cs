/*
 * Timer event names for setting the timer, setting its maximum, pausing and unpausing, each tied
 * to the TimerEvent type.
 */
using UnityEngine;

public enum TimerEventTypes
{
	[TEvent("TimerEvent.SET", typeof(TimerEvent), TimerEventTypes.SET)]SET,
	[TEvent("TimerEvent.MAX", typeof(TimerEvent), TimerEventTypes.MAX)]MAX,
	[TEvent("TimerEvent.PAUSE", typeof(TimerEvent), TimerEventTypes.PAUSE)]PAUSE,
	[TEvent("TimerEvent.UNPAUSE", typeof(TimerEvent), TimerEventTypes.UNPAUSE)]UNPAUSE
};
