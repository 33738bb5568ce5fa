/*
 * Moves the current stack along a tile path to the scene's target tile, then triggers the first
 * activatable object on that tile. Logic clears tile accents, rebuilds the path with
 * CalculatePoints, and each frame moves the stack moveSpeed * deltaTime toward the next point,
 * carrying any leftover distance into the following point. Path points are stored target-first, so
 * the walk runs from the list's end back to index 0. The shared points list is cleared and
 * refilled on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using RalteNex;

/// <summary>
/// Move state.
/// </summary>
public class MoveToTileState : BattleStateBase
{	
	#region prototype

	// shared instance
	public static MoveToTileState instance = new MoveToTileState();
	
	#endregion
	
	#region private members
	
	/// <summary>
	/// The points to move.
	/// </summary>
	private List<FieldTile> points = new List<FieldTile>();

	#endregion
	
	#region interface
	
	/// <summary>
	/// Logic for this battle state.
	/// </summary>
	public override IEnumerator Logic()
	{
		var creature = scene.currentStack.creature;
		var animation = creature.SetMoving();

		// hide movement tiles
		HideAccents();
		
		// calculate path points
		CalculatePoints();
				
		// iterate points
		var pointIndex = points.Count - 1;
		var current = scene.currentStack.transform;
		var currentPosition = current.position;
		// Path coordinates are rounded to whole units, so the stack moves between snapped
		// positions.
		var nextPosition = points[pointIndex].transform.position;
		nextPosition.x = Mathf.Round(nextPosition.x);
		nextPosition.y = Mathf.Round(nextPosition.y);
			
		// wait for move start
		if (!string.IsNullOrEmpty(creature.moveStartEvent))
		{
			animation.Retain();
			// The wait also ends when the animation finishes, so a clip that never raises the
			// start event cannot stall the move.
			while (!animation.isFinished && animation.currentEvent != creature.moveStartEvent)
				yield return null;
			animation.Release();
		}

		var direction = Vector3.zero;
		var finish = false;
		while (!finish)
		{
			var remaining = creature.moveSpeed * Time.deltaTime;

			while (true)
			{
				// The direction points from the next point back toward the stack, and the stack is
				// placed on that line at the distance left after this frame's travel. Example: 5
				// units away with 3 to travel leaves it 2 units before the point; 2 units away
				// with 3 to travel reaches the point and carries 1 into the next segment.
				var offset = currentPosition - nextPosition;
				var remainingDistance = offset.LengthV2();
				direction = offset.NormalizeV2();
				if (remainingDistance > remaining)
				{
					remainingDistance = remainingDistance - remaining;
					currentPosition.x = nextPosition.x + direction.x * remainingDistance;
					currentPosition.y = nextPosition.y + direction.y * remainingDistance;

					current.position = currentPosition;
					creature.SetZ(scene.field.GetZForY(currentPosition.y));
					creature.Look(direction.x > 0);
					break;
				}

				pointIndex--;
				if (pointIndex < 0)
				{
					finish = true;
					break;
				}

				remaining = remaining - remainingDistance;
				currentPosition = nextPosition;
				nextPosition = points[pointIndex].transform.position;
				nextPosition.x = Mathf.Round(nextPosition.x);
				nextPosition.y = Mathf.Round(nextPosition.y);
			}

			yield return null;
		}
		
		// set target tile
		currentPosition = scene.targetTile.transform.position;
		currentPosition.x = Mathf.Round(currentPosition.x);
		currentPosition.y = Mathf.Round(currentPosition.y);
		// The final position is snapped to the target tile, whatever position the frame stepping
		// ended on.
		currentPosition.z = 45;
		current.position = currentPosition;
		creature.SetZ(scene.field.GetZForY(currentPosition.y));
		scene.targetTile.AttachStack(scene.currentStack);
		creature.SetIdle();

		// check if tile have placeables
		var tile = scene.targetTile;
		// Only the first Activatable among the tile's placeables is activated.
		Activatable activatable = null;
		for (int i = 0; i < tile.placeables.Count; i++)
		{
			activatable = tile.placeables[i] as Activatable;
			if (activatable != null) break;
		}
		if (activatable != null)
		{
			var effectSequence = AnimationSequence.Acquire();
			var activateEnumerator = activatable.Activate(effectSequence, scene.currentStack);
			// Activate may return null; the effect sequence is still awaited and then released.
			if (activateEnumerator != null)
				while (activateEnumerator.MoveNext())
					yield return activateEnumerator.Current;
			
			while (!effectSequence.CheckFinished())
				yield return null;
			
			effectSequence.Release();
		}
	}

	#endregion
	
	#region private implementation
	
	/// <summary>
	/// Remove "passable" accents.
	/// </summary>
	private void HideAccents()
	{
		FieldTile tile;
		var tiles = scene.field.tiles;
		var p = tiles.GetLength(0);
		var q = tiles.GetLength(1);
		for (int i = 0; i < p; i++) for (int j = 0; j < q; j++)
		{
			tile = tiles[i, j];
			if (tile == null) continue;
			tile.accent = FieldTileAccent.None;
		}
	}
		
	/// <summary>
	/// Calculate path to target tile.
	/// </summary>
	private void CalculatePoints()
	{
		points.Clear();
		
		var target = scene.targetTile;
		points.Add(target);
		
		var tileX = target.tileX;
		var tileY = target.tileY;
		var map = scene.map;
		// Walks back from the target, stepping each time to a neighbor whose map value is one
		// lower, so points end up ordered from the target toward the start.
		var current = map[tileX, tileY].value;
		while (current > 0)
		{
			current--;
			
			foreach (var d in Utilities.Directions)
			{
				var neighborX = tileX + d.x;
				var neighborY = tileY + d.y;
				var neighbor = scene.field.GetTileAtIndex(neighborX, neighborY);
				
				if (neighbor == null) continue;
				else if (map[neighborX, neighborY].value != current) continue;
				else
				{
					points.Add(neighbor);
					tileX = neighborX;
					tileY = neighborY;
					break;
				}
			}
		}
	}

	#endregion
}
