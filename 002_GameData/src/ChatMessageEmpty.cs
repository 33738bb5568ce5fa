/// <summary>
/// A message said by no one, without a portrait.
/// </summary>
public class ChatMessageEmpty : ChatMessageBase {
	public void Configure(string message) {
		SetMessage(message);
	}

	public override bool CanReuse(string portrait, bool left) {
		return string.IsNullOrEmpty(portrait);
	}
}
