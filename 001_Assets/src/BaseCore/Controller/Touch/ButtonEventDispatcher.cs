/// <summary>
/// Plain LocalEventDispatcher subtype; TouchButton keeps one to hold its button listeners.
/// </summary>
public class ButtonEventDispatcher : LocalEventDispatcher
{
	public ButtonEventDispatcher()
	{
	}
}
