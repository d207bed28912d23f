namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
    using SD.Tools.Algorithmia.UtilityClasses;
    using DBDriverCore;
	using Configuration;
	using MetaData;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Linq;

	/// <summary>
	/// Project class which holds most of the data a user will work with
	/// </summary>
	public partial class Project
	{
		/// <summary>
		/// Returns all the user defined value types, grouped by name of group.
		/// </summary>
		/// <returns>IEnumerable of user defined value types, grouped by group name</returns>
		public IEnumerable<IGrouping<string, ValueTypeDefinition>> GetAllValueTypesByGroupName()
		{
			return
				ValueTypes.OrderBy(v => v.Name).GroupBy(v => v.GroupName).Select(g => g);
		}


		/// <summary>
		/// Retrieves all relationship based unique constraint in the project for the entity specified
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <returns>
		/// IEnumerable of all UniqueConstraint elements in the project for the entity specified
		/// </returns>
		public IEnumerable<UniqueConstraint> GetAllRelationshipBasedUniqueConstraintsForEntity(EntityDefinition entity)
		{
			var relationshipEnumerable =
				GetAllRelationshipsForEntity(entity, false).Where(r => r.RelationshipType == EntityRelationshipType.OneToOne).
					Cast<NormalRelationshipEdge>().Where(r => (r.EntityFkSide == entity) && !r.FkFieldsFormPkOfFkSide);
			return relationshipEnumerable.Select(relationship => relationship.GetUniqueConstraintFormedByFkSide()).Where(
				toReturn => toReturn != null);
		}


		/// <summary>
		/// Retrieves all relationships for the entity specified. Relationships are either 'native' to the entity, or inherited,
		/// if that's specified. 
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="includeInheritedRelationships">if set to true, all relationships also from inherited entities are retrieved as well.</param>
		/// <returns>IEnumerable of RelationshipEdge elements.</returns>
		/// <exception cref="ArgumentException">when entity isn't present in the project</exception>
		public IEnumerable<RelationshipEdge> GetAllRelationshipsForEntity(EntityDefinition entity, bool includeInheritedRelationships)
		{
			ArgumentVerifier.CantBeNull(entity, "entity");
			HashSet<RelationshipEdge> alreadyProcessed = new HashSet<RelationshipEdge>();
			if(includeInheritedRelationships)
			{
				foreach(EntityDefinition superType in GetAllEntitiesOnPathToHierarchyRoot(entity))
				{
					foreach(RelationshipEdge relationship in EntityModel.GetEdgesFromStartVertex(superType))
					{
						alreadyProcessed.Add(relationship);
						yield return relationship;
					}
				}
			}
			foreach(RelationshipEdge relationship in EntityModel.GetEdgesFromStartVertex(entity).Except(alreadyProcessed))
			{
				yield return relationship;
			}
		}


		/// <summary>
		/// Retrieves all relationships for the entity specified of the specified type(s). 
		/// Relationships are either 'native' to the entity, or inherited,
		/// if that's specified. 
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="includeInheritedRelationships">if set to true, all relationships also from inherited entities are retrieved as well.</param>
		/// <param name="relationshipTypes">The relationship types the relationships have to be one of to be returned.</param>
		/// <returns>
		/// IEnumerable of RelationshipEdge elements.
		/// </returns>
		/// <remarks>It's important to observe the 'isStartSide' bool in the return value: it's used for the direction in which the
		/// relationship is being returned so callers know how to interpret the relationship Edge element. If this value is true,
		/// the RelationshipEdge is reported as a relationship from the StartVertex element to the EndVertex element, otherwise
		/// it's reported as the relationship from the EndVertex element to the StartVertex element.</remarks>
		public IEnumerable<Pair<RelationshipEdge, bool>> GetAllRelationshipsOfSpecificTypesForEntity(EntityDefinition entity, 
			bool includeInheritedRelationships, HashSet<EntityRelationshipType> relationshipTypes)
		{
			ArgumentVerifier.CantBeNull(entity, "entity");
			MultiValueDictionary<EntityDefinition, RelationshipEdge> relationshipsPerType = new MultiValueDictionary<EntityDefinition, RelationshipEdge>();
			if(includeInheritedRelationships)
			{
				foreach(EntityDefinition superType in GetAllEntitiesOnPathToHierarchyRoot(entity))
				{
					foreach(RelationshipEdge relationship in EntityModel.GetEdgesFromStartVertex(superType))
					{
						relationshipsPerType.Add(superType, relationship);
					}
				}
			}
			// get all 'normal' relationship.
			foreach(RelationshipEdge relationship in EntityModel.GetEdgesFromStartVertex(entity))
			{
				relationshipsPerType.Add(entity, relationship);
			}

			// relationshipsPerType now contains all relationships in no particular order. We now have to select the relationships 
			// of the reltype specified and whether or not they are of the directions we want.
			foreach(KeyValuePair<EntityDefinition, HashSet<RelationshipEdge>> kvp in relationshipsPerType)
			{
				foreach(RelationshipEdge relationship in kvp.Value)
				{
					EntityRelationshipType oppositeRelationshipType = relationship.RelationshipType.GetOppositeRelationshipType();
					switch(relationship.RelationshipType)
					{
						case EntityRelationshipType.OneToOne:
						case EntityRelationshipType.ManyToMany:
							if(relationshipTypes.Contains(relationship.RelationshipType))
							{
								if(relationship.StartVertex == relationship.EndVertex)
								{
									yield return new Pair<RelationshipEdge, bool>(relationship, true);		// both directions match
									yield return new Pair<RelationshipEdge, bool>(relationship, false);
								}
								else
								{
									yield return new Pair<RelationshipEdge, bool>(relationship, (relationship.StartVertex == kvp.Key));
								}
							}
							break;
						case EntityRelationshipType.OneToMany:
						case EntityRelationshipType.ManyToOne:
							if(relationshipTypes.Contains(relationship.RelationshipType) && relationship.StartVertex == kvp.Key)
							{
								yield return new Pair<RelationshipEdge, bool>(relationship, true);
								if(relationship.StartVertex == relationship.EndVertex)
								{
									// same entity on both side of the relationship (recursive one-to-many / many-to-one).
									// are both the opposite directions included in the query set?
									if(relationshipTypes.Contains(oppositeRelationshipType))
									{
										yield return new Pair<RelationshipEdge, bool>(relationship, false);
									}
								}
							}
							else
							{
								if(relationshipTypes.Contains(oppositeRelationshipType) && relationship.EndVertex == kvp.Key)
								{
									yield return new Pair<RelationshipEdge, bool>(relationship, false);
									if(relationship.StartVertex == relationship.EndVertex)
									{
										// same entity on both side of the relationship (recursive one-to-many / many-to-one).
										// is the original direction included in the query set? (switched case)
										if(relationshipTypes.Contains(relationship.RelationshipType))
										{
											yield return new Pair<RelationshipEdge, bool>(relationship, true);
										}
									}
								}
							}
							break;
					}
				}
			}
		}


		/// <summary>
		/// Retrieves all normal relationships (using foreign keys) in the project.
		/// </summary>
		/// <returns>IEnumerable of NormalRelationshipEdge objects</returns>
		public IEnumerable<NormalRelationshipEdge> GetAllNormalRelationships()
		{
			return EntityModel.Edges.Where(r => r.RelationshipType != EntityRelationshipType.ManyToMany &&
												r.RelationshipType != EntityRelationshipType.Undefined).Cast<NormalRelationshipEdge>();
		}


		/// <summary>
		/// Gets all inherited relationships for the entity specified with its superTypes grouped by their definition in
		/// the superTypes.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <returns>IEnumerable of Groupings, which are IEnumerables of RelationshipEdge.</returns>
		public IEnumerable<IGrouping<EntityDefinition, RelationshipEdge>> GetAllInheritedRelationshipsForEntityGroupedBySuperType(EntityDefinition entity)
		{
			return GetAllEntitiesOnPathToHierarchyRoot(entity).AsEnumerable().Reverse().SelectMany(superType => EntityModel.GetEdgesFromStartVertex(superType), (superType, relationship) =>
				new { superType, relationship }).GroupBy(a => a.superType, a => a.relationship);
		}


		/// <summary>
		/// Retrieves all fields for a GroupableModelElement. For entities, that are part of an inheritance hierarchy, it includes
		/// the fields of all super types defined above the entity passed in. 
		/// </summary>
		/// <param name="element">Element.</param>
		/// <returns>IEnumerable of FieldElement objects</returns>
		public IEnumerable<FieldElement> GetAllFieldsForGroupableModelElement(GroupableModelElement element)
		{
			EntityDefinition elementAsEntity = element as EntityDefinition;
			if(elementAsEntity != null)
			{
				if(IsInInheritanceHierarchy(elementAsEntity))
				{
					foreach(EntityDefinition superType in GetAllEntitiesOnPathToHierarchyRoot(elementAsEntity))
					{
						foreach(FieldElement field in superType.Fields)
						{
							yield return field;
						}
					}
				}
			}
			IEnumerable<FieldElement> toEnumerate = new List<FieldElement>();
			if(element != null)
			{
				toEnumerate = element.Fields;
			}
			foreach(FieldElement field in toEnumerate)
			{
				yield return field;
			}
		}


		/// <summary>
		/// Cleanups the orphaned inheritance based forfs. This method is called after inheritance is removed from an entity. 
		/// When inheritance is removed, some InheritanceBasedFieldMappedOntoRelatedField objects may be orphaned if the edge
		/// removed created a forf based on inheritance. These forfs will be mapped to a fields which are no longer within reach.
		/// These forfs are removed.
		/// </summary>
		/// <param name="inheritanceEdgeToRemove">The inheritance edge to remove.</param>
		public void CleanUpOrphanedInheritanceBasedForfs(InheritanceEdge inheritanceEdgeToRemove)
		{
			EntityDefinition entityHavingInheritanceRemoved = inheritanceEdgeToRemove.StartVertex;
			HashSet<EntityDefinition> superTypes = new HashSet<EntityDefinition>(GetAllEntitiesOnPathToHierarchyRoot(entityHavingInheritanceRemoved));

			var superTypeFields = new HashSet<IFieldElementCore>(superTypes.SelectMany(st => st.Fields, (st, f) => f).Cast<IFieldElementCore>());
			var forfsList = (from e in EntityModel.Vertices
							 from forf in e.FieldsMappedOntoRelatedFields
							 select new {e, forf})
								.Where(a => superTypeFields.Contains(a.forf.MappedField.Field))
								.Select(a => a.forf);
			
			List<FieldMappedOntoRelatedField> forfsFormedViaSubTypes = forfsList.Where(forf => (forf.MappedField.ViaStartNavigator && (forf.MappedField.RelationshipUsed.EndVertex != forf.MappedField.Field.ContainingElement) && !superTypes.Contains(forf.MappedField.RelationshipUsed.EndVertex)) ||
				(!forf.MappedField.ViaStartNavigator && (forf.MappedField.RelationshipUsed.StartVertex != forf.MappedField.Field.ContainingElement)) && !superTypes.Contains(forf.MappedField.RelationshipUsed.StartVertex)).ToList();

			// remove the forfs
			foreach(FieldMappedOntoRelatedField forf in forfsFormedViaSubTypes)
			{
				forf.RemoveFromContainer();
			}
		}


		/// <summary>
		/// Gets all names of DB Schema Objects (catalogs and schemas) from the metadata, grouped per type. The length
		/// of each List inside of the Dictionary is the number of objects of that type.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>A Dictionary with the schema objects per type</returns>
		public Dictionary<string, List<DBSchemaElementNameContainer>> GetAllElementNamesFromMetaData(string driverID)
		{
			return MetaData.GetAllElementNamesFromMetaData(driverID);
		}


		/// <summary>
		/// Gets the driver IDs from the metadata present in the project
		/// </summary>
		/// <returns>A list of database driver IDs</returns>
		public IEnumerable<string> GetAllDriverIDsOfDatabasesWithMetaDataInProject()
		{
			SD.EldeRia.Pro.ApplicationCore.Configuration.CoreStateSingleton.GetInstance().OptimizeModel(this);
			return (from dmd in MetaData.MetaDataPerDriverID
					select dmd.DriverID);
		}


		/// <summary>
		/// Gets the connection elements for the database driver with ID driverID, which are the elements from the 
		/// connectionstring for that driver.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>A Dictionary with ConnectionElement elements as the keys, whereby the values can be empty strings and
		/// are typically connection candidates from previously set connection strings</returns>
		public Dictionary<ConnectionElement, string> GetConnectionElements(string driverID)
		{
			return MetaData.GetConnectionElements(driverID);
		}


		/// <summary>
		/// Creates the connection string for database with ID driverID. If more than 1 catalogname is present and the driver
		/// supports an initial catalog on the connection string, it will be skipped.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>the connection string for the database with ID driverID</returns>
		public string CreateConnectionStringForDatabase(string driverID)
		{
			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false);
			if(driver == null)
			{
				return string.Empty;
			}

			// get the catalogs and set.
			Dictionary<ConnectionElement, string> connectionElements = GetConnectionElements(driverID);
			
			// store old candidate names.
			string catalogCandidate = string.Empty;
			string initialCatalogCandidate = string.Empty;
			bool shouldRevertCatalogName = false;
			string toReturn = string.Empty;
			
			// remove the catalognames candidates.
			if(connectionElements.TryGetValue(ConnectionElement.CatalogName, out catalogCandidate))
			{
				shouldRevertCatalogName = true;
				connectionElements[ConnectionElement.CatalogName] = string.Empty;
			}
			
			// check if we have only one catalog name, if so, we can use it, otherwise, we'll skip it.
			HashSet<DBCatalog> dbCatalogs = MetaData.GetAllPopulatedCatalogs(driverID);
			bool shouldRevertCatalogNameOnConnectionElements = false;
			if(dbCatalogs.Count == 1)
			{
				if(connectionElements.ContainsKey(ConnectionElement.InitialCatalog))
				{
					initialCatalogCandidate = connectionElements[ConnectionElement.InitialCatalog];
					connectionElements[ConnectionElement.InitialCatalog] = dbCatalogs.First().CatalogName;
					shouldRevertCatalogNameOnConnectionElements = true;
				}
			}

			// create the connection string.
			try
			{
				toReturn = driver.ConstructConnectionString(connectionElements);
			}
			finally
			{
				// revert back any changes.
				if(shouldRevertCatalogName)
				{
					connectionElements[ConnectionElement.CatalogName] = catalogCandidate;
				}
				if(shouldRevertCatalogNameOnConnectionElements)
				{
					connectionElements[ConnectionElement.InitialCatalog] = initialCatalogCandidate;
				}
			}
			// done.
			return toReturn;
		}
	}
}
