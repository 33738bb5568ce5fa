/*
 * Holds callbacks by string id until each is taken back once. Storing under an existing id
 * replaces the old callback.
 */
using System.Collections.Generic;

namespace RalteNex
{
	public static class UnityPluginManager
	{
		public static void StoreCallback<T>(string id, T callback)
		{
			// A null id or callback is ignored, so it cannot be stored.
			if (id == null || callback == null)
				return;

			callbacks[id] = callback;
		}

		public static T ExtractCallback<T>(string id)
		{
			if (id == null)
				return default(T);

			object wrapper;
			if (!callbacks.TryGetValue(id, out wrapper))
				return default(T);

			// Removed before the cast, so a later call with the same id gets default(T). A stored
			// value of another type throws InvalidCastException.
			callbacks.Remove(id);

			if (wrapper == null)
				return default(T);
			
			return (T)wrapper;
		}

		private static Dictionary<string, object> callbacks = new Dictionary<string, object>();
	}
}
