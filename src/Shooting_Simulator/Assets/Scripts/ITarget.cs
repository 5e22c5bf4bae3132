/// <summary>
/// Declares no members, so implementing it adds no obligations to a type.
/// </summary>
public interface ITarget
{
}
