using UnityEngine;

/// <summary>
/// A sprite of a bundle. The engine's renderer, which draws it, is not rebuilt here: the sprite
/// keeps the name it shows and its opacity, its own times its controller's.
/// </summary>
public class PPSprite : MonoBehaviour, IPPOpacityControllable, IPPOpaque
{
	public PPSpriteBundle bundle;
	public string startSprite;
	public float startOpacity = 1f;
	public PPOpacityController opacityController;

	string _sprite;
	float? _opacity;
	float _parentOpacity = 1f;

	/// <summary>
	/// The sprite shown: startSprite until Play shows another.
	/// </summary>
	public string sprite { get { return _sprite ?? startSprite; } }

	public float opacity
	{
		get { return _opacity ?? startOpacity; }
		set { _opacity = value; }
	}

	public float effectiveOpacity { get { return PPUtilities.Mul01(_parentOpacity, opacity); } }

	void IPPOpacityControllable.ControllerOpacityChanged(float value)
	{
		_parentOpacity = value;
	}

	protected virtual void Start()
	{
		if (opacityController != null)
			opacityController.Register(this);
	}

	protected virtual void OnDestroy()
	{
		if (opacityController != null)
			opacityController.Unregister(this);
	}

	public void ChangeBundle(PPSpriteBundle bundle)
	{
		this.bundle = bundle;
	}

	public void Play(string spriteName)
	{
		_sprite = spriteName;
	}
}
