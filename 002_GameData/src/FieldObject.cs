using System.Collections.Generic;
using UnityEngine;
using RalteNex;

/// <summary>
/// Something standing on the battle field from the tile tileX, tileY.
/// </summary>
public class FieldObject : MonoBehaviour
{
	public int tileX;
	public int tileY;

	/// <summary>
	/// Whether creatures may walk through its tiles.
	/// </summary>
	public virtual bool isPassable
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Adds the tiles it occupies as offsets from its own tile, which is offset 0, 0.
	/// </summary>
	public virtual void FillOccupiedTiles(List<IntVector2> target)
	{
		target.Add(new IntVector2(0, 0));
	}
}
