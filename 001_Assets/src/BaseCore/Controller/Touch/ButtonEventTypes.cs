/// <summary>
/// The button event types; each attribute pairs a "ButtonEvent." name with the ButtonEvent class.
/// </summary>
public enum ButtonEventTypes
{
	[TEvent("ButtonEvent.DOWN", typeof(ButtonEvent), ButtonEventTypes.DOWN)]DOWN,
	[TEvent("ButtonEvent.UP", typeof(ButtonEvent), ButtonEventTypes.UP)]UP,
	[TEvent("ButtonEvent.ACTIVATED", typeof(ButtonEvent), ButtonEventTypes.ACTIVATED)]ACTIVATED,
};
