/// <summary>
/// Declares no members, so implementing it only tags a type.
/// </summary>
public interface IButton
{
}
