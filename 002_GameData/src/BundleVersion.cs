/*
 * Shows the platform-reported app version in a text mesh at start.
 */
using UnityEngine;
using RalteNex;

public class BundleVersion : MonoBehaviour {
	public PPTextMesh textMesh;

	void Start() {
		textMesh.text = PlatformUtilities.GetVersion();
	}
}
