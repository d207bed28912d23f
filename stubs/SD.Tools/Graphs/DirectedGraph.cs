// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
using System;
using System.Collections.Generic;

namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Graph whose edges run from their start vertex to their end vertex.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class DirectedGraph<TVertex, TEdge> : GraphBase<TVertex, TEdge>
		where TEdge : Edge<TVertex>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public DirectedGraph() : this(true)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="bidirectionalEdges">Whether edges are tracked at their end vertex too (see GraphBase).</param>
		public DirectedGraph(bool bidirectionalEdges) : base(true, bidirectionalEdges)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="edgeProducerFunc">The function which produces a new edge from a start vertex and an end vertex.</param>
		public DirectedGraph(Func<TVertex, TVertex, TEdge> edgeProducerFunc) : this(true)
		{
			this.EdgeProducerFunc = edgeProducerFunc;
		}


		/// <summary>
		/// CTor which creates a copy of the graph specified: the same vertices and edges.
		/// </summary>
		/// <param name="graph">The graph to copy.</param>
		/// <param name="edgeProducerFunc">The function which produces a new edge from a start vertex and an end vertex.</param>
		public DirectedGraph(GraphBase<TVertex, TEdge> graph, Func<TVertex, TVertex, TEdge> edgeProducerFunc) : this(edgeProducerFunc)
		{
			this.Add(graph);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Creates the transitive closure of this graph: a new graph with this graph's vertices and edges, plus an edge, produced by
		/// EdgeProducerFunc, from each vertex to every vertex reachable from it which it has no edge to yet.
		/// </summary>
		/// <returns>a new graph which is the transitive closure of this graph</returns>
		/// <exception cref="InvalidOperationException">when EdgeProducerFunc isn't set.</exception>
		public virtual DirectedGraph<TVertex, TEdge> TransitiveClosure()
		{
			if(this.EdgeProducerFunc == null)
			{
				throw new InvalidOperationException("To produce the transitive closure of this graph, its EdgeProducerFunc has to be set.");
			}
			var toReturn = new DirectedGraph<TVertex, TEdge>(this, this.EdgeProducerFunc);
			foreach(var vertex in this.Vertices)
			{
				var reachable = new HashSet<TVertex>();
				var toVisit = new Stack<TVertex>();
				toVisit.Push(vertex);
				while(toVisit.Count > 0)
				{
					var current = toVisit.Pop();
					foreach(var edge in this.GetEdgesFromStartVertex(current))
					{
						if(reachable.Add(edge.EndVertex))
						{
							toVisit.Push(edge.EndVertex);
						}
					}
				}
				foreach(var endVertex in reachable)
				{
					if(!toReturn.ContainsEdge(vertex, endVertex))
					{
						toReturn.Add(this.EdgeProducerFunc(vertex, endVertex));
					}
				}
			}
			return toReturn;
		}
		#endregion
	}
}
