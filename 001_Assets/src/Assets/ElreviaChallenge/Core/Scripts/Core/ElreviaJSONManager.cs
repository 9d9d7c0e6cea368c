// The device id and fingerprint the developer test screens sign in with.
public static class ElreviaJSONManager
{
	public const string DEBUG_LOGIN = "DEBUG_DEVICE";
	public const string DEBUG_GUID = "00000000-0000-0000-0000-000000000000";
}
