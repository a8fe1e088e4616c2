using System;
using GALRENO.UniformAppServices;
using LogService = GALRENO.UniformAppServices.LogService;
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence
{
	/// <summary>
	/// Static conversions between member values and database values or SQL literal text, driven by
	/// each member's SqlDataType.
	/// </summary>
	public class ValueMapper
	{
		private ValueMapper(){}


		public static void SetObjectValueFromDatabaseValue(
			object targetObject, 
			object databaseValue, 
			MemberToColumnMap memberMap)
		{
			// Any failure in conversion or assignment is rethrown as a PersistenceException that
			// names the member and keeps the original as the inner exception.
			try
			{                           
				// Do not attempt to translate a NULL/DBNull value from the database
				if (databaseValue == null)
				{
					return;
				}
                
				TypeBinder typeBinder = null;

				// database value is now set - put this value into the 
				// property specified in the MemberToColumnMap object (this is
				// a Reflection-driven operation)
				if (memberMap.SqlDataType == SqlDataType.LongRaw)
				{
					// Only LongRaw members get a TypeBinder; all others pass null to
					// SetNamedMemberValue.
					typeBinder = new TypeBinder();
				}

                //Remove invalid Xml characters
				if ((memberMap.SqlDataType == SqlDataType.Varchar) && (memberMap.PreserveIllegalXmlCharacters == false))
				{
					// The cast assumes a Varchar column yields a string; any other value throws
					// and is wrapped by the catch.
					databaseValue = XmlUtils.RemoveInvalidXmlChars((String)databaseValue);
				}
				
				// if the property is a "NullableTypes" value type, we need to change its
				// type from string to the appropriate NullableTypes type
				if (memberMap.Type.Namespace.IndexOf("NullableTypes") >= 0) 
				{                   
					// This test matches any type whose namespace contains "NullableTypes". It runs
					// before the char-field checks, so such a member mapped as a char field
					// reaches them holding a NullableType rather than a string, and throws.
					databaseValue = ValueMapper.CastToNullableType(databaseValue, memberMap.Type);
				}
				// Char-field members must read a string; any other value raises an
				// ORMetadataException, which the catch wraps.
				if (memberMap.SqlDataType == SqlDataType.YesNoCharField)
				{    
					// Cast the string to a yes-no char field
					if (databaseValue is string)
					{
						databaseValue = new YesNoCharField((string)databaseValue);
					}
					else
					{
						throw new ORMetadataException("The member map \"" + memberMap.MemberName + "\"" +
							" is marked as a YesNoCharField but the underlying database column \"" +
							memberMap.ColumnName + "\"" + " is not a VARCHAR.");
					}
				}

				if (memberMap.SqlDataType == SqlDataType.TrueFalseCharField)
				{    
					// Cast the string to a true-false char field
					if (databaseValue is string)
					{
						databaseValue = new TrueFalseCharField((string)databaseValue);
					}
					else
					{
						throw new ORMetadataException("The member map \"" + memberMap.MemberName + "\"" +
							" is marked as a TrueFalseCharField but the underlying database column \"" +
							memberMap.ColumnName + "\"" + " is not a VARCHAR.");
					}
				}

				// Reflection is used to mutate (set the value of) the field/property provided
				// by the "targetObject" and "memberMap" parameters
				ReflectionUtils.SetNamedMemberValue(
					targetObject, 
					memberMap.MemberName, 
					memberMap.MemberType, 
					databaseValue, 
					typeBinder);
			}
			catch (Exception exception)
			{
				throw new PersistenceException("Failed to set value of object member \"" + 
					memberMap.MemberName + "\".",
					exception);
			}
		}      
      
		// This method can be used to convert a member value into a representation suitable
		// to be placed into a SQL statement w/o breaking the system.
		// Strings will be wrapped in apostrophes, DateTimes and formatted to SQL or
		// converted to a "null" representation (if they are not initialized, etc.).
		public static string ObjectValueToSqlFormattedString(object targetObject, MemberToColumnMap memberMap)
		{ 
			// Formats with the member map's own SqlDataType; the overload below lets the caller
			// supply the type instead.
			object oMemberValue = memberMap.ReadMemberValue(targetObject);
			return memberValueToSqlFormattedString(oMemberValue, memberMap.SqlDataType);
		}

		public static string ObjectValueToSqlFormattedString(object targetObject, MemberToColumnMap memberMap, SqlDataType sqlDataType)
		{ 
			object oMemberValue = memberMap.ReadMemberValue(targetObject);
			return memberValueToSqlFormattedString(oMemberValue, sqlDataType);
		}

		// This is used to go from a property value to a string value, to generate a 
		// string that can be used as part of a WHERE FROM SQL statement
		public static string ObjectValueToString(object targetObject, MemberToColumnMap memberMap)
		{
			// Unlike the SQL-formatting methods, this returns null rather than "NULL", and strings
			// are neither quoted nor escaped.
			object objectValue = memberMap.ReadMemberValue(targetObject);

			// Don't bother to build an SQL condition if the 
			// value of the object is NULL.
			if (objectValue == null)
			{
				return null;
			}

			if (objectValue is NullableTypes.INullable)
			{
				return NullableTypeValueAsString((NullableTypes.INullable)objectValue, memberMap.SqlDataType);
			}

			string strVal = null;
			if (memberMap.SqlDataType == SqlDataType.Date || 
				memberMap.SqlDataType == SqlDataType.DateTime || 
				memberMap.SqlDataType == SqlDataType.Time)
			{
				// Date-mapped members must hold a plain DateTime here; NullableDateTime values
				// were handled above.
				DateTime dateTimeVal = (DateTime) objectValue;
				strVal = dateTimeAsString(dateTimeVal, memberMap.SqlDataType);
			}
			else
			{
				strVal = objectValue.ToString(); 
			}
			return strVal;
		}
            
		// defined to switch on different types of NullableTypes objects
		// and return a string value as the result.  This method is necessary because not all NullableTypes
		// types share a common interface for returning their valeus (i.e. NullableByte, NullableBinary)
		public static string NullableTypeValueAsString(NullableTypes.INullable nullable, SqlDataType sqlDataType)
		{
			// A null NullableType gives null, the same result ObjectValueToString returns.
			if (nullable.IsNull)
			{
				return null;
			}

			string strVal = null;
			if (nullable is NullableTypes.NullableDateTime)
			{
				strVal = dateTimeAsString(((NullableTypes.NullableDateTime)nullable).Value, sqlDataType);
			}
			else
			{
				strVal = nonDateTimeNullableTypeAsString(nullable);
			}
			return strVal;
		}

		// Translates a DateTime to a formatted date string (or a variant with date and time, based on what it's mapped to)
		private static string dateTimeAsString(DateTime datVal, SqlDataType sqlDataType)
		{
			string strVal = null;
			switch(sqlDataType)
			{
				case SqlDataType.Date:			
					strVal = DateFormatter.GetFormattedDate(datVal); 
					break;
				case SqlDataType.DateTime:
					strVal = DateFormatter.GetFormattedDateTime(datVal); 
					break;
				case SqlDataType.Time:
					strVal = DateFormatter.GetFormattedTime(datVal);
					break;
				default:
					// Only Date, DateTime and Time are valid here.
					throw new ArgumentOutOfRangeException("Non-DateTime SqlType was passed to dateTimeAsString.");
			}
			return strVal;
		}


		/// <summary>
		/// Returns SQL literal text. Null input becomes the unquoted keyword NULL, and character
		/// types have their apostrophes escaped by SqlFormatter before the value is wrapped in
		/// apostrophes.
		/// </summary>
		public static string SqlFormatInputValueForSelect(string strInputValue, SqlDataType sqlDataType)
		{
			if (strInputValue == null)
			{
				return "NULL";
			}

			string strFormattedVal = null;

			// Date input is parsed with DateTime.Parse under the current culture and then
			// re-emitted, so only the parsed value reaches the SQL; unparseable text throws a
			// FormatException.
			if (sqlDataType == SqlDataType.Date || 
				sqlDataType == SqlDataType.DateTime ||
				sqlDataType == SqlDataType.Time)
			{
				// datetime value, make sure it's a valid datetime object first
				System.DateTime dt = System.DateTime.Parse(strInputValue);

				// if we got here, it's a valid date or time object and we should format it based on known values (this avoids
				// passing thru the input values, risking SQL injection)
				strFormattedVal = sqlFormatDateTime(dt, sqlDataType);
			}
			else
			{
				switch (sqlDataType)
				{
					case SqlDataType.Varchar:
					case SqlDataType.YesNoCharField:
					case SqlDataType.TrueFalseCharField:              
						strFormattedVal = sqlFormatVarcharValue(strInputValue);
						break;
					// Numeric text must parse as a Double; on failure a warning is logged and the
					// parse exception propagates to the caller.
					case SqlDataType.Numeric:							
						// Test the numeric value
						try
						{
							// Validate numeric input values; a value that cannot be parsed
							// is logged and the exception is rethrown.
							double nTest = System.Double.Parse(strInputValue);
						}
						catch
						{
							LogService.ProcessScopedLog.Warn(
								"SqlFormatInputValueForSelect numeric value is not a valid number, possible SQL Injection.");
							throw;
						}
						// The input string itself is emitted, not the parsed Double, so its
						// original formatting is kept.
						strFormattedVal = strInputValue;
						break;
					default:
						// take the input value verbatim, hoping that it is properly
						// formatted for inclusion in a SQL statement
						strFormattedVal = strInputValue;
						break;
				}
			}
			return strFormattedVal;
		}

		// This is a handy method that takes an array of strings and "pseudo" SqlFormats them
		// in the style that valueMapper.SqlFormatInputValueForSelect formats single strings.
		public static string[] SqlFormatInputValueForSelect(string[] strInputValueArray, SqlDataType sqlDataType)
		{
			// Each element is formatted independently, so a null element becomes NULL; a null
			// array throws on Length.
			string[] retArray = new string[strInputValueArray.Length];

			for (int i=0; i < strInputValueArray.Length; i++) 
			{
				retArray[i] = ValueMapper.SqlFormatInputValueForSelect(strInputValueArray[i], sqlDataType);
			}
			return retArray;
		}

		// Method to cast a "NullableType" to the proper Nullable Type value, so the value can
		// be properly inserted into a NullableType property on an object
		public static object CastToNullableType(object obj, Type type)
		{ 
			// Dispatches on the exact NullableTypes type; NullableBinary and any unlisted type
			// throw a PersistenceException.
			if (type == typeof(NullableTypes.NullableDateTime))
			{
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableDateTime(obj);
			}
			else if (type == typeof(NullableTypes.NullableBinary))
			{  
				throw new PersistenceException("NullableBinary not supported."); 
			}
			else if (type == typeof(NullableTypes.NullableBoolean))
			{ 
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableBoolean(obj);
			}
			else if (type == typeof(NullableTypes.NullableDecimal))
			{ 
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableDecimal(obj);
			}
			else if (type == typeof(NullableTypes.NullableDouble))
			{
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableDouble(obj);
			}
			else if (type == typeof(NullableTypes.NullableInt16 ))
			{                     
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableInt16(obj);
			}
			else if (type == typeof(NullableTypes.NullableInt32 ))
			{           
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableInt32(obj);
			}
			else if (type == typeof(NullableTypes.NullableInt64 ))
			{                     
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableInt64(obj);
			}
			else if (type == typeof(NullableTypes.NullableSingle))
			{ 
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableSingle(obj);
			}
			else if (type == typeof(NullableTypes.NullableString))
			{  
				return NullableTypes.HelperFunctions.DBNullConvert.ToNullableString(obj);
			}
			else
			{
				throw new PersistenceException("Unsupported NullableType.");
			}
		}


		//===============================================================================
		//
		// Private Methods
		//
		//===============================================================================
		// Converts a custom member value to a string formatted for SQL
		private static string memberValueToSqlFormattedString(object value, SqlDataType sqlDataType)
		{
			string strOutputValue = null;
			// Null becomes the SQL keyword NULL, and NullableTypes are unpacked before the
			// SqlDataType is consulted.
			if (value == null)
			{
				return "NULL";
			}

			if (value is NullableTypes.INullable)
			{
				return sqlFormatNullableType((NullableTypes.INullable)value, sqlDataType);
			}

			// Date-mapped members must hold a DateTime here, or the cast throws an
			// InvalidCastException.
			if (sqlDataType == SqlDataType.Date || sqlDataType == SqlDataType.DateTime || sqlDataType == SqlDataType.Time)
			{
				// datetime value, make sure it's a valid datetime object first
				DateTime dt = (DateTime)value;

				// if we got here, it's a valid date or time object
				strOutputValue = sqlFormatDateTime(dt, sqlDataType);
			}
			else
			{
				// Normal non-DateTime, non-NullableType object or a non-nullableTypes-based yes-no char field value.
				string strVal = value.ToString();
				switch (sqlDataType)
				{
					case SqlDataType.Varchar:
					case SqlDataType.YesNoCharField:
					case SqlDataType.TrueFalseCharField:
						strOutputValue = sqlFormatVarcharValue(strVal); 
						break;
					// Numeric values are emitted unquoted through ToString(), which uses the
					// current culture.
					case SqlDataType.Numeric:
						strOutputValue = strVal;
						break;
					default:
						// SqlDataType not specified and no CLR Type [explicitly] known to represent that type of value
						strOutputValue = strVal; //take the input value verbosely...
						break;
				}
			}
			return strOutputValue;
		}

		// Formats a " regular" variable-length character string as a variable-length sql 
		// string, by escaping any ' characters and then wrapping the result inside of ' chars
		private static string sqlFormatVarcharValue(string strValue)
		{
			if (strValue == null)
			{
				return "NULL";
			}

			// Escaping must come before wrapping; in the reverse order the wrapping apostrophes
			// would be escaped as well.
			strValue = SqlFormatter.EscapeApostrophes(strValue);
			strValue = SqlFormatter.WrapStringWithApostrophes(strValue);
			return strValue;
		}

		// Formats a .net DateTime to sql DateTime, as dictated by the database type mapping
		private static string sqlFormatDateTime(DateTime datVal, SqlDataType sqlDataType)
		{
			string strVal = null;
			switch(sqlDataType)
			{
				case SqlDataType.Date:
					strVal = SqlFormatter.DateAsOraToDateString(datVal);
					break;
				case SqlDataType.DateTime:
					strVal = SqlFormatter.DateTimeAsOraToDateString(datVal);
					break;
				case SqlDataType.Time:
					strVal = SqlFormatter.TimeAsOraToDateString(datVal);
					break;
				default:
					throw new PersistenceException("Non-DateTime SqlType was passed to sqlFormatDateTime().");
			}
			return strVal;
		} 

		private static string sqlFormatNullableType(NullableTypes.INullable nullable, SqlDataType sqlDataType)
		{
			if (nullable.IsNull)
			{
				return "NULL";
			}
          
			// different kind of nullable object, switch to find the correct 
			// kind and un-pack it for use in a SQL statemnet
			string strOutputValue = null;
			if (nullable is NullableTypes.NullableDateTime)
			{                               
				strOutputValue = sqlFormatDateTime(((NullableTypes.NullableDateTime)nullable).Value, sqlDataType);
			}
			else
			{
				strOutputValue = nonDateTimeNullableTypeAsString(nullable);

				// Handle Varchar types:
				if (sqlDataType == SqlDataType.Varchar)
				{
					strOutputValue = sqlFormatVarcharValue(strOutputValue);
				}
			}
			return strOutputValue;
		}

		/// <summary>
		/// Unpacks any supported NullableType except NullableDateTime through ToString(); both
		/// callers test IsNull before calling.
		/// </summary>
		private static string nonDateTimeNullableTypeAsString(NullableTypes.INullable nullable)
		{
			string str;
			if (nullable is NullableTypes.NullableBinary)
			{
				str = ((NullableTypes.NullableBinary)nullable).Value.ToString();
			}
			else if (nullable is NullableTypes.NullableBoolean)
			{
				str = ((NullableTypes.NullableBoolean)nullable).Value.ToString();
			}
			else if (nullable is NullableTypes.NullableDecimal)
			{
				NullableTypes.NullableDecimal nullableDecimal = (NullableTypes.NullableDecimal)nullable;
				str = nullableDecimal.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableDouble)
			{
				NullableTypes.NullableDouble nullableDouble = (NullableTypes.NullableDouble)nullable;
				str = nullableDouble.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableInt16)
			{
				NullableTypes.NullableInt16 nullableInt16 = (NullableTypes.NullableInt16)nullable;
				str = nullableInt16.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableInt32)
			{
				NullableTypes.NullableInt32 nullableInt32 = (NullableTypes.NullableInt32)nullable;
				str = nullableInt32.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableInt64)
			{
				NullableTypes.NullableInt64 nullableInt64 = (NullableTypes.NullableInt64)nullable;
				str = nullableInt64.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableSingle)
			{
				NullableTypes.NullableSingle nullableSingle = (NullableTypes.NullableSingle)nullable;
				str = nullableSingle.Value.ToString();
			}
			else if (nullable is NullableTypes.NullableString)
			{
				NullableTypes.NullableString nullableString = (NullableTypes.NullableString)nullable;
				str = nullableString.Value.ToString();
			}
			else
			{
				throw new PersistenceException("Unsupported NullableType.");
			}
			return str;
		}
	}
}
