/*
 * Marks a field with a PropertyAttribute that carries an argument type, which is object when no
 * type is given.
 */
using UnityEngine;

public class ScriptEventAttribute : PropertyAttribute 
{
	#region public properties
	
	/// <summary>
	/// Get argument.
	/// </summary>
	public System.Type Argument { get; private set; }

	#endregion
	
	#region constructors

	public ScriptEventAttribute(System.Type argument)
	{
		Argument = argument;
	}

	public ScriptEventAttribute()
	{
		Argument = typeof(object);
	}
	
	#endregion
}
