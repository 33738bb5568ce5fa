using System.Collections;
using UnityEngine;

/// <summary>
/// One message of a chat. Its text is typed into the label, typeSpeed times ten characters a
/// second; an ended touch on the chat's layer shows the rest at once.
/// </summary>
public abstract class ChatMessageBase : MonoBehaviour {
	public PPOpacityController opacityController;
	public TextMesh label;
	public GameObject fastForward;

	string _message = string.Empty;

	public abstract bool CanReuse(string portrait, bool left);

	public void Reuse(string message) {
		SetMessage(message);
	}

	protected void SetMessage(string message) {
		_message = message ?? string.Empty;
		label.text = string.Empty;
		if (fastForward != null) {
			fastForward.SetActive(false);
		}
	}

	public IEnumerator TypeText(PPTouchLayer layer, float typeSpeed) {
		for (var shown = 0f; shown < _message.Length; shown += typeSpeed * 10f * Time.deltaTime) {
			label.text = _message.Substring(0, (int)shown);
			yield return null;
			foreach (var touch in layer.Touches) {
				if (touch.State == PPTouchState.Ended) {
					label.text = _message;
					// One more frame, so that the touch that showed the text does not end it.
					yield return null;
					yield break;
				}
			}
		}
		label.text = _message;
	}

	/// <summary>
	/// Shows the sign that a touch goes on.
	/// </summary>
	public void ShowFastForward() {
		if (fastForward != null) {
			fastForward.SetActive(true);
		}
	}
}
