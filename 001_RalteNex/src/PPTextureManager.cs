using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the textures materials show, one per image however many materials share it. A texture
/// stays while it is referenced or was asked for in the current batch; UnloadUnusedTextures drops
/// the others.
/// </summary>
public class PPTextureManager : GlobalSingletonBehaviour<PPTextureManager>
{
	readonly Dictionary<string, Entry> _textures = new Dictionary<string, Entry>();
	int _batch;

	public bool isLoading
	{
		get
		{
			foreach (var entry in _textures.Values)
			{
				if (entry.loader != null)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The material gets the texture once it is loaded.
	/// </summary>
	public void RequestTexture(string image, PPTextureStorage storage, Material material)
	{
		Entry entry;
		if (!_textures.TryGetValue(image, out entry))
		{
			var url = image.Contains("://") ? image : "file://" + Path.Combine(Application.streamingAssetsPath, image);
			_textures[image] = entry = new Entry { loader = new WWW(url) };
		}
		entry.references++;
		entry.batch = _batch;
		if (entry.loader == null)
			material.SetTexture("_MainTex", entry.texture);
		else
			entry.waiting.Add(material);
	}

	public void ReleaseTexture(string image)
	{
		Entry entry;
		if (_textures.TryGetValue(image, out entry))
			entry.references--;
	}

	public void UnloadUnusedTextures()
	{
		foreach (var pair in new List<KeyValuePair<string, Entry>>(_textures))
		{
			var entry = pair.Value;
			if (entry.references > 0 || entry.batch == _batch)
				continue;
			if (entry.loader != null)
				entry.loader.Dispose();
			if (entry.texture != null)
				Destroy(entry.texture);
			_textures.Remove(pair.Key);
		}
	}

	/// <summary>
	/// Textures asked for from now on belong to a new batch.
	/// </summary>
	public void IncrementBatch()
	{
		_batch++;
	}

	void Update()
	{
		foreach (var entry in _textures.Values)
		{
			if (entry.loader == null || !entry.loader.isDone)
				continue;
			if (entry.loader.error == null)
				entry.texture = entry.loader.texture;
			else
				Debug.LogWarning("Texture not loaded: " + entry.loader.error);
			foreach (var material in entry.waiting)
				material.SetTexture("_MainTex", entry.texture);
			entry.waiting.Clear();
			entry.loader.Dispose();
			entry.loader = null;
		}
	}

	class Entry
	{
		public WWW loader;
		public Texture2D texture;
		public int references;
		public int batch;
		public readonly List<Material> waiting = new List<Material>();
	}
}
