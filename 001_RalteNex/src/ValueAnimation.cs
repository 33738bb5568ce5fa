using System;
using UnityEngine;

/// <summary>
/// Tween from StartValue to StopValue over Duration seconds of its time controller (engine time
/// without one): each frame it hands CurrentValue to ValueCallback; at the end it calls
/// FinalCallback once and removes itself.
/// </summary>
public class ValueAnimation : MonoBehaviour
{
	float _elapsed;
	bool _finished;

	public TimeController Time { get; set; }
	public float StartValue { get; set; }
	public float StopValue { get; set; }
	public float Duration { get; set; }
	public Action<ValueAnimation> ValueCallback { get; set; }
	public Action<ValueAnimation> FinalCallback { get; set; }
	public float CurrentValue { get; private set; }

	void Update()
	{
		if (_finished)
			return;

		_elapsed += Time != null ? Time.deltaTime : UnityEngine.Time.deltaTime;
		var t = Duration > 0 ? Mathf.Clamp01(_elapsed / Duration) : 1f;
		CurrentValue = StartValue + (StopValue - StartValue) * t;
		if (ValueCallback != null)
			ValueCallback(this);
		if (t < 1f)
			return;

		_finished = true;
		if (FinalCallback != null)
			FinalCallback(this);
		Destroy(this);
	}
}
