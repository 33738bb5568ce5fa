using System.Text;

namespace RalteNex
{
	/// <summary>
	/// String helpers.
	/// </summary>
	public static class PPText
	{
		/// <summary>
		/// Narrows the range begin..begin+length of text so it neither starts nor ends with white space.
		/// </summary>
		public static void TrimIndex(string text, ref int begin, ref int length)
		{
			while (length > 0 && char.IsWhiteSpace(text[begin]))
			{
				begin++;
				length--;
			}
			while (length > 0 && char.IsWhiteSpace(text[begin + length - 1]))
				length--;
		}

		public static bool IsNullOrWhiteSpace(string s)
		{
			return string.IsNullOrWhiteSpace(s);
		}

		/// <summary>
		/// Breaks lines at spaces so that none is longer than maxLineLength; a longer word keeps a
		/// line of its own, and line breaks already in the text stay.
		/// </summary>
		public static string Wrap(string text, int maxLineLength)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			var result = new StringBuilder(text.Length);
			var lines = text.Replace("\r\n", "\n").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
					result.Append('\n');

				var lineLength = 0;
				foreach (var word in lines[i].Split(' '))
				{
					if (lineLength > 0 && lineLength + 1 + word.Length > maxLineLength)
					{
						result.Append('\n');
						lineLength = 0;
					}
					else if (lineLength > 0)
					{
						result.Append(' ');
						lineLength++;
					}
					result.Append(word);
					lineLength += word.Length;
				}
			}
			return result.ToString();
		}
	}
}
