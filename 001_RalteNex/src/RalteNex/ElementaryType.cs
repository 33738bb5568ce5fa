/*
 * Abstract base of a small JSON value tree, with conversion to and from LitJson's reader and
 * writer. ReadJson pulls tokens and builds strings, numbers, booleans, lists and dictionaries,
 * recursing into nested containers. WriteJson walks a tree back out by its ValueType. Implicit
 * conversions let plain float, int, bool, string and DateTime values be used where an
 * ElementaryType is expected. The internal constructor keeps subclasses inside this assembly.
 */
namespace RalteNex
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using JetBrains.Annotations;
	using LitJson;

	/// <summary>
	/// Represents a value type that may be generated from JSON.
	/// </summary>
	[PublicAPI]
	public abstract class ElementaryType
	{
		/// <summary>
		/// Gets the type of the value.
		/// </summary>
		/// <value>The type of the value.</value>
		public abstract ElementaryValueType ValueType
		{
			[DebuggerStepThrough]
			get;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementaryType"/> class.
		/// </summary>
		[DebuggerStepThrough]
		internal ElementaryType()
		{
		}

		/// <summary>
		/// Reads the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="reader">Reader.</param>
		public static ElementaryType ReadJson(JsonReader reader)
		{
			// ReadJson consumes its own first token, so callers must not read ahead. The container
			// branches then keep reading until their closing token.
			reader.Read();

			// Null stands for a JSON null. An ArrayEnd arriving here is how the list loop below
			// learns that its array has closed, so both cases return null.
			if (reader.Token == JsonToken.ArrayEnd || reader.Token == JsonToken.Null)
			{
				return null;
			}

			if (reader.Token == JsonToken.String)
			{
				return ElementaryString.String((string)reader.Value);
			}

			if (reader.Token == JsonToken.Double)
			{
				// Doubles are narrowed to float, so precision beyond float is lost.
				return ElementaryNumber.Float((float)(double)reader.Value);
			}

			if (reader.Token == JsonToken.Int)
			{
				return ElementaryNumber.Int((int)reader.Value);
			}

			if (reader.Token == JsonToken.Long)
			{
				// Long values are cast to int without a range check and wrap. For example,
				// 4294967297 becomes 1.
				return ElementaryNumber.Int((int)(long)reader.Value);
			}

			if (reader.Token == JsonToken.Boolean)
			{
				return ElementaryNumber.Bool((bool)reader.Value);
			}

			if (reader.Token == JsonToken.ArrayStart)
			{
				var ret = new ElementaryList();

				while (true)
				{
					// The recursive call reads the next token itself, so the end of the array is
					// only seen after this call returns; an inner array also ends on ArrayEnd, but
					// returns an item.
					ElementaryType item = ElementaryType.ReadJson(reader);

					// A JSON null element also returns null, but its token is Null, not ArrayEnd,
					// so it is added as a null item.
					if (item == null && reader.Token == JsonToken.ArrayEnd)
					{
						break;
					}

					ret.Add(item);
				}

				return ret;
			}

			if (reader.Token == JsonToken.ObjectStart)
			{
				var ret = new ElementaryDictionary();

				while (true)
				{
					// This token is the property name, and the recursive call below reads its
					// value.
					reader.Read();

					if (reader.Token == JsonToken.ObjectEnd)
					{
						break;
					}

					// Any token other than ObjectEnd here is taken to be a property name.
					string key = (string)reader.Value;
					ret[key] = ElementaryType.ReadJson(reader);
				}

				return ret;
			}

			// Any other token reaching this point, such as an object end outside an object, stops
			// reading with an exception.
			throw new InvalidOperationException("Unknown JSON token " + reader.Token);
		}

		/// <summary>
		/// Writes the json.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="writer">Writer.</param>
		public static void WriteJson(ElementaryType value, JsonWriter writer)
		{
			if (value == null)
			{
				// A null value is written as a null string, so the output holds a JSON null.
				writer.Write((string)null);
				return;
			}

			// A value type not matched below writes nothing.
			switch (value.ValueType)
			{
			case ElementaryValueType.Bool:
				writer.Write(value.Bool());
				break;
			
			case ElementaryValueType.Int:
				writer.Write(value.Int());
				break;
			
			case ElementaryValueType.Float:
				// Floats are widened to double for the writer.
				writer.Write((double)value.Float());
				break;
			
			case ElementaryValueType.String:
				writer.Write(value.String());
				break;
			
			case ElementaryValueType.List:
				writer.WriteArrayStart();
				foreach (var item in (ElementaryList)value)
				{
					WriteJson(item, writer);
				}
				writer.WriteArrayEnd();
				break;
			
			case ElementaryValueType.Dictionary:
				writer.WriteObjectStart();
				// Each entry writes its key, then recurses into its value.
				foreach (var v in (ElementaryDictionary)value)
				{
					writer.WritePropertyName(v.Key);
					WriteJson(v.Value, writer);
				}
				writer.WriteObjectEnd();
				break;
			}
		}

		[DebuggerStepThrough]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static implicit operator ElementaryType(float value)
		{
			return ElementaryNumber.Float(value);
		}

		[DebuggerStepThrough]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static implicit operator ElementaryType(int value)
		{
			return ElementaryNumber.Int(value);
		}

		[DebuggerStepThrough]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static implicit operator ElementaryType(bool value)
		{
			return ElementaryNumber.Bool(value);
		}

		[DebuggerStepThrough]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static implicit operator ElementaryType(string value)
		{
			return ElementaryString.String(value);
		}

		[DebuggerStepThrough]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static implicit operator ElementaryType(DateTime value)
		{
			// DateTime.MinValue maps to null, which matches the MinValue the DateTime extensions
			// return when no date can be read back.
			if (value == DateTime.MinValue)
			{
				return null;
			}

			// The date is converted to UTC and formatted with the round-trip "O" pattern under the
			// invariant culture, so the text does not depend on the machine's locale.
			return ElementaryString.String(value.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
		}
	}
}
