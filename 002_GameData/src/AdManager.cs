/*
 * Decides whether ads and interstitials may be shown, using PlayerPrefs settings cached on first
 * read and a persisted show counter; before data has loaded, both checks return true.
 */
using UnityEngine;
using RalteNex;

public partial class AdManager : GlobalSingletonBehaviour<AdManager> {
	private bool _started;
	private bool _succesfullyLoaded;
	private bool? _promo;
	private bool? _ads;
	private int? _interstitials;

	public bool showPromo {
		get {
			if (!_promo.HasValue) {
				_promo = PlayerPrefs.GetInt("AdManager.ShowPromo", 1) != 0;
			}
			return _promo.Value;
		}
	}
	public bool showAds {
		get {
			if (!_ads.HasValue) {
				_ads = PlayerPrefs.GetInt("AdManager.ShowAds", 1) != 0;
			}
			return _ads.Value;
		}
	}
	public int interstitialPeriod {
		get {
			if (!_interstitials.HasValue) {
				// Defaults to 2 when unset; a negative value turns interstitials off and 1 allows
				// one every time.
				_interstitials = PlayerPrefs.GetInt("AdManager.InterstitialPeriod", 2);
			}
			return _interstitials.Value;
		}
	}

	public bool CheckPossibleAd() {
		if (!_succesfullyLoaded) {
			return true;
		}

		return showAds;
	}

	public bool CountInterstitial() {
		var interstitialPeriod = this.interstitialPeriod;
		if (interstitialPeriod < 0) {
			return false;
		}
		if (interstitialPeriod == 1) {
			return true;
		}
		var showCount = PlayerPrefs.GetInt("AdManager.ShowCount");
		// Shows when (count + period/2) is a multiple of period: with period 2 the counts 1, 3, 5
		// show; with period 3 the counts 2, 5, 8. The counter advances on every call.
		var shouldShow = (showCount + interstitialPeriod / 2) % interstitialPeriod == 0;
		PlayerPrefs.SetInt("AdManager.ShowCount", showCount + 1);
		PlayerPrefs.Save();
		return shouldShow;
	}

	public bool CheckPossibleInterstitial() {
		if (!_succesfullyLoaded) {
			return true;
		}

		var interstitialPeriod = this.interstitialPeriod;
		if (interstitialPeriod < 0) {
			return false;
		}
		if (interstitialPeriod == 1) {
			return true;
		}
		var showCount = PlayerPrefs.GetInt("AdManager.ShowCount");
		// Same test as CountInterstitial, but the counter is only read, not advanced.
		return (showCount + interstitialPeriod / 2) % interstitialPeriod == 0;
	}

	public void Refresh() {
		if (_succesfullyLoaded) {
			return;
		}
		StartCoroutine(LoadData());
	}

	void Start() {
		if (_started) {
			return;
		}
		_started = true;
		Refresh();
	}
}
