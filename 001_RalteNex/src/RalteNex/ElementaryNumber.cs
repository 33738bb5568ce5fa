/*
 * Holds an int, float or bool behind one abstract ElementaryType, so callers can read any of them
 * back as a float, an int or a bool. The three private sealed subclasses are reachable only
 * through the Int, Float and Bool factories or through the implicit conversions. The internal
 * constructor stops other assemblies from adding kinds.
 */
using System;
using System.Globalization;

namespace RalteNex {
	public abstract class ElementaryNumber : ElementaryType
	{
		internal ElementaryNumber()
		{
		}

		public static ElementaryNumber Int(int value)
		{
			return new IntNumber() { _value = value };
		}

		public static ElementaryNumber Float(float value)
		{
			return new FloatNumber() { _value = value };
		}

		public static ElementaryNumber Bool(bool value)
		{
			return new BoolNumber() { _value = value };
		}
		
		private sealed class IntNumber : ElementaryNumber
		{
			internal Int32 _value;
			public override ElementaryValueType ValueType
			{
				get { return ElementaryValueType.Int; }
			}

			/// <summary>
			/// An int converts to float implicitly, so values above 2^24 can round: 16777217
			/// becomes 16777216.
			/// </summary>
			public override float ToFloat()
			{
				return _value;
			}

			public override int ToInt()
			{
				return _value;
			}

			public override bool ToBool()
			{
				return _value != 0;
			}

			public override string ToString()
			{
				return _value.ToString();
			}
		}

		private sealed class FloatNumber : ElementaryNumber
		{
			internal Single _value;
			public override ElementaryValueType ValueType
			{
				get { return ElementaryValueType.Float; }
			}

			public override float ToFloat()
			{
				return _value;
			}

			/// <summary>
			/// The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
			/// </summary>
			public override int ToInt()
			{
				return (Int32)_value;
			}

			public override bool ToBool()
			{
				return _value != 0.0f;
			}

			public override string ToString()
			{
				// Invariant culture keeps a dot as the decimal separator: 1.5 prints as "1.5" in
				// every locale.
				return _value.ToString(CultureInfo.InvariantCulture);
			}
		}


		private sealed class BoolNumber : ElementaryNumber
		{
			internal bool _value;
			public override ElementaryValueType ValueType
			{
				get { return ElementaryValueType.Bool; }
			}

			public override float ToFloat()
			{
				return (_value ? 1.0f : 0.0f);
			}

			public override int ToInt()
			{
				return (_value ? 1 : 0);
			}

			public override bool ToBool()
			{
				return _value;
			}

			/// <summary>
			/// The text is lowercase, unlike bool.ToString(), which yields "True" or "False".
			/// </summary>
			public override string ToString()
			{
				return _value ? "true" : "false";
			}
			
		}

		public abstract float ToFloat();
		public abstract int ToInt();
		public abstract bool ToBool();

		public static implicit operator ElementaryNumber(float value)
		{
			return Float(value);
		}
		public static implicit operator ElementaryNumber(int value)
		{
			return Int(value);
		}

		public static implicit operator ElementaryNumber(bool value)
		{
			return Bool(value);
		}
	}
}
