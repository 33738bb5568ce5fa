using RalteNex;
using UnityEngine;

/// <summary>
/// Rage popup spell.
/// </summary>
public class RagePopupSpell : MonoBehaviour
{
	#region ui references
		
	/// <summary>
	/// Opacity controller.
	/// </summary>
	public PPOpacityController opacityController;
	
	/// <summary>
	/// Title.
	/// </summary>
	public TextMesh title;
	
	/// <summary>
	/// Cost.
	/// </summary>
	public TextMesh cost;

	/// <summary>
	/// Icon.
	/// </summary>
	public PPSprite icon;
	
	/// <summary>
	/// Select button.
	/// </summary>
	public PPButtonBase button;
	
	/// <summary>
	/// Info button.
	/// </summary>
	public PPButtonBase helpButton;

	#endregion

	#region members
	
	/// <summary>
	/// Spell instance.
	/// </summary>
	public Spell spell;

	#endregion
	
	#region interface
	
	/// <summary>
	/// Configure slot.
	/// </summary>
	public void SetSpell(Spell spell)
	{
		this.spell = spell;
		// Titles are wrapped at 10 before display.
		title.text = PPText.Wrap(spell.title, 10);
		cost.text = spell.rageCost.ToString();
		icon.ChangeBundle(spell.iconSpriteBundle);
		icon.Play(spell.iconSprite);
	}

	#endregion
}
