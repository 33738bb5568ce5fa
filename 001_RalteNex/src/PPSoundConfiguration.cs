/*
 * Configurable volume levels (master, music, sound) and the PlayerPrefs key names for the music
 * and sound volumes.
 */
using UnityEngine;

public class PPSoundConfiguration : ScriptableObject
{
	public string musicVolumeKey = "MusicVolume";
	public string soundVolumeKey = "SoundVolume";

	public float   masterVolume = 1.0f;
	public float     musicVolume = 1.0f;
	public float     soundVolume = 1.0f;
}
