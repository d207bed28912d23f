using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using System.Data;
using System.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which represents an entity model graph. Implemented as a directed graph, as a relationship can be either visual only, or relate a fk in the PK / It's own
	/// side to the PK side or related entity (which in case of model only on both sides will be the same).
	/// </summary>
	public class EntityModelGraph : GraphBase<EntityDefinition, RelationshipEdge>, ISerializableToXml
	{
		#region Class Member Declarations
		private readonly Project _containingProject;
		private bool _deserializing;
		private Func<Project, bool> _modelValidator;

		/// <summary>Notification event, fired when an entity is added, changed or removed in the model. The sender is the EntityDefinition</summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> EntityDefinitionChanged;

		/// <summary>Notification event, fired when a relationship is added, removed or changed in the model. The sender is the RelationshipEdge</summary>
		public event EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>> RelationshipChanged;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The project containing this graph</param>
		public EntityModelGraph(Project containingProject) : base(false, true)
		{
			_containingProject = containingProject;
		}


		/// <summary>
		/// deserializes by adding the entity definitions to this graph
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="project">Containing project.</param>
		public void DeserializeEntitiesFromReader(System.Xml.XmlReader reader, Project project)
		{
			try
			{
				this._deserializing = true;
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();
				using(var subTreeReader = reader.GetSubtreeReader())
				{
					while(subTreeReader.ReadNext())
					{
						var entity = new EntityDefinition(this);
						entity.DeserializeFromReader(subTreeReader, project);
						entity.CreateValidators(project);
						entity.PropagateValidatorsToLoadedObjects();
						this.Add(entity);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				this._deserializing = false;
			}
		}


		/// <summary>
		/// Restores the relations between entities by inspecting the reader for serialized relations. Deseralizes from the current position of the reader
		/// </summary>
		/// <param name="reader">xml reader with position in a EntityRelationships node</param>
		/// <param name="project">project instance to load the definitions into</param>
		/// <exception cref="XmlException">Thrown when the XML is invalid</exception>
		public void DeserializeRelationshipsFromReader(XmlReader reader, Project project)
		{
			try
			{
				this._deserializing = true;
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();
				using(var subTreeReader = reader.GetSubtreeReader())
				{
					while(subTreeReader.ReadNext())
					{
						switch(subTreeReader.LocalName)
						{
							case "NormalRelationship":
								DeserializeNormalRelationship(subTreeReader, project.DeserializationTempData.NormalRelationshipPerName, project.DeserializationTempData.EntityPerFullName, project);
								break;
							case "IndirectRelationship":
								DeserializeIndirectRelationship(subTreeReader, project.DeserializationTempData.NormalRelationshipPerName, project.DeserializationTempData.EntityPerFullName, project);
								break;
						}
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				this._deserializing = false;
			}
		}


		/// <summary>
		/// Serializes to the writer specified. Doesn't serialize the tag which has to surround it. The serializer is of type ProjectSerializer. If it's null
		/// this code can't serialize, so it won't.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("EntityDefinitions");
			foreach(var entity in this.Vertices.OrderBy(e=>e.GroupName, ApplicationUtils.GetNameOrderingComparer()).ThenBy(e=>e.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				entity.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("Relationships");
			SerializeRelationships(serializer as ProjectSerializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Obtains per entity in this graph the unique constraints together with their mappable fields.
		/// </summary>
		/// <param name="alsoValueTypedUCs">passed on to each entity when obtaining its unique constraints.</param>
		/// <returns>Dictionary with the entity as the key, and its UCs with the mappable fields found in the model. Entities without such UCs are not included.</returns>
		public Dictionary<EntityDefinition, MultiValueDictionary<UniqueConstraint, MappableFieldWrapper>> ObtainUCsWithMappableFieldsPerEntity(bool alsoValueTypedUCs)
		{
			var toReturn = new Dictionary<EntityDefinition, MultiValueDictionary<UniqueConstraint, MappableFieldWrapper>>();
			foreach(var entity in this.Vertices)
			{
				var ucs = entity.GetAllUCsWithMappableFields(alsoValueTypedUCs);
				if(ucs.Count > 0)
				{
					toReturn.Add(entity, ucs);
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Gets the entities topological sorted based on inheritance. The entities are implicitly sorted based on reverse hierarchy, i.e. root is first, and then
		/// the levels descending to the deepest level in the tree. Only those entities are returned which are available in this graph. 
		/// </summary>
		/// <returns>Topological sorted list of entities</returns>
		public IEnumerable<EntityDefinition> GetEntitiesTopologicalSortedBasedOnInheritance()
		{
			if(_containingProject == null)
			{
				return new List<EntityDefinition>();
			}
			var inheritanceGraph = new DirectedGraph<EntityDefinition, InheritanceEdge>();
			foreach(var edge in _containingProject.InheritanceHierarchies.Edges)
			{
				inheritanceGraph.Add(edge);
			}
			foreach(var entity in this.Vertices)
			{
				inheritanceGraph.Add(entity);
			}
			var ts = new TopologicalSorter<EntityDefinition, InheritanceEdge>(inheritanceGraph);
			ts.Sort();
			return ts.SortResults;
		}


		/// <summary>
		/// Gets the entities topological sorted based on normal relationships. Relationships which form a cycle are ignored.
		/// </summary>
		/// <returns>A topological sorted list of entities</returns>
		public IEnumerable<EntityDefinition> GetEntitiesTopologicalSortedBasedOnNormalRelationships()
		{
			var dependencyGraph = new DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>>();
			foreach(var r in this.Edges.OfType<NormalRelationshipEdge>())
			{
				dependencyGraph.Add(new DirectedEdge<EntityDefinition>(r.EntityFkSide, r.EntityPkSide));
			}

			foreach(var entity in this.Vertices)
			{
				dependencyGraph.Add(entity);
			}
			var ts = new TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>>(dependencyGraph, true)
					 {
						 SeeCycleCreatingEdgesAsNonExistend = true
					 };
			ts.Sort();
			return ts.SortResults;
		}


		/// <summary>
		/// Validates this instance and all of it's elements.
		/// </summary>
		/// <returns>true if succeeded, false otherwise</returns>
		internal bool Validate()
		{
			bool toReturn = _modelValidator(_containingProject);
			foreach(var entity in this.Vertices)
			{
				toReturn &= entity.Validate(_containingProject);
			}
			foreach(var edge in this.Edges)
			{
				toReturn &= edge.Validate(_containingProject);
			}

			// check for selfreferencing relationships and check for cyclic graph
			var dependencyGraph = new DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>>(false);
			var selfRefEntities = new List<EntityDefinition>();
			var edgeCasts = this.Edges.Where(e => e.RelationshipType != EntityRelationshipType.ManyToMany);
			foreach(NormalRelationshipEdge rel in edgeCasts)
			{
				if(rel.EntityFkSide == rel.EntityPkSide)
				{
					// self referencing relationahip
					selfRefEntities.Add(rel.EntityFkSide);
					continue;
				}
				
				// add the inverted edge, so there are no cycles across all edges. (cycles in this graph indicate recursion)
				dependencyGraph.Add(new DirectedEdge<EntityDefinition>(rel.EntityFkSide, rel.EntityPkSide));
			}

			// cycle check done via toposort.
			try
			{
				var ts = new TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>>(dependencyGraph);
				ts.Sort();
			}
			catch(InvalidOperationException cycleException)
			{
				var msg = new WarningMessage("Project", "DZ0007", false, "A cycle was been detected between two or more entities, caused "
					+ "by cyclic references through relationships. These cycles aren't recommended and should be removed. Please see the "
					+ "following exception message for details about this cycle: {0}", cycleException.Message);
				msg.AddCorrection("Examine the exception details to manually remove the foreign key field from the elderiaproj file or by removing the "
					+ "relationship from the model in the designer and re-model the entities inside the designer.", 1);
				MessageManagerSingleton.GetInstance().DispatchMessage(msg);
			}

			// if groups are used as a visual grouping mechanism, check if the entities are all unique by name.
			if(_containingProject.Properties.GroupUsage == GroupUsageType.AsVisualGroupingMechanism)
			{
				var toReport = this.Vertices.GroupBy(v => v.Name).Where(g => g.Count() > 1);
				foreach(var entityError in toReport)
				{
					toReturn = false;
					var entityName = entityError.Key;
					var msg = new ErrorMessage("The name '{0}'".AsFormatted(entityName), true, 
						"The name '{0}' is used by multiple entities across different groups. This isn't allowed as the project's GroupUsage setting is set to 'AsVisualGroupingMechanism'.", entityName);
					int correctionSelector = 1;
					foreach(var entityInError in entityError)
					{
						var involvedElementTmpVariable = entityInError;
						msg.AddCorrection(string.Format("Open '{0}' in its editor and manually correct the name into a unique name.", involvedElementTmpVariable.FullName),
							correctionSelector, 
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(involvedElementTmpVariable.CreateSourceLocationDataObject()));
						correctionSelector++;
					}
					MessageManagerSingleton.GetInstance().DispatchMessage(msg);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Updates the output setting values containers with new defaults.
		/// </summary>
		/// <param name="defaultsContainer">The defaults container.</param>
		internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			switch(defaultsContainer.ForTargetElementType)
			{
				case FrameworkSettingTargetElementType.Entity:
				case FrameworkSettingTargetElementType.NormalField:
				case FrameworkSettingTargetElementType.FieldMappedOntoRelatedField:
					foreach(var entity in this.Vertices)
					{
						entity.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
					}
					break;
				case FrameworkSettingTargetElementType.NavigatorSingleValue:
				case FrameworkSettingTargetElementType.NavigatorCollection:
					foreach(var relationship in this.Edges)
					{
						relationship.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
					}
					break;
			}
		}


		/// <summary>
		/// Automatically creates the missing foreign key fields in the fk side containers. Performed by PreSaveOrSaveAs.
		/// </summary>
		internal void AutoCreateMissingForeignKeyFields()
		{
			var relationships = this.Edges.Where(r => r.RelationshipType != EntityRelationshipType.ManyToMany).Cast<NormalRelationshipEdge>().ToList();
			foreach(var relationship in relationships)
			{
				if(relationship.FieldRelationships.Any(fr => fr.FkField == null) && relationship.EntityFkSide != null)
				{
					relationship.EntityFkSide.AddForeignKeyFieldsForRelationship(relationship);
				}
			}
		}


		/// <summary>
		/// Updates the FK side fields of fieldrelations in pkPkRelationship, based on the pk fields of the PkPk relation. If there are fields in the FK
		/// side entity which are connected with other pk side fields, their FK side field is used to update thef the FkField field in the PkPkRelation's
		/// fieldRelations. Does nothing if pkPkRelationship is null, isn't 1:1 or has no field relationships.
		/// </summary>
		/// <param name="pkPkRelationship">The PkPk relationship.</param>
		internal void UpdateFkSideFieldsInFieldRelationships(NormalRelationshipEdge pkPkRelationship)
		{
			if(pkPkRelationship == null)
			{
				return;
			}
			if(pkPkRelationship.RelationshipType != EntityRelationshipType.OneToOne)
			{
				return;
			}
			
			// first obtain all relationship edges with current's fk side entity as fk side entity. These are candidates to update
			var candidates = this.GetEdgesToEndVertex(pkPkRelationship.EntityFkSide).Where(r => r.RelationshipType != EntityRelationshipType.ManyToMany).
										Cast<NormalRelationshipEdge>().Where(r => r.EntityPkSide == pkPkRelationship.EntityFkSide).ToList();

			if(pkPkRelationship.FieldRelationships.Count <= 0)
			{
				return;
			}
			
			// create lookup map from pkfield -> related pkFkField, 1:n, so multiple pk sides can use the same pkFkField.
			var oldPkFieldToNewPkField = new Dictionary<IIdentifyingField, IIdentifyingField>();
			foreach(var fr in pkPkRelationship.FieldRelationships)
			{
				if(fr.FkField != null)
				{
					oldPkFieldToNewPkField.Add(fr.FkField, fr.PkField);
				}
			}
			// candidates now contain all relationships which could be using fk's from our pkPkRelationships' fk side containing entity as pkside. We have to
			// alter the 'fkside fields' in those fieldrelation objects, with the fetchFieldMappings from pkPkFieldRelationship FieldRelations. If there's no
			// mapping, we keep the 'old' field
			foreach(var relationship in candidates)
			{
				var fieldRelations = relationship.FieldRelationships;
				// create a lookup map. We have to use this mapping, because the pk field in the field relationship might not be the fetchable field in the fk side container.
				var fkFieldToFieldRelationship = fieldRelations.Where(fr => !oldPkFieldToNewPkField.ContainsKey(fr.PkField)).ToDictionary(fr => fr.PkField, fr => fr);
				// fetch all field relations which have pk field as the pk field used in pkpk relationships. (1-n, see above)
				var relatedFieldRelationships = relationship.FieldRelationships.Where(fr => oldPkFieldToNewPkField.ContainsKey(fr.PkField)).ToList();
				foreach(var fieldRelationship in relatedFieldRelationships)
				{
					// fetch the 'old' field
					var oldFk = oldPkFieldToNewPkField.GetValue(fieldRelationship.PkField);
					if(oldFk != null)
					{
						var fieldRelationshipToUpdate = fkFieldToFieldRelationship.GetValue(oldFk);
						if(fieldRelationshipToUpdate != null)
						{
							// update it
							fieldRelationshipToUpdate.FkField = fieldRelationship.FkField;
						}
					}
				}
			}
		}


		/// <summary>
		/// Sets the model validator. The validation process calls this validator to ensure the model contains proper definitions
		/// </summary>
		internal void SetModelValidator()
		{
			_modelValidator = CoreStateSingleton.GetInstance().GetModelValidator();
		}


		#region class overrides

		/// <summary>
		/// Override called when an edge was added to the graph. This methods handles all processing which has to be done
		/// with this edge added, mostly updating the FKContainers of the related entities
		/// </summary>
		/// <param name="edgeAdded">The edge added.</param>
		protected override void OnEdgeAdded(RelationshipEdge edgeAdded)
		{
			base.OnEdgeAdded(edgeAdded);
			// register handler to listen to changes within the edge
			edgeAdded.RelationEdgeChanged += edge_RelationEdgeChanged;
			// register with _hasBeenRemoved event
			edgeAdded.HasBeenRemoved += edge_HasBeenRemoved;

			if(!_deserializing)
			{
				if(edgeAdded.RelationshipType == EntityRelationshipType.ManyToMany)
				{
					((IndirectRelationshipEdge)edgeAdded).BindEvents();
				}
				else
				{
					// add the fk's to the field container contained by the fk side of this relationship
					NormalRelationshipEdge relationEdge = (NormalRelationshipEdge)edgeAdded;
					relationEdge.EntityFkSide.AddForeignKeyFieldsForRelationship(relationEdge);
				}
			}
		}


		/// <summary>
		/// Overriden. Always called when a vertex is added, which subscribes to notifications of changes in the vertex and pass them on.
		/// </summary>
		/// <param name="vertexAdded">The vertex added.</param>
		protected override void OnVertexAdded(EntityDefinition vertexAdded)
		{
			base.OnVertexAdded(vertexAdded);
			// bind to events in the vertex.
			vertexAdded.BindEventHandlers();
			vertexAdded.GroupableModelElementChanged += vertex_GroupableModelElementChanged;
		}


		/// <summary>
		/// Override called when a node was removed from the graph. Marks the element removed and unbinds from notification events.
		/// </summary>
		/// <param name="vertexRemoved">The vertex removed.</param>
		protected override void OnVertexRemoved(EntityDefinition vertexRemoved)
		{
			base.OnVertexRemoved(vertexRemoved);
			vertexRemoved.UnbindEventHandlers();
			vertexRemoved.GroupableModelElementChanged -= vertex_GroupableModelElementChanged;
			// Mark the element as removed so an abandon on a removed entity definition won't leave open ENrty containers.
			vertexRemoved.MarkElementAsRemoved();
		}


		/// <summary>
		/// Called when [edge removed].
		/// </summary>
		/// <param name="edgeRemoved">The edge removed.</param>
		protected override void OnEdgeRemoved(RelationshipEdge edgeRemoved)
		{
			base.OnEdgeRemoved(edgeRemoved);
			edgeRemoved.MarkElementAsRemoved();
			// mark the vertices as changed
			edgeRemoved.StartVertex.MarkElementAsChanged(GroupableModelElementChangeType.Relationships);
			edgeRemoved.EndVertex.MarkElementAsChanged(GroupableModelElementChangeType.Relationships);

			// unbind the edgeselfnotification subscriptions
			edgeRemoved.RelationEdgeChanged -= edge_RelationEdgeChanged;
			// unregister with _hasBeenRemoved event
			edgeRemoved.HasBeenRemoved -= edge_HasBeenRemoved;
			if(edgeRemoved as NormalRelationshipEdge == null)
			{
				// it's an indirectrelation edge, which we have to unbind, so the InterceptRequest method won't be fired.
				var indirectRelation = (IndirectRelationshipEdge)edgeRemoved;
				indirectRelation.UnbindEvents();
			}
			else
			{
				// See if there's any indirect relationship which uses this edge. If so, remove it. This can happen if a relationship
				// is rerouted.
				List<IndirectRelationshipEdge> allIndirectRelationEdgesContainingThisEdge = FindIndirectEdgesContainingRemovedEdge((NormalRelationshipEdge)edgeRemoved);
				foreach(var edge in allIndirectRelationEdgesContainingThisEdge)
				{
					base.Remove(edge);
				}
			}
		}
		#endregion


		#region Private methods
		/// <summary>
		/// Serializes all relationship to the serializer if not null. Non-recursive.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeRelationships(ISerializer serializer)
		{
			if(serializer == null)
			{
				return;
			}
			// do a pass on all relationship edges which are normal relationships.
			foreach(NormalRelationshipEdge relationship in this.Edges.Where(r => r.GetType() == typeof(NormalRelationshipEdge)).OrderBy(r => r.StartVertex.FullName).
															ThenBy(r => r.StartEntityNavigator).ThenBy(r=>r.EndVertex.FullName).ThenBy(r=>r.EndEntityNavigator))
			{
				relationship.SerializeToWriter(serializer);
			}
			// do a pass on all relationship edges which are indirect relationships.
			foreach(IndirectRelationshipEdge relationship in this.Edges.Where(r => r.GetType() == typeof(IndirectRelationshipEdge)).OrderBy(r => r.StartVertex.FullName).
																ThenBy(r => r.StartEntityNavigator).ThenBy(r => r.EndVertex.FullName).ThenBy(r => r.EndEntityNavigator))
			{
				relationship.SerializeToWriter(serializer);
			}
		}


		/// <summary>
		/// Deserializes an indirect relationship from the reader. Assumes the reader is at a IndirectRelationshipEdge node. 
		/// </summary>
		/// <param name="reader">reader to read the relationship element from</param>
		/// <param name="normalRelationshipPerName">temp container with loaded instances of relationships per name</param>
		/// <param name="entityPerFullName">temp container with loaded instances of entities per full name</param>
		/// <param name="containingProject">Project we're deserializing in. </param>
		/// <exception cref="XmlException">Thrown when the XML is invalid, or elements are missing,</exception>
		private void DeserializeIndirectRelationship(System.Xml.XmlReader reader, Dictionary<string, NormalRelationshipEdge> normalRelationshipPerName, 
													 Dictionary<string, EntityDefinition> entityPerFullName, Project containingProject)
		{
			try
			{
				string startId = reader.GetMandatoryAttribute("Start");
				string endId = reader.GetMandatoryAttribute("End");

				EntityDefinition startEntity, endEntity;
				startEntity = entityPerFullName.GetValue(startId);
				if(startEntity == null)
				{
					throw new XmlException(string.Format("Entity '{0}' not found.", startId));
				}

				endEntity = entityPerFullName.GetValue(endId);
				if(endEntity == null)
				{
					throw new XmlException(string.Format("Entity '{0}' not found", endId));
				}

				string relationSet1 = reader.GetMandatoryAttribute("Relationship1");
				string relationSet2 = reader.GetMandatoryAttribute("Relationship2");
				NormalRelationshipEdge rel1, rel2;
				rel1 = normalRelationshipPerName.GetValue(relationSet1);
				if(rel1 == null)
				{
					throw new XmlException(string.Format("Normal relationship '{0}' not found", relationSet1));
				}

				rel2 = normalRelationshipPerName.GetValue(relationSet2);
				if(rel2 == null)
				{
					throw new XmlException(string.Format("Normal relationship '{0}' not found", relationSet2));
				}

				// the next two elements are optional, they're not present on older models
				string startNavigator = reader.GetOptionalAttribute("StartNavigator", s => s, string.Empty);
				string endNavigator = reader.GetOptionalAttribute("EndNavigator", s => s, string.Empty);

				// all mandatory elements are read, create the relationedge object which will store the info. 
				IndirectRelationshipEdge edge = new IndirectRelationshipEdge(startEntity, endEntity, new NormalRelationshipPair(rel1, rel2));

				// now deserialize the rest of the attributes. We postpone this part, so we can process mandatory elements first
				edge.Deserializing = true;
				edge.CreateValidators(containingProject);
				edge.StartEntityNavigator = startNavigator;
				edge.EndEntityNavigator = endNavigator;
				edge.DeserializeInnerElements(reader, containingProject);

				// ok, done. add the relationship to the graph
				Add(edge);
				edge.Deserializing = false;
			}
			catch(Exception ex)
			{
				throw new XmlReadException(reader.ReadOuterXml(), ex);
			}
		}


		/// <summary>
		/// Deserializes a normal relationship from the reader. Assumes the reader is at a NormalRelationship node. 
		/// </summary>
		/// <param name="reader">reader to read the relationship element from</param>
		/// <param name="normalRelationshipPerName">temp container with loaded instances of relationships per name</param>
		/// <param name="entityPerFullName">temp container with loaded instances of entities per full name</param>
		/// <param name="containingProject">Project we're deserializing in. </param>
		/// <exception cref="XmlException">Thrown when the XML is invalid</exception>
		private void DeserializeNormalRelationship(System.Xml.XmlReader reader, Dictionary<string, NormalRelationshipEdge> normalRelationshipPerName, 
												   Dictionary<string, EntityDefinition> entityPerFullName, Project containingProject)
		{
			try
			{
				string startId = reader.GetMandatoryAttribute("Start");
				string endId = reader.GetMandatoryAttribute("End");

				EntityDefinition startEntity, endEntity;
				startEntity = entityPerFullName.GetValue(startId);
				if(startEntity == null)
				{
					throw new XmlException(string.Format("Entity '{0}' not found.", startId));
				}

				endEntity = entityPerFullName.GetValue(endId);
				if(endEntity == null)
				{
					throw new XmlException(string.Format("Entity '{0}' not found", endId));
				}

				// the next two elements are optional, they're not present on older models
				string startNavigator = reader.GetOptionalAttribute("StartNavigator", s => s, string.Empty);
				string endNavigator = reader.GetOptionalAttribute("EndNavigator", s => s, string.Empty);
				EntityRelationshipType relType = (EntityRelationshipType)XmlConvert.ToInt32(reader.GetMandatoryAttribute("Type"));
				bool startIsOptional = reader.GetOptionalAttribute("StartIsOptional", s => XmlConvert.ToBoolean(s));
				bool endIsOptional = reader.GetOptionalAttribute("EndIsOptional", s => XmlConvert.ToBoolean(s));
				bool startIsPkSide = reader.GetOptionalAttribute("StartIsPkSide", s => XmlConvert.ToBoolean(s));
				bool modelOnly = reader.GetOptionalAttribute("ModelOnly", s => XmlConvert.ToBoolean(s));
				ForeignKeyRuleAction updateRule = (ForeignKeyRuleAction)reader.GetOptionalAttribute("UpdateRuleAction", s => XmlConvert.ToInt32(s));
				ForeignKeyRuleAction deleteRule = (ForeignKeyRuleAction)reader.GetOptionalAttribute("DeleteRuleAction", s => XmlConvert.ToInt32(s));

				if(relType != EntityRelationshipType.OneToOne)
				{
					// 1:n or m:1, force the fkside to be correct.
					startIsPkSide = (relType == EntityRelationshipType.OneToMany);
				}

				// all elements are read, create the relationedge object which will store the info. 
				NormalRelationshipEdge edge = new NormalRelationshipEdge(startEntity, endEntity, relType, startNavigator, endNavigator, startIsPkSide, startIsOptional, 
																		 endIsOptional, modelOnly, updateRule, deleteRule);

				// now deserialize the rest of the attributes. We postpone this part, so we can process mandatory elements first
				edge.Deserializing = true;
				edge.CreateValidators(containingProject);
				// store it, we need this for indirect relationships.
				string name = reader.GetMandatoryAttribute("Name");
				normalRelationshipPerName.Add(name, edge);
				edge.DeserializeInnerElements(reader, containingProject);
				
				// ok, done. add the relationship to the graph
				Add(edge);
				edge.Deserializing = false;
			}
			catch(Exception ex)
			{
				throw new XmlReadException(reader.ReadOuterXml(), ex);
			}
		}


		/// <summary>
		/// Finds all indirect edges which contains the removed edge.
		/// </summary>
		/// <param name="edge">The edge.</param>
		/// <returns>list with indirect edges containing this edge as a link in their relation.</returns>
		private List<IndirectRelationshipEdge> FindIndirectEdgesContainingRemovedEdge(NormalRelationshipEdge edge)
		{
			return (from currentEdgeAsIndirectRelation in this.Edges.OfType<IndirectRelationshipEdge>() 
					where currentEdgeAsIndirectRelation.Relationships.Value1 == edge || currentEdgeAsIndirectRelation.Relationships.Value2 == edge 
					select currentEdgeAsIndirectRelation).ToList();
		}
		#endregion


		#region Eventhandlers	

		#region Edge-vertex related changes
		/// <summary>
		/// Handles the GroupableModelElementChanged event of a vertex. Passes the notification on if the graph isn't deserializing.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data.</param>
		private void vertex_GroupableModelElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			if(!_deserializing)
			{
				this.EntityDefinitionChanged.RaiseEvent(sender, e);
			}
		}


		/// <summary>
		/// Called when [element changed] that notificaiton event is invoked, when the relation between two entities changes.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data.</param>
		private void edge_RelationEdgeChanged(object sender, ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge> e)
		{
			if(!_deserializing)
			{
				this.RelationshipChanged.RaiseEvent(sender, e);
			}
		}


		/// <summary>
		/// Handles the HasBeenRemoved event of the edge control. Removes the edge from the graph.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void edge_HasBeenRemoved(object sender, EventArgs e)
		{
			Remove((RelationshipEdge)sender);
		}
		#endregion

		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets the containing project.
		/// </summary>
		/// <value>The containing project.</value>
		internal Project ContainingProject
		{
			get { return _containingProject; }
		}
		#endregion
	}
}
