/*
 * Wraps a string as an ElementaryType; the private constructor forces creation through String or
 * through the implicit conversion.
 */
using System;

namespace RalteNex {
	public sealed class ElementaryString : ElementaryType
	{
		string _value;
		ElementaryString()
		{
		}

		public override ElementaryValueType ValueType {
			get {
				return ElementaryValueType.String;
			}
		}

		/// <summary>
		/// A null input returns null rather than a wrapper.
		/// </summary>
		public static ElementaryString String(string value)
		{
			if (value == null)
				return null;

			return new ElementaryString(){ _value = value };
		}

		public override string ToString()
		{
			return _value;
		}

		public static implicit operator ElementaryString(string value)
		{
			return String(value);
		}

	}
}
