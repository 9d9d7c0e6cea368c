public enum ButtonState
{
	Idle,
	Pressed,
};
