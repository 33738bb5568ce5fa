/// <summary>
/// Marks a drawable with an opacity of its own.
/// </summary>
public interface IPPOpaque
{
}
