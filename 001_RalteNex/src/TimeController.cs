using UnityEngine;

/// <summary>
/// A clock of its own: engine time scaled by timeScale, so that a part of the game can be slowed
/// or paused apart from the rest.
/// </summary>
public class TimeController
{
	public float timeScale = 1f;

	public float deltaTime { get { return Time.deltaTime * timeScale; } }
}
