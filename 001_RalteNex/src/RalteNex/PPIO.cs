using System.IO;
using UnityEngine;

namespace RalteNex
{
	public static class PPIO
	{
		/// <summary>
		/// Reads all lines in text file.
		/// </summary>
		/// <returns>File content.</returns>
		/// <param name="fileName">File name.</param>
		public static string ReadAllText(string fileName)
		{
			string text;
			using (StreamReader reader = File.OpenText(fileName))
			{
				text = reader.ReadToEnd();
			}

			return text;
		}

		/// <summary>
		/// Read all bytes in bnary file.
		/// </summary>
		/// <returns>File content.</returns>
		/// <param name="fileName">File name.</param>
		public static byte[] ReadAllBytes(string fileName)
		{
			using (FileStream fs = File.OpenRead(fileName))
			{
				// Length is taken from a second FileInfo lookup and cast to int, so files over 2
				// GB overflow.
				int length = (int)new FileInfo(fileName).Length;
	            byte[] bytes = new byte[length];
	            // A single Read call may return fewer bytes than requested, and its return value
	            // is not checked.
	            fs.Read(bytes, 0, length);
	            return bytes;
			}
		}
	}
}
