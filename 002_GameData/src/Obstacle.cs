using UnityEngine;

/// <summary>
/// Always blocks movement and hides the tiles it covers.
/// </summary>
public class Obstacle : Placeable 
{
	/// <value>
	/// Implement true or false for isPassable.
	/// </value>
	public override bool isPassable
	{
		get
		{
			return false;
		}
	}
	
	/// <value>
	/// Hide tiles that obstacle occupies.
	/// </value>
	public override bool hideTile
	{
		get
		{
			return true;
		}
	}
}
