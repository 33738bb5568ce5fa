using UnityEngine;

/// <summary>
/// Shows the rage a stack gained, as "+delta".
/// </summary>
public class RageCounterAnimation : MonoBehaviour
{
	public TextMesh label;

	public int delta
	{
		set
		{
			label.text = "+" + value;
		}
	}
}
