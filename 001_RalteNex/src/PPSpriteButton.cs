/// <summary>
/// A button drawn by a sprite, which shows disabledSprite while the button is not enabled.
/// </summary>
public class PPSpriteButton : PPButtonBase
{
	public PPSprite sprite;
	public string normalSprite;
	public string disabledSprite;

	protected override void OnStateChanged()
	{
		if (sprite != null)
			sprite.Play(IsEnabled || string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite);
	}
}
