namespace GALRENO.UniformAppServices
{
	/// <summary>
	/// A yes/no flag held in a one-character column as Y or N.
	/// </summary>
	public class YesNoCharField
	{
		private bool m_bYes;

		/// <summary>
		/// "Y", in either case, is yes; any other value is no.
		/// </summary>
		public YesNoCharField(string strValue)
		{
			m_bYes = (strValue.Trim().ToUpper() == "Y");
		}

		/// <summary>
		/// The column's character: Y or N.
		/// </summary>
		public override string ToString()
		{
			return m_bYes ? "Y" : "N";
		}
	}

	/// <summary>
	/// A true/false flag held in a one-character column as T or F.
	/// </summary>
	public class TrueFalseCharField
	{
		private bool m_bTrue;

		/// <summary>
		/// "T", in either case, is true; any other value is false.
		/// </summary>
		public TrueFalseCharField(string strValue)
		{
			m_bTrue = (strValue.Trim().ToUpper() == "T");
		}

		/// <summary>
		/// The column's character: T or F.
		/// </summary>
		public override string ToString()
		{
			return m_bTrue ? "T" : "F";
		}
	}
}
