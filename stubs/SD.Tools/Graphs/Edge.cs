// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Edge between two vertices of a graph.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	public class Edge<TVertex>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		/// <param name="isDirected">Whether the edge has a direction. Accepted for the callers: the graph holding the edge decides that.</param>
		public Edge(TVertex startVertex, TVertex endVertex, bool isDirected)
		{
			this.StartVertex = startVertex;
			this.EndVertex = endVertex;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the start vertex.
		/// </summary>
		public TVertex StartVertex { get; private set; }
		/// <summary>
		/// Gets the end vertex.
		/// </summary>
		public TVertex EndVertex { get; private set; }
		#endregion
	}
}
