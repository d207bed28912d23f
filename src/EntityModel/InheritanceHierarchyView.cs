/*
 * Keeps a view of an inheritance graph whose edges run from subtype (start vertex) to supertype
 * (end vertex), and keeps that view in step with the main graph. When a supertype is in the view,
 * its subtypes and their edges are pulled in. Removing a vertex also prunes every subtype below
 * it. HierarchyRoot may only be set to an entity that is already a vertex of the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.Graphs;
namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	public class InheritanceHierarchyView : SubGraphView<EntityDefinition, InheritanceEdge>
	{
		public InheritanceHierarchyView(GraphBase<EntityDefinition, InheritanceEdge> mainGraph)
			: base(mainGraph)
		{
		}


		public EntityDefinition HierarchyRoot { get; private set; }

		public void SetAsHierarchyRoot(EntityDefinition newRoot)
		{
			ArgumentVerifier.CantBeNull(newRoot, "newRoot");
			// Precondition: the new root must already be in the view, or the verifier rejects it
			// and HierarchyRoot keeps its old value.
			ArgumentVerifier.ShouldBeTrue(e => Vertices.Contains(e), newRoot, string.Format("The entity '{0}' is set as the hierarchy root of this view, but it's not part of this view", newRoot.FullName));
			HierarchyRoot = newRoot;
		}

		internal void AddSubtypesForEntityToView(EntityDefinition superType)
		{
			if(!this.Contains(superType))
			{
				// supertype not in this view, so no subtypes to add
				return;
			}
			// Edges that end at the supertype are exactly its direct subtype edges. OnEdgeAdded
			// calls back into this method for each subtype it sees, so deeper levels follow as
			// well.
			var edgesToAdd = base.MainGraph.GetEdgesToEndVertex(superType);
			foreach(var edge in edgesToAdd)
			{
				// The subtype vertex goes in before the edge, so both ends of the edge are in the
				// view when the edge is added.
				this.Add(edge.StartVertex);
				this.Add(edge);
			}
		}


		protected override void HandleEdgeAddedToMainGraph(InheritanceEdge edgeAdded)
		{
			base.HandleEdgeAddedToMainGraph(edgeAdded);
			// Only mirrors main-graph edges whose supertype is already part of this view; all
			// other edges are ignored.
			if(this.Vertices.Contains(edgeAdded.EndVertex))
			{
				this.Add(edgeAdded.StartVertex);
				this.Add(edgeAdded);
			}
		}

		protected override void OnEdgeAdded(InheritanceEdge edge)
		{
			base.OnEdgeAdded(edge);
			AddSubtypesForEntityToView(edge.StartVertex);
		}

		protected override void OnVertexRemoved(EntityDefinition vertex)
		{
			base.OnVertexRemoved(vertex);
			RemoveEdgesForSupertype(vertex);
		}


		/// <summary>
		/// Removing the subtype vertex leads to OnVertexRemoved, which prunes that subtype's own
		/// subtypes.
		/// </summary>
		protected override void HandleEdgeRemovedFromMainGraph(InheritanceEdge edgeRemoved)
		{
			// remove the startvertex of the edge, if the edge's supertype is part of this view.
			if(this.Vertices.Contains(edgeRemoved.EndVertex))
			{
				this.Remove(edgeRemoved.StartVertex);
			}
		}

		private void RemoveEdgesForSupertype(EntityDefinition superType)
		{
			// Builds a supertype-to-edges index once from the view's current edges, so the
			// recursive pass below doesn't rescan Edges at each level.
			MultiValueDictionary<EntityDefinition, InheritanceEdge> edgesPerSuperType = new MultiValueDictionary<EntityDefinition, InheritanceEdge>();
			foreach(var edge in this.Edges)
			{
				edgesPerSuperType.Add(edge.EndVertex, edge);
			}
			RemoveEdgesForSupertype(edgesPerSuperType, superType);
		}


		private void RemoveEdgesForSupertype(MultiValueDictionary<EntityDefinition, InheritanceEdge> edgesPerSuperType, EntityDefinition superType)
		{
			var edgesToRemove = edgesPerSuperType.GetValues(superType, true);
			if(edgesToRemove.Count <= 0)
			{
				// no edges for supertype
				return;
			}
			// remove the subtype vertex and the edge from the graph, and recursively delete the edges for the subtype vertex
			foreach(var edge in edgesToRemove)
			{
				this.Remove(edge);
				this.Remove(edge.StartVertex);
				// Recursion depth equals the hierarchy depth. For A <- B <- C, removing A removes
				// edge B->A and vertex B, then edge C->B and vertex C.
				RemoveEdgesForSupertype(edgesPerSuperType, edge.StartVertex);
			}
		}
	}
}
