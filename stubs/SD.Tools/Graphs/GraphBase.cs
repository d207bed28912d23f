// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Base class of all graphs: a set of vertices and a set of edges between them. Every change calls a virtual On* method afterwards, whose
	/// base raises the matching event unless SuppressEvents is set.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public abstract class GraphBase<TVertex, TEdge>
		where TEdge : Edge<TVertex>
	{
		#region Class Member Declarations
		private readonly Dictionary<TVertex, HashSet<TEdge>> _edgesPerVertex;	// per vertex all edges which start or end at it.
		private readonly HashSet<TEdge> _edges;
		private readonly bool _isDirected;
		#endregion

		#region Events
		/// <summary>Raised after a vertex has been added.</summary>
		public event EventHandler<GraphChangeEventArgs<TVertex>> VertexAdded;
		/// <summary>Raised after a vertex has been removed.</summary>
		public event EventHandler<GraphChangeEventArgs<TVertex>> VertexRemoved;
		/// <summary>Raised after an edge has been added.</summary>
		public event EventHandler<GraphChangeEventArgs<TEdge>> EdgeAdded;
		/// <summary>Raised after an edge has been removed.</summary>
		public event EventHandler<GraphChangeEventArgs<TEdge>> EdgeRemoved;
		/// <summary>Raised when an edge which passed validation is about to be added.</summary>
		public event EventHandler<GraphChangeEventArgs<TEdge>> EdgeAdding;
		/// <summary>Raised when an edge is about to be removed.</summary>
		public event EventHandler<GraphChangeEventArgs<TEdge>> EdgeRemoving;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="isDirected">If true, edges run from start to end vertex; if false, an edge is seen from both of its vertices.</param>
		/// <param name="bidirectionalEdges">Whether edges are tracked at their end vertex too, for GetEdgesToEndVertex. This graph always
		/// tracks both ends, so the flag changes nothing.</param>
		protected GraphBase(bool isDirected, bool bidirectionalEdges)
		{
			_isDirected = isDirected;
			_edgesPerVertex = new Dictionary<TVertex, HashSet<TEdge>>();
			_edges = new HashSet<TEdge>();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Adds the vertex specified, if it's not yet in this graph.
		/// </summary>
		/// <param name="vertex">The vertex to add.</param>
		public void Add(TVertex vertex)
		{
			if(_edgesPerVertex.ContainsKey(vertex))
			{
				return;
			}
			_edgesPerVertex.Add(vertex, new HashSet<TEdge>());
			this.OnVertexAdded(vertex);
		}


		/// <summary>
		/// Adds the edge specified, if it's not yet in this graph. Its vertices are added first if missing. The edge isn't added if
		/// ValidateEdgeForAddition refuses it.
		/// </summary>
		/// <param name="edge">The edge to add.</param>
		public void Add(TEdge edge)
		{
			if(_edges.Contains(edge))
			{
				return;
			}
			this.Add(edge.StartVertex);
			this.Add(edge.EndVertex);
			if(!this.ValidateEdgeForAddition(edge, edge.StartVertex, edge.EndVertex))
			{
				return;
			}
			this.RaiseChangeEvent(this.EdgeAdding, edge);
			_edges.Add(edge);
			_edgesPerVertex[edge.StartVertex].Add(edge);
			_edgesPerVertex[edge.EndVertex].Add(edge);
			this.OnEdgeAdded(edge);
		}


		/// <summary>
		/// Adds all vertices and edges of the graph specified to this graph.
		/// </summary>
		/// <param name="toMerge">The graph to merge into this graph.</param>
		public void Add(GraphBase<TVertex, TEdge> toMerge)
		{
			foreach(var vertex in toMerge.Vertices.ToList())
			{
				this.Add(vertex);
			}
			foreach(var edge in toMerge.Edges.ToList())
			{
				this.Add(edge);
			}
		}


		/// <summary>
		/// Removes the vertex specified, after removing all its edges.
		/// </summary>
		/// <param name="vertex">The vertex to remove.</param>
		public void Remove(TVertex vertex)
		{
			HashSet<TEdge> edges;
			if(!_edgesPerVertex.TryGetValue(vertex, out edges))
			{
				return;
			}
			foreach(var edge in edges.ToList())
			{
				this.Remove(edge);
			}
			// removing the last edge can have removed the vertex already, as an orphan.
			if(_edgesPerVertex.Remove(vertex))
			{
				this.OnVertexRemoved(vertex);
			}
		}


		/// <summary>
		/// Removes the edge specified. If RemoveOrphanedVerticesOnEdgeRemoval is set, its vertices are removed as well when no edges are left on them.
		/// </summary>
		/// <param name="edge">The edge to remove.</param>
		public void Remove(TEdge edge)
		{
			if(!_edges.Contains(edge))
			{
				return;
			}
			this.RaiseChangeEvent(this.EdgeRemoving, edge);
			_edges.Remove(edge);
			_edgesPerVertex[edge.StartVertex].Remove(edge);
			_edgesPerVertex[edge.EndVertex].Remove(edge);
			this.OnEdgeRemoved(edge);
			if(this.RemoveOrphanedVerticesOnEdgeRemoval)
			{
				this.RemoveIfOrphaned(edge.StartVertex);
				this.RemoveIfOrphaned(edge.EndVertex);
			}
		}


		/// <summary>
		/// Determines whether the vertex specified is in this graph.
		/// </summary>
		public bool Contains(TVertex vertex)
		{
			return _edgesPerVertex.ContainsKey(vertex);
		}


		/// <summary>
		/// Determines whether this graph has an edge from startVertex to endVertex (in a graph without direction: between the two).
		/// </summary>
		public bool ContainsEdge(TVertex startVertex, TVertex endVertex)
		{
			return this.EdgesBetween(startVertex, endVertex).Any();
		}


		/// <summary>
		/// Gets the edges from startVertex to endVertex (in a graph without direction: all edges between the two).
		/// </summary>
		public HashSet<TEdge> GetEdges(TVertex startVertex, TVertex endVertex)
		{
			return new HashSet<TEdge>(this.EdgesBetween(startVertex, endVertex));
		}


		/// <summary>
		/// Gets the edges which start at the vertex specified. In a graph without direction: all edges of the vertex.
		/// </summary>
		public HashSet<TEdge> GetEdgesFromStartVertex(TVertex vertex)
		{
			return new HashSet<TEdge>(this.EdgesOf(vertex).Where(e => !_isDirected || AreEqual(e.StartVertex, vertex)));
		}


		/// <summary>
		/// Gets the edges which end at the vertex specified. In a graph without direction: all edges of the vertex.
		/// </summary>
		public HashSet<TEdge> GetEdgesToEndVertex(TVertex vertex)
		{
			return new HashSet<TEdge>(this.EdgesOf(vertex).Where(e => !_isDirected || AreEqual(e.EndVertex, vertex)));
		}


		/// <summary>
		/// Gets per vertex adjacent to the vertex specified the edges which connect the two. In a directed graph only the edges which start at
		/// the vertex specified count.
		/// </summary>
		public Dictionary<TVertex, HashSet<TEdge>> GetAdjacencyListForVertex(TVertex vertex)
		{
			var toReturn = new Dictionary<TVertex, HashSet<TEdge>>();
			foreach(var edge in this.GetEdgesFromStartVertex(vertex))
			{
				var adjacentVertex = AreEqual(edge.StartVertex, vertex) ? edge.EndVertex : edge.StartVertex;
				HashSet<TEdge> edges;
				if(!toReturn.TryGetValue(adjacentVertex, out edges))
				{
					edges = new HashSet<TEdge>();
					toReturn.Add(adjacentVertex, edges);
				}
				edges.Add(edge);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the vertices which have no edges. The list returned is a copy.
		/// </summary>
		public List<TVertex> GetOrphanedVertices()
		{
			return _edgesPerVertex.Where(kvp => kvp.Value.Count == 0).Select(kvp => kvp.Key).ToList();
		}


		/// <summary>
		/// Determines whether every vertex can be reached from every other vertex, ignoring the direction of edges. An empty graph is connected.
		/// </summary>
		public bool IsConnected()
		{
			if(_edgesPerVertex.Count == 0)
			{
				return true;
			}
			return this.GetConnectedVertices(_edgesPerVertex.Keys.First()).Count == _edgesPerVertex.Count;
		}
		#endregion

		#region Protected and internal methods
		/// <summary>
		/// Gets the vertices reachable from the vertex specified, ignoring the direction of edges, including the vertex itself.
		/// </summary>
		internal HashSet<TVertex> GetConnectedVertices(TVertex vertex)
		{
			var toReturn = new HashSet<TVertex>() { vertex };
			var toVisit = new Stack<TVertex>();
			toVisit.Push(vertex);
			while(toVisit.Count > 0)
			{
				foreach(var edge in this.EdgesOf(toVisit.Pop()))
				{
					foreach(var adjacentVertex in new[] { edge.StartVertex, edge.EndVertex })
					{
						if(toReturn.Add(adjacentVertex))
						{
							toVisit.Push(adjacentVertex);
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the edges which start or end at the vertex specified, without copying them. Empty if the vertex isn't in this graph.
		/// </summary>
		internal IEnumerable<TEdge> EdgesOf(TVertex vertex)
		{
			HashSet<TEdge> edges;
			return _edgesPerVertex.TryGetValue(vertex, out edges) ? edges : Enumerable.Empty<TEdge>();
		}


		/// <summary>
		/// Validates whether the edge specified may be added. Called by Add(edge) after the edge's vertices have been added.
		/// </summary>
		/// <param name="edgeToAdd">The edge to add.</param>
		/// <param name="startVertex">The start vertex of the edge.</param>
		/// <param name="endVertex">The end vertex of the edge.</param>
		/// <returns>true if the edge can be added, false otherwise. The base returns true.</returns>
		protected virtual bool ValidateEdgeForAddition(TEdge edgeToAdd, TVertex startVertex, TVertex endVertex)
		{
			return true;
		}


		/// <summary>
		/// Called after a vertex has been added. Raises VertexAdded.
		/// </summary>
		protected virtual void OnVertexAdded(TVertex vertexAdded)
		{
			this.RaiseChangeEvent(this.VertexAdded, vertexAdded);
		}


		/// <summary>
		/// Called after a vertex has been removed. Raises VertexRemoved.
		/// </summary>
		protected virtual void OnVertexRemoved(TVertex vertexRemoved)
		{
			this.RaiseChangeEvent(this.VertexRemoved, vertexRemoved);
		}


		/// <summary>
		/// Called after an edge has been added. Raises EdgeAdded.
		/// </summary>
		protected virtual void OnEdgeAdded(TEdge edgeAdded)
		{
			this.RaiseChangeEvent(this.EdgeAdded, edgeAdded);
		}


		/// <summary>
		/// Called after an edge has been removed. Raises EdgeRemoved.
		/// </summary>
		protected virtual void OnEdgeRemoved(TEdge edgeRemoved)
		{
			this.RaiseChangeEvent(this.EdgeRemoved, edgeRemoved);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Gets the edges from startVertex to endVertex, or in a graph without direction the edges between the two.
		/// </summary>
		private IEnumerable<TEdge> EdgesBetween(TVertex startVertex, TVertex endVertex)
		{
			return this.EdgesOf(startVertex).Where(e => (AreEqual(e.StartVertex, startVertex) && AreEqual(e.EndVertex, endVertex)) ||
													   (!_isDirected && AreEqual(e.StartVertex, endVertex) && AreEqual(e.EndVertex, startVertex)));
		}


		/// <summary>
		/// Removes the vertex specified if it's in this graph and has no edges.
		/// </summary>
		private void RemoveIfOrphaned(TVertex vertex)
		{
			HashSet<TEdge> edges;
			if(_edgesPerVertex.TryGetValue(vertex, out edges) && edges.Count == 0)
			{
				this.Remove(vertex);
			}
		}


		/// <summary>
		/// Raises the event specified with the element specified, unless SuppressEvents is set.
		/// </summary>
		private void RaiseChangeEvent<T>(EventHandler<GraphChangeEventArgs<T>> handler, T involvedElement)
		{
			if(!this.SuppressEvents && handler != null)
			{
				handler(this, new GraphChangeEventArgs<T>(involvedElement));
			}
		}


		/// <summary>
		/// Determines whether the two vertices are equal.
		/// </summary>
		private static bool AreEqual(TVertex a, TVertex b)
		{
			return EqualityComparer<TVertex>.Default.Equals(a, b);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the vertices of this graph.
		/// </summary>
		public IEnumerable<TVertex> Vertices
		{
			get { return _edgesPerVertex.Keys; }
		}

		/// <summary>
		/// Gets the edges of this graph.
		/// </summary>
		public IEnumerable<TEdge> Edges
		{
			get { return _edges; }
		}

		/// <summary>
		/// Gets the number of vertices in this graph.
		/// </summary>
		public int VertexCount
		{
			get { return _edgesPerVertex.Count; }
		}

		/// <summary>
		/// Gets whether the edges of this graph run from start vertex to end vertex.
		/// </summary>
		public bool IsDirected
		{
			get { return _isDirected; }
		}

		/// <summary>
		/// Gets or sets whether the change events are suppressed. The On* methods are called regardless.
		/// </summary>
		public bool SuppressEvents { get; set; }

		/// <summary>
		/// Gets or sets whether removing an edge also removes its vertices which have no edges left.
		/// </summary>
		public bool RemoveOrphanedVerticesOnEdgeRemoval { get; set; }

		/// <summary>
		/// Gets or sets the function which produces a new edge from a start vertex and an end vertex, e.g. for a transitive closure.
		/// </summary>
		public Func<TVertex, TVertex, TEdge> EdgeProducerFunc { get; set; }
		#endregion
	}
}
