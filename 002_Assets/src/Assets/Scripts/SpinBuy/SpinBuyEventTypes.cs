/*
 * Spin purchase ACCEPT and DECLINE event names, carried by SpinBuyEvent.
 */
using UnityEngine;

public enum SpinBuyEventTypes
{
	[TEvent("SpinBuyEvent.ACCEPT", typeof(SpinBuyEvent), SpinBuyEventTypes.ACCEPT)]ACCEPT,
	[TEvent("SpinBuyEvent.DECLINE", typeof(SpinBuyEvent), SpinBuyEventTypes.DECLINE)]DECLINE
};
