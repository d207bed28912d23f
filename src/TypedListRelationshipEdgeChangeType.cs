namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Enumeration of typed list relationship edge change types
	/// </summary>
	public enum TypedListRelationshipEdgeChangeType
	{
		JoinHint = 0
	}
}
