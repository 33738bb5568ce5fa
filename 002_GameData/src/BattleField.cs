using System.Collections.Generic;
using RalteNex;
using UnityEngine;

/// <summary>
/// The battle's grid: every FieldTile below it at its index, with each placeable below it on the
/// tiles it occupies.
/// </summary>
public class BattleField : MonoBehaviour
{
	/// <summary>
	/// The width and height of a tile in world units.
	/// </summary>
	public float tileSize = 64f;

	public FieldTile[,] tiles { get; private set; }

	void Awake()
	{
		var all = GetComponentsInChildren<FieldTile>();
		int width = 0, height = 0;
		foreach (var t in all)
		{
			if (t.tileX >= width)
				width = t.tileX + 1;
			if (t.tileY >= height)
				height = t.tileY + 1;
		}
		tiles = new FieldTile[width, height];
		foreach (var t in all)
			tiles[t.tileX, t.tileY] = t;

		var occupied = new List<IntVector2>();
		foreach (var p in GetComponentsInChildren<Placeable>())
		{
			occupied.Clear();
			p.FillOccupiedTiles(occupied);
			foreach (var offset in occupied)
			{
				var tile = GetTileAtIndex(p.tileX + offset.x, p.tileY + offset.y);
				if (tile == null)
					continue;
				tile.placeables.Add(p);
				tile.hidden |= p.hideTile;
			}
		}
	}

	public FieldTile GetTileAtIndex(int x, int y)
	{
		return x >= 0 && y >= 0 && x < tiles.GetLength(0) && y < tiles.GetLength(1) ? tiles[x, y] : null;
	}

	/// <summary>
	/// The tile under a world point, or null.
	/// </summary>
	public FieldTile GetTileAt(Vector3 point)
	{
		foreach (var tile in tiles)
		{
			if (tile != null && PPButtonBase.IsInside(tile.transform, new Vector2(tileSize, tileSize), point))
				return tile;
		}
		return null;
	}

	/// <summary>
	/// Lower on the field is nearer the camera, so that creatures in front hide those behind.
	/// </summary>
	public float GetZForY(float y)
	{
		return transform.position.z + y / 100f;
	}
}
