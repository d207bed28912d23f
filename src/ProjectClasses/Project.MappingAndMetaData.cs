using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Contains the complete project model/data
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Standard Class member methods

		/// <summary>
		/// Sets the defaults per target element type. Afterwards, every element which is part of this project will be updated with
		/// its container so it is up to date and uses the new default. 
		/// </summary>
		/// <param name="newValues">The new values.</param>
		public void SetDefaultsPerTargetElementType(Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer> newValues)
		{
			bool changed = (_defaultsPerTargetElementType.Count != newValues.Count);
			foreach(var kvp in _defaultsPerTargetElementType)
			{
				changed |= !kvp.Value.Equals(newValues.GetValue(kvp.Key));
			}

			_defaultsPerTargetElementType.Clear();
			foreach(var kvp in newValues)
			{
				_defaultsPerTargetElementType.Add(kvp.Key, kvp.Value);
				kvp.Value.NotifyProjectIfValueChanges = true;
				UpdateContainedElementsOutputSettingValuesContainerWithDefaults(kvp);
			}
			if(changed)
			{
				this.IsChanged = true;
				this.DefaultsPerTargetElementTypeChanged.RaiseEvent(this);
			}
		}

		
		/// <summary>
		/// Uses the passed in groupable model element mapping, and creates a target in the passed in catalog, schema and table names. 
		/// The groupable model element will then be mapped onto the newly created target. 
		/// </summary>
		/// <param name="mapping">The groupable model element mapping to create the target for.</param>
		/// <param name="catalogName">Name of the catalog to create the new target in.</param>
		/// <param name="schemaName">Name of the schema to create the new target in.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="parentLogNode">The parent log node to write the log data to.</param>
		public void CreateAndSetNewGroupableModelElementMappingTarget(GroupableModelElementMapping mapping, string catalogName, string schemaName, string tableName, LogNode parentLogNode)
		{
			Command<DBTable>.DoNow(() =>
									{
										// create the target
										var target = this.MetaData.GetOrCreateTable(mapping.DriverID, catalogName, schemaName, tableName);
										// set it on the mapping
										var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(mapping.DriverID, false);
										MapperCore.SetExistingTargetOnGroupableModelElementMapping(mapping, target, this, driver);
										if(parentLogNode!=null)
										{
											parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode("Entity is now mapped onto new element '{0}.{1}.{2}'".AsFormatted(catalogName, schemaName, tableName), LogNodeType.ActionDescription));
										}
										LogNode subActionLogNode = MapperCore.AutoSetSequencesIfNecessary(mapping, this);
										if(subActionLogNode != null && parentLogNode != null)
										{
											parentLogNode.Nodes.Add(Guid.NewGuid(), subActionLogNode);
										}
									}, null, "Create new target '{0}.{1}.{2}' and set it as the target of the mapping".AsFormatted(catalogName, schemaName, tableName));
		}


		/// <summary>
		/// Automatically maps unmapped fields in the mapping instance to previously unmapped fields in the mapped target object,
		/// iff the mapping has a mapped target which is in fact a relational table. Mapping is done besed on type-compatibility and
		/// best-fit approach. Typically used during creation of mappings for existing tables and existing entity types: there are columns
		/// which don't have a corresponding field and vice versa.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		public void AutoMapUnmappedFieldsInElementMapping(GroupableModelElementMapping mapping)
		{
			if(mapping == null || (mapping.MappedTarget == null) || (mapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table) || (mapping.FieldMappings.Count <= 0))
			{
				return;
			}
			Command<EntityMapping>.DoNow(() =>
									{
										var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(mapping.DriverID, false);
										MapperCore.AutoMapUnmappedFieldsToNewFieldsInMapping(mapping, driver, this);
									}, null, "Auto-mapping unmapped fields in mapping for element '{0}'".AsFormatted(mapping.MappedElement.Name));
		}

		
		/// <summary>
		/// Auto-maps the field which is contained in the passed in FieldMapping to a new target field and adds this target field to the target. 
		/// If the previously mapped target field is a target field created by a previous auto-map action, this target field is re-used. The 
		/// actions are executed as command. If the automap wasn't possible, false is returned.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		public bool AutoMapFieldToNewTarget(FieldMapping mapping)
		{
			if(mapping == null || mapping.MappedFieldInstance == null)
			{
				return false;
			}
			var parentMapping = mapping.ContainingMapping;
			if((parentMapping == null) || (parentMapping.MappedTarget == null) || (parentMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table) || (parentMapping.FieldMappings.Count <= 0))
			{
				return false;
			}
			bool toReturn = false;
			Command<EntityMapping>.DoNow(() =>
									{
										var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(parentMapping.DriverID, false);
										toReturn = MapperCore.AutoMapFieldToNewTargetField(mapping, driver, this);
									}, null, "Auto-mapping field '{0}' in mapping for element '{1}' to new target field.".AsFormatted(mapping.MappedFieldInstance.Name, parentMapping.MappedElement.Name));
			return toReturn;
		}

		
		/// <summary>
		/// For all entities in the targetted entity model which are allowed to examine (in caller's criteria), any unmapped fields are automatically
		/// mapped to fields in the relational database model, depending on the settings in the configuration object. This method doesn't change the 
		/// mapping to anything else than what is set in the configuration object. An exception is if there are no fields in the relational model for 
		/// any pk field, in which case a pk field will always be auto-created. The results of the actions are written to the returned LogNode set.
		/// </summary>
		/// <param name="entitiesToExamine">The entities to examine, all entities which are checked if a mapping for them should be auto mapped.</param>
		/// <returns>
		/// Log node instance containing log data about the actions which took place, or about the fact no actions were required/possible
		/// </returns>
		public LogNode AutoMapUnmappedEntityFieldsToTargets(IEnumerable<EntityDefinition> entitiesToExamine)
		{
			var toReturn = new LogNode("Auto-map results", LogNodeType.GroupNode);
			IEnumerable<EntityDefinition> entities = entitiesToExamine ?? this.EntityModel.Vertices;
			foreach(var entity in entities)
			{
				var driverSpecificMappingsForEntity = GetAllMappingsForGroupableModelElement(entity);
				if(driverSpecificMappingsForEntity.Count <= 0)
				{
					continue;
				}

				var entityLogNode = new LogNode("Actions performed for entity '{0}'".AsFormatted(entity.FullName), LogNodeType.GroupNode | LogNodeType.Entity);
				foreach(var entityMapping in driverSpecificMappingsForEntity)
				{
					// returns true if any of the fields in the mapping aren't mapped and eligableForMappingToNewField 
					if(!entityMapping.CheckIfAutoMapToNewFieldsIsNecessary())
					{
						continue;
					}

					var databaseConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(entityMapping.DriverID);
					if(databaseConfiguration == null)
					{
						continue;
					}
					LogNode logNodeForDatabase = new LogNode("Database: {0}".AsFormatted(databaseConfiguration.ShortName), LogNodeType.GroupNode);
					entityLogNode.Nodes.Add(Guid.NewGuid(), logNodeForDatabase);
					AutoMapUnmappedFieldsInElementMapping(entityMapping);

					if(entityMapping.CheckIfAutoMapToNewFieldsIsNecessary())
					{
						logNodeForDatabase.Nodes.Add(Guid.NewGuid(), new LogNode("One or more unmapped fields were detected and at least one wasn't mappable automatically to a new target.", LogNodeType.ErrorDescription));
					}
					else
					{
						logNodeForDatabase.Nodes.Add(Guid.NewGuid(), new LogNode("One or more unmapped fields were detected and are now mapped to new target fields.", LogNodeType.ActionDescription));
					}
				}
				if(entityLogNode.Nodes.Count > 0)
				{
					toReturn.Nodes.Add(Guid.NewGuid(), entityLogNode);
				}
			}

			return toReturn;
		}


		/// <summary>
		/// For all entities which are unmapped in a database and which are in the set of entities to map, a new or existing target is
		/// set as their mapped target. The results of the actions are written to the returned LogNode.
		/// </summary>
		/// <param name="entitiesToMap">The entities to map. If null, all entities in the entity model are considered.</param>
		/// <returns>
		/// Log node instance containing log data about the actions which took place per database
		/// </returns>
		public LogNode AutoMapUnmappedEntitiesToTargets(IEnumerable<EntityDefinition> entitiesToMap)
		{
			var toReturn = new LogNode("Auto-map results", LogNodeType.GroupNode);
			var sortedEntities = this.EntityModel.GetEntitiesTopologicalSortedBasedOnInheritance();
			var unmappedEntitiesPerDatabase = this.MappingData.GetAllUnmappedEntitiesPerDatabase(sortedEntities);
			IEnumerable<EntityDefinition> entities = entitiesToMap ?? this.EntityModel.Vertices;
			foreach(var kvp in unmappedEntitiesPerDatabase)
			{
				var databaseConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(kvp.Key);
				if(databaseConfiguration == null)
				{
					continue;
				}
				LogNode logNodeForDatabase = new LogNode("Database: {0}".AsFormatted(databaseConfiguration.ShortName), LogNodeType.GroupNode);
				toReturn.Nodes.Add(Guid.NewGuid(), logNodeForDatabase);
				bool actionsTaken = false;
				foreach(var entity in kvp.Value.Intersect(entities))
				{
					var entityLogNode = AutoMapEntityOnNewOrExistingTargetInDatabase(kvp.Key, entity);
					logNodeForDatabase.Nodes.Add(Guid.NewGuid(), entityLogNode);
					actionsTaken = true;
				}
				if(!actionsTaken)
				{
					logNodeForDatabase.Nodes.Add(Guid.NewGuid(), new LogNode("No actions taken", LogNodeType.ActionDescription));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Maps the passed in entity onto an existing target in the database with the driver specified, or onto a newly created target if
		/// no existing target is found. Unmapped fields are auto-mapped and sequences are set where necessary.
		/// </summary>
		/// <param name="driverId">The driver identifier.</param>
		/// <param name="entity">The entity to map.</param>
		/// <returns>Log node containing the actions performed for the entity.</returns>
		public LogNode AutoMapEntityOnNewOrExistingTargetInDatabase(string driverId, EntityDefinition entity)
		{
			var toReturn = new LogNode("Actions performed for entity '{0}'".AsFormatted(entity.FullName), LogNodeType.GroupNode | LogNodeType.Entity);
			var potentialTarget = this.MetaData.FindPotentialTargetForUnmappedEntity(driverId, entity, this.Properties);
			var mapping = GetOrCreateGroupableModelElementMapping(entity, driverId, false);
			if(mapping.MappedTarget == null && potentialTarget == null)
			{
				// no target available, create a new one
				string schemaNameToUse = this.Properties.SetSchemaNameAfterGroupName ? entity.GroupName : string.Empty;
				string catalogName, schemaName;
				this.MetaData.ProduceUsableSchemaAndCatalogNamesForNewTable(driverId, schemaNameToUse, CoreUtils.MakeCLSCompliantName(this.Properties.ProjectName, true, true, true), out catalogName, out schemaName);
				string tableName = ApplicationUtils.CreateMetaDataElementName(entity.Name, this.Properties, driverId);
				schemaName = ApplicationUtils.CreateMetaDataElementName(schemaName, this.Properties, driverId);
				CreateAndSetNewGroupableModelElementMappingTarget(mapping, catalogName, schemaName, tableName, toReturn);
			}
			else
			{
				if(potentialTarget != null)
				{
					this.MappingData.SetExistingTargetOnGroupableModelElementMapping(mapping, potentialTarget);
				}
				if(mapping.MappedTarget != null)
				{
					toReturn.Nodes.Add(Guid.NewGuid(), new LogNode("Entity is now mapped onto existing element '{0}'".AsFormatted(mapping.MappedTarget.FullNameWithCatalog), LogNodeType.ActionDescription));
				}
			}
			if(mapping.MappedTarget == null)
			{
				return toReturn;
			}
			if(mapping.CheckIfAutoMapToNewFieldsIsNecessary())
			{
				AutoMapUnmappedFieldsInElementMapping(mapping);
				toReturn.Nodes.Add(Guid.NewGuid(), new LogNode("Auto-mapped one or more fields to new fields.", LogNodeType.ActionDescription));
			}
			LogNode sequenceLogNode = MapperCore.AutoSetSequencesIfNecessary(mapping, this);
			if(sequenceLogNode != null)
			{
				toReturn.Nodes.Add(Guid.NewGuid(), sequenceLogNode);
			}
			return toReturn;
		}
		

		/// <summary>
		/// For all entities in the targetted entity model which are allowed to examine (in caller's criteria), any missing FK fields are automatically
		/// created, inclusive their mapped fields in the relational database model, depending on the project's settings. This is only done for relationships
		/// with a direction from PK to FK side.
		/// </summary>
		public void AutoCreateMissingForeignKeyFields()
		{
			this.EntityModel.AutoCreateMissingForeignKeyFields();
		}


		/// <summary>
		/// Creates a new Sequence in the MetaData for the sequence with the passed in name
		/// </summary>
		/// <param name="driverID">The driver ID owner of the new table.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		public void CreateNewSequence(string driverID, string catalogName, string schemaName, string sequenceName)
		{
			Command<DBSequence>.DoNow(() => this.MetaData.GetOrCreateSequence(driverID, catalogName, schemaName, sequenceName), null, "Create new sequence '{0}.{1}.{2}'".AsFormatted(catalogName, schemaName, sequenceName));
		}

		
		/// <summary>
		/// Adds an empty couple of data stores for the driver with ID passed in. If the driver doesn't belong to the set of loaded drivers, it's skipped.
		/// </summary>
		/// <param name="driverId">The driver identifier.</param>
		public void AddEmptyMetaAndMappingDataStore(string driverId)
		{
			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverId, false);
			if(driver == null)
			{
				return;
			}
			this.AddEmptyMetaAndMappingDataStore(driver);
		}
		

		/// <summary>
		/// Adds an empty couple of data stores for the targetDriver.
		/// </summary>
		/// <param name="targetDriver">The target driver.</param>
		public void AddEmptyMetaAndMappingDataStore(DBDriverBase targetDriver)
		{
			if(this.MetaData.MetaDataPerDriverID.ContainsKey(targetDriver.DBDriverID))
			{
				return;
			}

			var populatedCatalogs = new List<DBCatalog>();
			var defaultCatalog = targetDriver.GetDefaultEmptyCatalog();
			if(defaultCatalog != null)
			{
				populatedCatalogs.Add(defaultCatalog);
			}
			Command<Project>.DoNow(() => this.AddMetaData(targetDriver, populatedCatalogs), null, "Add new relational model data store and new mapping data store for Driver '{0}'".AsFormatted(targetDriver.DBDriverID));
		}
		

		/// <summary>
		/// Excludes the specified element from the project. That means the object is set excluded from the project as much as possible.
		/// So when a catalog is flagged for exclusion, all tables of the metadata are not added to QuerySpec trees etc. 
		/// </summary>
		/// <param name="elementToExclude">The element to exclude.</param>
		public void ExcludeElementFromProject(IExcludable elementToExclude)
		{
			if(elementToExclude == null)
			{
				return;
			}
			elementToExclude.Exclude();


			// Verify if the passed in element excludable was a DBCatalog object, in which case special action has to be taken, becaause all elements of the catalog
			// have to be updated for it's exclusion. This wouldn't be done otherwise. 
			DBCatalog cat = elementToExclude as DBCatalog;
			if(cat != null)
			{
				// catalog, retrieve the associated databasemetadata instance and tell it the catalog is flagged for exclusion.
				var metaData = this.MetaData.GetMetaDataForDriverID(cat.UsedDriverID);
				if(metaData == null)
				{
					// no metadata for it.
					return;
				}
				metaData.ExcludeContainedElement(cat);

			}
		}
		

		/// <summary>
		/// Adds the passed in data store to the project data store. The driver is used to create a new muteable catalog. The populatedCatalogs param can
		/// be used to retrieve metadata for the passed in catalogs. Only one can be passed in.
		/// </summary>
		/// <param name="driverUsed">The driver used to create the data store.</param>
		/// <param name="populatedCatalogs">The catalogs which are to be populated. Can be empty or null, but if not null, contains only one
		/// catalog object at maximum.</param>
		public void AddMetaData(DBDriverBase driverUsed, IEnumerable<DBCatalog> populatedCatalogs)
		{
			if(this.MetaData.MetaDataPerDriverID.ContainsKey(driverUsed.DBDriverID))
			{
				// already present.
				return;
			}
			var newDatabaseMetaData = this.MetaData.AddMetaData(driverUsed, populatedCatalogs);
			this.AddMappingData(driverUsed);
			this.IsChanged = true;

			// add udt shortcut types for new metadata
			AutoAddTypeShortcutsForNETTypes(newDatabaseMetaData.GetAllUDTCLRTypesFromMetaData());
		}


		/// <summary>
		/// Adds MappingData for the target driver
		/// </summary>
		/// <param name="targetDriver">The target driver.</param>
		public void AddMappingData(DBDriverBase targetDriver)
		{
			// this method is  required for the cases a MetaDataStore is added and the metadata is processed for by the driver itself
			// (like through Database-First), so a pre-mapping is required too and it's required that first the new mappingdata store 
			// is already added before pre-mapping can take place. (as it does now, even with commands, because the driver will add an
			// undoble command to do the post-action if required).
			this.MappingData.GetOrCreateMappingData(targetDriver.DBDriverID);
		}

		
		/// <summary>
		/// Refreshes MetaData in the store specified by driverID. Returns a log node set populated with data about the items which were detected
		/// and what action was taken for them. 
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="populatedCatalogs">The catalogs to populate.</param>
		/// <param name="preferences">The user preferences to use, needed for setting defaults e.g.</param>
		/// <returns>
		/// A log node set tree representing the actions taken.
		/// </returns>
		public LogNode RefreshMetaData(string driverID, List<DBCatalog> populatedCatalogs, UserConfiguration preferences)
		{
			bool eventsEnabled = false;
			try
			{
				// Refreshes are un-undoable operations and can take a while so we want to suppress events raised to the associated GUI.
				CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
				eventsEnabled = CommandQueueManagerSingleton.GetInstance().RaiseEvents;
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = false;
				EntityModelNameValidator.EnableEntityModelNameValidation = false;
				var toReturn = this.MetaData.RefreshMetaData(driverID, populatedCatalogs, this, preferences);
				EntityModelNameValidator.EnableEntityModelNameValidation = true;
				this.FixDuplicateNamesAfterRefresh(toReturn);

				// Always run this, as it might be the case that an already existing type conversion entry becomes available, after a refresh has taken place which
				// turns the tied-to-object in an object not flagged with 'bound to type conversion entry'. We need the overhead of the type conversion ties in the EM
				// at the moment the binding disappears.
				AutoAddTypeShortcutsForNETTypes(this.MetaData.GetAllUDTCLRTypesFromMetaData());

				if(ApplicationUtils.DetermineRealValue(preferences.AddNewElementsAfterRefresh, this.Properties.AddNewElementsAfterRefresh))
				{
					AddNewFoundElementsToProjectAfterRefresh(populatedCatalogs, toReturn, ApplicationUtils.DetermineRealValue(preferences.AddNewViewsAsEntitiesAfterRefresh, this.Properties.AddNewViewsAsEntitiesAfterRefresh));
				}
				return toReturn;
			}
			finally
			{
				EntityModelNameValidator.EnableEntityModelNameValidation = true;
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = eventsEnabled;
				CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			}
		}
		

		/// <summary>
		/// Imports the passed in data object into the project. 
		/// </summary>
		/// <param name="dataToImport"> Container with what has to be imported and what not.</param>
		/// <param name="preferences">The user preferences to use, needed for setting specific default values on project elements</param>
		/// <returns>
		/// log structure containing elements which weren't imported.
		/// </returns>
		public LogNode ImportData(ImportableData dataToImport, UserConfiguration preferences)
		{
			bool eventsEnabled = false;
			try
			{
				// Import operations are un-undoable operations and can take a while so we want to suppress events raised to the associated GUI.
				CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
				eventsEnabled = CommandQueueManagerSingleton.GetInstance().RaiseEvents;
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = false;
				EntityModelNameValidator.EnableEntityModelNameValidation = false;
				var engine = new DataImportEngine(this, true);
				var toReturn = engine.Import(dataToImport, preferences);
				EntityModelNameValidator.EnableEntityModelNameValidation = true;
				return toReturn;
			}
			finally
			{
				EntityModelNameValidator.EnableEntityModelNameValidation = true;
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = eventsEnabled;
				CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			}
		}
		

		/// <summary>
		/// Pastes the passed in importable data into the current project.
		/// </summary>
		/// <param name="dataToImport"> Container with what has to be imported.</param>
		/// <param name="preferences">The user preferences to use, needed for setting specific default values on project elements</param>
		/// <param name="fullPaste">When true, a full paste is required, which means a valueless paste, otherwise a paste with values.</param>
		public void PasteData(ImportableData dataToImport, UserConfiguration preferences, bool fullPaste)
		{
			var engine = new DataImportEngine(this, false);
			engine.Import(dataToImport, preferences, fullPaste);
		}

		
		/// <summary>
		/// Excludes the databaseMetaDataStore and the associated mappingdatastore of the data store passed in from the project.
		/// The cloning of the databasemetadatastore isn't applied to this datastore, because it is no longer part of the project.
		/// </summary>
		/// <param name="metaDataToExclude">The meta data to exclude.</param>
		public void ExcludeDatabaseMetaDataStore(DatabaseMetaData metaDataToExclude)
		{
			if(metaDataToExclude == null)
			{
				return;
			}
			this.MetaData.ExcludeDatabaseMetaDataStore(metaDataToExclude);
			this.MappingData.ExcludeDatabaseMappingDataStore(metaDataToExclude.DriverID);
		}

		
		/// <summary>
		/// Toggles the Is Abstract flag of the passed in EntityDefinition object. Used to 
		/// toggle this flag when a CTRL-click is performed on the entity on the EntityModelView.
		/// </summary>
		/// <param name="entity">The entity instance to toggle the flag on.</param>
		public void ToggleIsAbstractFlag(EntityDefinition entity)
		{
			if(this.InheritanceHierarchies.Contains(entity))
			{
				// toggle the flag.
				entity.IsAbstract = !entity.IsAbstract;
			}
		}
		

		/// <summary>
		/// Toggles the Model-Only flag of the passed in RelationshipEdge object. Used to 
		/// toggle this flag when a CTRL-click is performed on the relationship on the EntityModelView.
		/// </summary>
		/// <param name="relationship">The relationship instance to toggle the flag on.</param>
		public void ToggleModelOnlyFlag(RelationshipEdge relationship)
		{
			// it's not symmetric.
			if(relationship is NormalRelationshipEdge)
			{
				((NormalRelationshipEdge)relationship).ModelOnly = !((NormalRelationshipEdge)relationship).ModelOnly;
			}
		}


		/// <summary>
		/// Returns a set with all .NET Types which can be used in Project Definition Elements. The types can then be browsed
		/// by end-user in an editor which shows all points of use, e.g. the TypeConverter Editor, or the List of Type shortcuts
		/// window where .NET Types are mapped onto Type shortcuts.
		/// </summary>
		/// <returns>a list of unique .NET Types which are usable as type in definition elements in this project.</returns>
		public HashSet<Type> GetAllUsableDotNetTypesForProjectElements()
		{
			HashSet<Type> toReturn = new HashSet<Type>();
			toReturn.AddRange(this.GetAllCoreTypesOfAllTypeConvertersAndImportedTypes());
			toReturn.AddRange(this.TypeShortcuts.Where(tcs => tcs.IsSystemTypeShortcut).Select(tsc => tsc.RepresentedType));
			toReturn.AddRange(this.GetAllUDTCLRTypesFromMetaData());
			return toReturn;
		}


		/// <summary>
		/// Returns a unique list of all core types (without generic type parameters) of all types contained in the Core Type Converters,
		/// and the recently parsed code files ('Imported Type(s)'). 
		/// </summary>
		public List<Type> GetAllCoreTypesOfAllTypeConvertersAndImportedTypes()
		{
			IEnumerable<System.Linq.IGrouping<string, System.Type>> toReturn = CoreStateSingleton.GetInstance().LoadedTypeConverterStore.GetAllCoreTypesOfAllTypeConvertersAndImportedTypes().Union(this.AdditionalTypeConverters.GetAllCoreTypesOfAllTypeConvertersAndImportedTypes())
								.Distinct().GroupBy(t => t.GetFullTypeName(), g => g);
			return toReturn.Select(g => g.First()).ToList();
		}


		/// <summary>
		/// Gets all clr types defined in the UDTs in all metadata in the own modeling instance, which is consistent with the type shortcuts definitions.
		/// </summary>
		/// <returns>Unique set of clr types, defined in the udts present in the metadata, which are also present in the typeshortcuts.</returns>
		public List<Type> GetAllUDTCLRTypesFromMetaData()
		{
			return this.MetaData.GetAllUDTCLRTypesFromMetaData();
		}

		
		/// <summary>
		/// Gets the sub hierarchy for an entity. The entity is searched for in any hierarchy. If it's not present in a hierarchy, null is returned.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>
		/// The sub hierarchy instance the entity is a member of.
		/// </returns>
		public SubHierarchyView GetSubHierarchyForEntity(EntityDefinition entity)
		{
			return this.InheritanceHierarchies.GetSubHierarchyForEntity(entity);
		}


		/// <summary>
		/// Gets the root of the sub hierarchy the passed in entity is a member of.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>hierarchy root of the sub hierarchy the entity is a member of if the entity is a member of the sub hierarchy, otherwise null</returns>
		public EntityDefinition GetSubHierarchyRootForEntity(EntityDefinition entity)
		{
			var subHierarchy = this.GetSubHierarchyForEntity(entity);
			return subHierarchy == null ? null : subHierarchy.HierarchyRoot;
		}


		/// <summary>
		/// Gets the root of the hierarchy the passed in entity is a member of. The hierarchy is defined by the connection of entities
		/// though inheritance edges with a non-None value for inheritance type.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>Root entity instance of the hierarchy the entity is a member of. If the entity has inheritance type TargetPerEntity,
		/// null is returned or if the entity is not a sub type of any other entity and it's not more than a single type hierarchy, null
		/// is returned too.</returns>
		public EntityDefinition GetHierarchyRootForEntity(EntityDefinition entity)
		{
			if(entity.InheritanceType == InheritanceHierarchyType.TargetPerEntity)
			{
				return null;
			}
			if(!entity.IsSubType)
			{
				return this.InheritanceHierarchies.Contains(entity) ? entity : null;
			}
			// Follow the hierarchy upwards to the root
			return GetAllEntitiesOnPathToHierarchyRoot(entity).LastOrDefault();
		}
		#endregion
	}
}
