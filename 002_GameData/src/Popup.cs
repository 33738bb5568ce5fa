using System.Collections;
using UnityEngine;

/// <summary>
/// A panel that opens once active: OnConfigure, a fade behind it and a fade-in of its opacity,
/// then OnOpen, after which it isReady and its buttons act. Close, or a cancel (Escape) of its
/// touch layer, fades it out and destroys it.
/// </summary>
public class Popup : MonoBehaviour
{
	const float FadeTime = 0.2f;
	const string FadeName = "Fade";

	public PPOpacityController opacityController;

	bool _closing;

	public bool isReady { get; protected set; }

	protected virtual void OnConfigure()
	{
	}

	protected virtual void OnOpen()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	IEnumerator Start()
	{
		OnConfigure();
		AddFade(transform);
		for (var time = 0f; time < FadeTime && !_closing; time += Time.deltaTime)
		{
			opacityController.opacity = time / FadeTime;
			yield return null;
		}
		if (_closing)
			yield break;
		opacityController.opacity = 1f;
		isReady = true;
		OnOpen();
	}

	void Update()
	{
		var area = GetComponent<TouchLayerArea>();
		if (isReady && area != null && area.Layer.Canceled)
			Close(null);
	}

	public void Close(PPButtonBase button)
	{
		if (_closing)
			return;
		_closing = true;
		isReady = false;
		StartCoroutine(DoClose());
	}

	IEnumerator DoClose()
	{
		for (var time = 0f; time < FadeTime; time += Time.deltaTime)
		{
			opacityController.opacity = 1f - time / FadeTime;
			yield return null;
		}
		opacityController.opacity = 0f;
		Destroy(gameObject);
	}

	/// <summary>
	/// Puts a darkening sprite just behind the panel, once.
	/// </summary>
	public static void AddFade(Transform t)
	{
		foreach (Transform child in t)
		{
			if (child.name == FadeName)
				return;
		}
		var fade = new GameObject(FadeName);
		fade.transform.parent = t;
		fade.transform.localPosition = new Vector3(0, 0, 1);
		var sprite = fade.AddComponent<PPSprite>();
		sprite.startSprite = "fade";
		sprite.opacity = 0.6f;
	}

	public static void RemoveFade(Transform t)
	{
		foreach (Transform child in t)
		{
			if (child.name == FadeName)
				Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// A popup made from its prefab in Resources, at depth z.
	/// </summary>
	protected static T Create<T>(string prefab, float z) where T : Popup
	{
		var popup = (GameObject)Instantiate(Resources.Load(prefab), new Vector3(0, 0, z), Quaternion.identity);
		return popup.GetComponent<T>();
	}
}
