using UnityEngine;

/// <summary>
/// A rage spell of a player: available when the player has its rage cost and has cast no spell
/// this turn. Casting it sends OnSpellConsume to its object.
/// </summary>
public class Spell : MonoBehaviour
{
	public string className;
	public string title;
	public string description;
	public int rageCost;
	public PPSpriteBundle iconSpriteBundle;
	public string iconSprite;

	Player _player;
	bool _available;

	public void SetPlayer(Player player)
	{
		_player = player;
	}

	public void UpdateState()
	{
		_available = _player != null && !_player.spellCasted && _player.rage >= rageCost;
	}

	public bool IsAvailable()
	{
		return _available;
	}
}
