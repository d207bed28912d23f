using SD.Tools.Algorithmia.Graphs;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Graph of tables (vertices) and the foreign key constraints between them (edges, from the foreign key side to the primary key side).
	/// </summary>
	public class CatalogModelGraph : DirectedGraph<DBTable, NormalDBRelationshipEdge>
	{
	}
}
