using UnityEngine;

/// <summary>
/// Builds one stack of the army of the player above it: Configure says whether it can,
/// ConfigureStack fills the stack and gives its creature.
/// </summary>
public abstract class CreatureStackBuilderBase : MonoBehaviour
{
	public abstract bool Configure();

	public abstract Creature ConfigureStack(CreatureStack stack);
}
