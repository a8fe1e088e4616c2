using GALRENO.Persistence.ORMetadata;
using GALRENO.UniformAppServices;

namespace GALRENO.Persistence.Auditing
{
	/// <summary>
	/// Provides a contract for all classes that support row-level auditing.  Sipmly provide
	/// opportunity set a Created and Updated DateTime when persisted, if the object supports it.
	/// </summary>
	public interface IHasRowLevelAuditing
	{
		// Set the updated date when the object is persisted
		NullableTypes.NullableDateTime UpdateDate {set;}

		// Set the create date when the object is created
		NullableTypes.NullableDateTime CreateDate {set;}
	}
}
