/*
 * Downloads a JSON cross-promotion manifest and turns it into large and small banner lists plus
 * flags telling whether unseen banners exist and whether to show them. Configure sets the URL and
 * loads it once Start has run; Start loads any URL configured earlier. A failed download clears
 * the URL, and Show records the manifest version as seen.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RalteNex;
using UnityEngine;

public class CrossPromoManager : GlobalSingletonBehaviour<CrossPromoManager> {
	public const string PrevVersionKey = "PrevVersion";
	public const string HasLaunchedBeforeKey = "HasLaunchedBefore";
	private bool _started;
	private string _manifestUrl;
	private bool _succesfullyLoaded;

	public int version { get; private set; }
	public bool shouldShow { get; private set; }
	public bool hasNewBanners { get; private set; }
	public List<CrossPromoBanner> banners { get; private set; }
	public List<CrossPromoBanner> smallBanners { get; private set; }
	public bool isLoading { get; private set; }

	public bool isConfigured {
		get { return !string.IsNullOrEmpty(_manifestUrl); }
	}

	public override void DoAwake() {
		banners = new List<CrossPromoBanner>();
		smallBanners = new List<CrossPromoBanner>();
	}

	public void Configure(string manifestUrl) {
		// Repeating the same URL is ignored; after a failed load the URL is null, so configuring
		// it again starts a new load.
		if (_manifestUrl == manifestUrl) {
			return;
		}
		_manifestUrl = manifestUrl;
		if (_started && _manifestUrl != null) {
			StartCoroutine(LoadManifest());
		}
	}

	public void Show() {
		if (!_succesfullyLoaded) {
			return;
		}
		PlayerPrefs.SetInt(PrevVersionKey, version);
		PlayerPrefs.Save();
		hasNewBanners = false;
		shouldShow = false;
	}

	private void Start() {
		if (_started) {
			return;
		}
		_started = true;
		if (!string.IsNullOrEmpty(_manifestUrl)) {
			StartCoroutine(LoadManifest());
		}
	}

	private IEnumerator LoadManifest() {
		isLoading = true;
		// A random number is appended as a query value, so each request URL differs; e.g. "a.json"
		// becomes "a.json?12345" and "a.json?x=1" becomes "a.json?x=1&12345".
		var url = _manifestUrl + (_manifestUrl.IndexOf('?') < 0 ? "?" : "&") + Random.Range(0, int.MaxValue).ToString();
		using (var www = new WWW(url)) {
			// A request may already be complete, so its result is handled without yielding.
			if (www.isDone) {
				if (www.error != null) {
					isLoading = false;
					_manifestUrl = null;
					yield break;
				}
				isLoading = false;
				ReadManifest(www);
				yield break;
			}

			yield return www;
			if (www.error != null) {
				isLoading = false;
				_manifestUrl = null;
				yield break;
			}
			isLoading = false;
			ReadManifest(www);
		}
	}

	private void ReadManifest(WWW www) {
		ElementaryType data;
		using (var ms = new MemoryStream(www.bytes, false)) {
			using (var sr = new StreamReader(ms, true)) {
				data = ElementaryType.ReadJson(new LitJson.JsonReader(sr));
			}
		}

		version = data.Int("version");
		var force = data.Bool("force");
		var prevVersion = PlayerPrefs.GetInt(PrevVersionKey, 0);
		// For example, version 5 against a stored 3 marks new banners; Show stores 5, so later
		// loads of version 5 do not.
		hasNewBanners = version > prevVersion;
		var isFirstLaunch = PlayerPrefs.GetInt(HasLaunchedBeforeKey, 0) == 0;
		// The first launch only records that a launch happened; on later launches banners are
		// shown when they are new and the manifest sets force.
		if (isFirstLaunch) {
			PlayerPrefs.SetInt(HasLaunchedBeforeKey, 1);
			PlayerPrefs.Save();
			shouldShow = false; // never show at the first launch
		} else {
			shouldShow = hasNewBanners && force;
		}

		banners.Clear();
		var varBanners = data.List("banners");
		if (varBanners != null) {
			if (banners.Capacity < varBanners.Count) {
				banners.Capacity = varBanners.Count;
			}
			for (var i = 0; i < varBanners.Count; i++) {
				var varBanner = varBanners[i].Dictionary();
				// Entries that are not dictionaries are skipped.
				if (varBanner == null) {
					continue;
				}
				banners.Add(new CrossPromoBanner(varBanner));
			}
		}

		smallBanners.Clear();
		varBanners = data.List("bannersSmall");
		if (varBanners != null) {
			if (smallBanners.Capacity < varBanners.Count) {
				smallBanners.Capacity = varBanners.Count;
			}
			for (var i = 0; i < varBanners.Count; i++) {
				var varBanner = varBanners[i].Dictionary();
				if (varBanner == null) {
					continue;
				}
				smallBanners.Add(new CrossPromoBanner(varBanner));
			}
		}

		_succesfullyLoaded = true;
	}
}
