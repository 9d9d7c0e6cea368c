// The names of the actions that display elements run: a reel runs SHOW when it stops spinning.
public static class DisplayActionTypes
{
	public static readonly string SHOW = "SHOW";
}
