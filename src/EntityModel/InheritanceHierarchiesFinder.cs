using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	public class InheritanceHierarchiesFinder
	{
		#region Members

		private readonly InheritanceHierarchiesGraph _graphToCrawl;

		private DirectedGraph<EntityDefinition, InheritanceEdge> _transitiveClosure;

		#endregion


		#region Class Property Definitions

		/// <summary>
		/// Gets the hierarchy per entity, maps an entity to its hierarchy. Entities not in an inheritance hierarchy
		/// are not mapped.
		/// </summary>
		public Dictionary<EntityDefinition, InheritanceHierarchyView> HierarchyPerEntity { get; private set; }

		/// <summary>
		/// Gets the sub hierarchy per entity, maps an entity to its sub hierarchy. Entities not in an inheritance sub hierarchy
		/// are not mapped, these are the supertype entities.
		/// </summary>
		public Dictionary<EntityDefinition, SubHierarchyView> SubHierarchyPerEntity { get; private set; }

		public MultiValueDictionary<EntityDefinition, EntityDefinition> SubtypesPerSupertype { get; private set; }
		public MultiValueDictionary<EntityDefinition, EntityDefinition> SubtypesPerSupertypeInSubHierarchy { get; private set; }

		public List<EntityDefinition> HierarchyRoots { get; private set; }

		/// <summary>
		/// Gets the sub hierarchy roots, which are the supertypes in the sub hierarchies
		/// </summary>
		public List<EntityDefinition> SubHierarchyRoots { get; private set; }
		#endregion


		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="InheritanceHierarchiesFinder"/> class.
		/// </summary>
		public InheritanceHierarchiesFinder(InheritanceHierarchiesGraph graphToCrawl)
		{
			ArgumentVerifier.CantBeNull(graphToCrawl, "graphToCrawl");
			_graphToCrawl = graphToCrawl;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Finds the hierarchies found in the graph passed into the ctor.
		/// </summary>
		public void FindHierarchies()
		{
			Func<EntityDefinition, EntityDefinition, InheritanceEdge> originalEdgeProducingFunc = _graphToCrawl.EdgeProducerFunc;

			this.HierarchyPerEntity = new Dictionary<EntityDefinition, InheritanceHierarchyView>();
			this.SubHierarchyPerEntity = new Dictionary<EntityDefinition, SubHierarchyView>();
			this.SubtypesPerSupertype = new MultiValueDictionary<EntityDefinition, EntityDefinition>();
			this.SubtypesPerSupertypeInSubHierarchy = new MultiValueDictionary<EntityDefinition, EntityDefinition>();

			// first replace an EdgeProducerFunc which takes the source of an edge to be a superType, the other entity, not overlapping with another Edge as subtype. We want the opposite.
			// then calculate the transitive closure of the graph using the new edgeproducingfunc
			// then change it back to the original, as other classes/code can reuse the graph to crawl. 
			_graphToCrawl.EdgeProducerFunc = (subType, superType) => new InheritanceEdge(subType, superType);
			_transitiveClosure = _graphToCrawl.TransitiveClosure();
			_graphToCrawl.EdgeProducerFunc = originalEdgeProducingFunc;

			ProcessTransitiveClosure();
		}
		#endregion


		#region Local methods and helper methods

		/// <summary>
		/// Processes the transitive closure.
		/// </summary>
		private void ProcessTransitiveClosure()
		{
			// setup reflexive, antisymmetric and transitive un-closed set to find out which elements are root
			HashSet<EntityDefinition> superTypes = new HashSet<EntityDefinition>();
			HashSet<EntityDefinition> subTypes = new HashSet<EntityDefinition>();
			Dictionary<EntityDefinition, InheritanceEdge> realClosureEdgesPerStartEntity = new Dictionary<EntityDefinition, InheritanceEdge>();
			MultiValueDictionary<EntityDefinition, InheritanceEdge> realClosureEdgesPerEndEntity = new MultiValueDictionary<EntityDefinition, InheritanceEdge>();
			foreach (InheritanceEdge edge in _transitiveClosure.Edges)
			{
				superTypes.Add(edge.StartVertex);
				subTypes.Add(edge.EndVertex);
				InheritanceEdge realEdge = _graphToCrawl.GetEdges(edge.StartVertex, edge.EndVertex).FirstOrDefault();
				if (realEdge != null)
				{
					realClosureEdgesPerStartEntity.Add(edge.StartVertex, realEdge);
					realClosureEdgesPerEndEntity.Add(edge.EndVertex, realEdge);
				}

				this.SubtypesPerSupertype.Add(edge.EndVertex, edge.StartVertex);
			}

			this.HierarchyRoots = subTypes.Except(superTypes).ToList();

			// now we run though this list, starting the recursion per graph
			foreach (EntityDefinition rootEntity in this.HierarchyRoots)
			{
				HashSet<EntityDefinition> subtypesInHierarchy = this.SubtypesPerSupertype[rootEntity];

				InheritanceHierarchyView hierarchyView = GetOrCreateInheritanceHierarchyView(this.HierarchyPerEntity, rootEntity, g => new InheritanceHierarchyView(g));

				// add the subtypes
				foreach (EntityDefinition entity in subtypesInHierarchy)
				{
					hierarchyView.Add(entity);
					this.HierarchyPerEntity[entity] = hierarchyView;
					InheritanceEdge edge = realClosureEdgesPerStartEntity.GetValue(entity);
					if (edge != null)
					{
						hierarchyView.Add(edge);
					}
				}
			}
			
			// now we find the subhierarchies, the subhierarchy root nodes which differ in inheritance type from the supertypes.
			this.SubHierarchyRoots = new List<EntityDefinition>();
			foreach (EntityDefinition superType in this.HierarchyRoots)
			{
				this.SubHierarchyRoots.Add(superType);
				FindSubHierarchies(superType, realClosureEdgesPerStartEntity, realClosureEdgesPerEndEntity);
				this.SubHierarchyPerEntity[superType].SetAsHierarchyRoot(superType);
			}
		}


		/// <summary>
		/// Finds the sub hierarchies. 
		/// </summary>
		/// <param name="superType">The super type.</param>
		/// <param name="realClosureEdgesPerStartEntity">The real closure edges per start entity.</param>
		/// <param name="realClosureEdgesPerEndEntity">The real closure edges per end entity.</param>
		private void FindSubHierarchies(EntityDefinition superType, Dictionary<EntityDefinition, InheritanceEdge> realClosureEdgesPerStartEntity, MultiValueDictionary<EntityDefinition, InheritanceEdge> realClosureEdgesPerEndEntity)
		{
			// find all edges in the realClosureEdgesPerEndEntity dictionary. If there are none, leave, the superType we're
			// looking for a subhierarchy for is already found in a subhierarchy already found and we're done.
			HashSet<InheritanceEdge> subTypeEdgesForSuperType = realClosureEdgesPerEndEntity.GetValue(superType);
			if ((subTypeEdgesForSuperType == null) || (subTypeEdgesForSuperType.Count <= 0))
			{
				return;
			}
			SubHierarchyView currentSubHierarchyView = GetOrCreateInheritanceHierarchyView(this.SubHierarchyPerEntity, superType, g => new SubHierarchyView(g));
			// the edges which to to subTypeEdgesForSuperType in realClosureEdgesPerEndEntity
			// are all direct subtypes on this level, they can differ in inheritance type.
			foreach (InheritanceEdge edge in subTypeEdgesForSuperType)
			{
				if (edge.StartVertex.InheritanceType == edge.EndVertex.InheritanceType)
				{
					// standard, both start and end have the same inheritance type.
					currentSubHierarchyView.Add(edge);
					currentSubHierarchyView.Add(edge.StartVertex);
					this.SubHierarchyPerEntity[edge.StartVertex] = currentSubHierarchyView;

					// for resolving we need to find all supertypes, obtaining supertype per subtype isn't easy, so we create a 
					// similar dictionary of subtypesPerSupertype for subtypes in a subhierarchy as well.
					this.SubtypesPerSupertypeInSubHierarchy.Add(edge.EndVertex, edge.StartVertex);

					// we also have to find out if the edge.StartVertex is also a subtype of another supertype. We can find this
					// by walking back the subhierarchy and add as subtype of all assigned supertypes which are the same inheritancetype
					// as edge.StartVertex, as edge.StartVertex itself can be a supertype again.
					AddSubTypeToSubTypesOfSuperSuperType(edge.StartVertex, edge.EndVertex, realClosureEdgesPerStartEntity);
				}
				else
				{
					// different inheritance type, found a new subhierarchy.
					SubHierarchyView newSubHierarchyView = GetOrCreateInheritanceHierarchyView(this.SubHierarchyPerEntity, 
																			edge.StartVertex, g => new SubHierarchyView(g));
					this.SubHierarchyRoots.Add(edge.StartVertex);
					// set the hierarchy root
					newSubHierarchyView.SetAsHierarchyRoot(edge.StartVertex);
				}
				FindSubHierarchies(edge.StartVertex, realClosureEdgesPerStartEntity, realClosureEdgesPerEndEntity);
			}
		}

		
		/// <summary>
		/// Will add the subType to the subtype per supertype dictionary of its super-supertype, which 
		/// we can find in the dictionary.
		/// </summary>
		private void AddSubTypeToSubTypesOfSuperSuperType(EntityDefinition subType, EntityDefinition superType, Dictionary<EntityDefinition, InheritanceEdge> realClosureEdgesPerStartEntity)
		{
			InheritanceEdge superSuperEdge = realClosureEdgesPerStartEntity.GetValue(superType);
			if (superSuperEdge == null)
			{
				// the superType given isn't a subtype of another supertype.
				return;
			}
			if (superSuperEdge.EndVertex.InheritanceType == subType.InheritanceType)
			{
				// standard, both super-supertype and subtype have the same inheritance type, add this subtype to that supertypes collection of subtypes
				this.SubtypesPerSupertypeInSubHierarchy.Add(superSuperEdge.EndVertex, subType);
				// recurse upwards in order to add this subType to more super-supertypes
				AddSubTypeToSubTypesOfSuperSuperType(subType, superSuperEdge.EndVertex, realClosureEdgesPerStartEntity);
			}
		}


		/// <summary>
		/// Gets the or create the inheritance hierarchy view
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="container">The container.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="creatorFunc">The creator func.</param>
		/// <returns></returns>
		private T GetOrCreateInheritanceHierarchyView<T>(Dictionary<EntityDefinition, T> container, EntityDefinition entity, 
								Func<GraphBase<EntityDefinition, InheritanceEdge>, T> creatorFunc) where T : InheritanceHierarchyView
		{
			T hierarchyView = container.GetValue(entity);
			if (hierarchyView == null)
			{
				hierarchyView = creatorFunc(_graphToCrawl);
				container.Add(entity, hierarchyView);
				hierarchyView.Add(entity);
			}
			return hierarchyView;
		}
		#endregion
	}
}
