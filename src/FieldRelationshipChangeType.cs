namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a field relationship.
	/// </summary>
	public enum FieldRelationshipChangeType
	{
		/// <summary>foreign key field</summary>
		ForeignKeyField = 0
	}
}
