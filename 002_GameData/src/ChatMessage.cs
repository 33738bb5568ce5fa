using UnityEngine;

/// <summary>
/// A message said by someone whose portrait stands on the left or the right.
/// </summary>
public class ChatMessage : ChatMessageBase {
	public PPSprite portrait;

	string _portrait;
	bool _left;

	public void Configure(string message, string portrait, bool left) {
		_portrait = portrait;
		_left = left;
		SetMessage(message);
		this.portrait.Play(portrait);
		var position = this.portrait.transform.localPosition;
		position.x = left ? -Mathf.Abs(position.x) : Mathf.Abs(position.x);
		this.portrait.transform.localPosition = position;
	}

	public override bool CanReuse(string portrait, bool left) {
		return portrait == _portrait && left == _left;
	}
}
