// Finger ids count up from Finger (0), as Touch.fingerId does; None and the mouse lie below.
public enum TouchID
{
	None = -2,
	Mouse = -1,
	Finger = 0,
};
