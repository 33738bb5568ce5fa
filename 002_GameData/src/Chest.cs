using System.Collections;
using Braveland;

/// <summary>
/// A chest, picked by the first stack that stops on it: it plays its opening and leaves the field.
/// </summary>
public class Chest : Activatable
{
	public AnimationBase openAnimation;

	public override IEnumerator Activate(AnimationSequence sequence, CreatureStack stack)
	{
		AchievmentHelper.PickChest();
		if (openAnimation != null)
			sequence.Play(AnimationBase.GetAnimation(openAnimation), stack, stack.tile);
		stack.tile.placeables.Remove(this);
		Destroy(gameObject);
		return null;
	}
}
