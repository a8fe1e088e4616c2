namespace GALRENO.UniformAppServices
{
	public class StringUtils
	{
		private StringUtils(){}

		/// <summary>
		/// True for a null or an empty string.
		/// </summary>
		public static bool StringIsNullOrEmpty(string str)
		{
			return (str == null || str.Length == 0);
		}
	}
}
