/*
 * One-to-one reference that differs from its base only by reporting OneToOneRelationship.
 */
namespace GALRENO.Persistence.ORMetadata
{
	public class OneToOneObjectReference : ObjectReference
	{
		public OneToOneObjectReference()
		{
		}

		/// <summary>
		/// Passes the type name and Join to ObjectReference, which resolves the type through
		/// TypeLoader.
		/// </summary>
		public OneToOneObjectReference(string strAssemblyQualifiedTypeName, Join join)
			: base(strAssemblyQualifiedTypeName, join)
		{
		}

		public override ObjectRelationshipType ObjectRelationshipType
		{
			get
			{
				return ObjectRelationshipType.OneToOneRelationship;
			}
		}
	}


} //end namespace
