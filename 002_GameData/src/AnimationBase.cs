using UnityEngine;

/// <summary>
/// An effect played at a tile for duration seconds, after which it is finished and goes away.
/// </summary>
public class AnimationBase : MonoBehaviour
{
	public float duration = 0.5f;

	float _time;
	bool _playing;

	public bool isFinished { get; private set; }

	/// <summary>
	/// A new copy of the prototype, ready to play.
	/// </summary>
	public static AnimationBase GetAnimation(AnimationBase prototype)
	{
		var animation = (AnimationBase)Instantiate(prototype, prototype.transform.position, Quaternion.identity);
		animation.gameObject.SetActive(true);
		return animation;
	}

	public void Play(CreatureStack stack, FieldTile tile)
	{
		var position = tile != null ? tile.transform.position : stack.transform.position;
		position.z = transform.position.z;
		transform.position = position;
		_playing = true;
	}

	void Update()
	{
		if (!_playing || isFinished)
			return;
		_time += Time.deltaTime;
		if (_time < duration)
			return;
		isFinished = true;
		Destroy(gameObject);
	}
}
