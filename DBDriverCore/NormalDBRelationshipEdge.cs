using SD.Tools.Algorithmia.Graphs;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Edge of a CatalogModelGraph: a foreign key constraint from the foreign key side table (start) to the primary key side table (end).
	/// </summary>
	public class NormalDBRelationshipEdge : DirectedEdge<DBTable>
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="fkSide">The foreign key side table.</param>
		/// <param name="pkSide">The primary key side table.</param>
		/// <param name="fkConstraint">The foreign key constraint.</param>
		/// <param name="relationshipType">The type of the relationship.</param>
		public NormalDBRelationshipEdge(DBTable fkSide, DBTable pkSide, DBForeignKeyConstraint fkConstraint, DBRelationshipType relationshipType)
			: base(fkSide, pkSide)
		{
			this.FkConstraint = fkConstraint;
			this.RelationshipType = relationshipType;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the foreign key constraint.</summary>
		public DBForeignKeyConstraint FkConstraint { get; private set; }
		/// <summary>Gets the type of the relationship.</summary>
		public DBRelationshipType RelationshipType { get; private set; }
		#endregion
	}
}
