using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stack of one kind of creature in a player's army: how many there are, the hit points of the
/// top one, and the tile it stands on.
/// </summary>
public class CreatureStack : MonoBehaviour
{
	public Creature creature { get; set; }
	public Player player { get; private set; }
	public int count { get; set; }
	public int hitPoints { get; set; }
	public float randomSort { get; set; }
	public CreatureStackIndicationType indicationType { get; set; }
	public bool showHealthBar { get; set; }
	public FieldTile tile { get; internal set; }

	/// <summary>
	/// Values mission scripts keep on the stack, by key.
	/// </summary>
	public Dictionary<string, object> scriptData { get; private set; }

	/// <summary>
	/// The leadership the whole stack costs.
	/// </summary>
	public int power { get { return creature.metadata.leadership * count; } }

	public CreatureStack()
	{
		scriptData = new Dictionary<string, object>();
	}

	/// <summary>
	/// Joins the player's army; hit points not set yet are the creature's full ones.
	/// </summary>
	public void Initialize(Player player)
	{
		this.player = player;
		if (hitPoints <= 0)
			hitPoints = creature.attributes.maxHitPoints;
	}
}

public enum CreatureStackIndicationType
{
	Normal,
	Boss
}
