using UnityEngine;

/// <summary>
/// Screen facts the graphics code shares: pixel density, the main camera, the camera size the art
/// was drawn for and the tags that pick asset variants for this platform.
/// </summary>
public class PPGraphicsCore : AutoSingletonBehaviour<PPGraphicsCore>
{
	/// <summary>
	/// Half the height, in points, of the 768-point screen the art was drawn for.
	/// </summary>
	const float ArtCameraSize = 384f;
	const string RetinaTag = "retina";

	/// <summary>
	/// Two or more pixels per point of the art's height.
	/// </summary>
	public bool isRetina { get { return Screen.height >= 4 * ArtCameraSize; } }

	public new Camera camera { get { return Camera.main; } }

	public float originalCameraSize { get { return ArtCameraSize; } }

	/// <summary>
	/// The platform's name, and the retina tag on a retina screen.
	/// </summary>
	public string[] platformTags
	{
		get
		{
			var platform = Application.platform.ToString();
			return isRetina ? new[] { platform, RetinaTag } : new[] { platform };
		}
	}

	/// <summary>
	/// Untagged assets are the defaults, used where no variant fits better.
	/// </summary>
	public static bool AreDefaultTags(string[] tags)
	{
		return tags == null || tags.Length == 0;
	}

	/// <summary>
	/// Direct3D 9 on Windows samples half a texel off; the texture is shifted back by half a texel
	/// so that pixel art stays sharp. Other renderers need nothing.
	/// </summary>
	public void CorrectMaterialTextureOffset(Material material, string propertyName)
	{
		var texture = material.GetTexture(propertyName);
		if (Application.platform != RuntimePlatform.WindowsPlayer || texture == null)
			return;
		material.SetTextureOffset(propertyName, new Vector2(0.5f / texture.width, 0.5f / texture.height));
	}
}
