// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// View on a main graph: a graph of its own, filled with a subset of the main graph's vertices and edges, which follows the removals in
	/// the main graph until it's disposed.
	/// </summary>
	/// <typeparam name="TVertex">The type of the vertices.</typeparam>
	/// <typeparam name="TEdge">The type of the edges.</typeparam>
	public class SubGraphView<TVertex, TEdge> : GraphBase<TVertex, TEdge>, IDisposable
		where TEdge : Edge<TVertex>
	{
		#region Events
		/// <summary>Raised when the removal of a vertex has left this view empty.</summary>
		public event EventHandler IsEmpty;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="mainGraph">The graph this view is a view on.</param>
		/// <param name="isCommandified">Whether changes would be undoable. Accepted for the callers: like the Commands stand-in, this view
		/// has no undo.</param>
		public SubGraphView(GraphBase<TVertex, TEdge> mainGraph, bool isCommandified = false) : base(mainGraph.IsDirected, true)
		{
			this.MainGraph = mainGraph;
			mainGraph.VertexRemoved += MainGraph_VertexRemoved;
			mainGraph.EdgeAdded += MainGraph_EdgeAdded;
			mainGraph.EdgeRemoved += MainGraph_EdgeRemoved;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Marks this view as removed. Nothing observes the removal of a view, so there's nothing to signal.
		/// </summary>
		public void MarkAsRemoved()
		{
		}


		/// <summary>
		/// Disposes this view: calls OnDisposing, after which the view no longer follows the main graph.
		/// </summary>
		public void Dispose()
		{
			this.OnDisposing();
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Called by Dispose. The base stops following the main graph.
		/// </summary>
		protected virtual void OnDisposing()
		{
			this.MainGraph.VertexRemoved -= MainGraph_VertexRemoved;
			this.MainGraph.EdgeAdded -= MainGraph_EdgeAdded;
			this.MainGraph.EdgeRemoved -= MainGraph_EdgeRemoved;
		}


		/// <summary>
		/// Called when an edge has been added to the main graph. The base doesn't add it to this view.
		/// </summary>
		/// <param name="edgeAdded">The edge added to the main graph.</param>
		protected virtual void HandleEdgeAddedToMainGraph(TEdge edgeAdded)
		{
		}


		/// <summary>
		/// Called when an edge has been removed from the main graph. The base removes it from this view.
		/// </summary>
		/// <param name="edgeRemoved">The edge removed from the main graph.</param>
		protected virtual void HandleEdgeRemovedFromMainGraph(TEdge edgeRemoved)
		{
			this.Remove(edgeRemoved);
		}


		/// <summary>
		/// Called after a vertex has been removed from this view. Raises VertexRemoved, then IsEmpty if no vertices are left.
		/// </summary>
		protected override void OnVertexRemoved(TVertex vertexRemoved)
		{
			base.OnVertexRemoved(vertexRemoved);
			if(this.VertexCount == 0 && !this.SuppressEvents)
			{
				this.IsEmpty?.Invoke(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Removes the vertex removed from the main graph from this view as well.
		/// </summary>
		private void MainGraph_VertexRemoved(object sender, GraphChangeEventArgs<TVertex> e)
		{
			this.Remove(e.InvolvedElement);
		}


		/// <summary>
		/// Passes an edge added to the main graph on to HandleEdgeAddedToMainGraph.
		/// </summary>
		private void MainGraph_EdgeAdded(object sender, GraphChangeEventArgs<TEdge> e)
		{
			this.HandleEdgeAddedToMainGraph(e.InvolvedElement);
		}


		/// <summary>
		/// Passes an edge removed from the main graph on to HandleEdgeRemovedFromMainGraph.
		/// </summary>
		private void MainGraph_EdgeRemoved(object sender, GraphChangeEventArgs<TEdge> e)
		{
			this.HandleEdgeRemovedFromMainGraph(e.InvolvedElement);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the graph this view is a view on.
		/// </summary>
		public GraphBase<TVertex, TEdge> MainGraph { get; private set; }
		#endregion
	}
}
