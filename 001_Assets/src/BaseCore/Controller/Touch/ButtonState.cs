/// <summary>
/// A button's look: idle, pressed, or with the mouse over it.
/// </summary>
public enum ButtonState
{
	Idle,
	Pressed,
	MOUSE_OVER,
};
