/*
 * A sound asset that can be switched off and given a volume. Play passes the asset itself to the
 * current PPSoundManager, but only when it is enabled and has a clip. RequestSound looks the sound
 * up through the SoundAlias string.
 */
using UnityEngine;

public class PPAudioClipAlias : ScriptableObject {

	public AudioClip Sound;

	[PPSoundAlias]
	public string SoundAlias;

	public bool IsEnabled = true;

	public float Volume = 1.0f;

	public void Play()
	{
		if (!IsEnabled)
			return;

		var clip = GetSound();
		if (clip != null)
		    GlobalSingletonBehaviour<PPSoundManager>.current.PlaySound(this);
	}

	public PPSound RequestSound()
	{
		return GlobalSingletonBehaviour<PPSoundManager>.current.RequestSound(SoundAlias);
	}

	/// <summary>
	/// Returns null when disabled or when no clip is assigned, so Play sends nothing in those
	/// cases.
	/// </summary>
	public AudioClip GetSound()
	{
		if (!IsEnabled)
			return null;

		if (Sound != null)
			return Sound;

		return null;
	}
}
