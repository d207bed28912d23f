/*
 * Keeps a subgraph view of the main inheritance graph that holds only the entities added to it and
 * the inheritance edges whose two ends are both present. When an entity is added, OnVertexAdded
 * looks up that entity's edges in the main graph in both directions and takes in only those whose
 * other end is already in the view. Edges added to the main graph are handled by the base view
 * first and are then re-raised as EdgeAddedToMainGraph so that listeners can stay in sync.
 */
using System;
using System.Collections.Generic;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews
{
    /// <summary>
	/// A view on a model. Contains only inheritance definitions and the related entity definitions.
	/// </summary>
    internal class InheritanceModelView : SubGraphView<EntityDefinition, InheritanceEdge>
	{
		#region Events
		/// <summary>
		/// Raised when an edge has been added to a master graph. Used to synchronize views. 
		/// </summary>
		internal event EventHandler<ContainerEventArgs<InheritanceEdge>> EdgeAddedToMainGraph;
		#endregion
        
		#region CTor
		/// <summary>
		/// Initializes a new instance of the <see cref="InheritanceModelView"/> class.
		/// </summary>
		/// <param name="mainGraph">The main graph.</param>
		public InheritanceModelView(GraphBase<EntityDefinition, InheritanceEdge> mainGraph) : base(mainGraph, true)
        {
        }
		#endregion

		/// <summary>
		/// Adds the entities to view.
		/// </summary>
		/// <param name="entitiesToInclude"></param>
		internal void AddEntities(IEnumerable<EntityDefinition> entitiesToInclude)
		{
			// A null sequence is a no-op, not an error.
			if(entitiesToInclude == null)
			{
				return;
			}
			foreach(EntityDefinition entityToAdd in entitiesToInclude)
			{
				this.Add(entityToAdd);
			}
		}


		/// <summary>
		/// Called when an edge has been added to the main graph. Is overridable so inheriting classes can act on this event.
		/// </summary>
		/// <param name="edgeAdded">The edge added.</param>
		protected override void HandleEdgeAddedToMainGraph(InheritanceEdge edgeAdded)
		{
			base.HandleEdgeAddedToMainGraph(edgeAdded);
			// Raised after the base handler, so listeners see the view after it has processed the
			// new edge.
			EdgeAddedToMainGraph.RaiseEvent<ContainerEventArgs<InheritanceEdge>>(this, new ContainerEventArgs<InheritanceEdge>(edgeAdded));
		}


		/// <summary>
		/// Called when a vertex has been added to this view.
		/// </summary>
		/// <param name="vertex">The vertex.</param>
		protected override void OnVertexAdded(EntityDefinition vertex)
		{
			base.OnVertexAdded(vertex);
			// add all edges connected to this vertex where the other end is contained as well. The other party has to be added first 
			// (because we've only added the entity now), before we'll add the edges. The edges into this entity might be referring
			// to entities which have to be added still before the edge will be added.
			HashSet<InheritanceEdge> edges = this.MainGraph.GetEdgesFromStartVertex(vertex);
			// Both outgoing and incoming edges are collected. For a main-graph edge A→B, adding A
			// while B is absent skips the edge, and adding B later finds it through the incoming
			// edges and adds it, so the order in which entities are added does not matter.
			edges.AddRange(this.MainGraph.GetEdgesToEndVertex(vertex));
			foreach(InheritanceEdge edge in edges)
			{
				if(this.Contains(edge.StartVertex) && this.Contains(edge.EndVertex))
				{
					this.Add(edge);
				}
			}
		}
	}
}
