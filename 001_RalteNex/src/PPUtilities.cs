using UnityEngine;

/// <summary>
/// Small numeric helpers.
/// </summary>
public static class PPUtilities
{
	/// <summary>
	/// The product of two values each clamped to 0..1, as opacities combine.
	/// </summary>
	public static float Mul01(float a, float b)
	{
		return Mathf.Clamp01(a) * Mathf.Clamp01(b);
	}

	/// <summary>
	/// The whole number nearest to the interpolation from from to to at t (0..1).
	/// </summary>
	public static int LerpInt(int from, int to, float t)
	{
		return Mathf.RoundToInt(Mathf.Lerp(from, to, t));
	}
}
