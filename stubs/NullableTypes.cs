// STAND-IN for the NullableTypes library, which is not served here. It holds only what
// GALRENO.Persistence calls: INullable.IsNull, each type's Value and its constructor from the value
// (the constructor without one gives a null value), NullableDateTime's conversion from DateTime,
// and DBNullConvert.
using System;

namespace NullableTypes
{
	/// <summary>
	/// A value that may be null.
	/// </summary>
	public interface INullable
	{
		bool IsNull {get;}
	}

	/// <summary>
	/// The state the types below share: a value, or null.
	/// </summary>
	public abstract class NullableValue<T> : INullable
	{
		private T m_value;
		private bool m_bNotNull;

		protected NullableValue()
		{
		}

		protected NullableValue(T value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull
		{
			get { return !m_bNotNull; }
		}

		public T Value
		{
			get { return m_value; }
		}
	}

	public class NullableBinary : NullableValue<byte[]>
	{
		public NullableBinary() {}
		public NullableBinary(byte[] value) : base(value) {}
	}

	public class NullableBoolean : NullableValue<bool>
	{
		public NullableBoolean() {}
		public NullableBoolean(bool value) : base(value) {}
	}

	public class NullableDateTime : NullableValue<DateTime>
	{
		public NullableDateTime() {}
		public NullableDateTime(DateTime value) : base(value) {}

		public static implicit operator NullableDateTime(DateTime value)
		{
			return new NullableDateTime(value);
		}
	}

	public class NullableDecimal : NullableValue<decimal>
	{
		public NullableDecimal() {}
		public NullableDecimal(decimal value) : base(value) {}
	}

	public class NullableDouble : NullableValue<double>
	{
		public NullableDouble() {}
		public NullableDouble(double value) : base(value) {}
	}

	public class NullableInt16 : NullableValue<short>
	{
		public NullableInt16() {}
		public NullableInt16(short value) : base(value) {}
	}

	public class NullableInt32 : NullableValue<int>
	{
		public NullableInt32() {}
		public NullableInt32(int value) : base(value) {}
	}

	public class NullableInt64 : NullableValue<long>
	{
		public NullableInt64() {}
		public NullableInt64(long value) : base(value) {}
	}

	public class NullableSingle : NullableValue<float>
	{
		public NullableSingle() {}
		public NullableSingle(float value) : base(value) {}
	}

	public class NullableString : NullableValue<string>
	{
		public NullableString() {}
		public NullableString(string value) : base(value) {}
	}
}

namespace NullableTypes.HelperFunctions
{
	/// <summary>
	/// Converts database values to NullableTypes: DBNull or null gives a null value.
	/// </summary>
	public class DBNullConvert
	{
		private DBNullConvert(){}

		public static NullableBoolean ToNullableBoolean(object value)
		{
			return (value == null || value is DBNull) ? new NullableBoolean() : new NullableBoolean(Convert.ToBoolean(value));
		}

		public static NullableDateTime ToNullableDateTime(object value)
		{
			return (value == null || value is DBNull) ? new NullableDateTime() : new NullableDateTime(Convert.ToDateTime(value));
		}

		public static NullableDecimal ToNullableDecimal(object value)
		{
			return (value == null || value is DBNull) ? new NullableDecimal() : new NullableDecimal(Convert.ToDecimal(value));
		}

		public static NullableDouble ToNullableDouble(object value)
		{
			return (value == null || value is DBNull) ? new NullableDouble() : new NullableDouble(Convert.ToDouble(value));
		}

		public static NullableInt16 ToNullableInt16(object value)
		{
			return (value == null || value is DBNull) ? new NullableInt16() : new NullableInt16(Convert.ToInt16(value));
		}

		public static NullableInt32 ToNullableInt32(object value)
		{
			return (value == null || value is DBNull) ? new NullableInt32() : new NullableInt32(Convert.ToInt32(value));
		}

		public static NullableInt64 ToNullableInt64(object value)
		{
			return (value == null || value is DBNull) ? new NullableInt64() : new NullableInt64(Convert.ToInt64(value));
		}

		public static NullableSingle ToNullableSingle(object value)
		{
			return (value == null || value is DBNull) ? new NullableSingle() : new NullableSingle(Convert.ToSingle(value));
		}

		public static NullableString ToNullableString(object value)
		{
			return (value == null || value is DBNull) ? new NullableString() : new NullableString(Convert.ToString(value));
		}
	}
}
