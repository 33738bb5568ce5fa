namespace RalteNex
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Runtime.CompilerServices;
	using JetBrains.Annotations;

	/// <summary>
	/// Set of helper methods to extract data from <see cref="ElementaryType" />.
	/// </summary>
	[PublicAPI]
	public static class ElementaryTypeExtensions
	{
		/// <summary>
		/// Obtains float value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>Float value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float Float(this ElementaryType obj)
		{
			if (obj == null)
			{
				return 0;
			}

			// The cast throws InvalidCastException when the value is not a number, for example a
			// string or a list; only null falls back to zero.
			return ((ElementaryNumber)obj).ToFloat();
		}

		/// <summary>
		/// Obtains float value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>Float value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float Float(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return 0;
			}

			// The index is not range-checked, so an out-of-range index throws; use Object(index)
			// for a bounds-checked read.
			return ((ElementaryList)obj)[index].Float();
		}

		/// <summary>
		/// Obtains float value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>Float value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float Float(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return 0;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			// A missing key and a key holding JSON null both yield zero, because null values fall
			// through to Float() on null.
			if (dict.TryGetValue(key, out val) == false)
			{
				return 0;
			}

			return val.Float();
		}

		/// <summary>
		/// Obtains integer value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>Integer value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int Int(this ElementaryType obj)
		{
			if (obj == null)
			{
				return 0;
			}

			return ((ElementaryNumber)obj).ToInt();
		}

		/// <summary>
		/// Obtains integer value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>Integer value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int Int(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return 0;
			}

			return ((ElementaryList)obj)[index].Int();
		}

		/// <summary>
		/// Obtains integer value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>Integer value if succeed and zero otherwise.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int Int(this ElementaryType obj, string key, int defaultValue = 0)        
		{
			if (obj == null)
			{
				return defaultValue;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			// A key holding JSON null returns zero rather than defaultValue, because Int() on null
			// ignores the default.
			if (dict.TryGetValue(key, out val) == false)
			{
				return defaultValue;
			}

            return val.Int();
		}

		/// <summary>
		/// Obtains boolean value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>True or False whether succeed or not.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Bool(this ElementaryType obj, bool defaultValue = false)
		{
			if (obj == null)
			{
				return defaultValue;
			}

			// The default applies only to a null value; a non-number throws on the cast.
			return ((ElementaryNumber)obj).ToBool();
		}

		/// <summary>
		/// Obtains boolean value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>True or False whether succeed or not.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Bool(this ElementaryType obj, int index, bool defaultValue = false)
		{
			if (obj == null)
			{
				return defaultValue;
			}

			return ((ElementaryList)obj)[index].Bool(defaultValue);
		}

		/// <summary>
		/// Obtains boolean value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>True or False whether succeed or not.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool Bool(this ElementaryType obj, string key, bool defaultValue = false)
		{
			if (obj == null)
			{
				return defaultValue;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return defaultValue;
			}

			return val.Bool(defaultValue);
		}

		/// <summary>
		/// Obtains string value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>String value from specified object.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string String(this ElementaryType obj)
		{
			// Relies on the subclass ToString override to return the raw text; a number or list
			// gives its own ToString form rather than null.
			return obj != null ? obj.ToString() : null;
		}

		/// <summary>
		/// Obtains string value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>String value from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string String(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return null;
			}

			return ((ElementaryList)obj)[index].String();
		}

		/// <summary>
		/// Obtains string value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>String value with specified key or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string String(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return null;
			}

			return val.String();
		}

		/// <summary>
		/// Obtains DateTime value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>DateTime value from specified object or DateTime.MinValue.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static DateTime DateTime(this ElementaryType obj)
		{
			string val = obj.String();
			DateTime result;
			// Only this overload treats an empty string as missing; the index and key overloads
			// pass an empty string to TryParse, which fails it, so the result is MinValue either
			// way.
			if (string.IsNullOrEmpty(val) == true || System.DateTime.TryParse(val, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result) == false)
			{
				return System.DateTime.MinValue;
			}
			
			// The text is taken as UTC when it carries no zone, then converted to local time; the
			// implicit conversion from DateTime writes the reverse.
			return result.ToLocalTime();
		}

		/// <summary>
		/// Obtains DateTime value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>DateTime value from specified object or DateTime.MinValue.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static DateTime DateTime(this ElementaryType obj, int index)
		{
			string val = obj.String(index);
			DateTime result;
			if (val == null || System.DateTime.TryParse(val, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result) == false)
			{
				return System.DateTime.MinValue;
			}

			return result.ToLocalTime();
		}

		/// <summary>
		/// Obtains DateTime value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>DateTime value with specified key or DateTime.MinValue.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static DateTime DateTime(this ElementaryType obj, string key)
		{
			string val = obj.String(key);
			DateTime result;
			if (val == null || System.DateTime.TryParse(val, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result) == false)
			{
				return System.DateTime.MinValue;
			}

			return result.ToLocalTime();
		}

		/// <summary>
		/// Determines whether value with specified key from specified object is null.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>True if value is null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool IsNull(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return true;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return true;
			}

			// Reports true both for a missing key and for a key explicitly holding JSON null.
			return val == null;
		}

		/// <summary>
		/// Obtains dictionary value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>Dictionary object from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryDictionary Dictionary(this ElementaryType obj)
		{
			if (obj == null)
			{
				return null;
			}

			return (ElementaryDictionary)obj;
		}

		/// <summary>
		/// Obtains dictionary value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>Dictionary object from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryDictionary Dictionary(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return null;
			}

			return ((ElementaryList)obj)[index].Dictionary();
		}

		/// <summary>
		/// Obtains dictionary value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>Dictionary object with specified key or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryDictionary Dictionary(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}

			var dict = (ElementaryDictionary)obj;
			
			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return null;
			}

			return val.Dictionary();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryDictionary DictionaryW(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}
			
			var dict = (ElementaryDictionary)obj;
			
			ElementaryType val;
			// Creates and stores an empty dictionary when the key is missing or null, so callers
			// can write into the result. An existing non-dictionary value throws on the cast.
			if (dict.TryGetValue(key, out val) == false || val == null)
			{
				val = new ElementaryDictionary();
				dict[key] = val;
			}
			
			return val.Dictionary();
		}

		/// <summary>
		/// Obtains list value from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <returns>List object from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryList List(this ElementaryType obj)
		{
			if (obj == null)
			{
				return null;
			}

			return (ElementaryList)obj;
		}

		/// <summary>
		/// Obtains list value from item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>List object from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryList List(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return null;
			}

			return ((ElementaryList)obj)[index].List();
		}

		/// <summary>
		/// Obtains list value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>List object with specified key or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryList List(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return null;
			}

			return val.List();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryList ListW(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			// Creates and stores an empty list when the key is missing or null; an existing
			// non-list value throws on the cast.
			if (dict.TryGetValue(key, out val) == false || val == null)
			{
				val = new ElementaryList();
				dict[key] = val;
			}

			return val.List();
		}

		/// <summary>
		/// Obtains object item at the specified index of specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="index">The index.</param>
		/// <returns>Elementary object from specified object or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryType Object(this ElementaryType obj, int index)
		{
			if (obj == null)
			{
				return null;
			}

			var list = (ElementaryList)obj;
			// Only the upper bound is checked; a negative index still throws.
			return index < list.Count ? list[index] : null;
		}

		/// <summary>
		/// Obtains object value with specified key from specified object.
		/// </summary>
		/// <param name="obj">The object to examine.</param>
		/// <param name="key">The specified key.</param>
		/// <returns>Elementary object with specified key or null.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static ElementaryType Object(this ElementaryType obj, string key)
		{
			if (obj == null)
			{
				return null;
			}

			var dict = (ElementaryDictionary)obj;

			ElementaryType val;
			if (dict.TryGetValue(key, out val) == false)
			{
				return null;
			}

			return val;
		}

		/// <summary>
		/// Count the specified obj.
		/// </summary>
		/// <param name="obj">Object.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int Count(this ElementaryType obj)
		{
			if (obj == null)
			{
				return 0;
			}

			if (obj.ValueType == ElementaryValueType.List)
			{
				return ((ElementaryList)obj).Count;
			}

			if (obj.ValueType == ElementaryValueType.Dictionary)
			{
				return ((ElementaryDictionary)obj).Count;
			}

			// Scalars count as zero, as does null.
			return 0;
		}
	}
}
