#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.DBDriverCore;


namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	///	The structure of a given EldeRia Pro project, which contains all the model elements, mapping instructions and generator settings.
	///	</summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		internal Dictionary<UniqueConstraint, DBUniqueConstraint> RetrieveUniqueConstraintsToMetaDataElementPairs(string driverID, bool alsoValueTypedUCs)
		{
			Dictionary<UniqueConstraint, DBUniqueConstraint> toReturn = new Dictionary<UniqueConstraint, DBUniqueConstraint>();

			// for each entity located in the mapping, check the uniqueconstraints. Component mappings are already done. Get all the fields
			// inside a uniqueconstraint per entity, along with the uniqueconstraint. If they minus the UCs map to a metadata unique constraint,
			// map.
			var relevantEntityMappings = EntityModel.ObtainUCsWithMappableFieldsPerEntity(alsoValueTypedUCs);

			// now filter out the entities which are not mapped onto a table since a uc on fields of an entity set can't be mapped.
			foreach(var entityMapping in relevantEntityMappings)
			{
				var mapping = MappingData.GetGroupableModelElementMapping(entityMapping.Key, driverID);
				if((mapping != null) && (mapping.MappedTarget != null) && (mapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table))
				{
					// this model element is mapped onto a table, we can proceed with the field gathering: for every UC in the uc mapping
					foreach(var ucMapping in entityMapping.Value)
					{
						// obtain the fields -> metadata fields map
						var fieldTargetPairs = mapping.GetMappableFieldTargetMappingPairs(ucMapping.Value);
						
						// obtain the metadata unique constraint.
						DBUniqueConstraint metaDataUC = this.MetaData.FindUniqueConstraintUsingFields(fieldTargetPairs.Values.ToList(), driverID);

						// add to the results. No need to check the return value, the mapping will tell us what to use.
						toReturn.Add(ucMapping.Key, metaDataUC);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves the automatic navigator names for all the relationships currently in the project
		/// </summary>
		/// <returns></returns>
		internal Dictionary<RelationshipEdge, Pair<string, string>> RetrieveAutomaticNavigatorNamesForRelationships()
		{
			Dictionary<RelationshipEdge, Pair<string, string>> toReturn = new Dictionary<RelationshipEdge, Pair<string, string>>();
			foreach(var edge in this.EntityModel.Edges)
			{
				string startNavigatorName, endNavigatorName;
				ApplicationUtils.CreateNavigatorNames(edge, this.Properties, out startNavigatorName, out endNavigatorName);
				toReturn.Add(edge, new Pair<string, string>(startNavigatorName, endNavigatorName));
			}
			return toReturn;
		}


		/// <summary>
		/// Reverse engineers mapped normal relationships between entities. Requires a RelationshipModel to be present in the in-memory model.
		/// </summary>
		/// <param name="targetedCatalogs">The catalogs which are targeted by the current project</param>
		/// <param name="entitiesToProcess">List of entities in scope of re verse engineering.</param>
		/// <param name="entitiesToProcessPerTarget"></param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="fksToIgnorePerGroup"></param>
		/// <param name="ucsToIgnore">List to fill with unique constraints which aren't needed anymore as they're used for 1:1's where a FK in the catalog mapped onto entities is now resolved.</param>
		/// <param name="newNavigatorsPerEntityDefinition"></param>
		/// <returns>List of NormalRelationshipEdge objects which were created</returns>
		internal List<NormalRelationshipEdge> ReverseEngineerNormalRelationships(IEnumerable<DBCatalog> targetedCatalogs, 
																				 HashSet<EntityDefinition> entitiesToProcess, 
																				 MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> entitiesToProcessPerTarget, 
																				 string driverID, 
																				 MultiValueDictionary<string, DBForeignKeyConstraint> fksToIgnorePerGroup,
																				 out HashSet<DBUniqueConstraint> ucsToIgnore, out MultiValueDictionary<EntityDefinition, string> newNavigatorsPerEntityDefinition)
		{
			newNavigatorsPerEntityDefinition = new MultiValueDictionary<EntityDefinition, string>();
			ucsToIgnore = new HashSet<DBUniqueConstraint>();

			// obtain the relationship model
			CatalogModelGraph completeModel = new CatalogModelGraph();
			foreach(var catalog in targetedCatalogs)
			{
				completeModel.Add(catalog.RetrieveRelationshipModel());
			}

			// obtain all the mapped entities per target, as we have to apply the generator instructions per target for the relationship
			MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> entitiesPerTarget = MappingData.GetAllMappedEntitiesPerTarget(driverID);
			// get the list of targets for which the user indicated entities should be processed. 
			HashSet<IProjectElementMapTargetElement> targetsForEntitiesToProcess = new HashSet<IProjectElementMapTargetElement>(entitiesToProcessPerTarget.Keys);

			// take the model and reverse engineer relationships based on FK constraint model. Produce edges and add them to the project model.
			// Make sure the IsPkSide and FkFieldIsPartOfPk flags are set correctly and also make sure the right cycle breaking
			// edge is chosen. 
			// To do this, it is important that we traverse the graph in reverse topologically sorted order, and only 
			// process those relationship edges which have a mapped start and end vertex. During the reverse topological sort
			// process, we have to break cycles by choosing the right edge to remove, that is either the edge which doesn't map
			// on a mapped start or end vertex, or, if both map onto a mapped vertex, the correct edge to remove is the edge
			// which leads to the tablemapping selected as producing the entity in the end with the most pk fields
			// (read carefully: producing the entity which is used for target per entity hierarchies, which is a tree, or
			// if there isn't such a hierarchy the entity with the most pk fields). 
			// 
			// There are two different methods of reverse engineering relationships: 1) reverse engineer using the view vertices
			// which map onto the entity, and have an edge between then that is not between views (which are ignored) and 2) reverse
			// engineer using the tables mapped onto each entity. The latter option can result in fewer relationships than available
			// in the database but will produce relationships between the entities and table classes. With option 1 the amount of possible
			// relationships is bigger, but we don't know what the user mapped, we don't know which TEntity class to use for which relationship
			// (class mappings could be N:n). For now, option two is chosen, it ignores the relationships between views, but that's right
			// as we don't use those since they're most likely not updatable.
			// 
			// For all relationships, we traverse the reverse topological sort order list of tables. We check per table the FKs pointing to 
			// other tables, then we get the target tables of the relationship (start table of the FK and target table of the FK), 
			// check if there are entities mapped onto the tables, get all mapped entities and create relationships for each of these entities, 
			// including a set of fields onto the FK->PK relationship.

			// remove all relationships which are not fully mapped: that is, start or end don't map onto a mapped element
			var relationshipsToProcess = completeModel.Edges.Where(edge =>
				{
					if(entitiesPerTarget.ContainsKey(edge.StartVertex) && entitiesPerTarget.ContainsKey(edge.EndVertex) &&
						((edge.RelationshipType == DBRelationshipType.NormalFkPkRelationship) ||
							(edge.RelationshipType == DBRelationshipType.NormalFkUqPkRelationship)))
					{
						return targetsForEntitiesToProcess.Contains(edge.EndVertex) || targetsForEntitiesToProcess.Contains(edge.StartVertex);
					}
					return false;
				}).Cast<NormalDBRelationshipEdge>();
			// group based on the start vertex (catalog table) of the relationship. A catalog table can be a FK to many cat. tables
			// so group on the start table.
			MultiValueDictionary<DBTable, NormalDBRelationshipEdge> groupedRelationships = new MultiValueDictionary<DBTable, NormalDBRelationshipEdge>();
			DirectedGraph<DBTable, DirectedEdge<DBTable>> dependencyGraph = new DirectedGraph<DBTable, DirectedEdge<DBTable>>(false);
			var selfReferences = new List<DBTable>();
			foreach(var edge in relationshipsToProcess)
			{
				// handle self referencing edges: these are not part of the sorted list as topologicalSorting isn't made for that, but
				// self references can occur in table per type hierarchies. We handle those then at the end of the sorted results, as
				// they'll be propagated down the type hierarchy.
				if(edge.StartVertex == edge.EndVertex)
				{
					selfReferences.Add(edge.StartVertex);
				}
				else
				{
					dependencyGraph.Add(new DirectedEdge<DBTable>(edge.StartVertex, edge.EndVertex));
				}
				groupedRelationships.Add(edge.StartVertex, edge);
			}
			// now topologically sort the results. Set the sorter to see cycle creating edges as not existent and let it choose the vertex 
			// to break on. The choice we make defines which entity becomes the one with target per entity hierarchies: this is the one with
			// the inherited primary key from FK at cycle breaking point.
			TopologicalSorter<DBTable, DirectedEdge<DBTable>> sorter = new TopologicalSorter<DBTable, DirectedEdge<DBTable>>(dependencyGraph) {SeeCycleCreatingEdgesAsNonExistend = true};
			sorter.Sort();

			bool startSuppressEventsSet = false;
			bool endSuppressEventsSet = false;
			DBDriverBase driver = SD.EldeRia.Pro.ApplicationCore.Configuration.CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false);

			// support for update rules on foreign key constraints
			bool supportsUpdateRules = driver.RdbmsFunctionalityAspects.Any(a => a == RdbmsFunctionalityAspect.SupportsCascadeUpdates);
			// support for delete rules on foreign key constraints
			bool supportsDeleteRules = driver.RdbmsFunctionalityAspects.Any(a => a == RdbmsFunctionalityAspect.SupportsCascadeDeletes);
			List<NormalRelationshipEdge> createdRelationships = new List<NormalRelationshipEdge>();

			// Apply the sort order. The self-referencing tables are removed from the graph, and therefore, if there are any self references,
			// they're not part of the sorted sequence. Therefore we unite (a set union) it with the self referencing tables, to include
			// those as well.
			foreach(var table in sorter.SortResults.Union(selfReferences))
			{
				var edges = groupedRelationships.GetValue(table);
				if(edges != null)
				{
					foreach(var edge in edges)
					{
						// create edge. All info is present in FK, PK of FK is PK of PK side of relationship
						DBUniqueConstraint ucUsedByFk = edge.FkConstraint.GetUniqueConstraintUsedByFk();
						ucsToIgnore.Add(ucUsedByFk);
						EntityRelationshipType relationshipType = ApplicationUtils.ConvertDBRelationshipTypeToEntityRelationshipType(edge.RelationshipType);

						// determine for which entity on the PK side and for which entity on the FK side a relationship has to be made.
						HashSet<EntityDefinition> entitiesForStartTable = entitiesPerTarget.GetValue(edge.StartVertex);
						HashSet<EntityDefinition> entitiesForEndTable = entitiesPerTarget.GetValue(edge.EndVertex);
						// only process the relationship if there are entities mapped on both the PK side AND the FK side
						if((entitiesForStartTable != null) && (entitiesForEndTable != null))
						{
							foreach(var startEntity in entitiesForStartTable)
							{
								foreach(var endEntity in entitiesForEndTable)
								{
									if(entitiesToProcess.Contains(startEntity) || entitiesToProcess.Contains(endEntity))
									{
										// don't create target per entity hierarchy relationships, these are already available thru inheritance.
										if(startEntity.IsSubType && (startEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
										{
											continue;
										}
										if(endEntity.IsSubType && (endEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
										{
											continue;
										}
										
										// we shouldn't add the relationships defined for the component entity to the result set, as that
										// will lead to duplicate relationship errors: the FKs are mapped onto the entity within the component,
										// they're given to those types which use that component, not onto the component type itself (as they're not
										// IEntityRelationShipsViaForeignKeyConstraints, but IEntityRelationShipsViaUniqueConstraints. (1:n/1:1 only)
										if(fksToIgnorePerGroup.ContainsValue(startEntity.GroupName, edge.FkConstraint) || 
											fksToIgnorePerGroup.ContainsValue(endEntity.GroupName, edge.FkConstraint))
										{
											continue;
										}

										// suppress events on the entities which are part of the model while the relationship is set up
										if(!startSuppressEventsSet && EntityModel.Contains(startEntity))
										{
											startSuppressEventsSet = true;
											startEntity.SuppressEvents = true;
										}
										if(EntityModel.Contains(endEntity))
										{
											endSuppressEventsSet = true;
											endEntity.SuppressEvents = true;
										}

										NormalRelationshipEdge toAdd = new NormalRelationshipEdge(startEntity, endEntity, relationshipType, string.Empty, string.Empty, false);
										AssignFkFieldsToPkFieldsBasedOnMapping(toAdd, edge, driverID);
										
										var createFkFields = toAdd.EntityFkSide.AddForeignKeyFieldsForRelationship(toAdd);
										MapFKFieldsInEntity(toAdd, createFkFields, edge, driverID);

										// If a 1:1 relationship is based on a PK/FK relationship, make the PK side optional.
										if((toAdd.RelationshipType == EntityRelationshipType.OneToOne) && toAdd.FkFieldsFormPkOfFkSide)
										{
											if(toAdd.StartEntityIsPkSide)
											{
												toAdd.EndEntityIsOptional = true;
											}
											else
											{
												toAdd.StartEntityIsOptional = true;
											}
										}
										
										// update / delete rule as defined in catalog model
										// rules are applied only if the target database supports them
										toAdd.UpdateRuleAction = supportsUpdateRules ? edge.FkConstraint.UpdateRuleAction : ForeignKeyRuleAction.NoAction;
										toAdd.DeleteRuleAction = supportsDeleteRules ? edge.FkConstraint.DeleteRuleAction : ForeignKeyRuleAction.NoAction;

										// add edge to the model and to the temp collection
										createdRelationships.Add(toAdd);
										
										// Create new navigator names for the relationship edge and add it to the collection containing the newly
										// produced navigator names per entity definition. We could query the model for edges connected to an entity
										// every time, but since the model isn't updated in memory at that point, it wouldn't hold these newly 
										// produced navigators. (They're added to the model en-masse after the relationship Reverse Engineer routine)
										toAdd.ProduceUniqueNavigatorNames(newNavigatorsPerEntityDefinition.GetValues(startEntity, true),
											newNavigatorsPerEntityDefinition.GetValues(endEntity, true), this);
										newNavigatorsPerEntityDefinition.Add(startEntity, toAdd.StartEntityNavigator.ToLowerInvariant());
										newNavigatorsPerEntityDefinition.Add(endEntity, toAdd.EndEntityNavigator.ToLowerInvariant());
										if(endSuppressEventsSet)
										{
											// reset flag
											endEntity.SuppressEvents = false;
											endSuppressEventsSet = false;
										}
									}
								}
								if(startSuppressEventsSet)
								{
									// reset flag
									startEntity.SuppressEvents = false;
									startSuppressEventsSet = false;
								}
							}
						}
					}
				}
			}
			return createdRelationships;
		}


		/// <summary>
		/// Reverses the engineer indirect relationships, that is many:many relationships.
		/// </summary>
		/// <param name="createdRelationships">The results of the Reverse Engineer Normal Relationships call.</param>
		/// <param name="newNavigatorsPerEntityDefinition">The new navigators per entity definition.</param>
		/// <returns></returns>
		internal List<IndirectRelationshipEdge> ReverseEngineerIndirectRelationships(IEnumerable<NormalRelationshipEdge> createdRelationships,
																					MultiValueDictionary<EntityDefinition, string> newNavigatorsPerEntityDefinition)
		{
			List<IndirectRelationshipEdge> createdIndirectRelationships = new List<IndirectRelationshipEdge>();

			if(this.Properties.AutoAddManyToManyRelationships)
			{
				// It's easier to detect indirect relationships when all 1:n / n:1 relationships are available within the entity model.
				// Based on this, it can check for n:1 relationship A->B, n:1 relationship C->B pairs. When it has them, it will 
				// make an m:n relationship A->C with relationship pair A, C.
				// To accomplish this, the results from the ReverseEngineerNormalRelationships call are weaved into the collection
				// containing already defined relationships (via Catalog Filters page mapping) and the original relationships within
				// the project. Then, we look for all n:1 relationships in the relationship collection and create the indirect relationships
				
				// first make a hashset with all created relationships for a quick lookup as to whether a given relationship is present in the new set
				HashSet<NormalRelationshipEdge> createdRelationshipSet = new HashSet<NormalRelationshipEdge>(createdRelationships);
				var relationshipsToProcess = this.EntityModel.Edges.Union(createdRelationshipSet.Cast<RelationshipEdge>()).
					Where(e => (e.RelationshipType == EntityRelationshipType.ManyToOne) || (e.RelationshipType == EntityRelationshipType.OneToMany)).
					Cast<NormalRelationshipEdge>();
				// now group per entity on the many side
				var groupedRelationships = relationshipsToProcess.GroupBy(r => r.GetEntityOnManySide()).Where(g => g.Count() > 1);
				foreach(var edges in groupedRelationships)
				{
					// found all n:1 relationships to a given entity. For each edge pair where at least one of the edges is present in the set
					// of created relationships, create a many:many
					List<NormalRelationshipEdge> edgeList = edges.ToList();
					for(int i = 0; i < edgeList.Count; i++)
					{
						for(int j = i + 1; j < edgeList.Count; j++)
						{
							if(createdRelationshipSet.Contains(edgeList[i]) || createdRelationshipSet.Contains(edgeList[j]))
							{
								// create edge
								var startEntity = edgeList[i].GetEntityOnOneSide();
								var endEntity = edgeList[j].GetEntityOnOneSide();
								var stopEntity = edgeList[i].GetEntityOnManySide();

								// sanity check
								if(stopEntity != edgeList[j].GetEntityOnManySide())
								{
									throw new InternalErrorException(MethodBase.GetCurrentMethod(), string.Format(
										"the intermediate entity of both 1:n/m:1 relationships isn't the same!. Relationships: {0}, {1}",
										edgeList[i].FullDescription, edgeList[j].FullDescription));
								}

								var indirectEdge = new IndirectRelationshipEdge(startEntity, endEntity, new NormalRelationshipPair(edgeList[i], 
									edgeList[j]), string.Empty, string.Empty);
								createdIndirectRelationships.Add(indirectEdge);
								
								// produce unique names and also cache this name per startentity and productentity
								indirectEdge.ProduceUniqueNavigatorNames(newNavigatorsPerEntityDefinition.GetValues(startEntity, true), 
									newNavigatorsPerEntityDefinition.GetValues(endEntity, true), this);
								newNavigatorsPerEntityDefinition.Add(startEntity, indirectEdge.StartEntityNavigator.ToLowerInvariant());
								newNavigatorsPerEntityDefinition.Add(endEntity, indirectEdge.EndEntityNavigator.ToLowerInvariant());
							}
						}
					}
				}
			}
			return createdIndirectRelationships;
		}
		#endregion
	}
}
