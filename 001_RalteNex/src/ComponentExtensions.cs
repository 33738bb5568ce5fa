using UnityEngine;
using System;

/// <summary>
/// Component extensions
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// Adds animation to behaviour
	/// </summary>
	/// <param name="script">The holding behaviour</param>
	/// <param name="startValue">Start value of the animation</param>
	/// <param name="stopValue">Stop value of the animation</param>
	/// <param name="duration">How long should the animation last</param>
	/// <param name="valueCallback">Each frame callback</param>
	/// <param name="finalCallback">Animation end callback</param>
	/// <param name="time">Time item used for animation purposes</param>
	public static ValueAnimation Animate(this MonoBehaviour script, float startValue, float stopValue, float duration, Action<ValueAnimation> valueCallback, Action<ValueAnimation> finalCallback = null, TimeController time = null)
	{
		// The tween is a component on the script's object and goes away with it.
		ValueAnimation tween = script.gameObject.AddComponent<ValueAnimation>();

		// Without a controller the tween keeps its own default time.
		if (time != null)
			tween.Time = time;

		tween.StartValue = startValue;
		tween.StopValue = stopValue;
		tween.Duration = duration;
		tween.ValueCallback = valueCallback;
		tween.FinalCallback = finalCallback;

		return tween;
	}

	/// <summary>
	/// Adds animation to time controlled behaviour
	/// </summary>
	/// <param name="script">The holding behaviour</param>
	/// <param name="startValue">Start value of the animation</param>
	/// <param name="stopValue">Stop value of the animation</param>
	/// <param name="duration">How long should the animation last</param>
	/// <param name="valueCallback">Each frame callback</param>
	/// <param name="finalCallback">Animation end callback</param>
	/// <param name="time">Time item used for animation purposes, everything default is taken from time controlled behaviour</param>
	public static ValueAnimation AnimateTime(this TimeControlledBehaviour script, float startValue, float stopValue, float duration, Action<ValueAnimation> valueCallback, Action<ValueAnimation> finalCallback = null, TimeController time = null)
	{
		ValueAnimation tween = script.gameObject.AddComponent<ValueAnimation>();
		// An explicit controller wins over the behaviour's own time.
		tween.Time = time ?? script.time;
		tween.StartValue = startValue;
		tween.StopValue = stopValue;
		tween.Duration = duration;
		tween.ValueCallback = valueCallback;
		tween.FinalCallback = finalCallback;

		return tween;
	}
}
