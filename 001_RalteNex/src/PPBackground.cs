/// <summary>
/// A background: the background area under the name some levels give it.
/// </summary>
public class PPBackground : PPBackgroundArea
{
}
