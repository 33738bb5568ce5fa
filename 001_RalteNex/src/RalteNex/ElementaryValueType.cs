namespace RalteNex
{
	/// <summary>
	/// The kinds of value an <see cref="ElementaryType"/> holds, as read from JSON.
	/// </summary>
	public enum ElementaryValueType
	{
		Bool,
		Int,
		Float,
		String,
		List,
		Dictionary
	}
}
