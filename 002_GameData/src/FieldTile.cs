using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of the battle field: its index, the placeables on it, the stack standing on it, and
/// the accent it shows.
/// </summary>
public class FieldTile : MonoBehaviour
{
	public int tileX;
	public int tileY;

	public FieldTileAccent accent { get; set; }

	/// <summary>
	/// Hidden under a placeable that hides its tiles.
	/// </summary>
	public bool hidden { get; set; }

	public CreatureStack stack { get; private set; }

	public List<Placeable> placeables { get; private set; }

	public FieldTile()
	{
		placeables = new List<Placeable>();
	}

	/// <summary>
	/// No stack stands on it and every placeable on it lets creatures through.
	/// </summary>
	public bool isPassable
	{
		get
		{
			return stack == null && placeables.TrueForAll(p => p.isPassable);
		}
	}

	/// <summary>
	/// The stack leaves its tile for this one.
	/// </summary>
	public void AttachStack(CreatureStack stack)
	{
		if (stack.tile != null)
			stack.tile.stack = null;
		stack.tile = this;
		this.stack = stack;
	}
}

public enum FieldTileAccent
{
	None,
	Move
}
