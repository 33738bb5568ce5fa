using UnityEngine;

/// <summary>
/// What kind of creature an object is: its class, whether it is a boss, and the leadership one
/// of it costs.
/// </summary>
public class CreatureMetadata : MonoBehaviour
{
	public string className;
	public bool isBoss;
	public int leadership;
}
