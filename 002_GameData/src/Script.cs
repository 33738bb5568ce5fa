using UnityEngine;

/// <summary>
/// Base class of every script.
/// </summary>
public class Script : MonoBehaviour
{
    /// <summary>
    /// The level the battle returns to once it is won.
    /// </summary>
    public string sceneToReturn = "worldmap";
}
