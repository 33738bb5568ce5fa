using UnityEngine;
using System.Collections.Generic;
using RalteNex;

/// <summary>
/// Placeable.
/// </summary>
public class Placeable : FieldObject
{	
	#region public members
	
	/// <summary>
	/// Additional tiles for occupying.
	/// </summary>
	public PlaceableTileOffset[] additionalTiles;
	
	/// <value>
	/// Hide all tiles that this placeable occupies.
	/// </value>
	public virtual bool hideTile
	{
		get
		{
			return false;
		}
	}

	#endregion
	
	#region interface

	/// <summary>
	/// Fill occupied tiles by this placeable.
	/// </summary>
	/// <param name="target">target collection</param>
	public override void FillOccupiedTiles(List<IntVector2> target)
	{
		// The base tiles come first; offsets are appended as given and null entries are skipped.
		base.FillOccupiedTiles(target);
		
		if (additionalTiles != null)
		{
			for (int i = 0; i < additionalTiles.Length; i++)
			{
				var t = additionalTiles[i]; 
				if (t == null) continue;
				// Offsets are copied raw; whether they are relative to the anchor is up to the
				// base class and the caller.
				target.Add(new IntVector2(t.x, t.y));
			}
		}
	}

	#endregion
}

/// <summary>
/// Placeable tile offset.
/// </summary>
[System.Serializable]
public class PlaceableTileOffset
{
	public int x, y;
}
