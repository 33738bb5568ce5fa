using UnityEngine;

/// <summary>
/// The game's credits, until closed.
/// </summary>
public class CreditsPopup : Popup {
	[SerializeField]
	private PPButtonBase _closeButton;

	public static CreditsPopup Create(float z) {
		return Create<CreditsPopup>("CreditsPopup", z);
	}

	protected override void OnOpen() {
		_closeButton.Tap = Close;
	}
}
