/*
 * Contracts for producing SQL text: whole statements, and search-condition fragments.
 */
using GALRENO.Persistence.ORMetadata;

namespace GALRENO.Persistence.QueryObjects
{
	public interface ISqlStatement 
	{
		string GetSql();
	}

	public interface ISearchCondition 
	{
		string GetSearchConditionSql();
	}
}
