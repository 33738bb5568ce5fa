/*
 * Wraps a List so that an ordered sequence of ElementaryType values can be passed around as an
 * ElementaryType reporting the List value type. Members forward to the private _value list, so
 * indexing, insertion and removal keep List semantics and exceptions.
 */
using System;
using System.Collections.Generic;

namespace RalteNex {

	public sealed class ElementaryList : ElementaryType, IList<ElementaryType>
	{
		List<ElementaryType> _value;
		public ElementaryList ()
		{
			_value = new List<ElementaryType>();
		}
		public ElementaryList(int initialCapacity)
		{
			_value = new List<ElementaryType>(initialCapacity);
		}

		void ICollection<ElementaryType>.CopyTo(ElementaryType[] array, int arrayIndex)
		{
			_value.CopyTo(array, arrayIndex);
		}

		bool ICollection<ElementaryType>.IsReadOnly
		{
			get { return (_value as ICollection<ElementaryType>).IsReadOnly; }
		}

		System.Collections.Generic.IEnumerator<ElementaryType> System.Collections.Generic.IEnumerable<ElementaryType>.GetEnumerator()
		{
			return (_value as IEnumerable<ElementaryType>).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return (_value as System.Collections.IEnumerable).GetEnumerator();
		}
		
		public override ElementaryValueType ValueType {
			get {
				return ElementaryValueType.List;
			}
		}

		public ElementaryType this[int index]
		{
			get { return _value[index]; }
			set { _value[index] = value; }
		}

		public int Count
		{
			get { return _value.Count; }
		}

		public void Add(ElementaryType item)
		{
			_value.Add(item);
		}

		/// <summary>
		/// Converts each array element in order and appends the results. Capacity grows once by the
		/// array length beforehand, so the loop does not reallocate: Count 3 plus a 10-element
		/// array reserves room for 13. A null array adds nothing, and the method returns this so
		/// that calls can be chained.
		/// </summary>
		public ElementaryList AddArray<T>(T[] array, Converter<T, ElementaryType> converter)
		{
			if (array != null)
			{
				_value.Capacity += array.Length;
				foreach (T o in array)
				{
					_value.Add(converter(o));
				}
			}
			return this;
		}

		public void Clear()
		{
			_value.Clear();
		}

		/// <summary>
		/// Contains, IndexOf and Remove compare items with ElementaryType's Equals, and Remove
		/// deletes only the first match.
		/// </summary>
		public bool Contains(ElementaryType item)
		{
			return _value.Contains(item);
		}

		public int IndexOf (ElementaryType item)
		{
			return _value.IndexOf(item);
		}

		public void Insert (int index, ElementaryType item)
		{
			_value.Insert(index, item);
		}

		public bool Remove (ElementaryType item)
		{
			return _value.Remove(item);
		}

		public void RemoveAt (int index)
		{
			_value.RemoveAt(index);
		}

		public List<ElementaryType>.Enumerator GetEnumerator()
		{
			return _value.GetEnumerator();
		}

	}
}
