using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.DBDriverCore;

using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.GeneralDataStructures;

using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData
{
	/// <summary>
	/// Refresher class which migrates an earlier version of a catalog into a new version catalog and migrates mapped elements, when supported to other elements in that catalog.
	/// </summary>
	/// <remarks>This class is used by the CatalogLoader class to migrate an old catalog to a new catalog. The freshly built catalog is the 'new catalog', the previous version of that catalog is the 'refreshed' catalog.
	/// It then creates an activity log for all the actions it takes. 
	/// </remarks>
	internal sealed partial class CatalogRefresher
	{

		#region Class Member Declarations
		private readonly DBCatalog _refreshedCatalog;
		private readonly DBCatalog _newCatalog;
		private readonly Project _currentProject;
		private readonly Dictionary<EntityDefinition, IProjectElementMapTargetElement> _entityToNewTargetElement;
		private readonly Dictionary<TypedViewDefinition, IProjectElementMapTargetElement> _typedViewToNewTargetElement;
		private readonly Dictionary<SPCallDefinition, IProjectElementMapTargetElement> _spCallToNewTargetElement;
		private readonly Dictionary<TvfCallDefinition, IProjectElementMapTargetElement> _tvfCallToNewTargetElement;
		private readonly Configuration.UserConfiguration _preferences;
		private LogNode _activityLog;
		private readonly bool _removeOrphanedElements;
		private readonly bool _identifyingFieldsFollowPrimaryKeys;
		private readonly bool _addNewFieldsAfterRefresh;
		private readonly bool _syncRenamedMappedElementNamesAfterRefresh;
		private readonly bool _syncMappedElementNamesAfterRefresh;
		private readonly bool _lengthPrecisionScaleFollowDBLengthPrecisionScale;
		private readonly MultiValueDictionary<Type, TypeShortcut> _typeShortcutsPerType;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="currentProject">Current project</param>
		/// <param name="refreshedCatalog">Source catalog version</param>
		/// <param name="newCatalog">New catalog version</param>
		/// <param name="preferences">Preferences for refreshing</param>
		public CatalogRefresher(Project currentProject, DBCatalog refreshedCatalog, DBCatalog newCatalog, Configuration.UserConfiguration preferences)
		{
			ArgumentVerifier.CantBeNull(currentProject, "currentProject");
			ArgumentVerifier.CantBeNull(refreshedCatalog, "refreshedCatalog");
			ArgumentVerifier.CantBeNull(newCatalog, "newCatalog");
			ArgumentVerifier.CantBeNull(preferences, "preferences");
			
			_currentProject = currentProject;
			_newCatalog = newCatalog;
			_refreshedCatalog = refreshedCatalog;
			_entityToNewTargetElement = new Dictionary<EntityDefinition, IProjectElementMapTargetElement>();
			_typedViewToNewTargetElement = new Dictionary<TypedViewDefinition, IProjectElementMapTargetElement>();
			_spCallToNewTargetElement = new Dictionary<SPCallDefinition, IProjectElementMapTargetElement>();
			_tvfCallToNewTargetElement = new Dictionary<TvfCallDefinition, IProjectElementMapTargetElement>();
			_preferences = preferences;
			_activityLog = null;
			_removeOrphanedElements = ApplicationUtils.DetermineRealValue(_preferences.RemoveUnmappedElementsAfterRefresh, _currentProject.Properties.RemoveUnmappedElementsAfterRefresh);
			_identifyingFieldsFollowPrimaryKeys = ApplicationUtils.DetermineRealValue(_preferences.IdentifyingFieldsFollowDBPrimaryKeyConstraints, _currentProject.Properties.IdentifyingFieldsFollowDBPrimaryKeyConstraints);
			_addNewFieldsAfterRefresh = ApplicationUtils.DetermineRealValue(_preferences.AddNewFieldsAfterRefresh, _currentProject.Properties.AddNewFieldsAfterRefresh);
			_typeShortcutsPerType = _currentProject.GetAllTypeShortcutsByType();
			_syncMappedElementNamesAfterRefresh = ApplicationUtils.DetermineRealValue(_preferences.SyncMappedElementNamesAfterRefresh, _currentProject.Properties.SyncMappedElementNamesAfterRefresh);
			_syncRenamedMappedElementNamesAfterRefresh = ApplicationUtils.DetermineRealValue(_preferences.SyncRenamedMappedElementNamesAfterRefresh, _currentProject.Properties.SyncRenamedMappedElementNamesAfterRefresh);
			_lengthPrecisionScaleFollowDBLengthPrecisionScale = ApplicationUtils.DetermineRealValue(_preferences.LengthPrecisionScaleFollowDBLengthPrecisionScale, _currentProject.Properties.LengthPrecisionScaleFollowDBLengthPrecisionScale);
		}


		/// <summary>
		/// Migrates the current project to a new catalog
		/// </summary>
		public void MigrateProjectToNewCatalog()
		{
			_activityLog = new LogNode("Migration of project elements to new catalogs", LogNodeType.Catalog);

			LogNode entityNode = MigrateEntities();
			if(entityNode != null)
			{
				_activityLog.Nodes.Add("Entities", entityNode);
			}
			entityNode = MigrateTypedViews();
			if(entityNode != null)
			{
				_activityLog.Nodes.Add("TypedViews", entityNode);
			}
			entityNode = MigrateSPCalls();
			if(entityNode != null)
			{
				_activityLog.Nodes.Add("SPCalls", entityNode);
			}
			entityNode = MigrateTvfCalls();
			if(entityNode != null)
			{
				_activityLog.Nodes.Add("TvfCalls", entityNode);
			}
		}


		/// <summary>
		/// Migrates the sp calls to the new catalog
		/// </summary>
		private LogNode MigrateSPCalls()
		{
			LogNode spCallNode = new LogNode(StringExtensionMethods.AsFormatted("Actions performed on Stored Procedure Calls for catalog '{0}'", _newCatalog.CatalogName),
																	LogNodeType.GroupNode | LogNodeType.SPCall);
			var allSPCallsWithMappings = _currentProject.GetAllSPCallsWithTheirMappingsForDatabase(_refreshedCatalog.UsedDriverID);
			List<SPCallDefinition> spCallElementsToMigrate = allSPCallsWithMappings.Where(kvp => kvp.Value.MappedTarget != null
																									&& kvp.Value.MappedTarget.ContainingSchema != null
																									&& kvp.Value.MappedTarget.ContainingSchema.ParentCatalog == _refreshedCatalog).Select(kvp => kvp.Key).ToList();
			bool hasNodes = spCallElementsToMigrate.Count > 0;
			AddElementLogNodesToParent(spCallElementsToMigrate, spCallNode, "Stored procedure call");

			// iterate over all sp calls in the project. In this iteration we create the lognodes per sp call. 
			// First we look for a target in the new catalog. Elements for which new targets were found will be migrated right away.
			// elements for which a new target has not been found will be registered in a local list for renames search later on.
			var orphanedElementsInProject = new HashSet<SPCallDefinition>();		// these sp calls cannot be mapped to the new catalog by matching. They'll be searched later on.
			foreach(var element in spCallElementsToMigrate)
			{
				bool newTargetFound = FindNewTargetForElement(element, spCallNode, allSPCallsWithMappings.GetValue(element), _spCallToNewTargetElement, "Stored procedure call");
				if(!newTargetFound)
				{
					orphanedElementsInProject.Add(element);
				}
			}

			// search the new catalog for elements which are renames. 
			FindRenamedTargets(orphanedElementsInProject, spCallNode, _spCallToNewTargetElement, allSPCallsWithMappings, "Stored procedure call");

			// existing elements for which a new target has not been found either in the new catalog or the old catalog are removed from the project or the mapping is nulled, 
			// based on the preferences setting
			HandleOrphanedElements(orphanedElementsInProject, allSPCallsWithMappings, spCallNode, "Stored procedure call", (sc) => _currentProject.RemoveSPCallDefinition(sc), spCallElementsToMigrate);
			
			// now we iterate again over the elements to be migrated. We'll now actually migrate the elements to the new targets as we've found targets for them.
			foreach(var element in spCallElementsToMigrate)
			{
				MigrateElementToNewTarget(allSPCallsWithMappings, spCallNode, element, _spCallToNewTargetElement, "Stored procedure call");
			}

			if(!hasNodes)
			{
				spCallNode = null;
			}
			return spCallNode;
		}



		/// <summary>
		/// Migrates the tvf calls to the new catalog
		/// </summary>
		private LogNode MigrateTvfCalls()
		{
			LogNode tvfCallNode = new LogNode(StringExtensionMethods.AsFormatted("Actions performed on Table Valued Function Calls for catalog '{0}'", _newCatalog.CatalogName),
																	LogNodeType.GroupNode | LogNodeType.TvfCall);
			
			// get All TVF calls with their mappings.
			var allTvfCallsWithMappings = _currentProject.GetAllTvfCallsWithTheirMappingsForDatabase(_refreshedCatalog.UsedDriverID);
			// prepare dictionaries for the tvf call mappings and the return element mappings for quick access when we have to check return elements re-mappings.
			var allTvfCallStandardMappings = new Dictionary<TvfCallDefinition, GroupableModelElementMapping>();
			var allTvfCallReturnElements = new Dictionary<TvfCallDefinition, GroupableModelElementMapping>();

			foreach(var kvp in allTvfCallsWithMappings)
			{
				allTvfCallStandardMappings.Add(kvp.Key, kvp.Value.Value1);
				if((kvp.Key.ReturnElement != null) && (kvp.Value.Value2 != null))
				{
					allTvfCallReturnElements.Add(kvp.Key, kvp.Value.Value2);
				}
			}

			var tvfCallElementsToMigrate = allTvfCallsWithMappings.Select(kvp => new { kvp, tvfMapping = kvp.Value }).Where(a => (a.tvfMapping.Value1 != null) && (a.tvfMapping.Value1.MappedTarget != null)
																										&& (a.tvfMapping.Value1.MappedTarget.ContainingSchema != null)
																										&& (a.tvfMapping.Value1.MappedTarget.ContainingSchema.ParentCatalog == _refreshedCatalog)).Select(a => a.kvp.Key).ToList();
			bool hasNodes = tvfCallElementsToMigrate.Count > 0;
			AddElementLogNodesToParent(tvfCallElementsToMigrate, tvfCallNode, "Table Valued Function call");

			// iterate over all tvf calls in the project. In this iteration we create the lognodes per tvf call. 
			// First we look for a target in the new catalog. Elements for which new targets were found will be migrated right away.
			// elements for which a new target has not been found will be registered in a local list for renames search later on.
			var orphanedElementsInProject = new HashSet<TvfCallDefinition>();	// these tvf calls cannot be mapped to the new catalog by matching. They'll be searched later on.
			foreach(var element in tvfCallElementsToMigrate)
			{
				// find target of tvf call
				bool newStandardTargetFound = FindNewTargetForElement(element, tvfCallNode, allTvfCallsWithMappings.GetValue(element).Value1, _tvfCallToNewTargetElement, "Table Valued Function call");
				if(!newStandardTargetFound)
				{
					orphanedElementsInProject.Add(element);
				}
			}

			// search the new catalog for elements which are renames. 
			FindRenamedTargets(orphanedElementsInProject, tvfCallNode, _tvfCallToNewTargetElement, allTvfCallStandardMappings, "Table Valued Function call");

			// existing elements for which a new target has not been found either in the new catalog or the old catalog are removed from the project or the mapping is nulled, 
			// based on the preferences setting
			HandleOrphanedElements(orphanedElementsInProject, allTvfCallStandardMappings, tvfCallNode, "Table Valued Function call", tc => _currentProject.RemoveTvfCallDefinition(tc), tvfCallElementsToMigrate);

			// now we iterate again over the elements to be migrated. We'll now actually migrate the elements to the new targets as we've found targets for them.
			foreach(var element in tvfCallElementsToMigrate)
			{
				MigrateElementToNewTarget(allTvfCallStandardMappings, tvfCallNode, element, _tvfCallToNewTargetElement, "Table Valued Function call");
			}
			
			// second pass: return elements of tvf calls. Migrate these elements after the tvf calls have been re-mapped.
			// The typed view return elements of orphaned tvf calls are orphaned as well and are handled as such.
			if(orphanedElementsInProject.Count > 0)
			{
				var returnElementsToMigrateTvfCalls = new List<TypedViewDefinition>();
				var allTypedViewsWithRTTargetMappings = new Dictionary<TypedViewDefinition, GroupableModelElementMapping>();
				foreach(var element in orphanedElementsInProject)
				{
					if(element.ReturnElement==null)
					{
						continue;
					}
					var tv = element.ReturnElement as TypedViewDefinition;
					if(tv != null)
					{
						var value = allTvfCallReturnElements.GetValue(element);
						if(value!=null)
						{
							allTypedViewsWithRTTargetMappings.Add(tv, value);
							returnElementsToMigrateTvfCalls.Add(tv);
						}
					}
				}
				AddElementLogNodesToParent(returnElementsToMigrateTvfCalls, tvfCallNode, "Table Valued Function call return element");
				HandleOrphanedElements(returnElementsToMigrateTvfCalls, allTypedViewsWithRTTargetMappings, tvfCallNode, "Table Valued Function Return Element", tv => _currentProject.RemoveTypedViewDefinition(tv), null);
			}

			// now we iterate again over the return elements to be migrated. 
			foreach(var element in tvfCallElementsToMigrate)
			{
				if(element.ReturnElement == null)
				{
					continue;
				}
				var tvfCallMapping = allTvfCallReturnElements.GetValue(element);
				if(tvfCallMapping == null)
				{
					continue;
				}
				var newTarget = _tvfCallToNewTargetElement.GetValue(element) as DBTableValuedFunction;
				if(newTarget == null)
				{
					continue;
				}
				AddElementLogNodeToParent(tvfCallNode, element.ReturnElement, "Table Valued Function call return element");
				MigrateElementToNewTarget(tvfCallNode, element.ReturnElement, "Table Valued Function call return element",
											tvfCallMapping, newTarget.Resultset, tvfCallMapping.MappedTarget);
			}

			if(!hasNodes)
			{
				tvfCallNode = null;
			}
			return tvfCallNode;
		}



		/// <summary>
		/// Migrates the typed views to the new catalog
		/// </summary>
		private LogNode MigrateTypedViews()
		{
			LogNode typedViewNode = new LogNode(StringExtensionMethods.AsFormatted("Actions performed on Typed Views for catalog '{0}'", _newCatalog.CatalogName),
																	LogNodeType.GroupNode | LogNodeType.TypedView);
			var allTypedViewsWithMappings = _currentProject.GetAllTypedViewsWithTheirMappingsForDatabase(_refreshedCatalog.UsedDriverID);
			List<TypedViewDefinition> typedViewElementsToMigrate = allTypedViewsWithMappings.Where(kvp => ((kvp.Value.MappedTarget != null)
																											&& (kvp.Value.MappedTarget.ContainingSchema != null)
																											&& (kvp.Value.MappedTarget.ContainingSchema.ParentCatalog == _refreshedCatalog)))
																							.Select(kvp => kvp.Key).ToList();
			bool hasNodes = typedViewElementsToMigrate.Count > 0;
			AddElementLogNodesToParent(typedViewElementsToMigrate, typedViewNode, "Typed view");

			// iterate over all typed views in the project. In this iteration we create the lognodes per typed view. 
			// First we look for a target in the new catalog. Elements for which new targets were found will be migrated right away.
			// elements for which a new target has not been found will be registered in a local list for renames search later on.
			var orphanedElementsInProject = new HashSet<TypedViewDefinition>();		// these typed views cannot be mapped to the new catalog by matching. They'll be searched later on.
			foreach(var element in typedViewElementsToMigrate)
			{
				bool newTargetFound = FindNewTargetForElement(element, typedViewNode, allTypedViewsWithMappings.GetValue(element), _typedViewToNewTargetElement, "Typed view");
				if(!newTargetFound)
				{
					orphanedElementsInProject.Add(element);
				}
			}

			// search the new catalog for elements which are renames. 
			FindRenamedTargets(orphanedElementsInProject, typedViewNode, _typedViewToNewTargetElement, allTypedViewsWithMappings, "Typed view");

			// existing elements for which a new target has not been found either in the new catalog or the old catalog are removed from the project or the mapping is nulled, 
			// based on the preferences setting
			HandleOrphanedElements(orphanedElementsInProject, allTypedViewsWithMappings, typedViewNode, "Typed view", tv => _currentProject.RemoveTypedViewDefinition(tv), typedViewElementsToMigrate);

			// now we iterate again over the elements to be migrated. We'll now actually migrate the elements to the new targets as we've found targets for them.
			foreach(var element in typedViewElementsToMigrate)
			{
				MigrateElementToNewTarget(allTypedViewsWithMappings, typedViewNode, element, _typedViewToNewTargetElement, "Typed view");
			}

			if(!hasNodes)
			{
				typedViewNode = null;
			}
			return typedViewNode;
		}



		/// <summary>
		/// Migrates the entities
		/// </summary>
		private LogNode MigrateEntities()
		{
			LogNode entityNode = new LogNode(StringExtensionMethods.AsFormatted("Actions performed on Entities for catalog '{0}'", _newCatalog.CatalogName),
																	LogNodeType.GroupNode | LogNodeType.Entity);
			var allEntitiesWithMappings = _currentProject.GetAllEntitiesWithTheirMappingsForDatabase(_refreshedCatalog.UsedDriverID);
			List<EntityDefinition> entityElementsToMigrate = allEntitiesWithMappings.Where(kvp => ((kvp.Value.MappedTarget!=null)
																									&& (kvp.Value.MappedTarget.ContainingSchema!=null)
																									&& (kvp.Value.MappedTarget.ContainingSchema.ParentCatalog==_refreshedCatalog)))
																							.Select(kvp => kvp.Key).ToList();
			bool hasNodes = entityElementsToMigrate.Count > 0;
			AddElementLogNodesToParent(entityElementsToMigrate, entityNode, "Entity");

			// iterate over all entities in the project. In this iteration we create the lognodes per entity. 
			// First we look for a target in the new catalog. Elements for which new targets were found will be migrated right away.
			// elements for which a new target has not been found will be registered in a local list for renames search later on.
			var orphanedElementsInProject = new HashSet<EntityDefinition>();		// these entities cannot be mapped to the new catalog by matching. They'll be searched later on.
			foreach(var element in entityElementsToMigrate)
			{
				bool newTargetFound = FindNewTargetForElement(element, entityNode, allEntitiesWithMappings.GetValue(element), _entityToNewTargetElement, "Entity");
				if(!newTargetFound)
				{
					orphanedElementsInProject.Add(element);
				}
			}

			// search the new catalog for elements which are renames. 
			FindRenamedTargets(orphanedElementsInProject, entityNode, _entityToNewTargetElement, allEntitiesWithMappings, "Entity");

			// existing elements for which a new target has not been found either in the new catalog or the old catalog are removed from the project or the mapping is nulled, 
			// based on the preferences setting
			HandleOrphanedElements(orphanedElementsInProject, allEntitiesWithMappings, entityNode, "Entity", e => _currentProject.RemoveEntityDefinition(e), entityElementsToMigrate);

			// now we iterate again over the elements to be migrated. We'll now actually migrate the elements to the new targets as we've found targets for them.
			foreach(var element in entityElementsToMigrate)
			{
				MigrateElementToNewTarget(allEntitiesWithMappings, entityNode, element, _entityToNewTargetElement, "Entity");
			}

			if(!hasNodes)
			{
				entityNode = null;
			}
			return entityNode;
		}



		/// <summary>
		/// Migrates the element to new target.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="allElementsWithMappings">All elements with mappings.</param>
		/// <param name="logNodeToUse">The log node to use.</param>
		/// <param name="elementToMigrate">The element to migrate.</param>
		/// <param name="elementToNewTarget">The element to new target.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		private void MigrateElementToNewTarget<TElement>(Dictionary<TElement, GroupableModelElementMapping> allElementsWithMappings, LogNode logNodeToUse, TElement elementToMigrate, 
												Dictionary<TElement, IProjectElementMapTargetElement> elementToNewTarget, string elementTypeName)
				where TElement : GroupableModelElement
		{
			var mapping = allElementsWithMappings.GetValue(elementToMigrate);
			var newTarget = elementToNewTarget.GetValue(elementToMigrate);
			var oldTarget = mapping.MappedTarget;
			MigrateElementToNewTarget(logNodeToUse, elementToMigrate, elementTypeName, mapping, newTarget, oldTarget);
		}



		/// <summary>
		/// Migrates the element to new target.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="logNodeToUse">The log node to use.</param>
		/// <param name="elementToMigrate">The element to migrate.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="newTarget">The new target.</param>
		/// <param name="oldTarget">The old target.</param>
		private void MigrateElementToNewTarget<TElement>(LogNode logNodeToUse, TElement elementToMigrate, string elementTypeName, GroupableModelElementMapping mapping, IProjectElementMapTargetElement newTarget, IProjectElementMapTargetElement oldTarget)
			where TElement : GroupableModelElement
		{
			var logStructureToUse = (LogNode)logNodeToUse.Nodes[elementToMigrate.FullName];
			if(newTarget != null)
			{
				// we'll do some specific comparisons on primary key fields and unique constraints for Entities.
				if((elementToMigrate is EntityDefinition) && (newTarget.ElementType == ProjectElementMapTargetElementType.Table))
				{
					var pkCheckLogNode = CheckPrimaryKeyChanges(mapping.MappedTarget, newTarget);
					foreach(DictionaryEntry logEntry in pkCheckLogNode.Nodes)
					{
						logNodeToUse.Nodes.Add(logEntry.Key, logEntry.Value);
					}
					var ucCheckLogNode = CheckUniqueConstraintChanges(mapping.MappedTarget, newTarget);
					foreach(DictionaryEntry logEntry in ucCheckLogNode.Nodes)
					{
						logNodeToUse.Nodes.Add(logEntry.Key, logEntry.Value);
					}
				}

				// sync name of element with target name if requested
				string oldName = elementToMigrate.FullName;
				if(ApplicationUtils.SyncName(s => elementToMigrate.Name = s, elementToMigrate.Name, ApplicationUtils.CreateEntityName(oldTarget, _currentProject.Properties),
											ApplicationUtils.CreateEntityName(newTarget, _currentProject.Properties), _syncMappedElementNamesAfterRefresh, _syncRenamedMappedElementNamesAfterRefresh))
				{
					logStructureToUse.Nodes.Add(Guid.NewGuid(),
												new LogNode(StringExtensionMethods.AsFormatted("{0} '{1}' has been renamed to '{2}' (Sync with name of target)", elementTypeName, oldName, elementToMigrate.FullName),
																LogNodeType.ChangeDescription));
				}
			}

			// Backup of the original mapping's flags
			bool originalSuppressEvents = mapping.SuppressEvents;
			bool originalSuppressValidation = mapping.SuppressValidation;
			mapping.SuppressEvents = true;
			mapping.SuppressValidation = true;

			// backup all unmapped fields. After we've set the map, the unmapped ones will be shown to give a hint to what's not mapped.
			var unmappedFields = new HashSet<IProjectElementFieldMapTargetElement>(mapping.GetAllUnmappedTargetElements());
			
			// now we set the mapping to the new target and migrate the information from the old target structure. 
			mapping.SetNewMappedTarget(newTarget, false);

			if(elementToMigrate is StoredProcedureCalls.SPCallDefinition)
			{
				// special case: whilst refreshing a project enums are converted generically. In the case of a sp call which returns a single resultset in a result parameter
				// the resultset can't be reflected in the metadata model, however the number of resultset can, and this is stored in the NumberOfResultsets property of a DBStoredProcedure
				// object. If this is the case, we can detect it by sp1 being empty in both the old and new catalog object and the new catalog object has no results. If both objects
				// have come from the same RDBMS driver, it should be safe to copy the NumberOfResultsets property. This is what we'll do in that case:
				DBStoredProcedure oldSp = oldTarget as DBStoredProcedure;
				DBStoredProcedure newSp = newTarget as DBStoredProcedure;
				if((oldSp!=null) && (newSp!=null))
				{
					if((oldSp.Resultsets.Count <= 0)
							&& (newSp.Resultsets.Count <= 0)
							&& (oldSp.NumberOfResultsets > 0))
					{
						// copy the property
						newSp.NumberOfResultsets = oldSp.NumberOfResultsets;
					}
				}
			}
			MigrateElementFields(elementToMigrate, mapping, logStructureToUse, unmappedFields);


			// sync values of custom properties from target if the setting requests this so, which is the default setting:
			if((newTarget != null) && 
				(ApplicationUtils.DetermineRealValue(_preferences.UpdateCustomPropertiesAfterRefresh, _currentProject.Properties.UpdateCustomPropertiesAfterRefresh)))
			{
				bool isChanged = UpdateCustomProperties(elementToMigrate.Name, elementToMigrate.OutputSettingValues.CustomProperties, newTarget.CustomProperties, logStructureToUse);
				elementToMigrate.IsChanged = elementToMigrate.IsChanged || isChanged;
			}
			
			// restore the mapping's flags
			mapping.SuppressValidation = originalSuppressValidation;
			mapping.SuppressEvents = originalSuppressEvents;
		}



		/// <summary>
		/// Migrates the field mappings of the element specified to the fields of the mapping's new target. Each mapped field is re-mapped onto the
		/// new target's field with the same name (in a renamed target of the same layout: the field at the same position) and adjusted to it, or
		/// unmapped if there's none. Then the sequences and identifying fields follow the new target, and new target fields become new fields
		/// of an entity if the preferences say so; the others are logged as a hint.
		/// </summary>
		/// <param name="elementToMigrate">The element to migrate.</param>
		/// <param name="mapping">The mapping, already set to the new target, its field mappings still on the old target's fields.</param>
		/// <param name="parentLogNode">The log node of the element.</param>
		/// <param name="unmappedFields">The fields of the old target which were unmapped before the refresh: fields the user removed.</param>
		private void MigrateElementFields(GroupableModelElement elementToMigrate, GroupableModelElementMapping mapping, LogNode parentLogNode, HashSet<IProjectElementFieldMapTargetElement> unmappedFields)
		{
			var newTarget = mapping.MappedTarget;
			foreach(var fieldMapping in mapping.FieldMappings.ToList())
			{
				var oldField = fieldMapping.MappedTarget;
				if(oldField == null)
				{
					continue;
				}
				IProjectElementFieldMapTargetElement newField = null;
				if(newTarget != null)
				{
					newField = newTarget.FindFieldByName(oldField.FieldName);
					if((newField == null) && (oldField.Parent != null) && (oldField.Parent.Name != newTarget.Name) && CheckIfElementRepresentsSameTarget(oldField.Parent, newTarget))
					{
						// a renamed target with the same layout (see FindTargetForGroupableModelElement): the field at the same position
						newField = (IProjectElementFieldMapTargetElement)newTarget.Fields[oldField.Parent.Fields.IndexOf(oldField)];
					}
				}
				if(newField == null)
				{
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field '{0}' has been unmapped because its target field '{1}' wasn't found in the new target.",
																						fieldMapping.MappedFieldWrapper.PathAsString, oldField.FullName), LogNodeType.ChangeDescription));
					fieldMapping.MappedTarget = null;
					continue;
				}
				SetFieldMappingToNewTargetAndAdjustField(mapping, fieldMapping.MappedFieldWrapper, fieldMapping, newField, parentLogNode);
			}
			MigrateSequences(mapping, parentLogNode);
			RepopulateIdentifyingFields(mapping, parentLogNode);
			if(newTarget == null)
			{
				return;
			}

			// target fields which are unmapped now and weren't before are new. Entities get them as new fields; in a TargetPerEntityHierarchy only
			// the root does, and only the fields which aren't nullable (nullable ones may belong to any subtype).
			var removedFieldNames = new HashSet<string>(unmappedFields.Select(f => f.FieldName));
			var newTargetFields = mapping.GetAllUnmappedTargetElements().Where(f => !f.MarkedForDeletion && !removedFieldNames.Contains(f.FieldName)).ToList();
			var entity = elementToMigrate as EntityDefinition;
			bool inTargetPerEntityHierarchy = (entity != null) && (entity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy);
			bool addNewFields = _addNewFieldsAfterRefresh && (entity != null) && (!inTargetPerEntityHierarchy || entity.IsHierarchyRoot);
			var namesInUse = addNewFields ? new HashSet<string>(entity.GetAllFieldsInElement(true).Select(f => f.Name)) : null;
			foreach(var newTargetField in newTargetFields)
			{
				var addedField = (addNewFields && (!inTargetPerEntityHierarchy || !newTargetField.IsNullable))
									? entity.CreateAndMapField(newTargetField, _currentProject, namesInUse, _typeShortcutsPerType, mapping, true) : null;
				if(addedField == null)
				{
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The new target field '{0}' isn't mapped.", newTargetField.FullName), LogNodeType.ChangeDescription));
					continue;
				}
				parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field '{0}' has been added, mapped onto the new target field '{1}'.", addedField.Name, newTargetField.FullName),
																	LogNodeType.ChangeDescription));
			}
		}



		/// <summary>
		/// Migrates the sequences to use in the mappings. Has to be called AFTER the mappings have been re-populated with fields from the new target!
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		private static void MigrateSequences(GroupableModelElementMapping mapping, LogNode parentLogNode)
		{
			if(mapping.MappedTarget == null)
			{
				return;
			}
			var newSchema = mapping.MappedTarget.ContainingSchema;
			foreach(var fieldMap in mapping.FieldMappings)
			{
				if((fieldMap.SequenceToUse != null) && (fieldMap.SequenceToUse.ContainingSchema != null))
				{
					// if the sequence is mapped to a different schema or it's in the same schema, it can be found in JUST the new model.
					string currentSequenceName = fieldMap.SequenceToUse.Name;
					string currentFQSequenceName = fieldMap.SequenceToUse.FullName;
					var newSequence = newSchema.FindSequenceByName(currentSequenceName);
					if(newSequence == null)
					{
						// try to find the sequence by the fully qualified name of the current mapped sequence
						newSequence = newSchema.FindSequenceByName(currentFQSequenceName);
						if(newSequence == null)
						{
							parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The mapping of entity field '{0}' no longer uses a sequence as '{1}' wasn't found in the refreshed relational model data.",
																								fieldMap.MappedFieldName, currentSequenceName), LogNodeType.ChangeDescription));
						}
						else
						{
							parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The sequence used for the mapping of entity field '{0}' changed from '{1}' to '{2}'.",
																												fieldMap.MappedFieldName, currentSequenceName, currentFQSequenceName), LogNodeType.ChangeDescription));
						}
					}
					fieldMap.SequenceToUse = newSequence;
				}
			}
		}


		/// <summary>
		/// Repopulates the identifying fields based on the possible changes in primary key fields
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		private void RepopulateIdentifyingFields(GroupableModelElementMapping mapping, LogNode parentLogNode)
		{
			if(!_identifyingFieldsFollowPrimaryKeys || (mapping.MappedTarget == null) || (mapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table))
			{
				return;
			}
			// unset the identifying fields for all mapped pk fields which aren't in the new target
			foreach(var identifyingMemberField in mapping.GetAllIdentifyingFieldMappings(true).ToList())
			{
				// check if the member is mapped to a target at all, and if so, if the target is a primary key field
				if((identifyingMemberField.MappedTarget == null) ||
					((identifyingMemberField.MappedTarget.Parent.ElementType == ProjectElementMapTargetElementType.Table)
					 && (!identifyingMemberField.MappedTarget.IsPrimaryKey)))
				{
					identifyingMemberField.MappedFieldInstance.IsPartOfIdentifyingFields = false;
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field '{0}' is no longer part of the identifying fields.", identifyingMemberField.MappedFieldName),
																LogNodeType.ChangeDescription));
				}
			}

			// the other way around: all primary key fields should be included in the list of identifying fields.
			foreach(var unmappedPKField in mapping.GetAllMappedFieldsForGivenTargets(mapping.MappedTarget.Fields.Cast<IProjectElementFieldMapTargetElement>().Where(f => f.IsPrimaryKey)).ToList())
			{
				if(!unmappedPKField.RepresentsValueTypeContainedField && !unmappedPKField.IsPartOfIdentifyingFields)
				{
					unmappedPKField.ReferredField.IsPartOfIdentifyingFields = true;
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field '{0}' is now part of the identifying fields.", unmappedPKField.PathAsString),
																LogNodeType.ChangeDescription));
				}
			}
		}


		/// <summary>
		/// Sets the field mapping to new target and adjust corresponding field if required
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="currentMappableField">The current mappable field.</param>
		/// <param name="fieldMapping">The field mapping.</param>
		/// <param name="newField">The new field.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		private void SetFieldMappingToNewTargetAndAdjustField(GroupableModelElementMapping mapping, MappableFieldWrapper currentMappableField, FieldMapping fieldMapping, IProjectElementFieldMapTargetElement newField, LogNode parentLogNode)
		{
			var originalMappedFieldOnTarget = fieldMapping.MappedTarget;
			if(newField.IsForeignKey && currentMappableField.RepresentsValueTypeContainedField)
			{
				// involved field is mapped on an element inside a value type, and a field mapped to it now has a target which is a foreign key, so it points to another entity. That's
				// not something we want so we unmap it and leave the field in the list with an empty mapping.
				parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field '{0}' has been unmapped because the field is in a value type and the new target field '{1}' is a foreign key field.",
																						currentMappableField.PathAsString, newField.FullName), LogNodeType.ChangeDescription));
				fieldMapping.MappedTarget = null;
				return;
			}
			// Sync the mapped field's names with the new target field's name if the user selected so and if the field isn't inside a value type.
			if(!currentMappableField.RepresentsValueTypeContainedField && _syncMappedElementNamesAfterRefresh)
			{
				var fieldStripPattern = mapping.GetFieldStripPatternForMappedElement(_currentProject.Properties);
				string currentName = fieldMapping.MappedFieldName;
				if(ApplicationUtils.SyncName(s => fieldMapping.MappedFieldInstance.Name = s, currentName, ApplicationUtils.CreateFieldName(fieldMapping.MappedTarget, _currentProject.Properties, fieldStripPattern),
												ApplicationUtils.CreateFieldName(newField, _currentProject.Properties, fieldStripPattern), 
												_syncMappedElementNamesAfterRefresh, _syncRenamedMappedElementNamesAfterRefresh))
				{
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Field '{0}' has been renamed to '{1}' (Sync with name of target)", currentName, 
								fieldMapping.MappedFieldName), LogNodeType.ChangeDescription));
				}
			}

			// IsNullable flag changed?
			bool hadDifferentNullableFlags = fieldMapping.MappedFieldInstance.IsOptional != originalMappedFieldOnTarget.IsNullable;

			// now set the new mapping target
			fieldMapping.MappedTarget = newField;

			// if the field mapping is a sequence on the entitymapping, is the sequence of type sequence and is the sequence in the same schema as the sequence we're mapping to now,
			// re-set the sequence
			var entityMapping = mapping as EntityMapping;
			if(entityMapping != null)
			{
				MapperCore.SetSequenceIfRequired(fieldMapping, newField, entityMapping, _currentProject);
			}

			// type definition changed?
			if(!CompareDBTypeDefinitions(newField.TypeDefinition, originalMappedFieldOnTarget.TypeDefinition))
			{
				// physical type differences?
				parentLogNode.Nodes.Add(Guid.NewGuid(), 
										new LogNode(string.Format("Type definition of the target '{0}' of field '{1}' changed.", originalMappedFieldOnTarget.FullName, currentMappableField.PathAsString),
													LogNodeType.ChangeDescription));
				if(_lengthPrecisionScaleFollowDBLengthPrecisionScale && !currentMappableField.RepresentsValueTypeContainedField)
				{
					currentMappableField.ReferredField.SetNewFieldTypeProperties(newField.TypeDefinition.Length, newField.TypeDefinition.Precision, newField.TypeDefinition.Scale);
					parentLogNode.Nodes.Add(Guid.NewGuid(),
											new LogNode(string.Format("Type properties Max length, precision and scale of field '{0}' synced with the type properties of target '{1}'.",
											currentMappableField.PathAsString, originalMappedFieldOnTarget.FullName), LogNodeType.ChangeDescription));
				}
			}

			// type mismatch? (type change) or conversion mismatch?
			if((newField.TypeDefinition.DBTypeAsNETType != originalMappedFieldOnTarget.TypeDefinition.DBTypeAsNETType))
			{
				// retrieve type converter. If the previous instance had a type converter and the new one doesn't it means the field it was actually mapped to
				// has a fieldtype which doesn't require a type converter anymore -> log
				bool hadTypeConverter = fieldMapping.TypeConverterToUse != null;
				fieldMapping.SetTypeConverterFromMatchingTypeConversionIfRequired(_currentProject);
				if(hadTypeConverter != (fieldMapping.TypeConverterToUse != null))
				{
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("Type converter of mapping of field '{0}' changed.", fieldMapping.MappedFieldName),
														LogNodeType.ChangeDescription));
				}
				
				if(!currentMappableField.RepresentsValueTypeContainedField)
				{
					if(fieldMapping.CheckIfThisInstanceRequiresTypeConverter())
					{
						// Type converter required so set the field's type based on the new mapped field
						var newType = _typeShortcutsPerType.GetValues(newField.TypeDefinition.DBTypeAsNETType, true).FirstOrDefault();
						if((newType != null) && (currentMappableField.ReferredField.CanSetNewFieldType))
						{
							currentMappableField.ReferredField.SetNewFieldType(newType);
							parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("The field type of field '{0}' has been changed to the type '{1}'.",
																			currentMappableField.PathAsString, newType.TypeName),
																		LogNodeType.ChangeDescription));
						}
					}
				}
			}
			
			// determine if we need to update the custom properties of the field based on the target field custom properties.
			if(ApplicationUtils.DetermineRealValue(_preferences.UpdateCustomPropertiesAfterRefresh, _currentProject.Properties.UpdateCustomPropertiesAfterRefresh))
			{
				bool isChanged = UpdateCustomProperties(currentMappableField.ReferredField.FullName, currentMappableField.ReferredField.OutputSettingValues.CustomProperties, 
						newField.CustomProperties, parentLogNode);
				mapping.MappedElement.IsChanged = mapping.MappedElement.IsChanged || isChanged;
			}

			// Nullify: if the entity mapping has a SequenceToUse defined for this field but the field's type is not numeric, so it can't use
			// the sequence anymore, nullify the sequence (if this is an entity field mapping at least, otherwise the sequence can't be defined in the first place)
			if(entityMapping != null)
			{
				if((currentMappableField.ReferredField.FieldType != null)
					&& !CoreUtils.CheckIfTypeIsNumericType(currentMappableField.ReferredField.FieldType.RepresentedType)
					&& (fieldMapping.SequenceToUse != null))
				{
					fieldMapping.SequenceToUse = null;
				}
			}
			// adjust isOptional flag of field if the field is not inside a value type and the mapped field has a different nullable flag then the field being refreshed is. 

			if(!(mapping.MappedElement is StoredProcedureCalls.SPCallDefinition)
				&& !(mapping.MappedElement is TvfCallDefinition)
				&& ((currentMappableField.IsOptional != newField.IsNullable) && !currentMappableField.RepresentsValueTypeContainedField) && !hadDifferentNullableFlags
				&& (newField.Parent.ElementType==ProjectElementMapTargetElementType.Table))
			{
				currentMappableField.ReferredField.IsOptional = newField.IsNullable;
				parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(string.Format("IsOptional flag of field '{0}' changed to '{1}'.", currentMappableField.PathAsString, newField.IsNullable),
															LogNodeType.ChangeDescription));
			}
		}


		/// <summary>
		/// Handles the orphaned elements: removes them if the preference requests that.
		/// </summary>
		/// <param name="orphanedElements">The orphaned elements.</param>
		/// <param name="allElementsWithMappings">All elements with mappings.</param>
		/// <param name="parentLogNode">The parent log node to use to put the logged changes to tell the user what happpened.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <param name="removalFunc">The removal func.</param>
		/// <param name="elementsToMigrate">The elements to migrate. If not null, orphaned elements which are no removed are still removed from this list after the orphan is resolved.</param>
		private void HandleOrphanedElements<TElement>(IEnumerable<TElement> orphanedElements, Dictionary<TElement, GroupableModelElementMapping> allElementsWithMappings, 
										LogNode parentLogNode, string elementTypeName, Action<TElement> removalFunc, List<TElement> elementsToMigrate)
				where TElement : GroupableModelElement
		{
			// there can be elements we found targets for by searching the catalog but the targets may require some manual labour (a mapped element can't in all cases be found always,
			// a rename of the target or a renaming of the target in the mapper will cause that), so these will end up also as orphans by design, at least being not able to find a direct match.
			foreach(var orphanedElement in orphanedElements)
			{
				var mapping = allElementsWithMappings.GetValue(orphanedElement);
				var logNodeToUse = (LogNode)parentLogNode.Nodes[orphanedElement.FullName];
				if(_removeOrphanedElements)
				{
					logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} '{1}' has been removed because its target {2} '{3}' was not found in the catalog.",
										elementTypeName, orphanedElement.FullName, mapping.MappedTarget.ElementType.ToString().ToLowerInvariant(), 
										mapping.MappedTarget.FullName), LogNodeType.ChangeDescription));
					removalFunc(orphanedElement);
				}
				else
				{
					logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} '{1}' is no longer mapped to a target as target {2} '{3}' was not found in the catalog.",
										elementTypeName, orphanedElement.FullName, mapping.MappedTarget.ElementType.ToString().ToLowerInvariant(),
										mapping.MappedTarget.FullName), LogNodeType.ChangeDescription));
					mapping.MappedTarget = null;
				}
				if(elementsToMigrate != null)
				{
					elementsToMigrate.Remove(orphanedElement);
				}
				// remove it from the mapping dictionary so we won't deal with it anymore.
				allElementsWithMappings.Remove(orphanedElement);
			}
		}


		/// <summary>
		/// Finds new targets in the new catalog for the elements passed in which we didn't get a hit by matching their full name with a target equal to it.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="orphanedElements">The elements which were orphaned, e.g.: no target was immediately found for them in the new catalog. This list will be reduced with the elements
		/// which we've been able to re-map to a target.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="elementToNewTargetList">The element to new target list.</param>
		/// <param name="allElementsWithMappings">All elements with mappings.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		private void FindRenamedTargets<TElement>(HashSet<TElement> orphanedElements, LogNode parentLogNode,
							Dictionary<TElement, IProjectElementMapTargetElement> elementToNewTargetList, Dictionary<TElement, GroupableModelElementMapping> allElementsWithMappings, string elementTypeName)
				where TElement : GroupableModelElement
		{
			// now we have a list of entity definitions we couldn't find a direct target for. In this list there will be targets which have been renamed, for example
			// oddly, sp call names. Entities might be named differently in the designer as well however we use there custom typename names, which are persisted generically.
			var orphanedElementsInProject = orphanedElements.ToList();
			foreach(var orphanedElement in orphanedElementsInProject)
			{
				var logNodeToUse = (LogNode)parentLogNode.Nodes[orphanedElement.FullName];
				if(!elementToNewTargetList.ContainsKey(orphanedElement))
				{
					// no target, see if a target with same layout,  with same name but not equal (so searching through variations of existing targets, e.g. skips identical names but checks targets with different names but same layout) is found. 
					bool targetFound = FindTargetForGroupableModelElement(orphanedElement, allElementsWithMappings.GetValue(orphanedElement), elementToNewTargetList);
					if(targetFound)
					{
						// remove this element from orphanedElements, it's a rename and will be migrated later on
						var foundTarget = elementToNewTargetList.GetValue(orphanedElement);
						logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} '{1}' has been re-mapped to {2} '{3}', because the target {2} was renamed.",
																	elementTypeName, orphanedElement.FullName, foundTarget.ElementType.ToString().ToLowerInvariant(), foundTarget.FullName),
																LogNodeType.ChangeDescription));
						orphanedElements.Remove(orphanedElement);
					}
					else
					{
						// no named target is found. Keep a record that it's an orphan. 
						orphanedElements.Add(orphanedElement);
					}
				}
			}
		}


		/// <summary>
		/// Compares the specified DB type definitions on DBType, Length, Precision and Scale and returns true if there are no mismatches.
		/// </summary>
		/// <param name="definition1">Definition 1.</param>
		/// <param name="definition2">Definition 2.</param>
		/// <returns></returns>
		private static bool CompareDBTypeDefinitions(DBTypeDefinition definition1, DBTypeDefinition definition2)
		{
			return ((definition1.DBType == definition2.DBType) && (definition1.Length == definition2.Length) && (definition1.Precision == definition2.Precision) &&
					(definition1.Scale==definition2.Scale));
		}


		/// <summary>
		/// Tries to find a new target in the new catalog for the element passed in.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="element">The element.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="elementToTargetList">The element to target list.</param>
		/// <returns>true if for the passed in element a target has been found in the new catalog and stored in the element to target list, otherwise false</returns>
		private bool FindTargetForGroupableModelElement<TElement>(GroupableModelElement element, GroupableModelElementMapping mapping, Dictionary<TElement, IProjectElementMapTargetElement> elementToTargetList)
			where TElement : GroupableModelElement
		{
			DBSchema schema= _newCatalog.FindSchemaByName(mapping.MappedTarget.ContainingSchema.SchemaOwner);
			if(schema == null)
			{
				// target schema not found
				return false;
			}
			var currentTarget = mapping.MappedTarget;
			if(currentTarget == null)
			{
				return false;
			}
			IProjectElementMapTargetElement newTarget = null;
			bool found = false;
			int currentIndex = 0;
			switch(currentTarget.ElementType)
			{
				case ProjectElementMapTargetElementType.Table:
					while(currentIndex < schema.Tables.Count && !found)
					{
						newTarget = schema.Tables[currentIndex];
						bool alreadyMapped = false;
						if(!elementToTargetList.ContainsValue(newTarget))
						{
							alreadyMapped = CheckIfElementRepresentsSameTarget(currentTarget, newTarget);
						}
						found = alreadyMapped;
						currentIndex++;
					}
					break;
				case ProjectElementMapTargetElementType.View:
					while(currentIndex < schema.Views.Count && !found)
					{
						newTarget = schema.Views[currentIndex];
						bool alreadyMapped = false;
						if(!elementToTargetList.ContainsValue(newTarget))
						{
							alreadyMapped = CheckIfElementRepresentsSameTarget(currentTarget, newTarget);
						}
						found = alreadyMapped;
						currentIndex++;
					}
					break;
			}
			if(found)
			{
				elementToTargetList.Add((TElement)element, newTarget);
			}
			return found;
		}


		/// <summary>
		/// Checks if the elements represent the same target, e.g.: it checks if the new target which is the same object type as the currenTarget has identical fields.
		/// </summary>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newTarget">The new target.</param>
		/// <returns>true if the newTarget's field list aligns with the ones from the currentTarget both in amount of fields and the data types, otherwise false</returns>
		private static bool CheckIfElementRepresentsSameTarget(IProjectElementMapTargetElement currentTarget, IProjectElementMapTargetElement newTarget)
		{
			bool equal = false;
			if((currentTarget == null) || (newTarget == null))
			{
				return false;
			}
			if(newTarget.Fields.Count == currentTarget.Fields.Count)
			{
				// the number of fields are the same. Now check if all types are the same
				equal = true;
				for(int i = 0; i < newTarget.Fields.Count; i++)
				{
					equal &= CompareDBTypeDefinitions(((IProjectElementFieldMapTargetElement)newTarget.Fields[i]).TypeDefinition, ((IProjectElementFieldMapTargetElement)currentTarget.Fields[i]).TypeDefinition);
				}
			}
			return equal;
		}


		/// <summary>
		/// Finds the new target for the element passed in.
		/// </summary>
		/// <param name="elementToMigrate">The element to migrate.</param>
		/// <param name="logNodeToUse">The log node to use.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <returns></returns>
		private static IProjectElementMapTargetElement FindNewTarget(GroupableModelElement elementToMigrate, LogNode logNodeToUse, GroupableModelElementMapping mapping, DBSchema newSchema, string elementTypeName)
		{
			IProjectElementMapTargetElement newTarget = null;
			switch(mapping.MappedTarget.ElementType)
			{
				case ProjectElementMapTargetElementType.Table:
					newTarget = FindNewTableTarget(logNodeToUse, mapping.MappedTarget, newSchema, elementTypeName);
					if(newTarget == null)
					{
						newTarget = FindNewViewTarget(logNodeToUse, mapping.MappedTarget, newSchema, elementTypeName);
						if(newTarget != null)
						{
							logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Target type of {0} '{1}' switched from table to view.", elementTypeName.ToLowerInvariant(), 
																								elementToMigrate.FullName), LogNodeType.ChangeDescription));
						}
					}
					break;
				case ProjectElementMapTargetElementType.View:
					newTarget = FindNewViewTarget(logNodeToUse, mapping.MappedTarget, newSchema, elementTypeName);
					if(newTarget == null)
					{
						newTarget = FindNewTableTarget(logNodeToUse, mapping.MappedTarget, newSchema, elementTypeName);
						if(newTarget != null)
						{
							logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Target type of {0} '{1}' switched from view to table.", elementTypeName.ToLowerInvariant(), 
																								elementToMigrate.FullName), LogNodeType.ChangeDescription));
						}
					}
					break;
				case ProjectElementMapTargetElementType.StoredProcedure:
					newTarget = FindNewSPCallTarget(logNodeToUse, mapping.MappedTarget, newSchema, true);
					break;
				case ProjectElementMapTargetElementType.StoredProcedureResultset:
					newTarget = FindNewStoredProcedureResultsetTarget(logNodeToUse, mapping.MappedTarget, newSchema, elementTypeName);
					break;
				case ProjectElementMapTargetElementType.TableValuedFunction:
					newTarget = FindNewTvfCallTarget(logNodeToUse, mapping.MappedTarget, newSchema);
					break;
			}
			return newTarget;
		}


		/// <summary>
		/// Gets the new schema to use.
		/// </summary>
		/// <param name="logNodeToUse">The log node to use.</param>
		/// <param name="currentSchema">The current schema.</param>
		/// <returns></returns>
		private DBSchema GetNewSchema(LogNode logNodeToUse, DBSchema currentSchema)
		{
			var newSchema = _newCatalog.FindSchemaByName(currentSchema.SchemaOwner);
			if(newSchema == null)
			{
				logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Target schema '{0}' is missing.", currentSchema.SchemaOwner), LogNodeType.ActionDescription));
			}
			return newSchema;
		}


		/// <summary>
		/// Finds the new view target for the element.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <returns></returns>
		private static IProjectElementMapTargetElement FindNewViewTarget(LogNode node, IProjectElementMapTargetElement currentTarget, DBSchema newSchema, string elementTypeName)
		{
			var newTarget = newSchema.FindViewByName(currentTarget.Name);
			if(newTarget == null)
			{
				// try to find the case-insensitive target name
				newTarget = newSchema.FindViewByName(currentTarget.Name.ToLowerInvariant());
				if(newTarget != null)
				{
					node.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} re-mapped to view '{1}.{2}'.", elementTypeName, 
															newSchema.SchemaOwner, newTarget.Name), LogNodeType.ChangeDescription));
				}
			}
			return newTarget;
		}


		/// <summary>
		/// Finds the new table target.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <returns></returns>
		private static IProjectElementMapTargetElement FindNewTableTarget(LogNode node, IProjectElementMapTargetElement currentTarget, DBSchema newSchema, string elementTypeName)
		{
			var newTarget = newSchema.FindTableByName(currentTarget.Name);
			if(newTarget == null)
			{
				// try to find the case insensitive table name
				newTarget = newSchema.FindTableByName(currentTarget.Name.ToLowerInvariant());
				if(newTarget != null)
				{
					node.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} re-mapped to table '{1}.{2}'.", elementTypeName, newSchema.SchemaOwner, newTarget.Name),
															LogNodeType.ChangeDescription));
				}
			}
			return newTarget;
		}


		/// <summary>
		/// Finds the new sp call target.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <param name="logFoundNewElement">if set to <c>true</c> [log found new element].</param>
		/// <returns></returns>
		private static DBStoredProcedure FindNewSPCallTarget(LogNode node, IProjectElementMapTargetElement currentTarget, DBSchema newSchema, bool logFoundNewElement)
		{
			var newTarget = newSchema.FindStoredProcedureByName(currentTarget.Name);
			if(newTarget == null)
			{
				newTarget = newSchema.FindStoredProcedureByName(currentTarget.Name.ToLowerInvariant());
				if(newTarget != null)
				{
					if(logFoundNewElement)
					{
						node.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Stored procedure call re-mapped to stored procedure '{0}.{1}'.", newSchema.SchemaOwner, newTarget.Name),
																	LogNodeType.ChangeDescription));
					}
				}
			}
			return newTarget;
		}


		/// <summary>
		/// Finds the new TVF call target.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <returns></returns>
		private static IProjectElementMapTargetElement FindNewTvfCallTarget(LogNode node, IProjectElementMapTargetElement currentTarget, DBSchema newSchema)
		{
			var newTarget = newSchema.FindTableValuedFunctionByName(currentTarget.Name);
			if(newTarget == null)
			{
				newTarget = newSchema.FindTableValuedFunctionByName(currentTarget.Name.ToLowerInvariant());
				if(newTarget != null)
				{
					node.Nodes.Add(Guid.NewGuid(),
									new LogNode(StringExtensionMethods.AsFormatted("Table valued function call re-mapped to Table valued function '{0}.{1}'.", newSchema.SchemaOwner, newTarget.Name),
											LogNodeType.ChangeDescription));
				}
			}
			return newTarget;
		}


		/// <summary>
		/// Finds the new stored procedure resultset target.
		/// </summary>
		/// <param name="logNodeToUse">The log node to use.</param>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newSchema">The new schema.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <returns></returns>
		private static IProjectElementMapTargetElement FindNewStoredProcedureResultsetTarget(LogNode logNodeToUse, IProjectElementMapTargetElement currentTarget, DBSchema newSchema, string elementTypeName)
		{
			var currentResultset = currentTarget as DBStoredProcedureResultset;
			if(currentResultset == null)
			{
				return null;
			}

			var newSp = FindNewSPCallTarget(logNodeToUse, currentResultset.OwningStoredProcedure, newSchema, false);
			if(newSp == null)
			{
				return null;
			}

			var newResultset = newSp.Resultsets.Where(rs => CheckIfElementRepresentsSameTarget(currentResultset, rs)).FirstOrDefault();
			if(newResultset == null)
			{
				// resultset not found on signature alone. Search on name alone: 
				newResultset = newSp.Resultsets.Where(rs => rs.Name == currentResultset.Name).FirstOrDefault();
			}
			if((newResultset != null) && (currentResultset.FullName != newResultset.FullName))
			{
				logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} re-mapped to stored procedure resultset '{1}'.", elementTypeName, newResultset.FullName),
																	LogNodeType.ChangeDescription));
			}
			return newResultset;
		}


		/// <summary>
		/// Finds the new target for the element passed in.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="elementToMigrate">The element to migrate.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="elementToNewTarget">The element to new target.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <returns>True if a target is found, otherwise false</returns>
		private bool FindNewTargetForElement<TElement>(TElement elementToMigrate, LogNode parentLogNode,
				GroupableModelElementMapping mapping, Dictionary<TElement, IProjectElementMapTargetElement> elementToNewTarget, string elementTypeName)
				where TElement : GroupableModelElement
		{
			var logNodeToUse = (LogNode)parentLogNode.Nodes[elementToMigrate.FullName];
			var currentSchema = mapping.MappedTarget.ContainingSchema;
			var newSchema = GetNewSchema(logNodeToUse, currentSchema);
			if(newSchema == null)
			{
				return false;
			}
			var newTarget = FindNewTarget(elementToMigrate, logNodeToUse, mapping, newSchema, elementTypeName);
			if(newTarget != null)
			{
				elementToNewTarget.Add(elementToMigrate, newTarget);
				logNodeToUse.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("{0} migrated to target '{1}'.", elementTypeName, newTarget.FullName), LogNodeType.ActionDescription));
			}
			return newTarget != null;
		}


		/// <summary>
		/// Checks the primary key changes and puts these in a log node.
		/// </summary>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newTarget">The new target.</param>
		/// <returns>LogNode with primary key change information, if any</returns>
		private static LogNode CheckPrimaryKeyChanges(IProjectElementMapTargetElement currentTarget, IProjectElementMapTargetElement newTarget)
		{
			var logNode = new LogNode("PK Changes Checks", LogNodeType.ActionDescription);
			if((currentTarget != null) && (newTarget != null))
			{
				// compare only PK fields
				List<IProjectElementFieldMapTargetElement> currentPKFields = currentTarget.PrimaryKeyFields.ToList();
				List<IProjectElementFieldMapTargetElement> newPKFields = newTarget.PrimaryKeyFields.ToList();

				bool areEqual = currentPKFields.Count == newPKFields.Count;
				if(areEqual)
				{
					// check fields.
					for(int i = 0; ((i < currentPKFields.Count) && (areEqual != false)); i++)
					{
						var dbCurrentPKField = (DBTableField)currentPKFields[i];
						var dbNewPKField = (DBTableField)newPKFields[i];
						areEqual &= (dbCurrentPKField.FieldName.ToLowerInvariant() == dbNewPKField.FieldName.ToLowerInvariant());
						areEqual &= (dbCurrentPKField.TypeDefinition.DBType == dbNewPKField.TypeDefinition.DBType);
					}
				}
				if(!areEqual)
				{
					logNode.Nodes.Add(Guid.NewGuid(), new LogNode("The primary key fields changed in the new target.", LogNodeType.ActionDescription));
				}
			}
			return logNode;
		}


		/// <summary>
		/// Checks the changes in UCs.
		/// </summary>
		/// <param name="currentTarget">The current target.</param>
		/// <param name="newTarget">The new target.</param>
		/// <returns>LogNode instance with changes identified, if any.</returns>
		private static LogNode CheckUniqueConstraintChanges(IProjectElementMapTargetElement currentTarget, IProjectElementMapTargetElement newTarget)
		{
			var logNode = new LogNode("UC Changes Checks", LogNodeType.ActionDescription);
			if((currentTarget != null) && (newTarget != null))
			{
				var currentUCs = currentTarget.UniqueConstraints.ToList();
				var newUCs = newTarget.UniqueConstraints.ToList();
				bool areEqual = currentUCs.Count == newUCs.Count;
				if(areEqual)
				{
					for(int i = 0; ((i < currentUCs.Count) && (areEqual != false)); i++)
					{
						var currentUC = currentUCs[i];
						var newUC = newUCs[i];
						areEqual &= (currentUC.Fields.Count == newUC.Fields.Count);
						if(areEqual)
						{
							// check fields
							for(int fieldIndex = 0; fieldIndex < currentUC.Fields.Count; fieldIndex++)
							{
								var currentUCField = currentUC.Fields[fieldIndex];
								var newUCField = newUC.Fields[fieldIndex];
								areEqual &= (currentUCField.FieldName.ToLowerInvariant() == newUCField.FieldName.ToLowerInvariant());
							}
						}
					}
				}
				if(!areEqual)
				{
					logNode.Nodes.Add(Guid.NewGuid(),
										new LogNode(StringExtensionMethods.AsFormatted("One or more unique constraints in the target {0} '{1}' were changed/added/removed compared to the original target.",
																						currentTarget.ElementType.ToString().ToLowerInvariant(), currentTarget.FullName), LogNodeType.ActionDescription));
				}
			}
			return logNode;
		}


		/// <summary>
		/// Updates the custom properties.
		/// </summary>
		/// <param name="parentName">Name of the parent.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="source">The source.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <returns>true if the custom properties got updated, otherwise false</returns>
		private static bool UpdateCustomProperties(string parentName, CustomProperties destination, IDictionary<string, string> source, LogNode parentLogNode)
		{
			bool isChanged = false;
			foreach(var kvp in source)
			{
				string currentValue = destination.GetValue(kvp.Key);
				if(string.IsNullOrEmpty(currentValue) || (string.CompareOrdinal(currentValue, kvp.Value) != 0))
				{
					parentLogNode.Nodes.Add(Guid.NewGuid(), new LogNode(StringExtensionMethods.AsFormatted("Custom property '{0}' of '{1}' updated with new value from mapped element.",
																	kvp.Key, parentName), LogNodeType.ChangeDescription));
					destination[kvp.Key] = kvp.Value;
					isChanged = true;
				}
			}
			return isChanged;
		}


		/// <summary>
		/// Adds the log nodes for each element in parent log node.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="elements">The elements.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		private static void AddElementLogNodesToParent<TElement>(IEnumerable<TElement> elements, LogNode parentLogNode, string elementTypeName)
			where TElement : GroupableModelElement
		{
			foreach(var element in elements)
			{
				AddElementLogNodeToParent(parentLogNode, element, elementTypeName);
			}
		}


		/// <summary>
		/// Adds the element log nodes for an element in parent log node.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="element">The element.</param>
		/// <param name="elementTypeName">Name of the element type.</param>
		private static void AddElementLogNodeToParent<TElement>(LogNode parentLogNode, TElement element, string elementTypeName)
			where TElement : GroupableModelElement
		{
			var nodeType = LogNodeType.Entity;
			switch(element.TargetElementType)
			{
				case FrameworkSettingTargetElementType.Entity:
					nodeType = LogNodeType.Entity;
					break;
				case FrameworkSettingTargetElementType.TypedView:
					nodeType = LogNodeType.TypedView;
					break;
				case FrameworkSettingTargetElementType.SPCall:
					nodeType = LogNodeType.SPCall;
					break;
				case FrameworkSettingTargetElementType.TvfCall:
					nodeType = LogNodeType.TvfCall;
					break;
			}
			var logNode = new LogNode(StringExtensionMethods.AsFormatted("{0} '{1}'", elementTypeName, element.FullName), nodeType);
			var existingNode = parentLogNode.Nodes[element.FullName] as LogNode;
			if(existingNode == null)
			{
				parentLogNode.Nodes.Add(element.FullName, logNode);
			}
			else
			{
				existingNode.Nodes.Add(Guid.NewGuid(), logNode);
			}
		}

		public LogNode ActivityLog
		{
			get { return _activityLog; }
		}
	}
}
