namespace GALRENO.Persistence.QueryObjects
{
	public class SearchByExample : ISearchCondition
	{
		private object m_exampleObject;

		public SearchByExample(object exampleObj)
		{
			m_exampleObject = exampleObj;
		}

		public object ExampleObject
		{
			get
			{
				return m_exampleObject;
			}
			set
			{
				m_exampleObject = value;
			}
		}

		#region ISearchCondition Members

		public string GetSearchConditionSql()
		{
			return null;
		}

		#endregion
	}
}
