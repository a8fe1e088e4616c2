using System.Collections;
using GALRENO.Persistence.Auditing;
using GALRENO.UniformAppServices;
using NullableTypes;

namespace GALRENO.Persistence.Tests
{
	/// <summary>
	/// Root table ORDERS, with the aggregate table ORDERS_HIST (cascading inserts and deletes),
	/// lines (one-to-many into an array, and NeverAutoLoad into an ArrayList) and a note (one-to-one).
	/// </summary>
	public class Order : IHasRowLevelAuditing
	{
		public NullableInt32 Id;
		public string Name;
		public string Remark;
		public NullableDecimal Price;
		public NullableDateTime OrderDate;
		public NullableDateTime ShippedAt;
		public YesNoCharField Active;
		public TrueFalseCharField Shipped;
		public byte[] Memo;
		public string U_VERSION;
		public string HistoryNote;
		public OrderLine[] Lines;
		public ArrayList LineList;
		public OrderNote Note;
		public NullableDateTime CreateDate { get; set; }
		public NullableDateTime UpdateDate { get; set; }
	}

	public class OrderLine
	{
		public int LineId;
		public int OrderId;
		public int LineNo;
		public string Item;
	}

	public class OrderNote
	{
		public int OrderId;
		public string Text;
	}

	/// <summary>
	/// Its class map names a member the class does not have.
	/// </summary>
	public class BadMember
	{
		public int Id;
	}

	/// <summary>
	/// Has no class map.
	/// </summary>
	public class Unmapped
	{
	}
}
