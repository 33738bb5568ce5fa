using UnityEngine;

/// <summary>
/// A touch layer at this object's depth: touches inside its area (size around its position, the
/// whole screen when size is zero) reach it before the layers behind it. With an opacity
/// controller, the layer takes touches only while the controller shows it.
/// </summary>
public class TouchLayerArea : MonoBehaviour, IPPOpacityControllable
{
	public Vector2 size;
	public PPOpacityController opacityController;

	PPTouchLayer _layer;

	public PPTouchLayer Layer
	{
		get
		{
			if (_layer == null)
			{
				_layer = PPTouchManager.current.CreateLayer(transform.position.z);
				_layer.AreaCheckDelegate = Contains;
			}
			return _layer;
		}
	}

	void Start()
	{
		if (opacityController != null)
			opacityController.Register(this);
	}

	void OnDestroy()
	{
		if (opacityController != null)
			opacityController.Unregister(this);
		if (_layer != null)
			PPTouchManager.ReleaseLayer(_layer);
	}

	void IPPOpacityControllable.ControllerOpacityChanged(float value)
	{
		Layer.IsEnabled = value > 0f;
	}

	bool Contains(Vector3 point)
	{
		return size == Vector2.zero || PPButtonBase.IsInside(transform, size, point);
	}
}
