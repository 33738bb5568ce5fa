/*
 * Platform helpers: a cached save folder path that ends with a separator and exists on disk, a URL
 * opener, and a version query that returns an empty string.
 */
using System.IO;
using UnityEngine;

namespace RalteNex
{
	public static class PlatformUtilities
	{
		public static string saveDataDirectory {
			get {
				// Worked out on first access only, then reused.
				return _saveDataDir ?? (_saveDataDir = GetSaveDataDirectory());
			}
		}

		public static bool OpenUrl(string url)
		{
			// Case-sensitive prefix check. Any other scheme returns false without opening
			// anything.
			if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				return false;

			Application.OpenURL(url);
			return true;
		}

		public static string GetVersion()
		{
			return string.Empty;
		}

		private static string GetSaveDataDirectory()
		{
			var path = Application.persistentDataPath;
			if (path[path.Length - 1] != Path.DirectorySeparatorChar)
				path += Path.DirectorySeparatorChar;

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return path;
		}

		private static string _saveDataDir;
	}
}
