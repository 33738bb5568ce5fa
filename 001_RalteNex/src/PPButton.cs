/// <summary>
/// A button of its area alone, with nothing of its own drawn.
/// </summary>
public class PPButton : PPButtonBase
{
}
