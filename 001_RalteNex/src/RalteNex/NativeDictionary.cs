/*
 * Handle-based dictionary calls. Create returns IntPtr.Zero as an object handle, while Free and
 * AddString take a handle and do no work.
 */
using System;
using UnityEngine;

namespace RalteNex
{
	public static class NativeDictionary
	{
		public static object Create(int capacity)
		{
			return IntPtr.Zero;
		}

		public static void Free(object handle)
		{
		}

		public static void AddString(object handle, string key, string value)
		{
		}
	}
}
