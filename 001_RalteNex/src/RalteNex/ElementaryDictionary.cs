/*
 * Wraps a string-keyed Dictionary so that a map of ElementaryType values can itself be used as an
 * ElementaryType reporting the Dictionary value type. Every member forwards to the private _value
 * dictionary, so key rules and exceptions are those of Dictionary<string, ElementaryType>. The
 * rarely used collection members are implemented explicitly and are reached only through an
 * interface cast, while the common ones are public.
 */
using System;
using System.Collections.Generic;

namespace RalteNex {

	public sealed class ElementaryDictionary : ElementaryType, IDictionary<string, ElementaryType>
	{
		/// <summary>
		/// Only the constructors assign this backing store, so each instance keeps the one
		/// dictionary it was built with.
		/// </summary>
		Dictionary<string, ElementaryType> _value;
		public ElementaryDictionary()
		{
			_value = new Dictionary<string, ElementaryType>();
		}
		public ElementaryDictionary(int capacity)
		{
			_value = new Dictionary<string, ElementaryType>(capacity);
		}

		/// <summary>
		/// Returns the live key collection of _value, which reflects later changes rather than
		/// holding a copy.
		/// </summary>
		ICollection<string> IDictionary<string, ElementaryType>.Keys
		{
			get { return _value.Keys; }
		}

		ICollection<ElementaryType> IDictionary<string, ElementaryType>.Values
		{
			get { return _value.Values; }
		}

		bool ICollection<KeyValuePair<string, ElementaryType>>.IsReadOnly
		{
			get { return (_value as ICollection<KeyValuePair<string, ElementaryType>>).IsReadOnly; }
		}

		void ICollection<KeyValuePair<string, ElementaryType>>.Add(KeyValuePair<string, ElementaryType> item)
		{
			(_value as ICollection<KeyValuePair<string, ElementaryType>>).Add(item);
		}

		bool ICollection<KeyValuePair<string, ElementaryType>>.Contains(KeyValuePair<string, ElementaryType> item)
		{
			return (_value as ICollection<KeyValuePair<string, ElementaryType>>).Contains(item);
		}

		void ICollection<KeyValuePair<string, ElementaryType>>.CopyTo(KeyValuePair<string, ElementaryType>[] array, int arrayIndex)
		{
			(_value as ICollection<KeyValuePair<string, ElementaryType>>).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<string, ElementaryType>>.Remove(KeyValuePair<string, ElementaryType> item)
		{
			return (_value as ICollection<KeyValuePair<string, ElementaryType>>).Remove(item);
		}

		System.Collections.Generic.IEnumerator<KeyValuePair<string, ElementaryType>> System.Collections.Generic.IEnumerable<KeyValuePair<string, ElementaryType>>.GetEnumerator()
		{
			return (_value as IEnumerable<KeyValuePair<string, ElementaryType>>).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (_value as System.Collections.IEnumerable).GetEnumerator();
		}

		public override ElementaryValueType ValueType {
			get {
				return ElementaryValueType.Dictionary;
			}
		}

		/// <summary>
		/// Reading a missing key throws KeyNotFoundException; writing adds the key or overwrites
		/// its value, whereas Add throws on a duplicate key.
		/// </summary>
		public ElementaryType this[string key]
		{
			get { return _value[key]; }
			set { _value[key] = value; }
		}

		public int Count
		{
			get { return _value.Count; }
		}

		public void Add(string key, ElementaryType value)
		{
			_value.Add(key, value);
		}

		public bool ContainsKey(string key)
		{
			return _value.ContainsKey(key);
		}

		public bool Remove(string key)
		{
			return _value.Remove(key);
		}

		public void Clear()
		{
			_value.Clear();
		}

		public bool TryGetValue(string key, out ElementaryType value)
		{
			return _value.TryGetValue(key, out value);
		}

		/// <summary>
		/// Returns the struct enumerator of Dictionary, so a foreach over the concrete type binds
		/// here and does not box an interface enumerator.
		/// </summary>
		public Dictionary<string, ElementaryType>.Enumerator GetEnumerator()
		{
			return _value.GetEnumerator();
		}

	}
}
