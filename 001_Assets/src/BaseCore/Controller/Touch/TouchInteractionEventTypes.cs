/// <summary>
/// The touch interaction event types; each member's TEvent attribute pairs a
/// "TouchInteractionEvent." name with the TouchInteractionEvent class.
/// </summary>
public enum TouchInteractionEventTypes
{
	[TEvent("TouchInteractionEvent.DOWN_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.DOWN_INSIDE)]DOWN_INSIDE,
	[TEvent("TouchInteractionEvent.MOVED_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED_INSIDE)]MOVED_INSIDE,
	[TEvent("TouchInteractionEvent.MOVED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED)]MOVED,
	[TEvent("TouchInteractionEvent.MOVED_OUTSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED_OUTSIDE)]MOVED_OUTSIDE,
	[TEvent("TouchInteractionEvent.STATIONARY", typeof(TouchInteractionEvent), TouchInteractionEventTypes.STATIONARY)]STATIONARY,
	[TEvent("TouchInteractionEvent.RELEASED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.RELEASED)]RELEASED,
	/// <summary>
	/// CANCELLED is spelt differently from TouchInteractionPhase.Canceled, so the two enums cannot
	/// be matched by name.
	/// </summary>
	[TEvent("TouchInteractionEvent.CANCELLED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.CANCELLED)]CANCELLED,
};
