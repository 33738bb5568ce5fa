/*
 * Builds a stack of exactly one creature from a Creature on the same object. Configuration
 * succeeds only when that component exists, and the builder destroys itself after filling the
 * stack.
 */
using UnityEngine;
using GameData;

/// <summary>
/// Single stack builder.
/// </summary>
public class SingleStackBuilder : CreatureStackBuilderBase
{
	#region constants
	
	/// <summary>
	/// Single creature key.
	/// </summary>
	public const string SingleUnitKey = "SingleUnit";
	
	#endregion

	#region creature stack builder base implementation
	
	/// <inheritdoc />
	public override bool Configure()
	{
		return GetComponent<Creature>() != null;
	}

	/// <inheritdoc />
	public override Creature ConfigureStack(CreatureStack stack)
	{
		var result = GetComponent<Creature>();
		stack.count = 1;
		stack.indicationType = result.metadata.isBoss ? CreatureStackIndicationType.Boss : CreatureStackIndicationType.Normal;
		stack.showHealthBar = !result.metadata.isBoss;
		// The key is stored with a null value; the difficulty adjustment in Player only checks
		// that it is present, and never changes a non-boss single stack's count.
		stack.scriptData[SingleUnitKey] = null;
		Destroy(this);
		
		return result;
	}

	#endregion
}
