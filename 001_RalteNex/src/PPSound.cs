/*
 * Plain data holders: a sound with id, clip, reference count and volume, and a clip with path,
 * audio, reference count and WWW loader.
 */
using UnityEngine;

public class PPSound
{
	internal string id;
	internal PPSoundClip clip;
	internal int refCount = 0;
	internal float volume = 1.0f;
}

internal class PPSoundClip
{
	internal string path;
	internal AudioClip audio;
	internal int refCount;
	internal WWW loader;
}
