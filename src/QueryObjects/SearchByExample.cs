using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	/// <summary>
	/// Builds an equality search from an example object, one condition per read-table member that
	/// holds a value.
	/// </summary>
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

		/// <summary>
		/// One equality per read-table member that holds a value in the example object, joined by
		/// AND; null when none holds one.
		/// </summary>
		public string GetSearchConditionSql()
		{
			ClassToDbMap classMap = ORMetadataServer.GetClassToDbMap(m_exampleObject.GetType());
			Expression expression = new Expression();

			foreach (MemberToColumnMap memberMap in classMap.GetReadTableMemberMaps())
			{
				// A null string means the member is unset and is skipped. A value is formatted as
				// a SQL literal for the column's data type before comparison.
				string strValue = ValueMapper.ObjectValueToString(m_exampleObject, memberMap);
				if (strValue != null)
				{
					expression.AppendBasicPredicate(memberMap.ColumnName, ValueComparisonOperator.EqualTo,
						ValueMapper.SqlFormatInputValueForSelect(strValue, memberMap.SqlDataType));
				}
			}

			// Delegating here means an example with no set members yields null instead of "WHERE
			// ".
			return new SearchByExpression(expression).GetSearchConditionSql();
		}

		#endregion
	}
}
