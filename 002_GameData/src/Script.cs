using UnityEngine;

/// <summary>
/// Base class of every script.
/// </summary>
public class Script : MonoBehaviour
{
}
