// STAND-IN for the NullableTypes library, which is not served here. It holds only what
// GALRENO.Persistence calls: INullable.IsNull, and value types with Value and a constructor from
// the value, whose default is null; NullableDateTime's conversion from DateTime; DBNullConvert.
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

	public struct NullableBinary : INullable
	{
		private byte[] m_value;
		private bool m_bNotNull;

		public NullableBinary(byte[] value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		/// <summary>
		/// In this struct and in each one below, a default value is null. Reading Value when the
		/// value is null returns the type's default (null, false, zero or DateTime.MinValue). The
		/// NullableTypes library instead throws NullableNullValueException.
		/// </summary>
		public bool IsNull { get { return !m_bNotNull; } }

		public byte[] Value { get { return m_value; } }
	}

	public struct NullableBoolean : INullable
	{
		private bool m_value;
		private bool m_bNotNull;

		public NullableBoolean(bool value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public bool Value { get { return m_value; } }
	}

	public struct NullableDateTime : INullable
	{
		private DateTime m_value;
		private bool m_bNotNull;

		public NullableDateTime(DateTime value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public DateTime Value { get { return m_value; } }

		public static implicit operator NullableDateTime(DateTime value)
		{
			return new NullableDateTime(value);
		}
	}

	public struct NullableDecimal : INullable
	{
		private decimal m_value;
		private bool m_bNotNull;

		public NullableDecimal(decimal value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public decimal Value { get { return m_value; } }
	}

	public struct NullableDouble : INullable
	{
		private double m_value;
		private bool m_bNotNull;

		public NullableDouble(double value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public double Value { get { return m_value; } }
	}

	public struct NullableInt16 : INullable
	{
		private short m_value;
		private bool m_bNotNull;

		public NullableInt16(short value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public short Value { get { return m_value; } }
	}

	public struct NullableInt32 : INullable
	{
		private int m_value;
		private bool m_bNotNull;

		public NullableInt32(int value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public int Value { get { return m_value; } }
	}

	public struct NullableInt64 : INullable
	{
		private long m_value;
		private bool m_bNotNull;

		public NullableInt64(long value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public long Value { get { return m_value; } }
	}

	public struct NullableSingle : INullable
	{
		private float m_value;
		private bool m_bNotNull;

		public NullableSingle(float value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public float Value { get { return m_value; } }
	}

	public struct NullableString : INullable
	{
		private string m_value;
		private bool m_bNotNull;

		public NullableString(string value)
		{
			m_value = value;
			m_bNotNull = true;
		}

		public bool IsNull { get { return !m_bNotNull; } }

		public string Value { get { return m_value; } }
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
