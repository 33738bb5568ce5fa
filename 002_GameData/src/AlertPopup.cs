/*
 * Loads the AlertPopup prefab from Resources at depth z and stores the message; the Popup base
 * then calls OnConfigure, which wraps the message into the label, and OnOpen, which makes the OK
 * button close the popup.
 */
using System;
using UnityEngine;

public class AlertPopup : Popup {
	[HideInInspector]
	public string message;

	[SerializeField]
	private PPButtonBase _okButton;
	[SerializeField]
	private TextMesh _messageLabel;

	public static AlertPopup Create(float z, String message) {
		var popup = (GameObject)Instantiate(Resources.Load("AlertPopup"), new Vector3(0, 0, z), Quaternion.identity);
		var popupComponent = popup.GetComponent<AlertPopup>();
		popupComponent.message = message;
		return popupComponent;
	}

	protected override void OnConfigure() {
		_messageLabel.text = RalteNex.PPText.Wrap(message, 35);
	}

	protected override void OnOpen () {
		_okButton.Tap = Close;
	}
}
