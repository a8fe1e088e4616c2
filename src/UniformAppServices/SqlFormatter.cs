using System;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// Oracle SQL literals for strings and dates.
	/// </summary>
	public class SqlFormatter
	{
		private SqlFormatter(){}

		public static string EscapeApostrophes(string str)
		{
			return str.Replace("'", "''");
		}

		public static string WrapStringWithApostrophes(string str)
		{
			return "'" + str + "'";
		}

		/// <summary>
		/// TO_DATE('2024-01-31', 'YYYY-MM-DD')
		/// </summary>
		public static string DateAsOraToDateString(DateTime dt)
		{
			return "TO_DATE('" + DateFormatter.GetFormattedDate(dt) + "', 'YYYY-MM-DD')";
		}

		/// <summary>
		/// TO_DATE('2024-01-31 13:45:00', 'YYYY-MM-DD HH24:MI:SS')
		/// </summary>
		public static string DateTimeAsOraToDateString(DateTime dt)
		{
			return "TO_DATE('" + DateFormatter.GetFormattedDateTime(dt) + "', 'YYYY-MM-DD HH24:MI:SS')";
		}

		/// <summary>
		/// TO_DATE('13:45:00', 'HH24:MI:SS')
		/// </summary>
		public static string TimeAsOraToDateString(DateTime dt)
		{
			return "TO_DATE('" + DateFormatter.GetFormattedTime(dt) + "', 'HH24:MI:SS')";
		}
	}
}
