public enum TouchInteractionEventTypes
{
	[TEvent("TouchInteractionEvent.DOWN_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.DOWN_INSIDE)]DOWN_INSIDE,
	[TEvent("TouchInteractionEvent.MOVED_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED_INSIDE)]MOVED_INSIDE,
	[TEvent("TouchInteractionEvent.MOVED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED)]MOVED,
	[TEvent("TouchInteractionEvent.MOVED_OUTSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.MOVED_OUTSIDE)]MOVED_OUTSIDE,
	[TEvent("TouchInteractionEvent.STATIONARY", typeof(TouchInteractionEvent), TouchInteractionEventTypes.STATIONARY)]STATIONARY,
	[TEvent("TouchInteractionEvent.RELEASED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.RELEASED)]RELEASED,
	[TEvent("TouchInteractionEvent.CANCELLED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.CANCELLED)]CANCELLED,
	// other spellings: a scroll is a move inside, a touch that starts inside or comes in starts it, and it stops on release or when it leaves
	[TEvent("TouchInteractionEvent.MOVED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.SCROLL)]SCROLL,
	[TEvent("TouchInteractionEvent.DOWN_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.START)]START,
	[TEvent("TouchInteractionEvent.MOVED_INSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.TOUCH)]TOUCH,
	[TEvent("TouchInteractionEvent.RELEASED", typeof(TouchInteractionEvent), TouchInteractionEventTypes.SCROLL_STOPPED)]SCROLL_STOPPED,
	[TEvent("TouchInteractionEvent.MOVED_OUTSIDE", typeof(TouchInteractionEvent), TouchInteractionEventTypes.RELEASE_OUTSIDE)]RELEASE_OUTSIDE,
};
