/*
 * Names five transaction isolation levels, Chaos first and Serializable last.
 */
namespace GALRENO.Persistence
{
	public enum TransactionIsolationLevel
	{
		Chaos,
		ReadUncommitted,
		ReadCommitted,
		RepeatableRead,
		Serializable
	}
}
