using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which represents a project. Is the root of the hierarchy of information.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Public methods
        /// <summary>
        /// Manages the project's typeshortcuts by comparing the given list of shortcuts to the current state. Any
        /// changes or additions are propagated in the project, any missing shortcuts are removed from the mappings
        /// objects in the project. This method does NOT change properties other than the shortcuts in the given
        /// typeshortcuts, thus any other properties of the typeshortcuts in the existing data is left intact.
        /// </summary>
        /// <param name="updatedTypeShortcuts">The updated type shortcuts.</param>
        public void ManageTypeShortcuts(IEnumerable<TypeShortcut> updatedTypeShortcuts)
        {
            var customTypeShortcuts = TypeShortcuts.Where(tcs=>!tcs.IsSystemTypeShortcut).ToList();
            // remove all mappings/elements which got removed.
            var typeShortcutsToDelete = customTypeShortcuts.Where(ctcs => !updatedTypeShortcuts.Select(utsc => utsc.ID).Contains(ctcs.ID)).ToList();
            foreach (var tsShortcut in typeShortcutsToDelete)
            {
                this.TypeShortcuts.Remove(tsShortcut);
                customTypeShortcuts.Remove(tsShortcut);
            }
            // add all new ones
            var typeShortcutsToAdd = updatedTypeShortcuts.Where(ctcs => !customTypeShortcuts.Select(etsc => etsc.ID).Contains(ctcs.ID)).ToList();
            this.TypeShortcuts.AddRange(typeShortcutsToAdd);
            foreach (var typeShortcutToAdd in typeShortcutsToAdd)
            {
                customTypeShortcuts.Remove(typeShortcutToAdd);
            }
            // move over any changed.
            var customTypeShortcutDictionary = customTypeShortcuts.ToDictionary(tcs => tcs.ID);
            foreach (var updatedTypeShortcut in updatedTypeShortcuts)
            {
                var localTypeShortcut = customTypeShortcutDictionary.GetValue(updatedTypeShortcut.ID);
                if(localTypeShortcut == null)
                {
	                continue;
                }
                localTypeShortcut.Shortcut = updatedTypeShortcut.Shortcut;
				localTypeShortcut.RepresentedType = updatedTypeShortcut.RepresentedType;
				localTypeShortcut.DefaultLength = updatedTypeShortcut.DefaultLength;
				localTypeShortcut.DefaultPrecision = updatedTypeShortcut.DefaultPrecision;
				localTypeShortcut.DefaultScale = updatedTypeShortcut.DefaultScale;
				localTypeShortcut.SetDefaultsPerDriver(updatedTypeShortcut.DefaultValuesPerDriverID);
				QueueWorkItemInWorkCollector(localTypeShortcut.GetChangePropagatorWorkItem());
            }

            EventExtensionMethods.RaiseEvent(TypeShortcutsInvalidated, this);
        }

        /// <summary>
        /// Gets the last used code generation cycle preferences for the output type specified. If they weren't used before for the specified type and they can't
        /// be loaded from a previous configuration, newly created code generation cycle preferences object data is
        /// returned. 
        /// </summary>
        /// <param name="outputType">Type of the output.</param>
		public CodeGenerationCyclePreferences GetLastUsedCodeGenerationCyclePreferencesForOutput(CodeGenerationCycleOutputType outputType)
		{
			CodeGenerationCyclePreferences cgpp = CodeGenerationCyclePreferencesPerOutputType.GetValue(outputType);
			if(cgpp == null)
			{
				// it doesn't yet exist
				cgpp = new CodeGenerationCyclePreferences { OutputType = outputType };
				CodeGenerationCyclePreferencesPerOutputType.Add(outputType, cgpp);
                ApplicationConfiguration appConfig = CoreStateSingleton.GetInstance().ConfigurationSettings;
				switch(outputType)
				{
					case CodeGenerationCycleOutputType.CreateDDLSQL:
					case CodeGenerationCycleOutputType.UpdateDDLSQL:
						// use settings for this output type from the application configuration, iff filled.
                        cgpp.LanguageName = appConfig.DDLSQLLanguageName;
                        cgpp.PlatformName = appConfig.DDLSQLPlatformName;
						cgpp.TemplateGroup = (outputType == CodeGenerationCycleOutputType.CreateDDLSQL ? appConfig.CreateDDLSQLTemplateGroup : appConfig.UpdateDDLSQLTemplateGroup);
                        cgpp.FrameworkName = appConfig.DDLSQLFrameworkName;
						break;
					case CodeGenerationCycleOutputType.SourceCode:
                        // set up with current framework, let there not be any previous information in the application configuration object.
						SetFrameworkDataInCodeGenerationCyclePreferences(cgpp);
						cgpp.RootNamespace = Properties.RootNameSpace;
						cgpp.DestinationRootFolder = ".\\";
						if(string.IsNullOrEmpty(cgpp.RootNamespace))
						{
							cgpp.RootNamespace = Properties.ProjectName;
						}
						break;
				}
			}
			else
			{
				// already exists, if target framework has changed, update fields referring to this framework.
				if(!string.IsNullOrEmpty(TargetFrameworkName) && cgpp.FrameworkName != TargetFrameworkName && (outputType == CodeGenerationCycleOutputType.SourceCode))
				{
					SetFrameworkDataInCodeGenerationCyclePreferences(cgpp);
				}
			}
			return cgpp;
		}


		/// <summary>
		/// Makes a folder absolute.
		/// </summary>
		/// <param name="folderName">Name of the folder.</param>
		/// <returns></returns>
		public string MakeFolderAbsolute(string folderName)
		{
			if(string.IsNullOrEmpty(folderName))
			{
				return string.Empty;
			}
			if(folderName.StartsWith(".\\") || folderName.StartsWith("..\\"))
			{
				// make it absolute
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Properties.ProjectLocationPathFilename), folderName);
			}
			if(folderName == ".")
			{
				// make it absolute
				return System.IO.Path.GetDirectoryName(Properties.ProjectLocationPathFilename);
			}
			return folderName;
		}


		/// <summary>
		/// Sets the target framework for this project.
		/// </summary>
		/// <param name="targetFramework">The target framework.</param>
		public void SetTargetFramework(Framework targetFramework)
		{
			ArgumentVerifier.CantBeNull(targetFramework, "targetFramework");
			if(TargetFrameworkName == targetFramework.Name)
			{
				// nothing changed
				return;
			}
			bool doRaiseTargetFrameworkSetEvent = (TargetFrameworkName != targetFramework.Name);
			TargetFrameworkName = targetFramework.Name;
			targetFramework.InitializeDefaults(this._defaultsPerTargetElementType);
			// update all output setting value containers contained within every element with the new settings
			foreach(KeyValuePair<FrameworkSettingTargetElementType, OutputSettingValuesContainer> kvp in this._defaultsPerTargetElementType)
			{
				UpdateContainedElementsOutputSettingValuesContainerWithDefaults(kvp);
			}

			// update fields in entities depending on the new target framework
			// unfortunately 'undoableness' is complex here, so after some brainracking, here's the situation we face now:
			// we can't have an undo point for this: first of all, the set of values is pretty large, also it's irrelevant to undo it 
			// anyway in case of EF mapping files (see target they're generated only. And if it's NOT for EF mapping files, we can't go back to the previous
			// framework framework anyway. It's once-ish. Which implies that an undo point here would be obsolete: even in the case
			// when the user changes the fx and then after a couple of refactor actions decides to change the fx again (for logging/debugging
			// purposes for instance), an undo would be nonsense as we can't go back to a previous framework anyway! So we do this operation
			// without an undo point. The only thing we should take care of are typeconverters which are now invalid. That's all that needs to
			// be undone really, and we can slip that under a small not-undoable period.
			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
			this.MappingData.RemoveInvalidSystemTypeConverters();
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();

			if(doRaiseTargetFrameworkSetEvent)
			{
				EventExtensionMethods.RaiseEvent(TargetFrameworkChanged, this);
			}
			this.IsChanged = true;
		}


		/// <summary>
		/// Gets the action combinations supported on the target framework for this project.
		/// </summary>
		/// <returns></returns>
		public List<ActionCombinationType> GetSupportedActionCombinationsOfTargetFramework()
		{
			var toReturn = new List<ActionCombinationType>();
			var supportedCombos = this.GetRealStringSettingValue("SupportedActionCombinations");
			var enumsLabels = supportedCombos.Split(',');
			foreach(var enumLabel in enumsLabels)
			{
				int castValue = 0;
				if(int.TryParse(enumLabel, out castValue))
				{
					toReturn.Add((ActionCombinationType)castValue);
				}
			}
			return toReturn.Distinct().ToList();
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Replaces the existing fields in the element with the value type provided. This method respects undo/redo commands.
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="fieldsToConvert">The fields to convert.</param>
		/// <param name="replacement">The replacement value type (existing definition, from the project)</param>
		internal void ReplaceFieldsInEntityWithValueType(EntityBaseElement containingElement, List<FieldElement> fieldsToConvert, ValueTypeDefinition replacement)
		{
			if((containingElement == null) || (fieldsToConvert == null) || fieldsToConvert.Count <= 0 || fieldsToConvert.Any(f => f.ContainingElement != containingElement))
			{
				return;
			}
			containingElement.ReplaceExistingFieldsInElementWithValueType(fieldsToConvert, replacement, ValueTypes, false);
		}


		/// <summary>
		/// Converts the existing fields in the entity into value type definition. The loose fields are removed from the entity after they've
		/// been converted into the new value type definition. The GroupName and ValueTypeName will be used as the name for the value type definition. This method respects undo/redo commands.
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="fieldsToConvert">The fields to convert to value type definitions.</param>
		/// <param name="groupName">The name of the group to put the new valuetype definitions into.</param>
		/// <param name="valueTypeName">The name of the new value type</param>
		internal void ConvertFieldsInEntityBaseElementIntoValueType(EntityBaseElement containingElement, List<FieldElement> fieldsToConvert, string groupName, string valueTypeName)
		{
			if((containingElement == null) || (fieldsToConvert == null) || fieldsToConvert.Count <= 0 || fieldsToConvert.Any(f => f.ContainingElement != containingElement) || string.IsNullOrEmpty(valueTypeName))
			{
				return;
			}
			var newValueType = new ValueTypeDefinition(groupName, valueTypeName);
			if(!DesignerEventController.OnValueTypeBeforeAdd(newValueType))
			{
				// adding denied
				return;
			}
			containingElement.ReplaceExistingFieldsInElementWithValueType(fieldsToConvert, newValueType, ValueTypes, true);
		}


		/// <summary>
		/// Converts the fields as per BounceValueTypes logic, as if it's just a simple converter.
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="fieldsToConvert">The fields to convert.</param>
		internal static void BounceValueTypesInSelectedToLocalFields(EntityBaseElement containingElement, List<FieldElement> fieldsToConvert)
		{
			if((containingElement == null) || (fieldsToConvert == null) || fieldsToConvert.Count <= 0 || fieldsToConvert.Any(f => f.ContainingElement != containingElement))
			{
				return;
			}

			// gather fields to remove and fields to add to the containing element
			List<FieldElement> fieldsToRemove = new List<FieldElement>();
			Dictionary<string, FieldElement> fieldsToAdd = new Dictionary<string, FieldElement>();
			foreach(FieldElement field in fieldsToConvert)
			{
				ValueTypeDefinition definition = field.FieldType as ValueTypeDefinition;
				if(definition != null)
				{
					// harvest fields and remove valuetype field
					foreach(FieldElement valueTypeField in definition.Fields.ApplyFieldOrdering())
					{
						fieldsToAdd.Add(string.Format("{0}{1}", field.Name, valueTypeField.Name), valueTypeField);
					}
					fieldsToRemove.Add(field);
				}
			}
			// clone the fields to add. Otherwise we might add a field which is also to be deleted because it's part of a valuetype definition!
			var newFieldsToAdd = fieldsToAdd.Select(kvp => kvp.Value.Clone(containingElement, kvp.Key)).ToList();
			
			string fieldsToConvertLabel = string.Join(", ", fieldsToConvert.Select(f=>f.FullName).ToArray());
			string newFieldsAddedLabel = string.Join(", ", newFieldsToAdd.Select(f=>f.FullName).ToArray());
						
			Command<Project>.DoNow(() =>
			{
				foreach(FieldElement field in fieldsToRemove)
				{
					containingElement.RemoveFieldElement(field);
				}
				foreach(FieldElement field in newFieldsToAdd)
				{
					containingElement.Fields.Add(field);
				}
			}, null, "Bounced field(s) '{0}' to field(s) '{1}'".AsFormatted(fieldsToConvertLabel, newFieldsAddedLabel));
		}


		/// <summary>
		/// Gets all matching value types in the project, with the fields provided. The structure of the value type and the structure of the passed in fields match each other.
		/// Ignores names. Two value types which have the same structure but not the same names are returned as matching.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <returns></returns>
		internal List<ValueTypeDefinition> GetAllMatchingValueTypes(List<FieldElement> fields)
		{
			return ValueTypes.GetAllMatchingValueTypes(fields);
		}


		/// <summary>
		/// Returns a list of all groupable model elements. These include the elements which can be put into groups by the user as extra organization
		/// means. 
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<GroupableModelElement> GetAllGroupableModelElements()
		{
			return ((GetAllEntities().Cast<GroupableModelElement>())
				.Union(ValueTypes.Cast<GroupableModelElement>())
				.Union(SPCalls.Cast<GroupableModelElement>())
				.Union(TvfCalls.Cast<GroupableModelElement>())
				.Union(TypedViews.Cast<GroupableModelElement>()));
		}


		/// <summary>
		/// Returns a list of all groupable elements in the project, including Typed List elements. 
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<IGroupableElement> GetAllGroupableElements()
		{
		    return GetAllGroupableModelElements().Cast<IGroupableElement>().Union(TypedLists.Cast<IGroupableElement>());
		}


		/// <summary>
		/// Gets the preferred super type for the entity specified. The super type is based on the OneToOne relationship it has defined, using
		/// the rules for this: iff the entity is a TPT/TPH-based entity and it has a OneToOne relationship defined where it's the FK-side of the
		/// relationship. If such a relationship is found, the PK Side is returned as the preferred supertype.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns></returns>
		internal EntityDefinition GetPreferredSuperTypeForEntity(EntityDefinition entity)
		{
			if((entity == null) || (entity.InheritanceType != InheritanceHierarchyType.None))
			{
				return null;
			}
			var parallelRelationships = GetAllRelationshipsForEntity(entity, false);
			var otoRelation = parallelRelationships.Where(r=>r.RelationshipType == EntityRelationshipType.OneToOne)
									   .Cast<NormalRelationshipEdge>()
									   .FirstOrDefault(relationship => relationship.IsTargetPerEntityCandidate && (entity == relationship.EntityFkSide));
			return otoRelation != null ? otoRelation.EntityPkSide : null;
		}

		/// <summary>
		/// Retrieves the normal relationship edges to meta data elements pairs.
		/// </summary>
		/// <returns></returns>
		internal Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>> RetrieveNormalRelationshipEdgesToMetaDataElementsPairs(string driverID)
		{
			var toReturn = new Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>>();
			var relationshipEdges = GetAllNormalRelationships();
			foreach(var edge in relationshipEdges)
			{
				var fieldPairs = GetFieldPairsForNormalRelationship(edge, driverID);
				if(fieldPairs.Count <= 0)
				{
					// no field pair, so no constraint, not even necessary
					toReturn.Add(edge, null);
				}
				else
				{
					var fk = this.MetaData.FindForeignKeyConstraintUsingFieldPairs(fieldPairs, driverID);
					DBUniqueConstraint uc = null;
					if(edge.RelationshipType == EntityRelationshipType.OneToOne)
					{
						uc = this.MetaData.FindUniqueConstraintUsingFields(fieldPairs.Select(p=>p.Value1).ToList(), driverID);
					}
					if(fk == null)
					{
						// unable to find meta data for this edge
						toReturn.Add(edge, null);
					}
					else
					{
						toReturn.Add(edge, new Pair<DBForeignKeyConstraint, DBUniqueConstraint>(fk, uc));
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves the inheritance edges to meta data element pairs.
		/// </summary>
		/// <returns></returns>
		internal Dictionary<InheritanceEdge, DBForeignKeyConstraint> RetrieveInheritanceEdgesToMetaDataElementPairs(string driverID)
		{
			var toReturn = new Dictionary<InheritanceEdge, DBForeignKeyConstraint>();
			var inheritanceEdges = InheritanceHierarchies.Edges.Where(e => e.StartVertex.InheritanceType == InheritanceHierarchyType.TargetPerEntity &&
																			e.EndVertex.InheritanceType == InheritanceHierarchyType.TargetPerEntity);
			foreach(var edge in inheritanceEdges)
			{
				var fieldPairs = GetFieldPairsForInheritanceEdge(edge, driverID);
				if(fieldPairs.Count <= 0)
				{
					// no field pair, so no constraint, not even necessary
					toReturn.Add(edge, null);
				}
				else
				{
					var fk = this.MetaData.FindForeignKeyConstraintUsingFieldPairs(fieldPairs, driverID);
					toReturn.Add(edge, fk);
				}
			}
			return toReturn;
		}
		#endregion
	}
}
