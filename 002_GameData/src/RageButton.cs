using UnityEngine;

public class RageButton : PPSpriteButton 
{
	#region public members

	/// <summary>
	/// Main opacity controller.
	/// </summary>
	public PPOpacityController mainOpacityController;
	
	/// <summary>
	/// Rage counter.
	/// </summary>
	public TextMesh counterText;
	
	/// <summary>
	/// Wait for stacks animation.
	/// </summary>
	public PPOpacityController waiter;
	
	/// <summary>
	/// Animation object.
	/// </summary>
	public AnimationBase generateRageAnimation;

	#endregion

	#region interface properties

	public int value
	{
		get 
		{
			return _value;
		}
		set
		{
			if (_value != value)
			{
				// The text is touched only on an actual change.
				_value = value;
				counterText.text = value.ToString();
			}
		}
	}
	private int _value;

	#endregion

	#region interface

	/// <summary>
	/// Show button.
	/// </summary>
	public void Show()
	{
		mainOpacityController.opacity = 1;
	}
	
	/// <summary>
	/// Hide button.
	/// </summary>
	public void Hide()
	{
		mainOpacityController.opacity = 0;
	}
	
	/// <summary>
	/// Set button unavailable for pressing.
	/// </summary>
	public void Unavailable()
	{
		_available = false;
		Refresh();
	}
	
	/// <summary>
	/// Set button available for pressing.
	/// </summary>
	public void Available()
	{
		_available = true;
		Refresh();
	}
	
	/// <summary>
	/// Set button disabled for pressing.
	/// </summary>
	public void Disable()
	{
		_enabled = false;
		Refresh();
	}
	
	/// <summary>
	/// Set button enabled for pressing.
	/// </summary>
	public void Enable()
	{
		_enabled = true;
		Refresh();
	}
	
	/// <summary>
	/// Animate rage value generation.
	/// </summary>
	public void Animate(CreatureStack generator, AnimationSequence sequence, int value)
	{
		// The counter animation is optional; the delta is set only if the component is present.
		var a = AnimationBase.GetAnimation(generateRageAnimation);
		var c = a.GetComponent<RageCounterAnimation>();
		if (c) c.delta = value;
		
		sequence.Play(a, generator, generator.tile);
	}

	#endregion

	#region private implementation

	/// <summary>
	/// Private state flags.
	/// </summary>
	private bool _enabled = true;
	private bool _available = true;
	
	/// <summary>
	/// Refresh button accorting to flags state.
	/// </summary>
	private void Refresh()
	{
		// Pressable only when both enabled and available; the waiter shows when enabled but not
		// yet available.
		IsEnabled = _enabled && _available;
		waiter.opacity = _enabled && !_available ? 1 : 0;
	}

	#endregion
}
