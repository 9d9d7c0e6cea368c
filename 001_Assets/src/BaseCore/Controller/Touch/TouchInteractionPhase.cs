// The values of UnityEngine.TouchPhase, plus Unknown.
public enum TouchInteractionPhase
{
	Began,
	Moved,
	Stationary,
	Ended,
	Canceled,
	Unknown,
};
