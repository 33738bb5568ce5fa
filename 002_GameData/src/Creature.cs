using UnityEngine;

/// <summary>
/// A creature on the field: its metadata and attributes, its depth and facing, and the animation
/// it plays. Animations are not drawn here, so an animation's start event comes at once.
/// </summary>
public class Creature : MonoBehaviour
{
	public CreatureAttributes attributes = new CreatureAttributes();
	public string moveStartEvent;
	/// <summary>
	/// World units a second.
	/// </summary>
	public float moveSpeed = 200f;

	public CreatureMetadata metadata { get { return GetComponent<CreatureMetadata>(); } }

	public CreatureAnimation currentAnimation { get; private set; }

	public CreatureAnimation SetMoving()
	{
		return Play("move", moveStartEvent);
	}

	public void SetIdle()
	{
		Play("idle", null);
	}

	public void SetZ(float z)
	{
		var p = transform.position;
		p.z = z;
		transform.position = p;
	}

	/// <summary>
	/// Faces left, or right as drawn, by the sign of the horizontal scale.
	/// </summary>
	public void Look(bool left)
	{
		var s = transform.localScale;
		s.x = left ? -Mathf.Abs(s.x) : Mathf.Abs(s.x);
		transform.localScale = s;
	}

	CreatureAnimation Play(string name, string startEvent)
	{
		if (currentAnimation != null)
			currentAnimation.isFinished = true;
		currentAnimation = new CreatureAnimation { name = name, currentEvent = startEvent };
		return currentAnimation;
	}
}

[System.Serializable]
public class CreatureAttributes
{
	public int maxHitPoints;
}

/// <summary>
/// An animation a creature plays: the last event it reached, and whether it has ended.
/// </summary>
public class CreatureAnimation
{
	public string name;
	public string currentEvent;
	public bool isFinished;
}
