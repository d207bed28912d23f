namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Relationship between two elements seen as a left and a right side.
	/// </summary>
	public interface IRelationshipEdge
	{
		/// <summary>Gets the full name of the left side element.</summary>
		string LeftVertexFullName { get; }
		/// <summary>Gets the full name of the right side element.</summary>
		string RightVertexFullName { get; }
		/// <summary>Gets the navigator on the left side.</summary>
		string LeftNavigator { get; }
		/// <summary>Gets the navigator on the right side.</summary>
		string RightNavigator { get; }
		/// <summary>Gets the full description.</summary>
		string FullDescription { get; }
		/// <summary>Gets the relationship type.</summary>
		EntityRelationshipType RelationshipType { get; }
		/// <summary>Gets the quantifier of the left side, e.g. 0..1.</summary>
		string LeftQuantifierString { get; }
		/// <summary>Gets the quantifier of the right side, e.g. 1..*.</summary>
		string RightQuantifierString { get; }
		/// <summary>Gets whether the relationship is in the model only.</summary>
		bool ModelOnly { get; }
	}
}
