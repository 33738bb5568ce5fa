/// <summary>
/// Singleton behaviour that lives for the whole game: its object is kept when a level loads.
/// </summary>
public class GlobalSingletonBehaviour<T> : AutoSingletonBehaviour<T> where T : GlobalSingletonBehaviour<T>
{
	protected override bool survivesLevelLoad { get { return true; } }
}
