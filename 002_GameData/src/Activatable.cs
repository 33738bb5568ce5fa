using System.Collections;

/// <summary>
/// A placeable that does something to the stack that stops on its tile.
/// </summary>
public abstract class Activatable : Placeable
{
	/// <summary>
	/// Effects it starts go into the sequence; it may return null when it has nothing to wait for.
	/// </summary>
	public abstract IEnumerator Activate(AnimationSequence sequence, CreatureStack stack);
}
