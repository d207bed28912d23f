using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Inheritance hierarchy graph in a model, which contains all inheritance relationships inside the model
	/// </summary>
	public class InheritanceHierarchiesGraph : DirectedGraph<EntityDefinition, InheritanceEdge>, ISerializableToXml
	{
		#region Class Member Declarations
		private readonly Dictionary<EntityDefinition, InheritanceHierarchyView> _hierarchyPerEntity;
		private bool _deserializing;
		private readonly SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project _containingProject;
		#endregion

		/// <summary>
		/// CTor.
		/// </summary>
		public InheritanceHierarchiesGraph(SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project containingProject) :
			base(bidirectionalEdges:true)
		{
			_containingProject = containingProject;
			this.RemoveOrphanedVerticesOnEdgeRemoval = true;
			this.EdgeProducerFunc = (sn, en) => new InheritanceEdge(sn, en);
            _hierarchyPerEntity = new Dictionary<EntityDefinition, InheritanceHierarchyView>();
		}


        /// <summary>
        /// Serializes the InheritanceHierarchiesGraph instance to the XmlWriter specified using the Serializer specified.
        /// Used by Project.
        /// </summary>
        /// <param name="serializer">Serializer to use to serialize.</param>
        public void SerializeToWriter(Core.ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("InheritanceHierarchies");

            this.SerializeInheritanceEdges(serializer.Writer);

            serializer.Writer.WriteEndElement(); // InheritanceHierarchies
        }


        /// <summary>
        /// Deserializes the InheritanceHierarchiesGraph instance from the XmlReader specified.
        /// Used by Project.
        /// </summary>
        /// <param name="reader">Open XmlReader to read from.</param>
        /// <param name="containingProject">Project our entities are contained in</param>
        public void DeserializeFromReader(XmlReader reader, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project containingProject)
        {
			try
			{
				this.SuppressEvents = true;
				_deserializing = true;

				reader.PrepareReaderForFirstRead();
				// cache all serialized vertices in a dictionary
				var entityDefinitions = containingProject.EntityModel.Vertices.ToDictionary(e => e.FullNameForXml);
				using(var subTreeReader = reader.GetSubtreeReader())
				{
					try
					{
						while(subTreeReader.ReadNext())
						{
							var superTypeName = subTreeReader.GetMandatoryAttribute("SuperType");
							var subTypeName = subTreeReader.GetMandatoryAttribute("SubType");
							var superTypeEntity = entityDefinitions.GetValue(superTypeName);
							if(superTypeEntity==null)
							{
								throw new XmlException(string.Format("Entity '{0}' not found", superTypeName));
							}
							bool superTypeEntityWasSuppressed = superTypeEntity.SuppressEvents;
							superTypeEntity.SuppressEvents = true;
							var subTypeEntity = entityDefinitions.GetValue(subTypeName);
							if(subTypeEntity==null)
							{
								throw new XmlException(string.Format("Entity '{0}' not found", subTypeName));
							}
							bool subTypeEntityWasSuppressed = subTypeEntity.SuppressEvents;
							subTypeEntity.SuppressEvents = true;
							// add the edge. It will be processed correctly.
							this.Add(new InheritanceEdge(subTypeEntity, superTypeEntity));
							superTypeEntity.SuppressEvents = superTypeEntityWasSuppressed;
							subTypeEntity.SuppressEvents = subTypeEntityWasSuppressed;
						}
					}
					catch(Exception ex)
					{
						throw new Core.Exceptions.XmlReadException(subTreeReader.ReadOuterXml(), ex);
					}
				}
			}
			finally
			{
				_deserializing = false;
				this.SuppressEvents = false;
			}
        }


		/// <summary>
		/// Determines whether the passed in EntityDefinition instance is a root of an inheritance hierarchy, which means
		/// that it's a super type but isn't a subtype. 
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns></returns>
		public bool IsHierarchyRoot(EntityDefinition entity)
		{
			return this.Contains(entity) && !this.IsSubType(entity);
		}


		/// <summary>
		/// Determines whether the passed in EntityDefinition instance is currently a subtype in an inheritance hierarchy
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns></returns>
		public bool IsSubType(EntityDefinition entity)
		{
			return this.GetSupertypeForEntity(entity)!=null;
		}


		/// <summary>
		/// Determines whether the entity specified is in an inheritance hierarchy.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>true if the entity specified is in an inheritance hierarchy, false otherwise</returns>
		public bool IsInInheritanceHierarchy(EntityDefinition entity)
		{
			return this.Contains(entity);
		}


        /// <summary>
        /// Gets the InheritanceHierarchyView for the entity specified, which contains all entities in the hierarchy of the entity specified.
        /// </summary>
        /// <param name="entity">The entity to retrieve the full hierarchy for</param>
        /// <returns>the InheritanceHierarchyView for the entity specified.</returns>
		public InheritanceHierarchyView GetFullHierarchyOfEntity(EntityDefinition entity)
		{
			return _hierarchyPerEntity.GetValue(entity);
		}


		/// <summary>
		/// Gets the supertype of the entity specified. Returns null if the entity specified isn't in the graph (so, isn't in an inheritance hierarchy)
		/// or if the entity specified has no super-type (it isn't in a hierarchy, has no inheritance relationship with another entity and wasn't involved in any
		/// previous inheritance relationship)
		/// </summary>
		/// <param name="entity">The entity to return the supertype for</param>
		/// <returns>The supertype for the entity specified or null if not available (see remark)</returns>
		public EntityDefinition GetSupertypeForEntity(EntityDefinition entity)
		{
			ArgumentVerifier.CantBeNull(entity, "entity");
			var outgoingEdges = this.GetEdgesFromStartVertex(entity);
			var edge = outgoingEdges.FirstOrDefault();
			EntityDefinition toReturn = null;
			if(edge!=null)
			{
				toReturn = edge.EndVertex;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all the direct sub-types for the entity specified.
		/// </summary>
		/// <param name="entity">The entity to return the direct sub-types for.</param>
		/// <returns>Direct set of sub-types. Can be empty.</returns>
		public IEnumerable<EntityDefinition> GetDirectSubtypesForEntity(EntityDefinition entity)
		{
			ArgumentVerifier.CantBeNull(entity, "entity");
			return this.GetEdgesToEndVertex(entity).OrderBy(r=>r.StartVertex.Name).Select(r=>r.StartVertex);
		}


		/// <summary>
		/// Gets the sub-hierarchy for the entity specified. If the entity specified has no super-type, the super-type will be the entity itself.
		/// </summary>
		/// <param name="entity">The entity to get the sub-hierarchy view for</param>
		/// <returns>Sub-hierarchy view for the entity specified. If the entity specified isn't in a hierarchy, the returned view will be empty.</returns>
		public SubHierarchyView GetSubHierarchyForEntity(EntityDefinition entity)
		{
			var finder = new InheritanceHierarchiesFinder(this);
			finder.FindHierarchies();
			return finder.SubHierarchyPerEntity.GetValue(entity);
		}


		/// <summary>
		/// Gets all the subtypes in the sub hierarchy for the entity specified.
		/// </summary>
		/// <param name="entity">The entity to get all the subtypes in the sub-hierarchy for.</param>
		/// <returns>All subtypes in the sub hierarchy for the entity specified. Can be empty.</returns>
		public IEnumerable<EntityDefinition> GetAllSubtypesInSubHierarchyForEntity(EntityDefinition entity)
		{
			var finder = new InheritanceHierarchiesFinder(this);
			finder.FindHierarchies();
			HashSet<EntityDefinition> toReturn;
			finder.SubtypesPerSupertypeInSubHierarchy.TryGetValue(entity, out toReturn);
			return toReturn ?? new HashSet<EntityDefinition>();
		}


		/// <summary>
		/// Gets all the subtypes for the entity specified.
		/// </summary>
		/// <param name="entity">The entity to get all the subtypes for.</param>
		/// <returns>All subtypes for the entity specified. Can be empty.</returns>
		public HashSet<EntityDefinition> GetAllSubtypesForEntity(EntityDefinition entity)
		{
			if(entity.InheritanceType==InheritanceHierarchyType.None)
			{
				return new HashSet<EntityDefinition>();
			}
			var finder = new InheritanceHierarchiesFinder(this);
			finder.FindHierarchies();
			HashSet<EntityDefinition> toReturn;
			finder.SubtypesPerSupertype.TryGetValue(entity, out toReturn);
			return toReturn ?? new HashSet<EntityDefinition>();
		}



		/// <summary>
		/// Gets all entities on the path to the hierarchy root for a specific entity. Returns all supertypes of the entity, upto and including the
		/// super-type-most entity. 
		/// </summary>
		/// <param name="subType">The entity to get all entities on the path for.</param>
		/// <returns>A list with all entities on the path to the hierarchy root for the entity specified, if the entity specified is a subtype in another
		/// entity's inheritance hierarchy.</returns>
		public List<EntityDefinition> GetAllEntitiesOnPathToHierarchyRoot(EntityDefinition subType)
		{
			var toReturn = new List<EntityDefinition>();
			this.GetAllEntitiesOnPathToHierarchyRoot(subType, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Creates the transitive closure of this directed graph. This creates a new graph object and new edge instances. 
		/// Be aware, this method uses the EdgeProducerFunc to produce new edges for the new graph.
		/// So for this method to work, the graph has to have its EdgeProducerFunc set to a function creating new edges. If not, an InvalidOperationException
		/// will be thrown.
		/// </summary>
		/// <returns>a new Graph object containing the transitive closure of this graph</returns>
		public override DirectedGraph<EntityDefinition, InheritanceEdge> TransitiveClosure()
		{
			var toReturn = new DirectedGraph<EntityDefinition, InheritanceEdge>(this, this.EdgeProducerFunc);
			if(this.EdgeProducerFunc==null)
			{
				throw new InvalidOperationException("To be able to produce a Transitive Closure of this graph, the graph has to have its EdgeProducerFunc set to produce new edges. It's currently not set (null).");
			}
			
			// create a map with per start vertex its outgoing edge. As a subtype has only one supertype, there's at most one edge per start vertex.
			var edgeToEdge = this.Edges.ToDictionary(e => e.StartVertex);
			
			// sort the graph topologically, so the subtypes of an entity are known before the entity's own edge is processed.
			var sorter = new TopologicalSorter<EntityDefinition, InheritanceEdge>(this, true);
			sorter.Sort();

			// While running over the 'topological sort results', the supertype of an entity gets the entity and all the entity's subtypes as subtypes.
			var subtypes = new MultiValueDictionary<EntityDefinition, EntityDefinition>();
			foreach(var entity in sorter.SortResults)
			{
				// entities without a supertype have no outgoing edge and are skipped.
				var edge = edgeToEdge.GetValue(entity);
				if(edge==null)
				{
					continue;
				}
				
				subtypes.Add(edge.EndVertex, edge.StartVertex);
				var sourcesToAddToEntity = subtypes.GetValues(edge.StartVertex, true);
				foreach(var subtype in sourcesToAddToEntity)
				{
					// each subtype of the start vertex is also a subtype of the end vertex.
					subtypes.Add(edge.EndVertex, subtype);
				}
			}
			// all paths are created, add the edges to the graph. Skip edges which are already present
			foreach(var kvPair in subtypes)
			{
				foreach(var sourceEntity in kvPair.Value)
				{
					if(!toReturn.ContainsEdge(sourceEntity, kvPair.Key))
					{
						toReturn.Add(this.EdgeProducerFunc(sourceEntity, kvPair.Key));
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Validates the graph and its edges.
		/// </summary>
		/// <returns></returns>
		internal bool Validate()
		{
			bool toReturn = true;
			
			// iterate over all sub-type entities in the graph and validate that none has a field of its own marked as an identifying field
			foreach(var entity in this.Edges.Select(e=>e.StartVertex))
			{
				foreach(var idField in entity.IdentifyingFields)
				{
					if(idField.ContainingElement==entity)
					{
						IFieldElementCore fieldToReset = idField;
						SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(new SD.EldeRia.Pro.ApplicationCore.MessageReporting.ErrorMessage(entity.FullName, true, "The field '{0}' is marked as an identifying field of entity '{1}', however '{1}' is a sub-type and should inherit its identifying fields from its super-type.",
							idField.FullName, entity.FullName)
							.AddCorrection("Un-mark field '{0}' as an identifying field for EntityDefinition '{1}'".AsFormatted(idField.FullName, entity.FullName), 1, 
										() => {fieldToReset.IsPartOfIdentifyingFields=false; return true;}));
						toReturn = false;
					}
				}

				// target-per-entity-hierarchy hierarchies require a read-only discriminator field on the hierarchy root.
				if(toReturn && entity.InheritanceType==InheritanceHierarchyType.TargetPerEntityHierarchy)
				{
					Action source = null, discriminatorFieldFixSource = null;
					var hierarchyRoot = this.GetSubHierarchyForEntity(entity).HierarchyRoot;
					if(hierarchyRoot!=null)
					{
						if(hierarchyRoot.DiscriminatorField == null)
						{
							toReturn=false;
							SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(new SD.EldeRia.Pro.ApplicationCore.MessageReporting.ErrorMessage(hierarchyRoot.FullName, true, "The entity definition '{0}' is in an inheritance hierarchy of type 'TargetPerEntityHierarchy' however no discriminator field has been set.", hierarchyRoot.FullName)
								.AddCorrection("Open entity '{0}' in its editor and manually set a discriminator field in the Inheritance Info tab.".AsFormatted(hierarchyRoot.FullName), 1, source ?? (source = ()=>SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(hierarchyRoot.CreateSourceLocationDataObject()))));
						}
						else if(!hierarchyRoot.DiscriminatorField.IsReadOnly)
						{
							toReturn=false;
							IFieldElementCore fieldToMark = hierarchyRoot.DiscriminatorField;

							SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(new SD.EldeRia.Pro.ApplicationCore.MessageReporting.ErrorMessage(hierarchyRoot.FullName, true, "The entity definition '{0}' is in an inheritance hierarchy of type 'TargetPerEntityHierarchy' with the discriminator field '{1}' however the discriminator field isn't marked as read-only, which is required.", hierarchyRoot.FullName, hierarchyRoot.DiscriminatorField.Name)
								.AddCorrection("Open entity '{0}' in its editor and manually set the field as read-only.".AsFormatted(hierarchyRoot.FullName), 1, discriminatorFieldFixSource ?? (discriminatorFieldFixSource = ()=>SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(hierarchyRoot.CreateSourceLocationDataObject())))
								.AddCorrection("Mark discriminator field '{0}' in entity '{1}' as read-only.".AsFormatted(hierarchyRoot.DiscriminatorField.Name, hierarchyRoot.FullName), 2, 
											() => {fieldToMark.IsReadOnly=true; return true;})); 
						}
					}
				}
			}
			
			if(toReturn)
			{
				foreach(var entity in this.Vertices.Where(e=>e.InheritanceType==InheritanceHierarchyType.TargetPerEntityHierarchy && e.DiscriminatorValue == null))
				{
					if(entity.DiscriminatorValue == null)
					{
						toReturn = false;
						var entityToUseForSource = entity;
						SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(new SD.EldeRia.Pro.ApplicationCore.MessageReporting.ErrorMessage(entity.FullName, true, "The entity definition '{0}' is in an inheritance hierarchy of type 'TargetPerEntityHierarchy' however no discriminator value has been set.", entityToUseForSource.FullName)
							.AddCorrection("Open entity '{0}' in its editor and manually set a discriminator value for this entity in the Inheritance Info tab.".AsFormatted(entityToUseForSource.FullName), 1, ()=>SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToUseForSource.CreateSourceLocationDataObject())));
					}
				}
			}
			foreach(var edge in this.Edges)
			{
				toReturn &= edge.Validate(_containingProject);
			}
			return toReturn;
		}


		/// <summary>
		/// Corrects the target per entity hierarchy info of the entity specified. If the changedEntity parameter's inheritance type is set to TargetPerEntityHierarchy, 
		/// the discriminator info of all subtypes in its sub-hierarchy is reset. 
		/// </summary>
		/// <param name="changedEntity">The changed entity.</param>
		internal void CorrectTargetPerEntityHierarchyInfo(EntityDefinition changedEntity)
		{
			if(changedEntity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy)
			{
				return;
			}
			
			foreach(var entity in this.GetAllSubtypesInSubHierarchyForEntity(changedEntity))
			{
				entity.ResetDiscriminatorInfo();
			}
		}


		/// <summary>
		/// Validates if the <see cref="InheritanceEdge"/> candidate specified can be added to the graph without breaking
		/// the purpose of the graph. 
		/// Entities defining the inheritance hierarchy most have a tree as hierarchy, which means that a subtype can have only one supertype. 
		/// Furthermore, loops etc. are not allowed. This method determines if the InheritanceEdge candidate can be added without breaking these constraints.
		/// </summary>
		/// <param name="edgeToAdd">The edge to add.</param>
		/// <param name="startVertex">The start vertex.</param>
		/// <param name="endVertex">The end vertex.</param>
		/// <returns>true if the edge can be added without ending up in a tree with loops, multiple supertypes for one type, 
		/// entities which inherits from themselves or removing an entity from an inheritance hierarchy by adding
		/// an edge ending up in another entity, false otherwise</returns>
		protected override bool ValidateEdgeForAddition(InheritanceEdge edgeToAdd, EntityDefinition startVertex, EntityDefinition endVertex)
		{
			// We can assume the edge is from a vertex which is subtype to a vertex which is supertype (this is enforced by the InheritanceEdge class).
			// We can also assume the entities involved are in the graph as this is done by the AddEdge method already at the start.
			// the entity in the startVertex can never have an edge outgoing already.
			// the edge can never have the endVertex also as the startVertex, as that would mean we have two edges both starting at startVertex. As that's invalid,
			// we can check just that the reversed edge (endVertex as start vertex and startVertex as endvertex)
			// is not present yet in the graph. In addition to this, the startVertex can't be in the sub-type hierarchy of endVertex, as we would have a loop then (if
			// endVertex is in the subtype hierarchy (which means start vertex is in the supertype hierarchy), we have either a loop or an entity removal from a
			// hierarchy, both invalid). 
			bool toReturn=true;
			toReturn &= this.GetEdgesFromStartVertex(startVertex).Count <= 0;
			toReturn &= !this.ContainsEdge(endVertex, startVertex);
			if(toReturn)
			{
				var inheritanceViewForEndVertex = this.GetFullHierarchyOfEntity(endVertex);
				if(inheritanceViewForEndVertex==null)
				{
					toReturn=false;
				}
				else
				{
					toReturn&=!(inheritanceViewForEndVertex.HierarchyRoot==startVertex && inheritanceViewForEndVertex.Contains(endVertex));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Called when an edge has been added (ie. after it was added to the graph)
		/// </summary>
		/// <param name="edgeAdded">The edge added.</param>
		protected override void OnEdgeAdded(InheritanceEdge edgeAdded)
		{
			// store the inheritance hierarchy views which are involved for later update of entities in the hierarchy
			var originalViewEndVertex = _hierarchyPerEntity.GetValue(edgeAdded.EndVertex);
			var originalViewStartVertex = _hierarchyPerEntity.GetValue(edgeAdded.StartVertex);
			var involvedEntitiesInUpdate = new List<EntityDefinition>();
			if(originalViewEndVertex!=null)
			{
				involvedEntitiesInUpdate.AddRange(originalViewEndVertex.Vertices);
			}
			if(originalViewStartVertex!=null)
			{
				involvedEntitiesInUpdate.AddRange(originalViewStartVertex.Vertices);
			}
			involvedEntitiesInUpdate.Add(edgeAdded.StartVertex);
			base.OnEdgeAdded(edgeAdded);

			this.AddEdgeToRightSubGraphView(edgeAdded);
			
			if(!_deserializing)
			{
				edgeAdded.StartVertex.MarkElementAsChanged(GroupableModelElementChangeType.SuperType);
				this.NotifyEntitiesInHierarchyOfHierarchyChanges(involvedEntitiesInUpdate.Distinct());
			}
		}


		/// <summary>
		/// Called when an edge has been removed (ie. after it was removed from the graph) 
		/// </summary>
		/// <param name="edgeRemoved">The edge removed.</param>
		protected override void OnEdgeRemoved(InheritanceEdge edgeRemoved)
		{
			// The inheritance view of the vertex with the removed edge contains a list of all vertices which are in its hierarchy. Store that
			// and notify all entities in this list that they are involved in the change
			var hierarchyView = _hierarchyPerEntity.GetValue(edgeRemoved.StartVertex);
			var entitiesToNotify = new List<EntityDefinition>();
			if(hierarchyView!=null)
			{
				entitiesToNotify.AddRange(hierarchyView.Vertices);
			}
			base.OnEdgeRemoved(edgeRemoved);
			this.SetAsHierarchyRoot(edgeRemoved.StartVertex);
			if(!_deserializing)
			{
				edgeRemoved.StartVertex.MarkElementAsChanged(GroupableModelElementChangeType.SuperType);
				this.NotifyEntitiesInHierarchyOfHierarchyChanges(entitiesToNotify);
			}
		}
		

		/// <summary>
		/// Called when a vertex has been added (ie. after it was added to the graph) 
		/// </summary>
		/// <param name="vertexAdded">The vertex added.</param>
		protected override void OnVertexAdded(EntityDefinition vertexAdded)
		{
			this.GetOrCreateInheritanceHierarchyView(vertexAdded);
			base.OnVertexAdded(vertexAdded);
			// a new vertex starts as a stand-alone entity. hierarchy type of 'None' means no hierarchy is active. TargetPerEntity is chosen as default type.
			if(vertexAdded.InheritanceType== InheritanceHierarchyType.None)
			{
				vertexAdded.InheritanceType = InheritanceHierarchyType.TargetPerEntity;
			}
		}


		/// <summary>
		/// Called when a vertex has been removed (ie. after it was removed from the graph) 
		/// </summary>
		/// <param name="vertexRemoved">The vertex removed.</param>
		protected override void OnVertexRemoved(EntityDefinition vertexRemoved)
		{
			base.OnVertexRemoved(vertexRemoved);
			vertexRemoved.IsAbstract=false;
			vertexRemoved.InheritanceType = InheritanceHierarchyType.None;
			vertexRemoved.DiscriminatorValue = null;
			
			// the discriminator field, if any, is no longer a discriminator. 
			var discriminatorField = vertexRemoved.DiscriminatorField;
			if(discriminatorField!=null)
			{
				discriminatorField.IsDiscriminator = false;
			}
			_hierarchyPerEntity.Remove(vertexRemoved);
		}


		/// <summary>
		/// Notifies all entities to notify that the hierarchy they sit in has changed, which is kept as a seperate notification.
		/// </summary>
		/// <param name="entitiesToNotify">The entities to notify.</param>
		private void NotifyEntitiesInHierarchyOfHierarchyChanges(IEnumerable<EntityDefinition> entitiesToNotify)
		{
			if(!_deserializing)
			{
				foreach(var entity in entitiesToNotify)
				{
					entity.MarkElementAsChanged(GroupableModelElementChangeType.InheritanceHierarchy);
				}
			}
		}


		/// <summary>
		/// Adds the edge specified to the right sub-graph view, using the entities it involves.
		/// </summary>
		/// <param name="edge">The edge to add to one of the sub-graph views</param>
		private void AddEdgeToRightSubGraphView(InheritanceEdge edge)
		{
			// on adding an edge, the start and end vertices are already in the graph as it's a directed graph. It's therefor safe to
			// find the sub-graph view for the end vertex, which always is the super type and as we know there's a relationship between the start vertex
			// and the end vertex through an edge, we can simply retrieve the sub-graph view and add the start vertex and edge to it. After that is done,
			// both vertices should be in the tree view
			var subGraphView = this.GetOrCreateInheritanceHierarchyView(edge.EndVertex);
			subGraphView.Add(edge.StartVertex);
			subGraphView.Add(edge);
		}


		/// <summary>
		/// Sets the entity specified as the hierarchy root and so as the view root. This results in a new tree view
		/// which will contain the entity as its root (stored in the dictionary with the entity as the key)
		/// </summary>
		/// <param name="entity">The entity.</param>
		private void SetAsHierarchyRoot(EntityDefinition entity)
		{
			if(!this.Contains(entity) || entity.InheritanceType== InheritanceHierarchyType.None)
			{
				// it's invalid to set an entity with no previous inheritance relationships with other
				// entities as hierarchy root. Same for an entity which isn't in the graph.
				// Entities can be in hierarchyPerEntity in this situation however, as previous passes of this method changed their entries
				// because they were themselves set as hierarchy root.
				return;
			}

			// if the entity already is in the dictionary, an inheritance hierarchy has been set up incorrectly
			if(_hierarchyPerEntity.ContainsKey(entity))
			{
				// entities can be involved in more than 1 hierarchy, but with an inheritance relationship in between, so if entity is in the dictionary already, that's bad.
				throw new Core.Exceptions.InternalErrorException(System.Reflection.MethodBase.GetCurrentMethod(), string.Format("The entity '{0}' should be set as a hierarchy root, to get it its own hierarchy view but it already is in a hierarchy view!", entity.FullName));
			}
			var newView = this.GetOrCreateInheritanceHierarchyView(entity);
			newView.AddSubtypesForEntityToView(entity);
		}


        /// <summary>
        /// Creates and returns a new inheritance hierarchy view for the entity specified. If a inheritance hierarchy view already was active for the entity specified, that
		/// view is returned instead.
        /// </summary>
        /// <param name="entity">The entity to get or create a new inheritance hierarchy view for</param>
        /// <returns>The newly created view for the entity specified, or the already active view.</returns>
		private InheritanceHierarchyView GetOrCreateInheritanceHierarchyView(EntityDefinition entity)
		{
			// check first if the view already is in use. If it is in use, that view is returned. 
			var toReturn = _hierarchyPerEntity.GetValue(entity);
			if(toReturn==null)
			{
				toReturn = new InheritanceHierarchyView(this);
				_hierarchyPerEntity.Add(entity, toReturn);
				toReturn.Add(entity);
				toReturn.IsEmpty += new EventHandler(_inheritanceHierarchyView_IsEmpty);
				toReturn.VertexRemoved+=new EventHandler<GraphChangeEventArgs<EntityDefinition>>(_inheritanceHierarchyView_VertexRemoved);
				toReturn.VertexAdded+=new EventHandler<GraphChangeEventArgs<EntityDefinition>>(_inheritanceHierarchyView_VertexAdded);
				toReturn.SetAsHierarchyRoot(entity);
			}
			return toReturn;
		}


		/// <summary>
		/// Serializes the inheritance edges of the graph to the writer.
		/// </summary>
		/// <param name="writer">The writer to write the serialized info to</param>
		private void SerializeInheritanceEdges(XmlWriter writer)
		{
			// sort the inheritance edges by the start vertex and end vertex full name . This is done to get a deterministic sequence of edges. 
			var sortedInheritanceEdges = this.Edges.OrderBy(edge=>edge.StartVertex.FullName).ThenBy(edge=>edge.EndVertex.FullName);
			foreach(var inheritanceEdge in sortedInheritanceEdges)
			{
				writer.WriteStartElement("InheritanceHierarchy");
				writer.WriteAttributeString("SuperType", inheritanceEdge.EndVertex.FullNameForXml);
				writer.WriteAttributeString("SubType", inheritanceEdge.StartVertex.FullNameForXml);
				writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Recursive method to build up the path to the hierarchy root
		/// </summary>
		/// <param name="subType">current subtype to get the supertype from.</param>
		/// <param name="currentPath">the current path</param>
		private void GetAllEntitiesOnPathToHierarchyRoot(EntityDefinition subType, ICollection<EntityDefinition> currentPath)
		{
			var supertype = this.GetSupertypeForEntity(subType);
			if(supertype==null)
			{
				return;
			}
			currentPath.Add(supertype);
			this.GetAllEntitiesOnPathToHierarchyRoot(supertype, currentPath);
		}


		/// <summary>
		/// Handles the IsEmpty event of the InheritanceHierarchyView instances created by this class, which indicate that that particular
		/// view is empty and therefor no longer in use.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">EventArgs instance.</param>
		private void _inheritanceHierarchyView_IsEmpty(object sender, EventArgs e)
		{
			var emptyView = sender as InheritanceHierarchyView;
			if(emptyView==null)
			{
				return;
			}
			emptyView.IsEmpty -= new EventHandler(_inheritanceHierarchyView_IsEmpty);
			// Mark as removed. 
			emptyView.MarkAsRemoved();
			// dispose the view so it no longer listens to events itself
			emptyView.Dispose();
		}


		/// <summary>
		/// Handles the VertexRemoved event of the inheritance hierarchy views created by this class. Used to remove the mapping of the removed vertex to the view from the
		/// dictionary.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">EventArgs instance.</param>
		private void _inheritanceHierarchyView_VertexRemoved(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			_hierarchyPerEntity.Remove(e.InvolvedElement);
		}


		/// <summary>
		/// Handles the VertexAdded event of the inheritance hierarchy views created by this class. Used to maintain the mapping of the vertex the event
		/// was raised for to the sender of the event. If the vertex added was mapped to another view, it's removed from that view and the mapping
		/// is changed to the sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">EventArgs instance.</param>
		private void _inheritanceHierarchyView_VertexAdded(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			var originalView = _hierarchyPerEntity.GetValue(e.InvolvedElement);
			var newView = (InheritanceHierarchyView)sender;
			if(originalView != null && originalView != newView)
			{
				originalView.Remove(e.InvolvedElement);
			}
			_hierarchyPerEntity[e.InvolvedElement] = newView;
		}
	}
}
