namespace GALRENO.DataAccess
{
	/// <summary>
	/// Which page of a result to retrieve: the caller sets CurrentPage (from 1) and PageSize, and
	/// the retrieval sets the counts.
	/// </summary>
	public class PagingInfo
	{
		private int m_iCurrentPage;
		private int m_iPageSize;
		private int m_iPagedRecordCount;
		private int m_iActualRecordCount;
		private int m_iPageCount;

		public int CurrentPage
		{
			get { return m_iCurrentPage; }
			set { m_iCurrentPage = value; }
		}

		public int PageSize
		{
			get { return m_iPageSize; }
			set { m_iPageSize = value; }
		}

		/// <summary>
		/// The number of records on the page retrieved.
		/// </summary>
		public int PagedRecordCount
		{
			get { return m_iPagedRecordCount; }
			set { m_iPagedRecordCount = value; }
		}

		/// <summary>
		/// The number of records the query read.
		/// </summary>
		public int ActualRecordCount
		{
			get { return m_iActualRecordCount; }
			set { m_iActualRecordCount = value; }
		}

		public int PageCount
		{
			get { return m_iPageCount; }
			set { m_iPageCount = value; }
		}
	}
}
