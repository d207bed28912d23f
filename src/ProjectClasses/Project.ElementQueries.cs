using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	public partial class Project
	{
		/// <summary>Collects the related entities for the entity passed in based on the available related entities.</summary>
		/// <param name="entity">The entity.</param>
		/// <param name="includeSubtypes">  if set to <c>true</c> [include subtypes].</param>
		/// <param name="includeSuperTypes">if set to <c>true</c> [include super types].</param>
		/// <param name="includeManyToManyRelationships">if set to <c>true</c> [include many to many relationships].</param>
		/// <returns>A dictionary which contains the found related entities paired with the relationship to the related entity. There's no separate notion of SuperTypes / SubTypes, so if those entities are returned as well, the relationship is the relationship of the SubType / SuperType with the entity and not the relationship of the entity specified in this method as input parameter.</returns>
		public MultiValueDictionary<EntityDefinition, RelationshipEdge> GetAllRelatedEntitiesWithRelationshipOfEntity(EntityDefinition entity, bool includeSubtypes, bool includeSuperTypes, bool includeManyToManyRelationships)
		{
			var toReturn = new MultiValueDictionary<EntityDefinition, RelationshipEdge>();
			var relationships = this.GetAllRelationshipsForEntity(entity, true);
			if(!includeManyToManyRelationships)
			{
				relationships = relationships.Where(r => r.RelationshipType != EntityRelationshipType.ManyToMany);
			}
			var hierarchyEntities = entity.IsSubType ? this.GetAllEntitiesOnPathToHierarchyRoot(entity).ToHashSet() : new HashSet<EntityDefinition>();
			foreach(NormalRelationshipEdge relationship in relationships)
			{
				bool startPointIsEntity, endPointIsEntity;
				relationship.DetermineIfEntityIsEqualToEndPoints(entity, hierarchyEntities, out startPointIsEntity, out endPointIsEntity);
				if(startPointIsEntity)
				{
					// add end point
					toReturn.Add(relationship.EndVertex, relationship);
				}
				else
				{
					if(endPointIsEntity)
					{
						// add start point
						toReturn.Add(relationship.StartVertex, relationship);
					}
				}
			}

			// filter entities based on subtypes / supertypes
			var toMerge = new MultiValueDictionary<EntityDefinition, RelationshipEdge>();
			foreach(var entry in toReturn)
			{
				if(entry.Key.InheritanceType == InheritanceHierarchyType.None)
				{
					continue;
				}
				if(includeSuperTypes)
				{
					// add all supertypes of the used key with the relationship
					var supertypes = this.GetAllEntitiesOnPathToHierarchyRoot(entry.Key);
					foreach(var supertype in supertypes)
					{
						toMerge.AddRange(supertype, entry.Value);
					}
				}
				if(includeSubtypes)
				{
					// add all subtypes of the used key with the relationship
					var subtypes = this.GetAllSubtypesForEntity(entry.Key);
					foreach(var subtype in subtypes)
					{
						toMerge.AddRange(subtype, entry.Value);
					}
				}
			}
			// merge the 2 mvds
			toReturn.Merge(toMerge);
			return toReturn;
		}
		
		
		/// <summary>
		/// Gets all addable entities for typed list. This is a list of entity types which can be added to the definition of the typed list
		/// </summary>
		/// <param name="typedList">The typed list.</param>
		/// <returns>A list of entitydefinitions which is the union of all related entity definitions of the entity definitions added to the typed list</returns>
		public IEnumerable<EntityDefinition> GetAllAddableEntitiesForTypedList(TypedListDefinition typedList)
		{
			var toReturn = new HashSet<EntityDefinition>();
			foreach(var entity in typedList.GetAllContainedEntityDefinitions())
			{
				// we have to retrieve all related entities including the subtypes, because they can be the source of a relationship. We don't retrieve supertypes as
				// the entity passed in this method is the source of the relationship and it's unlikely that the target or subtype is a supertype. 
				var g = this.GetAllRelatedEntitiesWithRelationshipOfEntity(entity, true, false, false);
				toReturn.AddRange(g.Keys);
			}

			return toReturn;
		}

		/// <summary>
		/// Gets all mappable target fields for the target of the mapping given. This is a list of fields in the target which aren't mapped yet to an entity field.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="target">The target.</param>
		/// <returns>
		/// A list of fields which are definitions of fields.
		/// </returns>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllMappableTargetFields(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target)
		{
			return this.GetAllMappableTargetFields(mapping, target, false);
		}
		

		/// <summary>
		/// Gets all mappable target fields for the target of the mapping given. This is a list of fields in the target which aren't mapped yet to an entity field.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="target">The target.</param>
		/// <param name="filterOutFieldsInMapping">if set to <c>true</c>, fields which are mapped already through the mapping passed in are filtered out as well.</param>
		/// <returns>
		/// A list of fields which are definitions of fields.
		/// </returns>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllMappableTargetFields(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, bool filterOutFieldsInMapping)
		{
			if((target == null) || (mapping == null) || mapping.MappedElement == null)
			{
				return new List<IProjectElementFieldMapTargetElement>();
			}

			// a field is mappable if it's not mapped already
			IEnumerable<IProjectElementFieldMapTargetElement> alreadyMappedFields = new List<IProjectElementFieldMapTargetElement>();
			var entityMapping = mapping as EntityMapping;
			if((entityMapping!=null) && (entityMapping.MappedEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
			{
				alreadyMappedFields = this.GetAllTargetFieldsMappedBySuperTypesSubTypes(entityMapping.MappedEntity, entityMapping.DriverID, false);
			}
			if(filterOutFieldsInMapping)
			{
				alreadyMappedFields = alreadyMappedFields.Union(mapping.FieldMappings.Where(fm => fm.MappedTarget != null).Select(fm => fm.MappedTarget));
			}
			return target.Fields.Cast<IProjectElementFieldMapTargetElement>().Except(alreadyMappedFields).ToList();
		}
		

		/// <summary>
		/// Gets all target fields mapped by super types / sub types related to the entity specified. This method traverses the inheritance hierarchy and returns
		/// any fields already mapped in sub types or supertypes
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>
		/// A list of target fields. A target field is a IProjectElementFieldMapTargetElement instance.</returns>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllTargetFieldsMappedBySuperTypesSubTypes(EntityDefinition entity, string driverID)
		{
			return this.GetAllTargetFieldsMappedBySuperTypesSubTypes(entity, driverID, true);
		}

		/// <summary>
		/// Gets all target fields mapped by super types / sub types related to the entity specified. This method traverses the inheritance hierarchy and returns
		/// any fields already mapped in sub types or supertypes
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="siblingMappingsAreAllowed">if set to <c>true</c>, siblings of the entity passed in are skipped, so only supertypes and subtypes are considered.</param>
		/// <returns>
		/// A list of target fields. A target field is a IProjectElementFieldMapTargetElement instance.</returns>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllTargetFieldsMappedBySuperTypesSubTypes(EntityDefinition entity, string driverID, bool siblingMappingsAreAllowed)
		{
			// retrieve the entities which are in the same hierarchy. First get the hierarchy, then get
			// the vertices.
			var hierarchy = InheritanceHierarchies.GetSubHierarchyForEntity(entity);
			if((hierarchy == null) || (entity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy))
			{
				return new List<IProjectElementFieldMapTargetElement>();
			}
			var toReturn = new HashSet<IProjectElementFieldMapTargetElement>();
			var allVertices = hierarchy.Vertices;
			if(siblingMappingsAreAllowed)
			{
				// of all entities in the hierarchy, only the supertypes and subtypes of the entity given and the entity itself are kept. 
				// Siblings are left out as they may map the same fields. 
				var allSuperTypes = this.GetAllEntitiesOnPathToHierarchyRoot(entity);
				var allSubTypes = this.GetAllSubtypesForEntity(entity);
				var allSuperSubTypes = allSuperTypes.Union(allSubTypes).ToList();
				allSuperSubTypes.Add(entity);
				allVertices = allVertices.Intersect(allSuperSubTypes);
			}
			foreach(var vertex in allVertices)
			{
				if(vertex == entity)
				{
					// skip
					continue;
				}
				// we go for all mappings as in tpeh each entity has to be mapped, but the used name can be used in ctors to the entity,
				// which means all fields in all entity mappings of the same hierarchy are unusable for other entity mappings.
				var mapping = this.GetGroupableModelElementMapping(vertex, driverID);
				if(mapping != null)
				{
					toReturn.AddRange(mapping.GetAllMappedFieldTargets());
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Tries to locate entities mapped to  multiple targets. It returns for a target a list of entities with the same underlying mapped target. Entries with a single item are not in
		/// this list, it therefore contains only a list of targets with more than one entity mapped to them.
		/// </summary>
		/// <param name="driverID">The driver ID to get these 'doubles' for.</param>
		/// <returns></returns>
		public MultiValueDictionary<EntityDefinition, EntityDefinition> GetAllSplitOffEntities(string driverID)
		{
			return this.MappingData.GetAllSplitOffEntities(driverID);
		}


		/// <summary>
		/// Gets a dictionary of all mapped entities per target, so this method returns
		/// a list of all entities mapped per target.
		/// </summary>
		/// <param name="driverID">The driver ID to get the list for.</param>
		/// <returns> A dictionary with as key entity targets mapped in the mapping store and as value a list of entities mapped to that target.</returns>
		public MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> GetAllMappedEntitiesPerTarget(string driverID)
		{
			return this.MappingData.GetAllMappedEntitiesPerTarget(driverID);
		}


		/// <summary>
		/// Gets a list of all mapped typed views per target, so this method returns
		/// a list of all typed views mapped per target.
		/// </summary>
		/// <param name="driverID">The driver ID to get the list for.</param>
		/// <returns>
		/// A dictionary with as key entity targets mapped in the mapping store and as value a list of typed views mapped to that target.</returns>
		public MultiValueDictionary<IProjectElementMapTargetElement, TypedViewDefinition> GetAllMappedTypedViewsPerTarget(string driverID)
		{
			return this.MappingData.GetAllMappedTypedViewsPerTarget(driverID);
		}


		/// <summary>
		/// Gets a dictionary of all mapped sp calls per target elemnet, so this method returns
		/// a list of Sp calls mapped per target.
		/// </summary>
		/// <param name="driverID">The driver ID to get the list for.</param>
		/// <returns>
		/// A dictionary with as key entity targets mapped in the mapping store and as value a list of SP calls mapped to that target.</returns>
		public MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition> GetAllMappedSPCallsPerTarget(string driverID)
		{
			return this.MappingData.GetAllMappedSPCallsPerTarget(driverID);
		}


		/// <summary>
		/// Gets a dictionary of all mapped tvf calls per target elemnet, so this method returns
		/// a list of TVF calls mapped per target.
		/// </summary>
		/// <param name="driverID">The driver ID to get the list for.</param>
		/// <returns>
		/// A dictionary with as key entity targets mapped in the mapping store and as value a list of TVF calls mapped to that target.</returns>
		public MultiValueDictionary<IProjectElementMapTargetElement, TvfCallDefinition> GetAllMappedTvfCallsPerTarget(string driverID)
		{
			return this.MappingData.GetAllMappedTvfCallsPerTarget(driverID);
		}

		/// <summary>
		/// Gets a list with all entity targets mapped in the model projected.
		/// </summary>
		/// <param name="driverID">The driver ID to get the targets for.</param>
		/// <returns>
		/// A list of all mapped entity targets in the model projected.
		/// </returns>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargets(string driverID)
		{
			return this.MappingData.GetAllMappedTargets(driverID);
		}


		/// <summary>
		/// Gets a list of all mappings in the mapping store for the model element for all translations.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>
		/// A list of all mappings in the mapping store for the model element passed in.</returns>
		public List<GroupableModelElementMapping> GetAllMappingsForGroupableModelElement(GroupableModelElement element)
		{
			return this.MappingData.GetAllMappingsForGroupableModelElement(element).ToList();
		}

		/// <summary>
		/// Gets a dictionary with as key all entities mapped by this project to targets and as value the mapping.
		/// </summary>
		/// <param name="driverID">The driver ID to get the dictionary for.</param>
		/// <returns>
		/// A dictionary with mapped entities as key and as value their mapping used.
		/// </returns>
		public Dictionary<EntityDefinition, GroupableModelElementMapping> GetAllEntitiesWithTheirMappingsForDatabase(string driverID)
		{
			return this.MappingData.GetAllEntitiesWithTheirMappingsForDatabase(driverID);
		}

		/// <summary>
		/// Gets a dictionary with as key all typed views mapped by this project to targets and as value the mapping.
		/// </summary>
		/// <param name="driverID">The driver ID to get the dictionary for.</param>
		/// <returns>
		/// A dictionary with mapped typed views as key and as value their mapping used.
		/// </returns>
		public Dictionary<TypedViewDefinition, GroupableModelElementMapping> GetAllTypedViewsWithTheirMappingsForDatabase(string driverID)
		{
			return this.MappingData.GetAllTypedViewsWithTheirMappingsForDatabase(driverID);
		}

		/// <summary>
		/// Gets a dictionary with as key all SP call mapped by this project to targets and as value the mapping.
		/// </summary>
		/// <param name="driverID">The driver ID to get the dictionary for.</param>
		/// <returns>
		/// A dictionary with mapped SP calls as key and as value their mapping used.
		/// </returns>
		public Dictionary<SPCallDefinition, GroupableModelElementMapping> GetAllSPCallsWithTheirMappingsForDatabase(string driverID)
		{
			return this.MappingData.GetAllSPCallsWithTheirMappingsForDatabase(driverID);
		}

		/// <summary>
		/// Gets a dictionary with as key all tvf call  mapped by this project to targets and as value the mapping.
		/// </summary>
		/// <param name="driverID">The driver ID to get the dictionary for.</param>
		/// <returns>
		/// A dictionary with mapped TVF calls as key and as value their mapping used.
		/// </returns>
		public Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallsWithTheirMappingsForDatabase(string driverID)
		{
			return this.MappingData.GetAllTvfCallsWithTheirMappingsForDatabase(driverID);
		}

		/// <summary>
		/// Gets all entities. This takes into account the fact that the current license might be lite, so we might need to limit the list.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<EntityDefinition> GetAllEntities()
		{
			var entities = this.EntityModel.Vertices;
			if(CoreStateSingleton.GetInstance().IsLiteLicense())
			{
				entities = entities.Take(8);
			}
			return entities;
		}
		
		/// <summary>
		/// Gets all entities by group name.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Returns a sequence of all entities grouped by group name, sorted within the groups on entity name</remarks>
		public IEnumerable<IGrouping<string, EntityDefinition>> GetAllEntitiesByGroupName()
		{
			return this.EntityModel.Vertices.OrderBy(e => e.Name).GroupBy(e => e.GroupName, g=>g);
		}
		
		/// <summary>
		/// Gets all typed lists by group name.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Returns a sequence of all typed lists grouped by group name, sorted within the groups on typed list name</remarks>
		public IEnumerable<IGrouping<string, TypedListDefinition>> GetAllTypedListsByGroupName()
		{
			return this.TypedLists.OrderBy(tl => tl.Name).GroupBy(tl => tl.GroupName, g=>g);
		}
		
		/// <summary>
		/// Gets all typed views by group name.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Returns a sequence of all typed views grouped by group name, sorted within the groups on typed view name</remarks>
		public IEnumerable<IGrouping<string, TypedViewDefinition>> GetAllTypedViewsByGroupName()
		{
			return this.TypedViews.OrderBy(tv => tv.Name).GroupBy(tv => tv.GroupName, g=>g);
		}
		
		/// <summary>
		/// Gets all sp calls by group name.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Returns a sequence of all sp calls grouped by group name, sorted within the groups on sp calls name</remarks>
		public IEnumerable<IGrouping<string, SPCallDefinition>> GetAllSPCallsByGroupName()
		{
			return this.SPCalls.OrderBy(sp => sp.Name).GroupBy(sp => sp.GroupName, g=>g);
		}
		
		/// <summary>
		/// Gets all tvf calls by group name.
		/// </summary>
		/// <returns></returns>
		/// <remarks>Returns a sequence of all tvf calls grouped by group name, sorted within the groups on tvf calls name</remarks>
		public IEnumerable<IGrouping<string, TvfCallDefinition>> GetAllTvfCallsByGroupName()
		{
			return this.TvfCalls.OrderBy(tvf => tvf.Name).GroupBy(tvf=>tvf.GroupName, g=>g);
		}
	}
}
