/*
 * Loads the set of available languages once, from a configuration asset plus any LoadLanguages
 * subscribers, and tracks the current language, saving its code in PlayerPrefs. GetMessage turns a
 * dotted id into text. The part before the first dot names a JSON file in the current language's
 * folder, which is loaded on first use and flattened into dotted keys. Changing the language
 * clears every loaded file and string, so later lookups read from the new folder. All state is
 * static and shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace RalteNex
{
	public static class Localization
	{
		/// <summary>
		/// Subscribers added after the language table has been built are ignored. Those added
		/// before it run once inside OnLoadLanguages.
		/// </summary>
		public static event EventHandler<LoadLocalesEventArgs> LoadLanguages {
			add {
				if (_languagesInternal != null)
					return;

				_loadLanguages += value;
			}
			remove {
				_loadLanguages -= value;
			}
		}

		public static SystemLanguage currentLocale {
			get {
				// While no language is chosen, each read tries the saved code. An empty or unknown
				// code resolves to Unknown, which the setter turns into the system language.
				if (_currentLocale == SystemLanguage.Unknown)
					currentLocale = ResolveCode(PlayerPrefs.GetString(LocalizationKey));

				return _currentLocale;
			}
			set {
				var savePrefs = true;
				// Unknown means follow the system language, so any saved choice is erased and the
				// result is not saved.
				if (value == SystemLanguage.Unknown) {

					value = GetSystemLanguage();

					if (PlayerPrefs.HasKey(LocalizationKey)) {
						PlayerPrefs.DeleteKey(LocalizationKey);
						PlayerPrefs.Save();
					}

					savePrefs = false;
				}

				LocalizationInfo info;
				// Fallback order is the requested language, then English, then the first key the
				// dictionary enumerates. For example, requesting German with only French and
				// Spanish configured lands on whichever of those comes first.
				if (!languages.TryGetValue(value, out info)) {
					value = DefaultLanguage;
					if (!languages.TryGetValue(value, out info) && languages.Count > 0 ) {
						foreach (var key in languages.Keys) {
							value = key;
							info = languages[value];
							break;
						}
					}
				}

				// Returning here skips clearing and saving, so selecting the current language
				// again keeps the strings already loaded.
				if (_currentLocale == value)
					return;

				_currentLocale = value;

				if (info == null) {
					_currentLocale = SystemLanguage.Unknown;
					_localePath = LocalesRootPath;
					Clear();
					return;
				}

				// Clearing makes strings from the old folder reload from the new one, e.g.
				// Localization/fr/.
				_localePath = LocalesRootPath + info.code + "/";
				Clear();

				if (savePrefs) {
					PlayerPrefs.SetString(LocalizationKey, info.code);
					PlayerPrefs.Save();
				}
			}
		}

		private static Dictionary<SystemLanguage, LocalizationInfo> languages {
			get {
				return _languagesInternal ?? OnLoadLanguages();
			}
		}

		public static SystemLanguage ResolveCode(string code)
		{
			if (string.IsNullOrEmpty(code))
				return SystemLanguage.Unknown;

			// Linear, case-sensitive match against the configured codes.
			foreach (var pair in languages) {
				if (pair.Value.code == code) {
					return pair.Key;
				}
			}

			return SystemLanguage.Unknown;
		}

		public static string GetLocaleCode(SystemLanguage language)
		{
			LocalizationInfo info;
			if (!languages.TryGetValue(language, out info))
				return null;

			return info.code;
		}

		public static string GetLocaleName(SystemLanguage language)
		{
			LocalizationInfo info;
			if (!languages.TryGetValue(language, out info))
				return null;

			return info.title;
		}

		public static string GetMessage(string id)
		{
			// Reading currentLocale here also runs the first-time language setup. id must not be
			// null.
			if (currentLocale == SystemLanguage.Unknown)
				return null;

			// For "menu.start.title" the file is "menu". An id with no dot loads nothing and only
			// finds strings that are already loaded.
			int i = id.IndexOf('.');
			if (i >= 0)
				Load(id, i);

			string txt;
			if (_resources.TryGetValue(id, out txt))
				return txt;


			// A missing id is returned wrapped in a red Unity rich-text color tag so it shows up
			// on screen.
			return "<color=red>" + id + "</color>";
		}

		public static void Load(string resource)
		{
			Load(resource, resource.Length);
		}

		public static void Clear()
		{
			_loaded.Clear();
			_resources.Clear();
		}

		private static Dictionary<SystemLanguage, LocalizationInfo> OnLoadLanguages()
		{
			if (_languagesInternal != null)
				return _languagesInternal;

			// Assigned before filling, so the languages property used below returns this
			// dictionary instead of calling back in here.
			_languagesInternal = new Dictionary<SystemLanguage, LocalizationInfo>();

			var configuration = Resources.Load(LocalizationConfigurationResourcePath, typeof(LocalizationConfiguration)) as LocalizationConfiguration;
			if (configuration != null && configuration.locales != null) {

				var list = configuration.locales;
				for (int i = 0; i < list.Length; ++i) {

					if (list[i] == null)
						continue;

					// A later entry for the same language replaces an earlier one.
					languages[list[i].language] = list[i];
				}
			}

			if (_loadLanguages != null) {
				_loadLanguages(null, new LoadLocalesEventArgs(_languagesInternal));
				// Handlers may add or change entries. Clearing the delegate makes them run only
				// once.
				_loadLanguages = null;
			}

			// This runs after the handlers, so English is added only if neither the configuration
			// nor a handler supplied a language.
			if (_languagesInternal.Count == 0) {
				_languagesInternal[SystemLanguage.English] = new LocalizationInfo {
					language = SystemLanguage.English,
					code = "en",
					title = "English"
				};
			}

			return _languagesInternal;
		}

		private static SystemLanguage GetSystemLanguage()
		{
			var language = Application.systemLanguage;
			// Belarusian and Ukrainian system languages are treated as Russian.
			if (language == SystemLanguage.Belarusian || language == SystemLanguage.Ukrainian)
				language = SystemLanguage.Russian;

			return language;
		}

		private static void Load(string resource, int len)
		{
			// A file counts as loaded when a recorded name has exactly len characters and begins
			// resource. For example, "menu" matches "menu.start" with len 4.
			for (int i = _loaded.Count - 1; i >= 0; --i) {
				var loadedRes = _loaded[i];
				if (loadedRes.Length == len && resource.StartsWith(loadedRes)) {
					// Already loaded
					return;
				}
			}

			if (len < resource.Length) {
				resource = resource.Remove(len);
			}

			// Recorded before the asset loads, so a missing or malformed file is not tried again
			// until Clear.
			_loaded.Add(resource);

			var asset = Resources.Load(_localePath + resource + ".json") as TextAsset;
			if (asset == null) {
				Debug.LogWarning("Asset " + _localePath + resource + ".json not found");
				return;
			}

			var reader = new JsonReader(asset.text);
			try {
				reader.Read();
				// Only a JSON object at the root is read. Any other root stores nothing.
				if (reader.Token == JsonToken.ObjectStart)
					LoadObject(reader, resource);
			} finally {
				// Releases the asset even when parsing throws. Strings stored before the error
				// stay in place.
				Resources.UnloadAsset(asset);
			}
		}

		/// <summary>
		/// Flattens nested objects into dotted keys: with prefix "menu", {"start":{"title":"Play"}}
		/// stores "menu.start.title" = "Play". Only strings and objects are accepted, and any other
		/// value throws InvalidOperationException. Returns at the closing brace of the current
		/// object.
		/// </summary>
		private static void LoadObject(JsonReader reader, string prefix)
		{
			while (reader.Read()) {

				if (reader.Token == JsonToken.ObjectEnd)
					return;

				if (reader.Token != JsonToken.PropertyName)
					throw new InvalidOperationException(reader.Token + " is not expected");

				var prop = prefix + '.' + (string)reader.Value;

				if (!reader.Read())
					throw new InvalidOperationException("Property value  is expected");

				if (reader.Token == JsonToken.ObjectStart) {

					LoadObject(reader, prop);

				} else if (reader.Token == JsonToken.String) {

					// A repeated key overwrites the earlier text.
					_resources[prop] = (string)reader.Value;
					
				} else {

					throw new InvalidOperationException(reader.Token + " is not expected");
				}
			}
		}

        const SystemLanguage DefaultLanguage = SystemLanguage.English;

		/// <summary>
		/// PlayerPrefs key that holds the chosen language's code.
		/// </summary>
		private const string LocalizationKey = "Language";

		private const string LocalesRootPath = "Localization/";

		private const string LocalizationConfigurationResourcePath = "Configuration/PPLocalizationConfiguration";

		private static Dictionary<SystemLanguage, LocalizationInfo> _languagesInternal = null;

		private static SystemLanguage _currentLocale = SystemLanguage.Unknown;

		/// <summary>
		/// Folder prefix for resource paths, set by the currentLocale setter.
		/// </summary>
		private static string _localePath;

		/// <summary>
		/// File names already tried for the current language.
		/// </summary>
		private static List<string> _loaded = new List<string>(10);

		/// <summary>
		/// Flattened dotted ids mapped to their text for the current language.
		/// </summary>
		private static Dictionary<string, string> _resources = new Dictionary<string, string>();

		private static EventHandler<LoadLocalesEventArgs> _loadLanguages = null;
	}
}
