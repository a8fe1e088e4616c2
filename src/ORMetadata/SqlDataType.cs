using System;
namespace GALRENO.Persistence.ORMetadata
{
	/// <summary>
	/// Define a set of data types that can be used in a member map object
	/// to provide a "target" that it can be transalted to in P/SQL.
	/// </summary>
	public enum SqlDataType
	{
		// Unknown data type - for writable columns, this will result in a statement
		// being tossed up due to the ambiguity of the type.
		Unknown,

		// represents any numeric data value
		Numeric,
		Varchar,
		Date,
		DateTime,
		Time,
		Interval,
        
		// New for Y/N char fields
		YesNoCharField,
		/// <summary>
		/// Mapped values are converted from a database string into a TrueFalseCharField, just as
		/// YesNoCharField values are.
		/// </summary>
		TrueFalseCharField,

		// LongRaw for use on BLOB/clob column
		LongRaw
	}
}
