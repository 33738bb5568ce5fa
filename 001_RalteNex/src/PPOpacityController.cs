using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a group: everything registered gets the controller's effective opacity, its own times its
/// parent controller's, whenever either changes.
/// </summary>
public class PPOpacityController : MonoBehaviour, IPPOpacityControllable
{
	[SerializeField]
	float _opacity = 1f;
	[SerializeField]
	PPOpacityController _parent;
	float _parentOpacity = 1f;
	bool _started;
	readonly List<IPPOpacityControllable> _items = new List<IPPOpacityControllable>();

	public float opacity
	{
		get { return _opacity; }
		set
		{
			_opacity = value;
			Notify();
		}
	}

	/// <summary>
	/// The parent controller; once started, this one moves its registration to the new parent.
	/// </summary>
	public PPOpacityController opacityController
	{
		get { return _parent; }
		set
		{
			if (_parent == value)
				return;
			if (_started && _parent != null)
				_parent.Unregister(this);
			_parent = value;
			_parentOpacity = 1f;
			if (_started && _parent != null)
				_parent.Register(this);
			Notify();
		}
	}

	float effectiveOpacity { get { return PPUtilities.Mul01(_parentOpacity, _opacity); } }

	/// <summary>
	/// Registers with the parent; callers that need it at once may call it before the engine does.
	/// </summary>
	public void Start()
	{
		if (_started)
			return;
		_started = true;
		if (_parent != null)
			_parent.Register(this);
	}

	void OnDestroy()
	{
		if (_parent != null)
			_parent.Unregister(this);
	}

	public void Register(IPPOpacityControllable item)
	{
		if (!_items.Contains(item))
			_items.Add(item);
		item.ControllerOpacityChanged(effectiveOpacity);
	}

	public void Unregister(IPPOpacityControllable item)
	{
		_items.Remove(item);
	}

	void IPPOpacityControllable.ControllerOpacityChanged(float value)
	{
		_parentOpacity = value;
		Notify();
	}

	void Notify()
	{
		var value = effectiveOpacity;
		foreach (var item in _items.ToArray())
			item.ControllerOpacityChanged(value);
	}
}
