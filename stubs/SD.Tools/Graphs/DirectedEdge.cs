// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Edge which runs from its start vertex to its end vertex.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	public class DirectedEdge<TVertex> : Edge<TVertex>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		public DirectedEdge(TVertex startVertex, TVertex endVertex) : base(startVertex, endVertex, true)
		{
		}
		#endregion
	}
}
