namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// ObjectChangeType parameter for changeNotifier.ObjectChanged.
	/// </summary>
	public enum ObjectChangeType
	{
		/// <summary>Any change on an entity's core properties.</summary>
		EntityCore = 0,
		/// <summary>Any change on an entity.</summary>
		EntityComplete,
		/// <summary>A change in one of the entity's fields</summary>
		EntityFields,
		/// <summary>A change in the entity's relation sub set.</summary>
		EntityRelations,
		/// <summary>A change in the entity's custom properties sub set.</summary>
		EntityCustomProperties,
		/// <summary>A change in the entity's related entity fields (relevant when 1:1 relations are inspected)</summary>
		EntityFieldsOnRelatedEntityFields,
		/// <summary>A change in hierarchy data</summary>
		EntityHierarchyData,
		/// <summary>A change in contained element collection of related/sibling/parent entities</summary>
		EntityContainedElements,
		/// <summary>Any change on an typedlist's core properties.</summary>
		TypedListCore,
		/// <summary>Any change on an typedlist's complete data set.</summary>
		TypedListComplete,
		/// <summary>Any change in an typedlist's field element sub set.</summary>
		TypedListFields,
		/// <summary>A change in the TypedList's custom properties sub set.</summary>
		TypedListCustomProperties,
		/// <summary>A change in the TypedList's entity alias differs.</summary>
		TypedListEntityAlias,
		/// <summary>Any change on an typedView core </summary>
		TypedViewCore,
		/// <summary>Any change on an typedView complete set</summary>
		TypedViewComplete,
		/// <summary>A change in the TypedView's field sub set</summary>
		TypedViewFields,
		/// <summary>A change in the TypedView's custom properties sub set</summary>
		TypedViewCustomProperties,
		/// <summary>A change in the spCall's core properties.</summary>
		SPCallCore,
		/// <summary>A change in one of the spCall's complete sub sets </summary>
		SPCallComplete,
		/// <summary>A change in the SPCall's parameters sub set</summary>
		SPCallParameters,
		/// <summary>A change in the SPCall's custom properties sub set</summary>
		SPCallCustomProperties
	};
}
