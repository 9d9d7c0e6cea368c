/*
 * Overlay event names for showing and hiding a mask and for adding or removing objects, each
 * tagged with an OverlayEvent-prefixed string and the OverlayEvent type.
 */
using UnityEngine;

public enum OverlayEventTypes {
	[TEvent("OverlayEvent.SHOW_MASK", typeof(OverlayEvent), OverlayEventTypes.SHOW_MASK)]SHOW_MASK,
	[TEvent("OverlayEvent.HIDE_MASK", typeof(OverlayEvent), OverlayEventTypes.HIDE_MASK)]HIDE_MASK,
	[TEvent("OverlayEvent.ADD_OBJECT", typeof(OverlayEvent), OverlayEventTypes.ADD_OBJECT)]ADD_OBJECT,
	[TEvent("OverlayEvent.REMOVE_OBJECT", typeof(OverlayEvent), OverlayEventTypes.REMOVE_OBJECT)]REMOVE_OBJECT
};
