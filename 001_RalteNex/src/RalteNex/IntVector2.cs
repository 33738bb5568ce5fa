namespace RalteNex
{
	/// <summary>
	/// A pair of whole numbers: a size in pixels or the index of a tile.
	/// </summary>
	public struct IntVector2
	{
		public int x;
		public int y;

		public IntVector2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
