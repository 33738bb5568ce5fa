using System.Collections.Generic;
using RalteNex;
using UnityEngine;

/// <summary>
/// Shows the promoted games' banners, one in each container, and records them as seen; a tap on a
/// banner opens its game's page.
/// </summary>
public class CrossPromoPopup : Popup {
	[SerializeField]
	private PPButtonBase _bannerPrototype;
	[SerializeField]
	private Transform[] _bannerContainers;
	[SerializeField]
	private PPButtonBase _closeButton;

	readonly List<PPMaterial> _materials = new List<PPMaterial>();

	protected override void OnConfigure() {
		var promo = CrossPromoManager.current;
		promo.Show();
		for (var i = 0; i < promo.banners.Count && i < _bannerContainers.Length; i++) {
			var banner = (PPButtonBase)Instantiate(_bannerPrototype, _bannerContainers[i].position, Quaternion.identity);
			banner.transform.parent = _bannerContainers[i];
			banner.buttonIndex = i;
			banner.gameObject.SetActive(true);
			var material = promo.banners[i].AcquireMaterial(null);
			if (material != null) {
				_materials.Add(material);
				banner.GetComponent<MeshRenderer>().sharedMaterial = material.material;
			}
			banner.Tap = OnBannerTap;
		}
	}

	protected override void OnOpen() {
		_closeButton.Tap = Close;
	}

	/// <summary>
	/// Opens the first of the banner's urls that can be opened.
	/// </summary>
	void OnBannerTap(PPButtonBase button) {
		var urls = CrossPromoManager.current.banners[button.Index].urls;
		for (var i = 0; urls != null && i < urls.Length; i++) {
			if (PlatformUtilities.OpenUrl(urls[i])) {
				return;
			}
		}
	}

	protected override void OnDestroy() {
		foreach (var material in _materials) {
			material.Release();
		}
		_materials.Clear();
	}
}
