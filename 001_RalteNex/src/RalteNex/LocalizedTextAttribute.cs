/*
 * Marker attribute for fields that hold localized text ids.
 */
using UnityEngine;

namespace RalteNex
{
	public class LocalizedTextAttribute : PropertyAttribute
	{
	}
}
