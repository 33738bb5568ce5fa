using System.Collections.Generic;
using ObjectPool;

/// <summary>
/// Effects played together, finished when every one of them is. Sequences are pooled: Acquire one
/// and Release it once finished.
/// </summary>
public class AnimationSequence : IPooledObject
{
	static readonly Stack<AnimationSequence> Pool = new Stack<AnimationSequence>();

	readonly List<AnimationBase> _animations = new List<AnimationBase>();
	int _references;

	public static AnimationSequence Acquire()
	{
		var sequence = Pool.Count > 0 ? Pool.Pop() : new AnimationSequence();
		sequence._references = 1;
		return sequence;
	}

	public AnimationSequence Play(AnimationBase animation, CreatureStack stack, FieldTile tile)
	{
		animation.Play(stack, tile);
		_animations.Add(animation);
		return this;
	}

	public bool CheckFinished()
	{
		_animations.RemoveAll(a => a == null || a.isFinished);
		return _animations.Count == 0;
	}

	object IPooledObject.Retain()
	{
		_references++;
		return this;
	}

	void IPooledObject.Release()
	{
		if (--_references > 0)
			return;
		_animations.Clear();
		Pool.Push(this);
	}
}
