using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The partial Project class implementing method which are dependent on the lower-level model.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Methods



		/// <summary>
		/// Performs the post refresh fix ups operations, basically doing the synchronizations for changes made to the model
		/// </summary>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="preferences">The preferences.</param>
		/// <param name="currentAutomaticNavigatorNamesForRelationships">The current automatic navigator names for relationships.</param>
		internal void PerformPostRefreshFixUps(LogNode parentLogNode, UserConfiguration preferences, Dictionary<RelationshipEdge, Pair<string, string>> currentAutomaticNavigatorNamesForRelationships)
		{
			// 1) navigators need to be updated to be in sync with their relationship settings. 
			// each change has a preference setting which has a fallback value. We check for what's enabled and process those which are.

			// preference order: WinForms user config (distributed) -> WinForms app config (distributed) -> WinForms fallback code -> Framework fallback code. 
			if(!ApplicationUtils.DetermineRealValue(preferences.SyncMappedElementNamesAfterRefresh,
				Properties.SyncMappedElementNamesAfterRefresh))
			{
				return;
			}

			// Find out if we're allowed to also sync names which were changed by the user. In normal conditions this would cause the user-made change to be
			// undone, however following the user's wish being able to set this preference configuration value, we allow users to be able to actually
			// overrule the values from the databases, even after a refresh. This is useful if you have a model you want to reuse across different schema's, and
			// have some entities e.g. named with a singular name, while others have a plural name (this is created from the patterns found
			// during refresh).
			var syncRenamedElements = ApplicationUtils.DetermineRealValue(preferences.SyncRenamedMappedElementNamesAfterRefresh, Properties.SyncRenamedMappedElementNamesAfterRefresh);

			var postRefreshFixUpsNode = new LogNode("Post-refresh entity model fixups", LogNodeType.Project);
			parentLogNode.Nodes.Add("PostRefreshFixUpsEntities", postRefreshFixUpsNode);

			// Check the relationships mapped onto relationships after a refresh and sync navigator names.
			var newAutomaticNavigatorNamesForRelationships = RetrieveAutomaticNavigatorNamesForRelationships();
			foreach(var edgeForProcessing in EntityModel.Edges)
			{
				var currentNavigatorPair = currentAutomaticNavigatorNamesForRelationships.GetValue(edgeForProcessing);
				var newNavigatorPair = newAutomaticNavigatorNamesForRelationships.GetValue(edgeForProcessing);
				if(newNavigatorPair != null && currentNavigatorPair != null)
				{
					if(!string.IsNullOrEmpty(edgeForProcessing.StartEntityNavigator))
					{
						var previousName = edgeForProcessing.StartEntityNavigator;
						if(ApplicationUtils.SyncName(s => edgeForProcessing.StartEntityNavigator = s, edgeForProcessing.StartEntityNavigator,
							currentNavigatorPair.Value1, newNavigatorPair.Value1, true, syncRenamedElements))
						{
							postRefreshFixUpsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Navigator '{0}' in entity '{1}' mapped onto relationship '{2}' has been renamed to '{3}' (Sync with name of target)".AsFormatted(previousName, edgeForProcessing.StartVertex.FullName, edgeForProcessing.FullDescription, newNavigatorPair.Value1), LogNodeType.ChangeDescription));
						}
					}
					if(!string.IsNullOrEmpty(edgeForProcessing.EndEntityNavigator))
					{
						var previousName = edgeForProcessing.EndEntityNavigator;
						if(ApplicationUtils.SyncName(s => edgeForProcessing.EndEntityNavigator = s, edgeForProcessing.EndEntityNavigator,
							currentNavigatorPair.Value2, newNavigatorPair.Value2, true, syncRenamedElements))
						{
							postRefreshFixUpsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Navigator '{0}' in entity '{1}' mapped onto relationship '{2}' has been renamed to '{3}' (Sync with name of target)".AsFormatted(previousName, edgeForProcessing.EndVertex.FullName, edgeForProcessing.FullDescription, newNavigatorPair.Value2), LogNodeType.ChangeDescription));
						}
					}
				}
			}
			postRefreshFixUpsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Completed successfully", LogNodeType.ActionDescription));
		}


		/// <summary>
		/// Performs the post groupable model element rename action to reflect the new name on the mapped DB table (if it's following the model element)
		/// </summary>
		/// <param name="groupableModelElement">The renamed <see cref="GroupableModelElement"/>.</param>
		/// <param name="preferences">The preferences.</param>
		internal void PerformPostGroupableModelElementRenameAction(GroupableModelElement groupableModelElement, UserConfiguration preferences)
		{
			// preference order: WinForms user config (distributed) -> WinForms app config (distributed) -> WinForms fallback code
			if(!ApplicationUtils.DetermineRealValue(preferences.SyncRelationalModelDataElementNameAfterRename,
				Properties.SyncRelationalModelDataElementNameAfterRename))
			{
				return;
			}

			// rename all mapped target DB elements for all driver ids.
			var mappings = MappingData.GetGroupableModelElementMappingsPerDatabase(groupableModelElement);
			foreach(var m in mappings.Values.Where(m => m.MappedTarget != null && m.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table))
			{
				var driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(m.DriverID);
				// it makes no sense to adjust the name to the naming settings, since we're not creating a table but rename the one mapped. So the field mappings
				// will be off in most cases. Therefore we first assign the name without length limitation adjustments.
				var newName = groupableModelElement.Name;
				newName = ApplicationUtils.CreateMetaDataElementName(groupableModelElement.Name, Properties,
																	 driverConfiguration.CaseSensitiveElementNames, driverConfiguration.NameLengthLimit);
				((DBTable)m.MappedTarget).Name = newName;
			}
		}



		/// <summary>
		/// Find matching type conversion definition based on the modeltype info and the db type definition
		/// </summary>
		/// <param name="modelDotNetType">the model (.net) type info</param>
		/// <param name="dbTypeDefinition">the database type info</param>
		/// <param name="driverId">The driver id.</param>
		/// <returns>The TypeConversionDefinition if one was found, null otherwise</returns>
		internal TypeConversionDefinition FindMatchingTypeConversion(Type modelDotNetType, DBTypeDefinition dbTypeDefinition, string driverId)
		{
			if((modelDotNetType == null) && (dbTypeDefinition == null))
			{
				return null;
			}
			return MappingData.FindMatchingTypeConversion(modelDotNetType, dbTypeDefinition, driverId);
		}


		/// <summary>
		/// Creates a new TvfCallDefinition instance.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="tvfCallName">The name of the tvf call.</param>
		/// <param name="returnElement">The return element.</param>
		internal TvfCallDefinition CreateNewTvfCallDefinition(string groupName, string tvfCallName, GroupableModelElement returnElement)
		{
			var newTvfCall = new TvfCallDefinition(groupName, tvfCallName, returnElement);

			// newTvfCall has been setup; add it to the project, but first fire off the event and cancel the add if it's canceled using its event args instance
			if(!_deserializing && !DesignerEventController.OnTvfCallBeforeAdd(newTvfCall))
			{
				return null;
			}

			newTvfCall.CreateValidators(this);
			newTvfCall.IsChanged = true;

			return newTvfCall;
		}



		/// <summary>
		/// Examines all known Enum types in the list of .NET types for persistence and will add auto-shortcuts for them as well.
		/// </summary>
		internal void AutoAddEnumTypesAsShortcuts()
		{
			AutoAddTypeShortcutsForNETTypes(GetAllCoreTypesOfAllTypeConvertersAndImportedTypes().Where(t => t.IsEnum));
		}




		/// <summary>
		/// Lets the metadata instance update renamed table references so foreign key creation in connection with schema model edges can 
		/// use the mapped table name to specify constraints.
		/// </summary>
		/// <param name="driverID">The driver ID for which this rename has happened</param>
		/// <param name="renamedTable">The table being renamed</param>
		internal void ReflectTableRenameInConstraints(string driverID, DBTable renamedTable)
		{
			// constraints are not portable between driver configurations. We've to reflect this change only for constraints which are used by a driver
			// which uses the unchanged table.
			MetaData.ReflectTableRenameInConstraints(driverID, renamedTable, Properties);
		}


		/// <summary>
		/// Lets the metadata instance update renamed table field references so foreign key creation in connection with schema model edges can 
		/// use the mapped table field name to specify constraints.
		/// </summary>
		/// <param name="driverID">The driver ID for which this rename has happened</param>
		/// <param name="renamedTableField">The table field being renamed</param>
		internal void ReflectTableFieldRenameInConstraints(string driverID, DBTableField renamedTableField)
		{
			// constraints are not portable between driver configurations. We've to reflect this change only for constraints which are used by a driver
			// which uses the unchanged table field.
			MetaData.ReflectTableFieldRenameInConstraints(driverID, renamedTableField, Properties);
		}


		/// <summary>
		/// Sets the framework data in code generation cycle preferences. Checks if the target framework is a valid one and if so will
		/// set the platform as well (the default one for that particular framework which FW supports). Otherwise it only will set the
		/// framework name to TargetFrameworkName as specified and will leave the platform blank. 
		/// </summary>
		/// <param name="toUpdate">The instance to update.</param>
		private void SetFrameworkDataInCodeGenerationCyclePreferences(CodeGenerationCyclePreferences toUpdate)
		{
			var store = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore;
			var currentFramework = store.Frameworks.FindFirstByKey(TargetFrameworkName);
			var platformsForFramework = store.Platforms.Where(p => currentFramework != null && currentFramework.SupportedPlatforms.Contains(p.Name));
			var defaultPlatformForFramework = platformsForFramework.FirstOrDefault(p => p.IsDefault) ?? platformsForFramework.FirstOrDefault();
			if(defaultPlatformForFramework != null)
			{
				toUpdate.PlatformName = defaultPlatformForFramework.Name;
			}
			// Always update the framework name, also when the platform doesn't recognize it (e.g. anticipating a new version)
			toUpdate.FrameworkName = TargetFrameworkName;
		}


		/// <summary>
		/// Adds the new found elements to project after (the start of the refresh) the refresh process
		/// </summary>
		/// <param name="populatedCatalogs">The populated catalogs.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		/// <param name="addNewViewsAsEntitiesAfterRefresh">if set to <c>true</c> new views should be added as entities.</param>
		private void AddNewFoundElementsToProjectAfterRefresh(IEnumerable<DBCatalog> populatedCatalogs, LogNode parentLogNode, bool addNewViewsAsEntitiesAfterRefresh)
		{
			var newElementsAddedNode = new LogNode("New elements found and added to project", LogNodeType.GroupNode);
			parentLogNode.Nodes.Add("New elements added", newElementsAddedNode);
			var projectElementTargets = populatedCatalogs.SelectMany(c => c.GetAllMappableTargets(), (c, m) => m);
			var newEntitiesNode = new LogNode("Entities", LogNodeType.GroupNode | LogNodeType.Entity);
			newElementsAddedNode.Nodes.Add("Entities", newEntitiesNode);
			// add new entities
			var targetsNotMappedToEntity = projectElementTargets.Where(m => m.ElementType == ProjectElementMapTargetElementType.Table);
			if(addNewViewsAsEntitiesAfterRefresh)
			{
				targetsNotMappedToEntity = targetsNotMappedToEntity.Union(projectElementTargets.Where(m => m.ElementType == ProjectElementMapTargetElementType.View));
			}
			var newEntityRDs = CreateRawElementDefinitionsFromTargets(targetsNotMappedToEntity.ToList(), true, ProjectElementType.Entity)
								.Where(red => !red.TargetHasAlreadyElementMapped).ToList();
			CreateNewEntityDefinitionsFromRawDefinitions(newEntityRDs);
			foreach(var newEntityRD in newEntityRDs)
			{
				var t = new LogNode("New Entity added: '{0}', mapped onto {1} '{2}'".AsFormatted(
					newEntityRD.ElementName, newEntityRD.Target.ElementType, newEntityRD.Target.FullName), LogNodeType.ActionDescription);
				newEntitiesNode.Nodes.Add("New entity added: " + newEntityRD.ElementName, t);
			}
			if(newEntityRDs.Count <= 0)
			{
				newEntitiesNode.Nodes.Add(Guid.NewGuid(), new LogNode("None", LogNodeType.ActionDescription));
			}

			// add new typedviews
			var newTypedViewsNode = new LogNode("Typed views", LogNodeType.GroupNode | LogNodeType.TypedView);
			newElementsAddedNode.Nodes.Add("Typed Views", newTypedViewsNode);
			var newTypedViewRDs = CreateRawElementDefinitionsFromTargets(projectElementTargets.Where(m => m.ElementType == ProjectElementMapTargetElementType.View).ToList(), true, ProjectElementType.TypedView)
								.Where(red => !red.TargetHasAlreadyElementMapped).ToList();
			CreateNewTypedViewDefinitionsFromRawDefinitions(newTypedViewRDs);
			foreach(var newTypedViewRD in newTypedViewRDs)
			{
				var t = new LogNode(string.Format("New Typed View added: '{0}', mapped onto view '{1}'", newTypedViewRD.ElementName, newTypedViewRD.Target.FullName), LogNodeType.ActionDescription);
				newTypedViewsNode.Nodes.Add("New typed view added: " + newTypedViewRD.ElementName, t);
			}
			if(newTypedViewRDs.Count <= 0)
			{
				newTypedViewsNode.Nodes.Add(Guid.NewGuid(), new LogNode("None", LogNodeType.ActionDescription));
			}

			// add new sp calls
			var newSPCallsNode = new LogNode("Stored procedure calls", LogNodeType.GroupNode | LogNodeType.SPCall);
			newElementsAddedNode.Nodes.Add("Action SP Calls", newSPCallsNode);
			var newSPCallRDs = CreateRawElementDefinitionsFromTargets(projectElementTargets.Where(m => m.ElementType == ProjectElementMapTargetElementType.StoredProcedure).ToList(), true, ProjectElementType.SPCall)
								.Where(red => !red.TargetHasAlreadyElementMapped).ToList();
			CreateNewSPCallDefinitionsFromRawDefinitions(newSPCallRDs);
			foreach(var newSPCallRD in newSPCallRDs)
			{
				var t = new LogNode(string.Format("New Stored procedure call added: '{0}', mapped onto '{1}'", newSPCallRD.ElementName, newSPCallRD.Target.FullName), LogNodeType.ActionDescription);
				newSPCallsNode.Nodes.Add("New Action SP Call added: " + newSPCallRD.ElementName, t);
			}
			if(newSPCallRDs.Count <= 0)
			{
				newSPCallsNode.Nodes.Add(Guid.NewGuid(), new LogNode("None", LogNodeType.ActionDescription));
			}
		}


		/// <summary>
		/// Fixes the duplicate names after refresh. This process runs over all entities/views/SPs/TvfCalls etc. and there are multiple instances
		/// with the same name in these collections. If this is the case, the duplicate instances are given a _ postfix to make them different.
		/// </summary>
		/// <param name="parentLogNode">The parent log node.</param>
		private void FixDuplicateNamesAfterRefresh(LogNode parentLogNode)
		{
			var duplicateFixUpActionsNode = new LogNode("Duplicate names correction actions performed", LogNodeType.GroupNode);
			// This code could be merged into one set of loops, however that requires some non trivial queries across all model elements, lumping them all together.
			// so don't do that.
			// put the default schema-entities of this model together. 
			var namesCorrector = new MultiValueDictionary<string, IGroupableElement>();
			foreach(var entityGroup in GetAllEntitiesByGroupName())
			{
				foreach(var entity in entityGroup)
				{
					namesCorrector.Add(entityGroup.Key, entity);
				}
			}
			// typed views
			foreach(var typedViewGroup in GetAllTypedViewsByGroupName())
			{
				foreach(var typedView in typedViewGroup)
				{
					namesCorrector.Add(typedViewGroup.Key, typedView);
				}
			}
			// sp calls
			foreach(var spCallGroup in GetAllSPCallsByGroupName())
			{
				foreach(var spCall in spCallGroup)
				{
					namesCorrector.Add(spCallGroup.Key, spCall);
				}
			}

			// tvf calls
			foreach(var tvfCallGroup in GetAllTvfCallsByGroupName())
			{
				foreach(var tvfCall in tvfCallGroup)
				{
					namesCorrector.Add(tvfCallGroup.Key, tvfCall);
				}
			}

			// typed lists
			foreach(var tlGroup in GetAllTypedListsByGroupName())
			{
				foreach(var tl in tlGroup)
				{
					namesCorrector.Add(tlGroup.Key, tl);
				}
			}

			// now process
			foreach(var nameCorrectionSets in namesCorrector)
			{
				var fixedNamesHashset = new HashSet<string>();
				foreach(var element in nameCorrectionSets.Value)
				{
					var checkName = element.Name.ToLowerInvariant();
					var postfix = string.Empty;
					while(fixedNamesHashset.Contains(checkName + postfix))
					{
						postfix = postfix + "_";
					}
					if(postfix.Length > 0)
					{
						var t = new LogNode("{0} '{1}' has been renamed to '{2}' because its name was already in use by another element in its group".AsFormatted(element.ElementTypeName, element.Name, element.Name + postfix), LogNodeType.ChangeDescription);
						duplicateFixUpActionsNode.Nodes.Add(Guid.NewGuid(), t);
					}
					if(!string.IsNullOrEmpty(postfix))
					{
						element.Name = element.Name + postfix;
					}
					fixedNamesHashset.Add(checkName + postfix);
					element.FixDuplicateNamesAfterRefresh(duplicateFixUpActionsNode);
				}
			}
			if(duplicateFixUpActionsNode.Nodes.Count > 0)
			{
				parentLogNode.Nodes.Add("Duplicate names corrected", duplicateFixUpActionsNode);
			}
		}


		/// <summary>
		/// Updates the code generation langauge neutralOutputSettingValuesContainer with their default.
		/// </summary>
		/// <param name="defaultsForTargetElementType">The defaults for target element type.</param>
		private void UpdateContainedElementsOutputSettingValuesContainerWithDefaults(KeyValuePair<FrameworkSettingTargetElementType, OutputSettingValuesContainer> defaultsForTargetElementType)
		{
			switch(defaultsForTargetElementType.Value.ForTargetElementType)
			{
				case FrameworkSettingTargetElementType.Entity:
				case FrameworkSettingTargetElementType.NavigatorSingleValue:
				case FrameworkSettingTargetElementType.NavigatorCollection:
				case FrameworkSettingTargetElementType.FieldMappedOntoRelatedField:
					EntityModel.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.NormalField:
					EntityModel.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					ValueTypes.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.TypedView:
					TypedViews.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.TypedViewField:
					TypedViews.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.SPCall:
					SPCalls.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.TypedList:
					TypedLists.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.TypedListField:
					TypedLists.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.TvfCall:
					TvfCalls.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
				case FrameworkSettingTargetElementType.ValueType:
					ValueTypes.UpdateOutputSettingValuesContainersWithDefaults(defaultsForTargetElementType.Value);
					break;
			}
		}



		/// <summary>
		/// Validates the model and mapping data and if the process is started from the apply resulting metadata control, the metadata is adjusted as well.
		/// </summary>
		/// <returns>true if the process is started successfully, false otherwise</returns>
		private bool RunValidationAndMetaDataAdjustProcess(bool validationOnly)
		{
			var toReturn = true;

			// always run model & mapping validation
			toReturn &= ValidateModelAndMappingData();

			// on actual data adjustments, check if one or more orphaned metadata elements are inherited into the project. If so, the model is in the wrong state
			// and we shouldn't continue
			if(!validationOnly)
			{
				if(toReturn)
				{
					toReturn &= MappingData.CheckAndApplyActionForOrphanedMetaDataElements();
				}
			}

			// when the actual adjustment is done, run the adjustment methods
			if(!validationOnly)
			{
				if(toReturn)
				{
					DesignerEventController.OnMetaDataAdjustmentBeforeStart(this);

					// keep track of duplicate constraints
					var fkConstraintsPerEdge = new MultiValueDictionary<string, DBForeignKeyConstraint>();
					var uqConstraintsPerFieldGroup = new MultiValueDictionary<string, DBUniqueConstraint>();

					SetIsPkFieldFlagsOnTargetsOfIdentifyingFieldMappings();
					ProduceFkConstraintsForInheritanceEdges(fkConstraintsPerEdge);
					ProduceFkAndUcsForRelationships(fkConstraintsPerEdge, uqConstraintsPerFieldGroup);
					ProduceUniqueConstraintsForModelUcs(uqConstraintsPerFieldGroup);
					SetIdentityFlagsOnTargetsOfSequencedFieldMappings();
					MarkInvalidFkAndUniqueConstraintsForDeletion(fkConstraintsPerEdge, uqConstraintsPerFieldGroup);
					SetDefaultValuesOnTargetFields();

					DesignerEventController.OnMetaDataAdjustmentAfterFinish(this);
				}
			}

			// show error result
			if(!toReturn)
			{
				MessageManagerSingleton.GetInstance().DispatchMessage(new NormalMessage(MessageSourceConstants.ProjectValidation, "One or more errors were found. Please consult the Errors pane for more information."));
			}
			return toReturn;
		}

		#endregion
	}
}
