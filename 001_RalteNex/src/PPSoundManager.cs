using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A singleton sound manager controlling sound and music
/// </summary>
public class PPSoundManager : GlobalSingletonBehaviour<PPSoundManager>
{
	#region Constants

	/// <summary>
	/// Subtracted from the source volume each second, so a fade from full volume 1.0 takes about
	/// two seconds to reach zero.
	/// </summary>
	private const float FadeOutSpeed = 0.5f;		// value reduced per second in music
	private const string SoundFileExtension = ".ogg";
	/// <summary>
	/// A line whose key equals this sets a prefix prepended to every later alias key; an empty
	/// value clears it.
	/// </summary>
	private const string PrefixKey                                  = "@prefix";

	#endregion

    #region Members
    //public 
    public PPSoundConfiguration customConfiguration;

    //private 
    [System.NonSerialized] static string[] _editorAliases;
    /// <summary>
    /// Cached write time of the table file, so the editor list is rebuilt only when the file
    /// changes.
    /// </summary>
    [System.NonSerialized] static System.DateTime _editorAliasesLastDate;
	/// <summary>
	/// Set only when the configuration was created here, so DoDestroy destroys nothing it does not
	/// own.
	/// </summary>
	[System.NonSerialized] bool _ownConfiguration = false;
	[System.NonSerialized] List<AudioSource> _audioSources;
	/// <summary>
	/// Non-null while a fade-in runs; volume setters leave the music alone then, because the fade
	/// callback applies the volume each frame.
	/// </summary>
	[System.NonSerialized] ValueAnimation _currentFadeIn;
	[System.NonSerialized] AudioSource _music;

	// loaded configuration
	[System.NonSerialized] Dictionary<string,Alias> _aliases;
	/// <summary>
	/// Player multipliers, combined with the configuration's music or sound and master volumes to
	/// give the level actually played.
	/// </summary>
	[System.NonSerialized] float _musicVolume = 1.0f;
	[System.NonSerialized] float _soundVolume = 1.0f;
	[System.NonSerialized] string _streamingAssetsPath;
	/// <summary>
	/// Sounds requested before Start parsed the table; Start binds them to clips and then drops
	/// this map.
	/// </summary>
	[System.NonSerialized] Dictionary<string,PPSound> _preloading;
	/// <summary>
	/// Keyed by resolved file path, so aliases pointing at the same file share one clip and its
	/// reference count.
	/// </summary>
	[System.NonSerialized] Dictionary<string, PPSoundClip> _clips = new Dictionary<string, PPSoundClip>();
	/// <summary>
	/// Clips waiting to be loaded, taken one per frame by Update in request order.
	/// </summary>
	[System.NonSerialized] List<PPSoundClip> _loading = new List<PPSoundClip>();
	[System.NonSerialized] bool _isInitialized = false;

	#endregion

	#region Properties

	/// <summary>
	/// How many sounds are loaded
	/// </summary>
	public int loadedClips { get { return _clips.Count; } }

	/// <summary>
	/// Is manager still loading clips
	/// </summary>
    public bool isLoading { get { return (!_isInitialized || _loading.Count > 0); } }

	/// <summary>
	/// Listener used in conjunction with this sound manager
	/// </summary>
	public AudioListener listener { get; private set; }

	/// <summary>
	/// The configuration used
	/// </summary>
	public PPSoundConfiguration configuration { get; private set; }

	/// <summary>
	/// Example: player 0.5, configuration music 0.8 and master 1.0 give 0.4.
	/// </summary>
	float effectiveMusicVolume { get { return _musicVolume * configuration.musicVolume * configuration.masterVolume; } }
	float effectiveSoundVolume { get { return _soundVolume * configuration.soundVolume * configuration.masterVolume; } }
	string streamingAssetsPath
	{
		get
		{
			if (_streamingAssetsPath != null)
				return _streamingAssetsPath;

			_streamingAssetsPath = Application.streamingAssetsPath;
			_streamingAssetsPath = "file:///" + _streamingAssetsPath + (_streamingAssetsPath[_streamingAssetsPath.Length - 1] != '/' ? "/" : "");
			return _streamingAssetsPath;
		}
	}

	/// <summary>
	/// Get / Set value of music volume
	/// </summary>
	public float musicVolume
	{
		get { return _musicVolume; }
		set
		{
			value = Mathf.Clamp01(value);
			// Skipping an unchanged value avoids a PlayerPrefs write and save on every repeated
			// set.
			if (_musicVolume == value)
				return;

			_musicVolume = value;
			PlayerPrefs.SetFloat(configuration.musicVolumeKey, value);
			PlayerPrefs.Save();

			if (_music != null && _currentFadeIn == null)
				_music.volume = effectiveMusicVolume;
		}
	}

