/*
 * Graphics event names for cell matches and cell solutions, carried by GfxEvent.
 */
using UnityEngine;

public enum GfxEventTypes {
	[TEvent("GfxEvent.CELL_MATCH", typeof(GfxEvent), GfxEventTypes.CELL_MATCH)]CELL_MATCH,
	[TEvent("GfxEvent.CELL_SOLUTION", typeof(GfxEvent), GfxEventTypes.CELL_SOLUTION)]CELL_SOLUTION
};
