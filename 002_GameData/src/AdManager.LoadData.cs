using System.Collections;
using UnityEngine;

/// <summary>
/// The ad settings live in PlayerPrefs (no ad service is rebuilt here): loading reads them afresh.
/// </summary>
public partial class AdManager {
	IEnumerator LoadData() {
		_promo = PlayerPrefs.GetInt("AdManager.ShowPromo", 1) != 0;
		_ads = PlayerPrefs.GetInt("AdManager.ShowAds", 1) != 0;
		_interstitials = PlayerPrefs.GetInt("AdManager.InterstitialPeriod", 2);
		_succesfullyLoaded = true;
		yield break;
	}
}
