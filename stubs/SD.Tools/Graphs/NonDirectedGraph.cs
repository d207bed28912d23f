// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Graph whose edges have no direction: an edge is seen from both of its vertices.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class NonDirectedGraph<TVertex, TEdge> : GraphBase<TVertex, TEdge>
		where TEdge : Edge<TVertex>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public NonDirectedGraph() : base(false, true)
		{
		}
		#endregion
	}
}
