namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Type of a relationship between two tables, seen from the foreign key side.
	/// </summary>
	public enum DBRelationshipType
	{
		/// <summary>The foreign key fields aren't unique: m:1.</summary>
		NormalFkPkRelationship,
		/// <summary>The foreign key fields are the primary key or a unique constraint of their table: 1:1.</summary>
		NormalFkUqPkRelationship
	}
}
