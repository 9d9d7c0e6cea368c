/*
 * A single bubble REVEAL event name tied to BubbleEvent; the trailing comma is legal C#.
 */
using UnityEngine;

public enum BubbleEventTypes
{
	[TEvent("BubbleEventTypes.REVEAL", typeof(BubbleEvent), BubbleEventTypes.REVEAL)]REVEAL,
};
