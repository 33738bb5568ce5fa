namespace RalteNex
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Attribute that displays the field as a drop down configured with the specific <paramref name="baseType"/>.
	/// </summary>
	public class InstanceOfAttribute : PropertyAttribute
	{
		/// <summary>
		/// Base type whose subtypes the drop-down offers; read by the matching property drawer.
		/// </summary>
		public readonly Type baseType;

		public InstanceOfAttribute(Type baseType) 
		{
			this.baseType = baseType;
		}
	}
}
