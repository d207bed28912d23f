namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a groupable model element.
	/// </summary>
	public enum GroupableModelElementChangeType
	{
		/// <summary>none</summary>
		None = 0,
		/// <summary>name</summary>
		Name,
		/// <summary>group name</summary>
		GroupName,
		/// <summary>fields</summary>
		Fields,
		/// <summary>field indexes</summary>
		FieldIndexes,
		/// <summary>identifying fields</summary>
		IdentifyingFields,
		/// <summary>unique constraints</summary>
		UniqueConstraints,
		/// <summary>relationships</summary>
		Relationships,
		/// <summary>fields mapped onto related fields</summary>
		FieldsMappedOntoRelatedFields,
		/// <summary>discriminator value</summary>
		DiscriminatorValue,
		/// <summary>inheritance type</summary>
		InheritanceType,
		/// <summary>inheritance hierarchy</summary>
		InheritanceHierarchy,
		/// <summary>super type</summary>
		SuperType,
		/// <summary>is abstract</summary>
		IsAbstract,
		/// <summary>return element</summary>
		ReturnElement
	}
}
