// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Edge without a direction between two vertices.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	public class NonDirectedEdge<TVertex> : Edge<TVertex>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		public NonDirectedEdge(TVertex startVertex, TVertex endVertex) : base(startVertex, endVertex, false)
		{
		}
		#endregion
	}
}
