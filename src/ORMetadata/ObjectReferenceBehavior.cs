namespace GALRENO.Persistence.ORMetadata
{
	/// <summary>
	/// Kind of parent-child relationship; the trailing comments name the reference class each kind
	/// carries.
	/// </summary>
	public enum ObjectRelationshipType
	{
		OneToOneRelationship,		// Will include an ObjectReference
		OneToManyRelationship,		// will include an ObjectCollectionreference
		ManyToManyRelationship		// Will include an ObjectMultiRefCollectionReference
	}

	/// <summary>
	/// Controls whether a referenced object is loaded along with its parent's detail or never
	/// loaded automatically.
	/// </summary>
	public enum ObjectReferenceAutoLoadingBehaviour
	{
		LoadOnParentDetailRetrieve,
		NeverAutoLoad	
	}

	public enum OrderByDirection
	{
		Ascending,
		Descending
	}
}
