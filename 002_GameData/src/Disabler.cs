/*
 * Toggles the listed objects' active state on each button tap; when disabled starts true, they are
 * hidden at start.
 */
using UnityEngine;

public class Disabler : MonoBehaviour {
	public GameObject[] disables;
	public bool disabled;

	void Start() {
		if (disabled) {
			foreach (var item in disables) {
				item.SetActive(false);
			}
		}
		GetComponent<PPButton>().Tap = OnTap;
	}

	void OnTap(PPButtonBase button) {
		disabled = !disabled;
		foreach (var item in disables) {
			item.SetActive(!disabled);
		}
	}
}
