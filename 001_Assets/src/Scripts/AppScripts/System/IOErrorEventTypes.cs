/// <summary>
/// Declares no IO error event types; the enum has no members.
/// </summary>
public enum IOErrorEventTypes
{
};
