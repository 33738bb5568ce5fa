/*
 * Holds one cross-promotion banner read from manifest data, choosing platform-specific fields, and
 * lazily creates a shared material for its image that is released back through the factory
 * interface.
 */
using RalteNex;
using UnityEngine;

public class CrossPromoBanner : IPPMaterialFactory {
	private PPMaterial _material;

	public CrossPromoBanner(ElementaryDictionary data) {
		id = data.String("id");
		if (AutoSingletonBehaviour<PPGraphicsCore>.current.isRetina) {
			image = data.String("imageRetina");
		}
		if (image == null) {
			image = data.String("image");
		}
		// On iPads under the iPhone platform the HD url list and app id are tried first; when
		// either is missing, the regular keys fill it in.
		if (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.deviceModel.StartsWith("iPad")) {
			var varUrls = data.List("urlsHD");
			if (varUrls != null) {
				urls = new string[varUrls.Count];
				for (var j = 0; j < varUrls.Count; j++) {
					urls[j] = varUrls.String(j);
				}
			}
			appId = data.String("appIdHD");
		}
		if (urls == null) {
			var varUrls = data.List("urls");
			if (varUrls != null) {
				urls = new string[varUrls.Count];
				for (var j = 0; j < varUrls.Count; j++) {
					urls[j] = varUrls.String(j);
				}
			}
		}
		if (appId == null) {
			appId = data.String("appId");
		}
	}

	/// <summary>
	/// Called when the material is freed, so the next AcquireMaterial builds a new one.
	/// </summary>
	void IPPMaterialFactory.FreeMaterial(PPMaterial material) {
		if (_material == material) {
			_material = null;
		}
	}

	public string id { get; private set; }
	public string image { get; private set; }
	public string[] urls { get; private set; }
	public string appId { get; private set; }
	public bool hasMaterial { get { return _material != null; } }

	public PPMaterial AcquireMaterial(Shader shader) {
		if (_material == null) {
			if (string.IsNullOrEmpty(image)) {
				return null;
			}
			_material = new PPMaterial(this, shader != null ? shader : Shader.Find("RalteNex/Sprite"), image, PPTextureStorage.Streaming);
		}
		// Each caller receives a retained reference; a banner without an image yields null.
		return _material.Retain();
	}
}
