using UnityEngine;

/// <summary>
/// A texture of packed sprites, referenced by PPSpriteFont.
/// </summary>
public class PPSpriteAtlas : ScriptableObject
{
}
