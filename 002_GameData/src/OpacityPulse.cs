using UnityEngine;

/// <summary>
/// Pulses its target's opacity between minOpacity and maxOpacity, a cycle every period seconds,
/// while enabled.
/// </summary>
public class OpacityPulse : MonoBehaviour {
	public PPOpacityController target;
	public float minOpacity = 0.3f;
	public float maxOpacity = 1f;
	public float period = 1f;

	float _time;

	void Update() {
		_time = Mathf.Repeat(_time + Time.deltaTime, period);
		var wave = 0.5f + 0.5f * Mathf.Cos(2f * Mathf.PI * _time / period);
		target.opacity = Mathf.Lerp(minOpacity, maxOpacity, wave);
	}
}
