/// <summary>
/// A sprite with columns cropped off its left and right edges.
/// </summary>
public class PPCroppedSprite : PPSprite
{
	public Crop crop;

	/// <summary>
	/// The crop last applied by UpdateCrop.
	/// </summary>
	public Crop appliedCrop { get; private set; }

	public bool isPreloaded { get; private set; }

	/// <summary>
	/// Readies the sprite before it is first shown, with its crop applied.
	/// </summary>
	public void Preload()
	{
		isPreloaded = true;
		UpdateCrop();
	}

	public void UpdateCrop()
	{
		appliedCrop = crop;
	}

	[System.Serializable]
	public struct Crop
	{
		public int left;
		public int right;
	}
}
