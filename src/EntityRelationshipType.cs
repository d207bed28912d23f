namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of a relationship between two entities, seen from its start entity.
	/// </summary>
	public enum EntityRelationshipType
	{
		/// <summary>1:1</summary>
		OneToOne = 0,
		/// <summary>1:n</summary>
		OneToMany,
		/// <summary>m:1</summary>
		ManyToOne,
		/// <summary>m:n</summary>
		ManyToMany,
		/// <summary>not (yet) known</summary>
		Undefined
	}
}
