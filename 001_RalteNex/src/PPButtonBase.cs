using System;
using UnityEngine;

/// <summary>
/// A button: a press and a release on its touch layer, both inside its size around its position,
/// call Tap while it IsEnabled. Its layer is that of the nearest TouchLayerArea above it, else the
/// ground layer. Tag, Index and ComponentReference carry what the level gave the button.
/// </summary>
public class PPButtonBase : MonoBehaviour
{
	public Vector2 size;
	public string buttonTag;
	public int buttonIndex;
	public Component componentReference;
	[SerializeField]
	bool _isEnabled = true;

	PPTouchLayer _layer;
	PPTouchInfo _press;

	public Action<PPButtonBase> Tap { get; set; }

	public string Tag { get { return buttonTag; } }

	public int Index { get { return buttonIndex; } }

	public Component ComponentReference { get { return componentReference; } }

	public bool IsEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			OnStateChanged();
		}
	}

	PPTouchLayer layer
	{
		get
		{
			if (_layer == null)
			{
				for (var t = transform; t != null && _layer == null; t = t.parent)
				{
					var area = t.GetComponent<TouchLayerArea>();
					if (area != null)
						_layer = area.Layer;
				}
				if (_layer == null)
					_layer = PPTouchManager.current.groundLayer;
			}
			return _layer;
		}
	}

	/// <summary>
	/// Whether a world point lies within size around the transform's position, at its scale.
	/// </summary>
	public static bool IsInside(Transform transform, Vector2 size, Vector3 point)
	{
		var centre = transform.position;
		var scale = transform.lossyScale;
		return Mathf.Abs(point.x - centre.x) <= 0.5f * size.x * Mathf.Abs(scale.x)
			&& Mathf.Abs(point.y - centre.y) <= 0.5f * size.y * Mathf.Abs(scale.y);
	}

	protected virtual void OnStateChanged()
	{
	}

	protected virtual void Start()
	{
		OnStateChanged();
	}

	void Update()
	{
		foreach (var touch in layer.Touches)
		{
			if (_press == null && touch.State == PPTouchState.Began && IsInside(transform, size, touch.Position))
				_press = touch.Retain();
		}
		if (_press == null)
			return;

		var state = _press.State;
		if (state == PPTouchState.Ended && IsEnabled && Tap != null && IsInside(transform, size, _press.Position))
			Tap(this);
		if (state == PPTouchState.Ended || state == PPTouchState.Canceled)
		{
			_press.Release();
			_press = null;
		}
	}

	void OnDestroy()
	{
		if (_press != null)
			_press.Release();
	}
}
