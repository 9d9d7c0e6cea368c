public enum ButtonEventTypes
{
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.DOWN)]DOWN,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.UP)]UP,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.ACTIVATED)]ACTIVATED,
	// other spellings of an activation
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.CLICK)]CLICK,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.TOUCH_END)]TOUCH_END,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.TAP_RELEASE)]TAP_RELEASE,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.TOUCH_CLICKED)]TOUCH_CLICKED,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.MOUSE_CLICK)]MOUSE_CLICK,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.MOUSE_UP)]MOUSE_UP,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.RELEASE)]RELEASE,
	// of a press (a touch screen has no hover: over is a press)
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.PRESS)]PRESS,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.ONDOWN)]ONDOWN,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.TOUCH_DOWN)]TOUCH_DOWN,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.TAP_BEGAN)]TAP_BEGAN,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.MOUSE_OVER)]MOUSE_OVER,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.MOUSEOVER)]MOUSEOVER,
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.TOUCH_OVER)]TOUCH_OVER,
	// of a release (out is a release)
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.TOUCH_UP)]TOUCH_UP,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.TAP_ENDED)]TAP_ENDED,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.RELEASE_OUTSIDE)]RELEASE_OUTSIDE,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.MOUSE_OUT)]MOUSE_OUT,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.MOUSEOUT)]MOUSEOUT,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.TOUCH_OUT)]TOUCH_OUT,
};
