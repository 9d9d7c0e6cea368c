/// <summary>
/// A one-argument untyped callback, plus the single CALLBACK event type, which its attribute ties
/// to FunctionCallbackEvent.
/// </summary>
public delegate void FunctionCallbackEventCallback(object args);

public enum FunctionCallbackEventTypes
{
	[TEvent("FunctionCallbackEvent.CALLBACK", typeof(FunctionCallbackEvent), FunctionCallbackEventTypes.CALLBACK)]CALLBACK,
};
