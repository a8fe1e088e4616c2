using System;
using System.Globalization;

namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// Display strings for dates and times, in forms that DateTime.Parse reads back.
	/// </summary>
	public class DateFormatter
	{
		private DateFormatter(){}

		public static string GetFormattedDate(DateTime dt)
		{
			return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		public static string GetFormattedDateTime(DateTime dt)
		{
			return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static string GetFormattedTime(DateTime dt)
		{
			return dt.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
