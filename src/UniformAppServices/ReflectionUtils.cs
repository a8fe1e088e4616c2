using System;
using System.Reflection;
using System.Text;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// Reads and sets public fields and properties by name.
	/// </summary>
	public class ReflectionUtils
	{
		private ReflectionUtils(){}

		/// <summary>
		/// Reads the named field or property, as memberType says; other member types throw.
		/// </summary>
		public static object GetNamedMemberValue(object obj, string strMemberName, MemberTypes memberType)
		{
			switch (memberType)
			{
				case MemberTypes.Field:
					return GetFieldValue(obj, strMemberName);
				case MemberTypes.Property:
					return obj.GetType().GetProperty(strMemberName).GetValue(obj, null);
				default:
					throw new UniformException("Only fields and properties can be read by name.");
			}
		}

		public static void SetNamedMemberValue(object obj, string strMemberName, MemberTypes memberType, object value)
		{
			SetNamedMemberValue(obj, strMemberName, memberType, value, null);
		}

		/// <summary>
		/// Sets the named field or property, as memberType says. A value of another type than the
		/// member's is converted: by the binder when one is given, else by Convert.ChangeType (database
		/// numbers arrive as decimals).
		/// </summary>
		public static void SetNamedMemberValue(object obj, string strMemberName, MemberTypes memberType, object value,
			TypeBinder typeBinder)
		{
			switch (memberType)
			{
				case MemberTypes.Field:
					FieldInfo field = obj.GetType().GetField(strMemberName);
					field.SetValue(obj, convertValue(value, field.FieldType, typeBinder));
					break;
				case MemberTypes.Property:
					PropertyInfo property = obj.GetType().GetProperty(strMemberName);
					property.SetValue(obj, convertValue(value, property.PropertyType, typeBinder), null);
					break;
				default:
					throw new UniformException("Only fields and properties can be set by name.");
			}
		}

		public static object GetFieldValue(object obj, string strFieldName)
		{
			return obj.GetType().GetField(strFieldName).GetValue(obj);
		}

		public static void SetFieldValue(object obj, string strFieldName, object value)
		{
			SetNamedMemberValue(obj, strFieldName, MemberTypes.Field, value);
		}

		private static object convertValue(object value, Type type, TypeBinder typeBinder)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (typeBinder != null)
			{
				return typeBinder.ChangeType(value, type);
			}
			return Convert.ChangeType(value, type);
		}
	}

	/// <summary>
	/// The conversion for BLOB/LONG RAW column values: the bytes stay bytes for a byte array member
	/// and are read as UTF-8 text for a string member.
	/// </summary>
	public class TypeBinder
	{
		public object ChangeType(object value, Type type)
		{
			if (value is byte[] && type == typeof(string))
			{
				return Encoding.UTF8.GetString((byte[])value);
			}
			return Convert.ChangeType(value, type);
		}
	}
}
