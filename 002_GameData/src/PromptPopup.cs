using UnityEngine;

/// <summary>
/// A question with yes and no: the answer tapped is left in currentEvent as the popup closes.
/// </summary>
public class PromptPopup : Popup {
	[HideInInspector]
	public string message;

	[SerializeField]
	private PPButtonBase _yesButton;
	[SerializeField]
	private PPButtonBase _noButton;
	[SerializeField]
	private TextMesh _messageLabel;

	public string currentEvent { get; private set; }

	public static PromptPopup Create(float z, string message) {
		var popup = Create<PromptPopup>("PromptPopup", z);
		popup.message = message;
		return popup;
	}

	protected override void OnConfigure() {
		_messageLabel.text = RalteNex.PPText.Wrap(message, 35);
	}

	protected override void OnOpen() {
		_yesButton.Tap = button => Answer("yes");
		_noButton.Tap = button => Answer("no");
	}

	void Answer(string answer) {
		currentEvent = answer;
		Close(null);
	}
}