	/// <summary>
	/// Get / Set value of sound volume
	/// </summary>
	public float soundVolume
	{
		get { return _soundVolume; }
		set
		{
			value = Mathf.Clamp01(value);
			if (_soundVolume == value)
				return;

			_soundVolume = value;
			PlayerPrefs.SetFloat(configuration.soundVolumeKey, value);
			PlayerPrefs.Save();
		}
	}

	#endregion

	#region Editor Section

	/// <summary>
	/// Collects sound aliases available in the project
	/// </summary>
	/// <returns>string array with aliases</returns>
	public static string[] GetAliasesForEditor()
	{
		// locate the file
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, "Sounds/sounds.txt");
		// MinValue marks a missing file, which both invalidates the cache and yields an empty list
		// below.
		System.DateTime lastWriteDate = System.IO.File.Exists(path) ? System.IO.File.GetLastWriteTimeUtc(path) : System.DateTime.MinValue;

		// check whether we did not process this file already
		if (_editorAliases != null && _editorAliasesLastDate == lastWriteDate)
			return _editorAliases;

		_editorAliasesLastDate = lastWriteDate;

		// file is missing, just create empty array
		if (lastWriteDate == System.DateTime.MinValue)
			return _editorAliases = new string[0];

		// load whole text file
		string text = RalteNex.PPIO.ReadAllText(path);

		// gess how many lines file has so we can preallocate array
		int capacity = 1;
		// Line count plus one is an upper bound on entries, so the list never has to grow.
		for (int i=0; i<text.Length; i++)
			if (text[i] == '\n')
				capacity ++;

		List<string> result = new List<string>(capacity);

		// parse the file
		int position = 0;
		string prefix = null;
		while (position < text.Length)
		{
			// find end of the string (end is either new line or end of the whole text)
			int lineEnd = text.IndexOf('\n', position);
			if (lineEnd < 0)
				lineEnd = text.Length;

			// check for empty string
			if (position == lineEnd)
			{
				// Skips over the newline; at the end of text this steps past Length and ends the
				// loop.
				position = lineEnd + 1;
				continue;
			}

			// check for trailing comments, starting with double slashes
			int strippedLineEnd = lineEnd;
			int matchIndex = position;
			// Only a pair of adjacent slashes starts a comment; a lone slash, as in a path, is
			// kept.
			while (true)
			{
				// find next slash
				int slashIndex = text.IndexOf('/', matchIndex, lineEnd - matchIndex);

				// there is no slash anymore or its last char
				if (slashIndex == -1 || slashIndex == lineEnd - 1)
					break;

				// is it double slash, the rest of the line is a comment so we strip it
				if (text[slashIndex + 1] == '/')
				{
					// Everything from the first double slash is ignored, including any equal sign
					// after it.
					strippedLineEnd = slashIndex;
					break;
				}

				matchIndex = slashIndex + 1;
			}

			// find first equal sign in the line
			int equalSignIndex = text.IndexOf('=', position, strippedLineEnd-position);

			// no equal sign, skip the line
			if (equalSignIndex == -1)
			{
				position = lineEnd + 1;
				continue;
			}

			// find both sizes of the equal sign
			int leftBegin = position;
			int leftSize = equalSignIndex - leftBegin;
			RalteNex.PPText.TrimIndex(text, ref leftBegin, ref leftSize);

			int rightBegin = equalSignIndex + 1;
			int rightSize = strippedLineEnd - rightBegin;
			RalteNex.PPText.TrimIndex(text, ref rightBegin, ref rightSize);

			// check whether the left expression is valid
			if (leftSize == 0)
			{
				position = lineEnd + 1;
				continue;
			}

			// is it actually the prefix command
			if (leftSize == PrefixKey.Length &&
			    0 == string.Compare(text, leftBegin, PrefixKey, 0, PrefixKey.Length, System.StringComparison.Ordinal))
			{
				// The prefix persists for all following lines until another prefix line changes
				// it.
				prefix = rightSize > 0 ? text.Substring(rightBegin, rightSize) : null;
				position = lineEnd + 1;
				continue;
			}

			// everything is alright - we have a valid pair, add alias
			result.Add(prefix + text.Substring(leftBegin, leftSize));

			position = lineEnd + 1;
		}

		// sort aliases
		result.Sort(System.StringComparer.Ordinal);

