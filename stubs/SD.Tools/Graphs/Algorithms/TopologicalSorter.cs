// Replaces SD.Tools.Algorithmia (Graphs.Algorithms): stand-in written from its callers.
using System;
using System.Collections.Generic;

namespace SD.Tools.Algorithmia.Graphs.Algorithms
{
	/// <summary>
	/// Sorts the vertices of a directed graph topologically: a vertex comes after all vertices its edges end at, so for an edge A -> B, B comes
	/// before A. With reverse set, A comes before B.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class TopologicalSorter<TVertex, TEdge>
		where TEdge : Edge<TVertex>
	{
		#region Class Member Declarations
		private readonly GraphBase<TVertex, TEdge> _graph;
		private readonly bool _reverseEndResult;
		private Dictionary<TVertex, bool> _isDonePerVisitedVertex;	// false while the vertex's edges are being followed, true when it's sorted.
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="graph">The graph to sort.</param>
		/// <param name="reverseEndResult">If true, the sort result is reversed: for an edge A -> B, A comes before B.</param>
		public TopologicalSorter(GraphBase<TVertex, TEdge> graph, bool reverseEndResult = false)
		{
			_graph = graph;
			_reverseEndResult = reverseEndResult;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sorts the graph. The result is in SortResults.
		/// </summary>
		/// <exception cref="InvalidOperationException">when the graph has a cycle and SeeCycleCreatingEdgesAsNonExistend isn't set.</exception>
		public void Sort()
		{
			this.SortResults = new List<TVertex>();
			_isDonePerVisitedVertex = new Dictionary<TVertex, bool>();
			foreach(var vertex in _graph.Vertices)
			{
				if(!_isDonePerVisitedVertex.ContainsKey(vertex))
				{
					this.Visit(vertex);
				}
			}
			if(_reverseEndResult)
			{
				this.SortResults.Reverse();
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Sorts the end vertices of the edges starting at the vertex specified, then adds the vertex to the result.
		/// </summary>
		private void Visit(TVertex vertex)
		{
			_isDonePerVisitedVertex.Add(vertex, false);
			foreach(var edge in _graph.GetEdgesFromStartVertex(vertex))
			{
				bool isDone;
				if(!_isDonePerVisitedVertex.TryGetValue(edge.EndVertex, out isDone))
				{
					this.Visit(edge.EndVertex);
				}
				else
				{
					if(!isDone && !this.SeeCycleCreatingEdgesAsNonExistend)
					{
						throw new InvalidOperationException(string.Format("The graph contains a cycle: the edge from '{0}' to '{1}' closes it.", edge.StartVertex, edge.EndVertex));
					}
				}
			}
			_isDonePerVisitedVertex[vertex] = true;
			this.SortResults.Add(vertex);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets whether an edge which closes a cycle is ignored. If false (default), a cycle makes Sort throw an InvalidOperationException.
		/// </summary>
		public bool SeeCycleCreatingEdgesAsNonExistend { get; set; }

		/// <summary>
		/// Gets the sorted vertices, after Sort.
		/// </summary>
		public List<TVertex> SortResults { get; private set; }
		#endregion
	}
}
