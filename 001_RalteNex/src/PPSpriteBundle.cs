using UnityEngine;

/// <summary>
/// A set of sprites loaded together; once it requires unloading, its textures go with the next
/// unloading of unused textures.
/// </summary>
public class PPSpriteBundle : MonoBehaviour
{
	public bool unloadRequired { get; private set; }

	public void RequireUnload()
	{
		unloadRequired = true;
	}
}