		// return result as a simple array
		return _editorAliases = result.ToArray();
	}

	#endregion

	#region Messages from Unity

	/// <summary>
	/// Five sources are created up front; PlayMusic adds more only when all are busy.
	/// </summary>
	public override void DoAwake()
	{
        gameObject.hideFlags = HideFlags.None;

        // find listener or create it
        listener = GetComponent<AudioListener>();
		if (listener == null)
		{
			listener = gameObject.AddComponent<AudioListener>();
		}

		// create audio sources
		_audioSources = new List<AudioSource>(5);
		for (int i=0; i<5; i++)
		{
			_audioSources.Add(gameObject.AddComponent<AudioSource>());
		}

		// load configuration
		PPSoundConfiguration config = customConfiguration;
		if (config == null)
			config = Resources.Load("Configuration/PPSoundConfiguration", typeof(PPSoundConfiguration)) as PPSoundConfiguration;
		if (config == null)
		{
			config = ScriptableObject.CreateInstance<PPSoundConfiguration>();
			// Hidden and not saved because it exists only for this run and is destroyed in
			// DoDestroy.
			config.hideFlags = HideFlags.HideAndDontSave;
			_ownConfiguration = true;
		}
		configuration = config;

		// load settings
		_musicVolume = Mathf.Clamp01(UnityEngine.PlayerPrefs.GetFloat(config.musicVolumeKey, 1.0f));
		_soundVolume = Mathf.Clamp01(UnityEngine.PlayerPrefs.GetFloat(config.soundVolumeKey, 1.0f));
	}

	/// <summary>
	/// Runs after every DoAwake, so requests made earlier in the first frame go to the preload map.
	/// </summary>
	IEnumerator Start()
	{
		// load aliases
		TextAsset soundAliases = Resources.Load("Sounds/sounds", typeof(TextAsset)) as TextAsset;

		// how long might be the file
		string data = soundAliases.text;
		// The parsed string is kept, so the text asset can be released right away.
		Resources.UnloadAsset(soundAliases);
		int capacity = 1;
		for (int i=0; i<data.Length; i++)
			if (data[i] == '\n')
				capacity ++;

		_aliases = new Dictionary<string, Alias>(capacity);

		// parse the file
		int position = 0;
		string prefix = null;
		while (position < data.Length)
		{
			// find end of the string (end is either new line or end of the whole text)
			int lineEnd = data.IndexOf('\n', position);
			if (lineEnd < 0)
				lineEnd = data.Length;

			// check for empty string
			if (position == lineEnd)
			{
				position = lineEnd + 1;
				continue;
			}

			// check for trailing comments, starting with double slashes
			int strippedLineEnd = lineEnd;
			int matchIndex = position;
			while (true)
			{
				// find next slash
				int slashIndex = data.IndexOf('/', matchIndex, lineEnd - matchIndex);

				// there is no slash anymore or its last char
				if (slashIndex == -1 || slashIndex == lineEnd - 1)
					break;

				// is it double slash, the rest of the line is a comment so we strip it
				if (data[slashIndex + 1] == '/')
				{
					strippedLineEnd = slashIndex;
					break;
				}

				matchIndex = slashIndex + 1;
			}

			// find first equal sign in the line
			int equalSignIndex = data.IndexOf('=', position, strippedLineEnd-position);

			// no equal sign, skip the line
			if (equalSignIndex == -1)
			{
				position = lineEnd + 1;
				continue;
			}

			// find both sizes of the equal sign
			int leftBegin = position;
			int leftSize = equalSignIndex - leftBegin;
			RalteNex.PPText.TrimIndex(data, ref leftBegin, ref leftSize);

			int rightBegin = equalSignIndex + 1;
			int rightSize = strippedLineEnd - rightBegin;
			RalteNex.PPText.TrimIndex(data, ref rightBegin, ref rightSize);

			// check whether the left expression is valid
			if (leftSize == 0)
			{
				position = lineEnd + 1;
				continue;
			}

			// is it actually the prefix command
			if (leftSize == PrefixKey.Length &&
			    0 == string.Compare(data, leftBegin, PrefixKey, 0, PrefixKey.Length, System.StringComparison.Ordinal))
			{
				prefix = rightSize > 0 ? data.Substring(rightBegin, rightSize) : null;
				position = lineEnd + 1;
				continue;
			}

			// right expression can be empty
			if (rightSize == 0)
			{
				position = lineEnd + 1;
				continue;
			}

			// everything is alright - we have a valid pair, add a path
			string alias = prefix + data.Substring(leftBegin, leftSize);
			string path = data.Substring(rightBegin, rightSize);
			// A repeated key keeps the last line's path; lines with an empty value are skipped
			// above.
			_aliases[alias] = new Alias { path = path };

			position = lineEnd + 1;
		}

		// load the pending targets
		if (_preloading != null)
		{
			// Reuses the PPSound objects already handed out, keeping their counted references;
			// aliases missing from the table stay unbound.
			foreach (var pair in _preloading)
			{
				string alias = pair.Key;
				Alias info;
				if (!_aliases.TryGetValue(alias, out info))
					continue;
			
				info.sound = pair.Value;

				if (!_clips.TryGetValue(info.path, out info.sound.clip))
				{
					info.sound.clip = new PPSoundClip {
						path = info.path,
					};
					_clips[info.path] = info.sound.clip;
					_loading.Add(info.sound.clip);
				}

				// Each alias adds one reference to the shared clip, however many times that alias
				// was requested.
				info.sound.clip.refCount ++;
				_aliases[alias] = info;
			}

			_preloading.Clear();
			_preloading = null;
		}

		// Cleared preload state must come first; once this is set, requests resolve directly
		// against the table.
		_isInitialized = true;
		yield break;
	}

	public override void DoDestroy()
	{
		if (_ownConfiguration)
		{
			Object.Destroy(configuration);
			configuration = null;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Plays the loaded sound clip
	/// </summary>
	/// <param name="clip">Audio clip to be played back</param>
	public void PlaySound(AudioClip clip)
	{
		// if no sound, return
		if (clip == null)
			return;

		// play single one-shot sound
		AudioSource.PlayClipAtPoint(clip, Vector3.zero, effectiveSoundVolume);
	}

	/// <summary>
	/// Plays the loaded sound alias, prefer using this over the other as it has volume modifier
	/// </summary>
	/// <param name="alias">Audio clip to be played back</param>
	public void PlaySound(PPAudioClipAlias alias)
	{
		// if no sound, return
		if (alias == null)
			return;

		// load clip
		AudioClip clip = alias.GetSound();
		if (clip == null)
			return;

		// play single one-shot sound
		AudioSource.PlayClipAtPoint(clip, Vector3.zero, alias.Volume * effectiveSoundVolume);
	}

	/// <summary>
	/// Plays the loaded sound
	/// </summary>
	/// <param name="sound">Sound to be played back</param>
	public void PlaySound(PPSound sound)
	{
		// if no sound, return
		if (sound == null || sound.clip == null || sound.clip.audio == null)
			return;

		// play single one-shot sound
		AudioSource.PlayClipAtPoint(sound.clip.audio, Vector3.zero, effectiveSoundVolume);
	}

	/// <summary>
	/// Plays a music source
	/// </summary>
	/// <param name="resourceId">Resource path of the clip to be played back</param>
	/// <param name="loop">Sound looped or not</param>
	public void PlayMusic(string resourceId, bool loop)
	{
        PlayMusic((AudioClip)Resources.Load(resourceId), loop);
	}

	/// <summary>
	/// Plays a music source
	/// </summary>
	/// <param name="clip">Audio clip to be played back</param>
	/// <param name="loop">Whether to loop playback</param>
	public void PlayMusic(AudioClip clip, bool loop)
	{
		// fade out another sound
		if (_music != null)
		{
			// Asking for the clip already playing does not restart or fade it.
			if (_music.clip == clip)
				return;

			StartCoroutine(FadeOut(_music));
		}

		// search for the first idle music source
		AudioSource current = null;
		// The old source keeps isPlaying while fading out, so it is not picked again here.
		for (int i=0; i<_audioSources.Count; i++)
		{
			AudioSource source = _audioSources[i];
			if (!source.isPlaying)
			{
				current = source;
				break;
			}
		}

		// create a new one, if needed
		if (current == null)
			_audioSources.Add(current = gameObject.AddComponent<AudioSource>());

		// configure it
		_music = current;
		_music.clip = clip;
		_music.loop = loop;
		_music.volume = 0;
		_music.Play();

		// terminate current fade in/out if needed
		if (_currentFadeIn != null)
			Object.Destroy(_currentFadeIn);

		// fade in new sound
		_currentFadeIn = this.Animate(0,1,2,(a) => { current.volume = a.CurrentValue * effectiveMusicVolume; }, (a) => { _currentFadeIn = null; }, AutoSingletonBehaviour<TimeManager>.current.GetController(1));
	}

	/// <summary>
	/// Stops the current music (fade out)
	/// </summary>
	public void StopMusic()
	{
		if (_music != null)
		{
			StartCoroutine(FadeOut(_music));
		}

		// A fade-in still running would keep raising the volume the fade-out lowers.
		if (_currentFadeIn != null)
		{
			Object.Destroy(_currentFadeIn);
			_currentFadeIn = null;
		}

		// The fading source keeps its clip until the fade stops it, but no longer counts as
		// current music.
		_music = null;
	}

	/// <summary>
	/// Request a sound
	/// </summary>
	/// <returns>The sound, or null if the alias doesn't exist</returns>
	/// <param name="alias">Sound alias</param>
	public PPSound RequestSound(string alias)
	{
		// Every non-null return must be matched by one ReleaseSound call.
		if (string.IsNullOrEmpty(alias))
			return null;

		// if not initialized yet, preload it after it's loaded
		if (!_isInitialized)
		{
			if (_preloading == null)
				_preloading = new Dictionary<string, PPSound>();

			PPSound preloadedSound;
			if (!_preloading.TryGetValue(alias, out preloadedSound))
			{
				_preloading[alias] = preloadedSound = new PPSound {
					id = alias
				};
			}

			preloadedSound.refCount ++;
			return preloadedSound;
		}

		Alias info;
		if (!_aliases.TryGetValue(alias, out info))
			return null;

		// load sound if needed
		if (info.sound == null)
		{
			// find existing clip
			PPSoundClip clip;
			if (!_clips.TryGetValue(info.path, out clip))
			{
				// create and load new clip
				clip = new PPSoundClip{
					path = info.path,
				};
				_clips[info.path] = clip;
				_loading.Add(clip);
			}

			clip.refCount ++;
			// The alias keeps one PPSound for as long as it is referenced, and it holds one clip
			// reference.
			info.sound = new PPSound {
				id = alias,
				clip = clip
			};
			_aliases[alias] = info;
		}

		// increase reference
		info.sound.refCount ++;
		return info.sound;
	}

	/// <summary>
	/// Releases the sound
	/// </summary>
	/// <param name="sound">Sound.</param>
	public void ReleaseSound(PPSound sound)
	{
		if (sound == null)
			return;

		sound.refCount --;
		// The clip reference drops only when the last holder of this sound releases it.
		if (sound.refCount <= 0)
		{
			PPSoundClip clip = sound.clip;
			if (clip != null)
			{
				clip.refCount --;
				if (clip.refCount <= 0)
				{
					// unload audio clip
					if (clip.audio != null)
					{
						Resources.UnloadAsset(clip.audio);
						clip.audio = null;
					}

					// delete loader if needed
					if (clip.loader != null)
					{
						clip.loader.Dispose();
						clip.loader = null;
					}

					// A clip released before Update loaded it is removed from the queue, so it is
					// never loaded.
					_loading.Remove(clip);
					_clips.Remove(clip.path);
				}
				
				// unregister
				sound.clip = null;

				// drop the sound from alias
				Alias info;
				// Clearing the alias entry makes the next request create a fresh PPSound and
				// reference the clip again.
				if (_aliases.TryGetValue(sound.id, out info))
				{
					info.sound = null;
					_aliases[sound.id] = info;
				}
			}
		}
	}

	#endregion

	#region Handling Changes

	/// <summary>
	/// One synchronous Resources.Load per frame spreads loading cost across frames.
	/// </summary>
	void Update()
	{
		// load one pending clip per frame
		if (_loading.Count > 0)
		{
			PPSoundClip clip = _loading[0];
			// Table paths are relative to a Sounds folder under Resources; a missing asset leaves
			// audio null.
			clip.audio = (AudioClip)Resources.Load("Sounds/" + clip.path);
			if (clip.audio != null)
				clip.audio.name = clip.path;
			_loading.RemoveAt(0);
		}
	}

	#endregion

	#region Coroutines

	private IEnumerator FadeOut(AudioSource source)
	{
		while (true)
		{
			// Frame-rate independent: at 60 fps each frame takes off about 0.0083.
			float vol = source.volume - Time.deltaTime * FadeOutSpeed;
			if (vol <= 0)
			{
				// Clearing the clip releases its reference on this pooled source so it can be
				// reused.
				source.Stop();
				source.clip = null;
				yield break;
			}
			else
			{
				source.volume = vol;
			}
			yield return null;
		}
	}

	#endregion

	#region Helper Classes

	struct Alias
	{
		public string path;
		public PPSound sound;
	}

	#endregion
}
