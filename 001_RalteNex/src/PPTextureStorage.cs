/// <summary>
/// Where a texture's image comes from.
/// </summary>
public enum PPTextureStorage
{
	/// <summary>
	/// Streamed through WWW: a file of the streaming assets, or the image's own URL.
	/// </summary>
	Streaming
}
