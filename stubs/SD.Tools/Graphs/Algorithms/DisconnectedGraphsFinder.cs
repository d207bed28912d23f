// Replaces SD.Tools.Algorithmia (Graphs.Algorithms): stand-in written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.Tools.Algorithmia.Graphs.Algorithms
{
	/// <summary>
	/// Finds the disconnected parts of a graph (ignoring the direction of edges) and puts each in a sub-graph view of its own.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class DisconnectedGraphsFinder<TVertex, TEdge>
		where TEdge : Edge<TVertex>
	{
		#region Class Member Declarations
		private readonly Func<SubGraphView<TVertex, TEdge>> _subGraphViewCreatorFunc;
		private readonly GraphBase<TVertex, TEdge> _graph;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="subGraphViewCreatorFunc">The function which creates an empty sub-graph view on the graph, for each part found.</param>
		/// <param name="graph">The graph to search.</param>
		public DisconnectedGraphsFinder(Func<SubGraphView<TVertex, TEdge>> subGraphViewCreatorFunc, GraphBase<TVertex, TEdge> graph)
		{
			_subGraphViewCreatorFunc = subGraphViewCreatorFunc;
			_graph = graph;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Finds the disconnected parts of the graph. The result is in FoundDisconnectedGraphs.
		/// </summary>
		public void FindDisconnectedGraphs()
		{
			this.FoundDisconnectedGraphs = new List<SubGraphView<TVertex, TEdge>>();
			var verticesDone = new HashSet<TVertex>();
			foreach(var vertex in _graph.Vertices)
			{
				if(verticesDone.Contains(vertex))
				{
					continue;
				}
				var connectedVertices = _graph.GetConnectedVertices(vertex);
				var view = _subGraphViewCreatorFunc();
				foreach(var connectedVertex in connectedVertices)
				{
					verticesDone.Add(connectedVertex);
					view.Add(connectedVertex);
				}
				foreach(var edge in connectedVertices.SelectMany(v => _graph.EdgesOf(v)).Distinct().ToList())
				{
					view.Add(edge);
				}
				this.FoundDisconnectedGraphs.Add(view);
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the sub-graph views with the disconnected parts found, after FindDisconnectedGraphs.
		/// </summary>
		public List<SubGraphView<TVertex, TEdge>> FoundDisconnectedGraphs { get; private set; }
		#endregion
	}
}
