using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// project properties class
	/// </summary>
	[DefaultProperty("AddNewElementsAfterRefresh")]
	public class ProjectProperties : ISerializableToXml
	{
		#region Class Member Declarations

		internal const string EntityNameStripPatternDefault = "{tbl_}{}";
		internal const string TypedViewNameStripPatternDefault = "{vw_}{}";
		internal const string EntityFieldNameStripPatternDefault = "{}{}";
		internal const string TypedViewFieldNameStripPatternDefault = "{}{}";
		internal const string StoredProcNameStripPatternDefault = "{pr_, sp_}{}";
		internal const string TvfNameStringPatternDefault = "{fn_, pr_, sp_}{}"; 
		internal const string NavigatorMappedOntoManyToManyPatternDefault = "{$EndEntityName}CollectionVia{$IntermediateEntityName$S}";
		internal const string NavigatorMappedOntoOneManyToOnePatternDefault = "{$EndEntityName$S}";
		internal const string NavigatorMappedOntoOneToManyPatternDefault = "{$EndEntityName$P}";
		internal const string FieldMappedOntoRelatedFieldPatternDefault = "{$RelatedFieldName}";
		internal const string ForeignKeyFieldPatternDefault = "{$NavigatorName}{$RelatedFieldName}";
		internal const string ConnectionStringKeyNamePatternDefault = "ConnectionString.{$ProviderName}";
		internal const string TypedViewMappedOnResultsetNamePatternDefault = "{$ProcFunctionName}{$ResultsetName}Result";
		internal const string SequencePatternDefault = "SEQ_{$EntityName}";
		internal const string UniqueConstraintPatternDefault = "UC_{$Guid}";
		internal const string PrimaryKeyConstraintPatternDefault = "PK_{$Guid}";
		internal const string ForeignKeyConstraintPatternDefault = "FK_{$Guid}";
		internal const string SequenceNameMatchingPatternDefault = "SEQ_{$TableName}";
		internal const ActionCombinationType EntityActionCombinationDefaultForTableDefault = ActionCombinationType.CreateRetrieveUpdateDelete;
		internal const ActionCombinationType EntityActionCombinationDefaultForViewDefault = ActionCombinationType.Retrieve;

		private string _projectName;
		private string _projectCreator;
		private string _projectLocationPathFilename;
		private string _entityNameStripPattern;
		private string _typedViewNameStripPattern;
		private string _tvfNameStripPattern;
		private string _storedProcNameStripPattern;
		private string _rootNamespace;
		private string _connectionStringKeyNamePattern;
		private string _entityFieldNameStripPattern;
		private string _typedViewFieldNameStripPattern;
		private string _navigatorMappedOntoManyToManyPattern;
		private string _navigatorMappedOntoOneManyToOnePattern;
		private string _additionalTasksFolder;
		private string _additionalTemplatesFolder;
		private string _navigatorMappedOntoOneToManyPattern;
		private string _additionalTypeConverterFolder;
		private string _additionalTaskPerformerFolder;
		private string _fieldMappedOntoRelatedFieldPattern;
		private string _foreignKeyFieldPattern;
		private string _sequencePattern;
		private string _typedViewMappedOnResultsetPattern;
		private string _uniqueConstraintPattern;
		private string _foreignKeyConstraintPattern;
		private string _primaryKeyConstraintPattern;
		private string _sequenceNameMatchingPattern;
		private bool _isChanged;
		private bool _removeUnderscoresFromElementName;
		private bool _makeElementNamePascalCasing;
		private bool _retrieveDBCustomProperties;
		private bool _cleanUpVsNetProjects;
		private bool _autoAssignTypeConverterToFieldMapping;
		private bool _failCodeGenerationOnWriteError;
		private bool _storeTimeLastGeneratedIntoProject;
		private bool _autoAddManyToManyRelationships;
		private bool _insertUnderscoreAtWordBreakCaseSensitiveDBs;
		private bool _insertUnderscoreAtWordBreakCaseInsensitiveDBs;
		private bool _preferVariableLengthTypes;
		private bool _preferNaturalCharacterTypes;
		private bool _preferDecimalOverCurrencyTypes;
		private bool _setGroupNameAfterSchemaName;
		private bool _autoAssignSequencesToIntegerPks;
		private bool _fkFieldsAreNamedAfterTargetField;
		private bool _useCustomFieldOrderingOnNewElements;
		private bool _resetFieldOrderBasedOnTargetOrderAtRefresh;
		private bool _targetPerEntityEdgesRequireBackingFkConstraint;
		private bool _setSchemaNameAfterGroupName;
		private bool _preferSystemSequencesOverSchemaSequencesIfApplicable;
		private bool _singularizeElementNames;		
		private TriStateBool _addNewElementsAfterRefresh;
		private TriStateBool _addNewFieldsAfterRefresh;
		private TriStateBool _addNewViewsAsEntitiesAfterRefresh;
		private TriStateBool _syncMappedElementNamesAfterRefresh;
		private TriStateBool _updateCustomPropertiesAfterRefresh;
		private TriStateBool _syncRenamedMappedElementNamesAfterRefresh;
		private TriStateBool _relationshipsFollowDBForeignKeyConstraints;
		private TriStateBool _uniqueConstraintsFollowDBUniqueConstraints;
		private TriStateBool _identifyingFieldsFollowDBPrimaryKeyConstraints;
		private TriStateBool _removeUnmappedElementsAfterRefresh;
		private TriStateBool _syncRelationalModelDataElementNameAfterRename;
		private TriStateBool _lengthPrecisionScaleFollowDBLengthPrecisionScale;
		private TriStateBool _reflectNullabilityOfElementFieldInTargetField;
		private ExcludableOrphanedElementDetectedActionType _excludableOrphanedElementDetectedAction;
		private NonExcludableOrphanedElementDetectedActionType _nonExcludableOrphanedElementDetectedAction;
		private RelationalModelDataElementNameCasingType _relationalModelDataElementNameCasingCaseSensitiveDBs;
		private RelationalModelDataElementNameCasingType _relationalModelDataElementNameCasingCaseInsensitiveDBs;
		private EncodingType _encodingToUse;
		private Dictionary<string, string> _abbreviations;
		private Dictionary<string, DeserializationDefinition> _deserializationDefinitions;
		private List<SerializationDefinition> _serializationDefinitions;
		private MultiValueDictionary<FieldNamePatternType, FieldNamePatternMacroType> _fragmentsPerPattern;
		private GroupUsageType _groupUsage;
		private ForeignKeyRuleAction _defaultUpdateRuleAction;
		private ForeignKeyRuleAction _defaultDeleteRuleAction;
		private ActionCombinationType _entityActionCombinationDefaultForTable;
		private ActionCombinationType _entityActionCombinationDefaultForView;

		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public ProjectProperties()
		{
			InitClass();
			PrecalculatePatternFragmentPresence();
			CreateValueSerializersDeserializers();
		}


		/// <summary>
		/// Inherits the values from the preferences specified
		/// </summary>
		/// <param name="preferences"></param>
		public void InheritFromPreferences(SD.EldeRia.Pro.ApplicationCore.Configuration.UserConfiguration preferences)
		{
			this.InsertUnderscoreAtWordBreakCaseSensitiveDBs = preferences.InsertUnderscoreAtWordBreakCaseSensitiveDBs;
			this.RelationalModelDataElementNameCasingCaseSensitiveDBs = preferences.RelationalModelDataElementNameCasingCaseSensitiveDBs;
			this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs = preferences.InsertUnderscoreAtWordBreakCaseInsensitiveDBs;
			this.RelationalModelDataElementNameCasingCaseInsensitiveDBs = preferences.RelationalModelDataElementNameCasingCaseInsensitiveDBs;
			this.MakeElementNamePascalCasing = preferences.MakeElementNamePascalCasing;
			this.RemoveUnderscoresFromElementName = preferences.RemoveUnderscoresFromElementName;
			this.FieldMappedOntoRelatedFieldPattern = preferences.FieldMappedOntoRelatedFieldPattern;
			this.ForeignKeyFieldPattern = preferences.ForeignKeyFieldPattern;
			this.NavigatorMappedOntoManyToManyPattern = preferences.NavigatorMappedOntoManyToManyPattern;
			this.NavigatorMappedOntoOneManyToOnePattern = preferences.NavigatorMappedOntoOneManyToOnePattern;
			this.NavigatorMappedOntoOneToManyPattern = preferences.NavigatorMappedOntoOneToManyPattern;
			this.EntityFieldNameStripPattern = preferences.EntityFieldNameStripPattern;
			this.EntityNameStripPattern = preferences.EntityNameStripPattern;
			this.StoredProcNameStripPattern = preferences.StoredProcNameStripPattern;
			this.TableValuedFunctionNameStripPattern = preferences.TableValuedFunctionNameStripPattern;
			this.TypedViewNameStripPattern = preferences.TypedViewNameStripPattern;
			this.TypedViewFieldNameStripPattern = preferences.TypedViewFieldNameStripPattern;
			this.AutoAssignTypeConverterToFieldMapping = preferences.AutoAssignTypeConverterToFieldMapping;
			this.AutoAddManyToManyRelationships = preferences.AutoAddManyToManyRelationships;
			this.RetrieveDBCustomProperties= preferences.RetrieveDBCustomProperties;
			this.CleanUpVsNetProjects = preferences.CleanUpVsNetProjects;
			this.FailCodeGenerationOnWriteError = preferences.FailCodeGenerationOnWriteError;
			this.StoreTimeLastGeneratedIntoProject = preferences.StoreTimeLastGeneratedIntoProject;
			this.ExcludableOrphanedElementDetectedAction = preferences.ExcludableOrphanedElementDetectedAction;
			this.NonExcludableOrphanedElementDetectedAction = preferences.NonExcludableOrphanedElementDetectedAction;
			this.PreferDecimalOverCurrencyTypes = preferences.PreferDecimalOverCurrencyTypes;
			this.PreferNaturalCharacterTypes = preferences.PreferNaturalCharacterTypes;
			this.PreferVariableLengthTypes = preferences.PreferVariableLengthTypes;
			this.SetGroupNameAfterSchemaName = preferences.SetGroupNameAfterSchemaName;
			this.AutoAssignSequencesToIntegerPks = preferences.AutoAssignSequencesToIntegerPks;
			this.SequencePattern = preferences.SequencePattern;
			this.GroupUsage = preferences.GroupUsage;
			this.FkFieldsAreNamedAfterTargetField = preferences.FkFieldsAreNamedAfterTargetField;
			this.UseCustomFieldOrderingOnNewElements = preferences.UseCustomFieldOrderingOnNewElements;
			this.ResetFieldOrderBasedOnTargetOrderAtRefresh = preferences.ResetFieldOrderBasedOnTargetOrderAtRefresh;
			this.TargetPerEntityEdgesRequireBackingFkConstraint = preferences.TargetPerEntityEdgesRequireBackingFkConstraint;
			this.SetSchemaNameAfterGroupName = preferences.SetSchemaNameAfterGroupName;
			this.TypedViewMappedOnResultsetPattern = preferences.TypedViewMappedOnResultsetPattern;
			this.DefaultRelationshipDeleteRuleAction = preferences.DefaultRelationshipDeleteRuleAction;
			this.DefaultRelationshipUpdateRuleAction = preferences.DefaultRelationshipUpdateRuleAction;
			this.PreferSystemSequencesOverSchemaSequencesIfApplicable = preferences.PreferSystemSequencesOverSchemaSequencesIfApplicable;
			this.UniqueConstraintPattern = preferences.UniqueConstraintPattern;
			this.ForeignKeyConstraintPattern = preferences.ForeignKeyConstraintPattern;
			this.PrimaryKeyConstraintPattern = preferences.PrimaryKeyConstraintPattern;
			this.SingularizeElementNames = preferences.SingularizeElementNames;
			this.EntityActionCombinationDefaultForTable = preferences.EntityActionCombinationDefaultForTable;
			this.EntityActionCombinationDefaultForView = preferences.EntityActionCombinationDefaultForView;
			this.SequenceNameMatchingPattern = preferences.SequenceNameMatchingPattern;
		}


		/// <summary>
		/// If the abbreviations dictionary wasn't de serialized with a proper comparer, call this method to
		/// instantiate the dictionary with a proper comparer and add the values from the deserialized dictionary
		/// if not already available in our case insensitive dictionary.
		/// </summary>
		internal void FixAbbreviations()
		{
			if(_abbreviations.Comparer != StringComparer.InvariantCultureIgnoreCase)
			{
				Dictionary<string, string> deserializedAbbreviations = _abbreviations;
				_abbreviations = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				foreach(KeyValuePair<string, string> entry in deserializedAbbreviations)
				{
					if(!_abbreviations.ContainsKey(entry.Key))
					{
						_abbreviations.Add(entry.Key, entry.Value);
					}
				}
			}
		}


		/// <summary>
		/// Creates the value deserializers and serializers to use in Serialize / Deserialize.
		/// </summary>
		private void CreateValueSerializersDeserializers()
		{
			_deserializationDefinitions = new Dictionary<string,DeserializationDefinition>();
			_serializationDefinitions = new List<SerializationDefinition>();

			_serializationDefinitions.Add(new SerializationDefinition("AdditionalTaskPerformerFolder", () => _additionalTaskPerformerFolder));
			_serializationDefinitions.Add(new SerializationDefinition("AdditionalTasksFolder", () => _additionalTasksFolder));
			_serializationDefinitions.Add(new SerializationDefinition("AdditionalTemplatesFolder", () => _additionalTemplatesFolder));
			_serializationDefinitions.Add(new SerializationDefinition("AdditionalTypeConverterFolder", () => _additionalTypeConverterFolder));
			_serializationDefinitions.Add(new SerializationDefinition("ConnectionStringKeyNamePattern", () => _connectionStringKeyNamePattern));
			_serializationDefinitions.Add(new SerializationDefinition("ProjectName", () => _projectName));
			_serializationDefinitions.Add(new SerializationDefinition("ProjectCreator", () => _projectCreator));
			_serializationDefinitions.Add(new SerializationDefinition("RootNamespace", () => _rootNamespace));
			_serializationDefinitions.Add(new SerializationDefinition("EntityNameStripPattern", () => _entityNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("EntityFieldNameStripPattern", () => _entityFieldNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("TypedViewNameStripPattern", () => _typedViewNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("TypedViewFieldNameStripPattern", () => _typedViewFieldNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("StoredProcNameStripPattern", () => _storedProcNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("TableValuedFunctionNameStripPattern", () => _tvfNameStripPattern));
			_serializationDefinitions.Add(new SerializationDefinition("NavigatorMappedOntoManyToManyPattern", () => _navigatorMappedOntoManyToManyPattern));
			_serializationDefinitions.Add(new SerializationDefinition("NavigatorMappedOntoOneManyToOnePattern", () => _navigatorMappedOntoOneManyToOnePattern));
			_serializationDefinitions.Add(new SerializationDefinition("NavigatorMappedOntoOneToManyPattern", () => _navigatorMappedOntoOneToManyPattern));
			_serializationDefinitions.Add(new SerializationDefinition("FieldMappedOntoRelatedFieldPattern", () => _fieldMappedOntoRelatedFieldPattern));
			_serializationDefinitions.Add(new SerializationDefinition("ForeignKeyFieldPattern", () => _foreignKeyFieldPattern));
			_serializationDefinitions.Add(new SerializationDefinition("SequencePattern", () => _sequencePattern));
			_serializationDefinitions.Add(new SerializationDefinition("TypedViewMappedOnResultsetPattern", () => _typedViewMappedOnResultsetPattern));
			_serializationDefinitions.Add(new SerializationDefinition("UniqueConstraintPattern", () => _uniqueConstraintPattern));
			_serializationDefinitions.Add(new SerializationDefinition("ForeignKeyConstraintPattern", () => _foreignKeyConstraintPattern));
			_serializationDefinitions.Add(new SerializationDefinition("PrimaryKeyConstraintPattern", () => _primaryKeyConstraintPattern));
			_serializationDefinitions.Add(new SerializationDefinition("SequenceNameMatchingPattern", () => _sequenceNameMatchingPattern));
			_serializationDefinitions.Add(new SerializationDefinition("RemoveUnderscoresFromElementName", () => XmlConvert.ToString(_removeUnderscoresFromElementName))); 
			_serializationDefinitions.Add(new SerializationDefinition("MakeElementNamePascalCasing", () => XmlConvert.ToString(_makeElementNamePascalCasing))); 
			_serializationDefinitions.Add(new SerializationDefinition("RetrieveDBCustomProperties", () => XmlConvert.ToString(_retrieveDBCustomProperties))); 
			_serializationDefinitions.Add(new SerializationDefinition("CleanUpVsNetProjects", () => XmlConvert.ToString(_cleanUpVsNetProjects))); 
			_serializationDefinitions.Add(new SerializationDefinition("AutoAssignTypeConverterToFieldMapping", () => XmlConvert.ToString(_autoAssignTypeConverterToFieldMapping))); 
			_serializationDefinitions.Add(new SerializationDefinition("FailCodeGenerationOnWriteError", () => XmlConvert.ToString(_failCodeGenerationOnWriteError))); 
			_serializationDefinitions.Add(new SerializationDefinition("StoreTimeLastGeneratedIntoProject", () => XmlConvert.ToString(_storeTimeLastGeneratedIntoProject))); 
			_serializationDefinitions.Add(new SerializationDefinition("AutoAddManyToManyRelationships", () => XmlConvert.ToString(_autoAddManyToManyRelationships))); 
			_serializationDefinitions.Add(new SerializationDefinition("InsertUnderscoreAtWordBreakCaseSensitiveDBs", () => XmlConvert.ToString(_insertUnderscoreAtWordBreakCaseSensitiveDBs))); 
			_serializationDefinitions.Add(new SerializationDefinition("InsertUnderscoreAtWordBreakCaseInsensitiveDBs", () => XmlConvert.ToString(_insertUnderscoreAtWordBreakCaseInsensitiveDBs))); 
			_serializationDefinitions.Add(new SerializationDefinition("PreferVariableLengthTypes", () => XmlConvert.ToString(_preferVariableLengthTypes))); 
			_serializationDefinitions.Add(new SerializationDefinition("PreferNaturalCharacterTypes", () => XmlConvert.ToString(_preferNaturalCharacterTypes))); 
			_serializationDefinitions.Add(new SerializationDefinition("PreferDecimalOverCurrencyTypes", () => XmlConvert.ToString(_preferDecimalOverCurrencyTypes))); 
			_serializationDefinitions.Add(new SerializationDefinition("SetGroupNameAfterSchemaName", () => XmlConvert.ToString(_setGroupNameAfterSchemaName))); 
			_serializationDefinitions.Add(new SerializationDefinition("AutoAssignSequencesToIntegerPks", () => XmlConvert.ToString(_autoAssignSequencesToIntegerPks))); 
			_serializationDefinitions.Add(new SerializationDefinition("FkFieldsAreNamedAfterTargetField", () => XmlConvert.ToString(_fkFieldsAreNamedAfterTargetField))); 
			_serializationDefinitions.Add(new SerializationDefinition("UseCustomFieldOrderingOnNewElements", () => XmlConvert.ToString(_useCustomFieldOrderingOnNewElements))); 
			_serializationDefinitions.Add(new SerializationDefinition("ResetFieldOrderBasedOnTargetOrderAtRefresh", () => XmlConvert.ToString(_resetFieldOrderBasedOnTargetOrderAtRefresh))); 
			_serializationDefinitions.Add(new SerializationDefinition("TargetPerEntityEdgesRequireBackingFkConstraint", () => XmlConvert.ToString(_targetPerEntityEdgesRequireBackingFkConstraint))); 
			_serializationDefinitions.Add(new SerializationDefinition("SetSchemaNameAfterGroupName", () => XmlConvert.ToString(_setSchemaNameAfterGroupName))); 
			_serializationDefinitions.Add(new SerializationDefinition("PreferSystemSequencesOverSchemaSequencesIfApplicable", () => XmlConvert.ToString(_preferSystemSequencesOverSchemaSequencesIfApplicable))); 
			_serializationDefinitions.Add(new SerializationDefinition("SingularizeElementNames", () => XmlConvert.ToString(_singularizeElementNames)));

			_serializationDefinitions.Add(new SerializationDefinition("AddNewElementsAfterRefresh", () => ((int)_addNewElementsAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("AddNewFieldsAfterRefresh", () => ((int)_addNewFieldsAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("AddNewViewsAsEntitiesAfterRefresh", () => ((int)_addNewViewsAsEntitiesAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("SyncMappedElementNamesAfterRefresh", () => ((int)_syncMappedElementNamesAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("UpdateCustomPropertiesAfterRefresh", () => ((int)_updateCustomPropertiesAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("SyncRenamedMappedElementNamesAfterRefresh", () => ((int)_syncRenamedMappedElementNamesAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("RelationshipsFollowDBForeignKeyConstraints", () => ((int)_relationshipsFollowDBForeignKeyConstraints).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("LengthPrecisionScaleFollowDBLengthPrecisionScale", () => ((int)_lengthPrecisionScaleFollowDBLengthPrecisionScale).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("UniqueConstraintsFollowDBUniqueConstraints", () => ((int)_uniqueConstraintsFollowDBUniqueConstraints).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("IdentifyingFieldsFollowDBPrimaryKeyConstraints", () => ((int)_identifyingFieldsFollowDBPrimaryKeyConstraints).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("RemoveUnmappedElementsAfterRefresh", () => ((int)_removeUnmappedElementsAfterRefresh).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("SyncRelationalModelDataElementNameAfterRename", () => ((int)_syncRelationalModelDataElementNameAfterRename).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("ReflectNullabilityOfElementFieldInTargetField", () => ((int)_reflectNullabilityOfElementFieldInTargetField).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("EncodingToUse", () => ((int)_encodingToUse).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("RelationalModelDataElementNameCasingCaseSensitiveDBs", () => ((int)_relationalModelDataElementNameCasingCaseSensitiveDBs).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("RelationalModelDataElementNameCasingCaseInsensitiveDBs", () => ((int)_relationalModelDataElementNameCasingCaseInsensitiveDBs).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("ExcludableOrphanedElementDetectedAction", () => ((int)_excludableOrphanedElementDetectedAction).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("NonExcludableOrphanedElementDetectedAction", () => ((int)_nonExcludableOrphanedElementDetectedAction).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("GroupUsage", () => ((int)_groupUsage).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("DefaultDeleteRuleAction", () => ((int)_defaultDeleteRuleAction).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("DefaultUpdateRuleAction", () => ((int)_defaultUpdateRuleAction).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("EntityActionCombinationDefaultForTable", () => ((int)_entityActionCombinationDefaultForTable).ToString()));
			_serializationDefinitions.Add(new SerializationDefinition("EntityActionCombinationDefaultForView", () => ((int)_entityActionCombinationDefaultForView).ToString()));

			Dictionary<string, Action<string>> propertyDeserializersPerPropertyName = new Dictionary<string, Action<string>>();
			propertyDeserializersPerPropertyName.Add("AdditionalTaskPerformerFolder", s => _additionalTaskPerformerFolder = s); 
			propertyDeserializersPerPropertyName.Add("AdditionalTasksFolder", s => _additionalTasksFolder = s);
			propertyDeserializersPerPropertyName.Add("AdditionalTemplatesFolder", s => _additionalTemplatesFolder = s);
			propertyDeserializersPerPropertyName.Add("AdditionalTypeConverterFolder", s => _additionalTypeConverterFolder = s);
			propertyDeserializersPerPropertyName.Add("ConnectionStringKeyNamePattern", s => _connectionStringKeyNamePattern = s);
			propertyDeserializersPerPropertyName.Add("ProjectName", s => _projectName = s);
			propertyDeserializersPerPropertyName.Add("ProjectCreator", s => _projectCreator = s);
			propertyDeserializersPerPropertyName.Add("RootNamespace", s => _rootNamespace = s);
			propertyDeserializersPerPropertyName.Add("EntityNameStripPattern", s => _entityNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("EntityFieldNameStripPattern", s => _entityFieldNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("TypedViewNameStripPattern", s => _typedViewNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("TypedViewFieldNameStripPattern", s => _typedViewFieldNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("StoredProcNameStripPattern", s => _storedProcNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("TableValuedFunctionNameStripPattern", s => _tvfNameStripPattern = s);
			propertyDeserializersPerPropertyName.Add("NavigatorMappedOntoManyToManyPattern", s => _navigatorMappedOntoManyToManyPattern = s);
			propertyDeserializersPerPropertyName.Add("NavigatorMappedOntoOneManyToOnePattern", s => _navigatorMappedOntoOneManyToOnePattern = s);
			propertyDeserializersPerPropertyName.Add("NavigatorMappedOntoOneToManyPattern", s => _navigatorMappedOntoOneToManyPattern = s);
			propertyDeserializersPerPropertyName.Add("FieldMappedOntoRelatedFieldPattern", s => _fieldMappedOntoRelatedFieldPattern = s);
			propertyDeserializersPerPropertyName.Add("ForeignKeyFieldPattern", s => _foreignKeyFieldPattern = s);
			propertyDeserializersPerPropertyName.Add("SequencePattern", s => _sequencePattern = s);
			propertyDeserializersPerPropertyName.Add("TypedViewMappedOnResultsetPattern", s => _typedViewMappedOnResultsetPattern = s);
			propertyDeserializersPerPropertyName.Add("UniqueConstraintPattern", s => _uniqueConstraintPattern = s);
			propertyDeserializersPerPropertyName.Add("ForeignKeyConstraintPattern", s => _foreignKeyConstraintPattern = s);
			propertyDeserializersPerPropertyName.Add("PrimaryKeyConstraintPattern", s => _primaryKeyConstraintPattern = s);
			propertyDeserializersPerPropertyName.Add("SequenceNameMatchingPattern", s => _sequenceNameMatchingPattern = s);
			propertyDeserializersPerPropertyName.Add("RemoveUnderscoresFromElementName", s => _removeUnderscoresFromElementName = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("MakeElementNamePascalCasing", s => _makeElementNamePascalCasing = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("RetrieveDBCustomProperties", s => _retrieveDBCustomProperties = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("CleanUpVsNetProjects", s => _cleanUpVsNetProjects = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("AutoAssignTypeConverterToFieldMapping", s => _autoAssignTypeConverterToFieldMapping = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("FailCodeGenerationOnWriteError", s => _failCodeGenerationOnWriteError = XmlConvert.ToBoolean(s)); 
			propertyDeserializersPerPropertyName.Add("StoreTimeLastGeneratedIntoProject", s => _storeTimeLastGeneratedIntoProject = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("AutoAddManyToManyRelationships", s => _autoAddManyToManyRelationships = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("InsertUnderscoreAtWordBreakCaseSensitiveDBs", s => _insertUnderscoreAtWordBreakCaseSensitiveDBs = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("InsertUnderscoreAtWordBreakCaseInsensitiveDBs", s => _insertUnderscoreAtWordBreakCaseInsensitiveDBs = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("PreferVariableLengthTypes", s => _preferVariableLengthTypes = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("PreferNaturalCharacterTypes", s => _preferNaturalCharacterTypes = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("PreferDecimalOverCurrencyTypes", s => _preferDecimalOverCurrencyTypes = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("SetGroupNameAfterSchemaName", s => _setGroupNameAfterSchemaName = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("AutoAssignSequencesToIntegerPks", s => _autoAssignSequencesToIntegerPks = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("FkFieldsAreNamedAfterTargetField", s => _fkFieldsAreNamedAfterTargetField = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("UseCustomFieldOrderingOnNewElements", s => _useCustomFieldOrderingOnNewElements = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("ResetFieldOrderBasedOnTargetOrderAtRefresh", s => _resetFieldOrderBasedOnTargetOrderAtRefresh = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("TargetPerEntityEdgesRequireBackingFkConstraint", s => _targetPerEntityEdgesRequireBackingFkConstraint = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("SetSchemaNameAfterGroupName", s => _setSchemaNameAfterGroupName = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("PreferSystemSequencesOverSchemaSequencesIfApplicable", s => _preferSystemSequencesOverSchemaSequencesIfApplicable = XmlConvert.ToBoolean(s));
			propertyDeserializersPerPropertyName.Add("SingularizeElementNames", s => _singularizeElementNames = XmlConvert.ToBoolean(s));

			propertyDeserializersPerPropertyName.Add("AddNewElementsAfterRefresh", s => _addNewElementsAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("AddNewFieldsAfterRefresh", s => _addNewFieldsAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("AddNewViewsAsEntitiesAfterRefresh", s => _addNewViewsAsEntitiesAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("SyncMappedElementNamesAfterRefresh", s => _syncMappedElementNamesAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("UpdateCustomPropertiesAfterRefresh", s => _updateCustomPropertiesAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("SyncRenamedMappedElementNamesAfterRefresh", s => _syncRenamedMappedElementNamesAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("RelationshipsFollowDBForeignKeyConstraints", s => _relationshipsFollowDBForeignKeyConstraints = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("LengthPrecisionScaleFollowDBLengthPrecisionScale", s => _lengthPrecisionScaleFollowDBLengthPrecisionScale = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("UniqueConstraintsFollowDBUniqueConstraints", s => _uniqueConstraintsFollowDBUniqueConstraints = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("IdentifyingFieldsFollowDBPrimaryKeyConstraints", s => _identifyingFieldsFollowDBPrimaryKeyConstraints = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("RemoveUnmappedElementsAfterRefresh", s => _removeUnmappedElementsAfterRefresh = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("SyncRelationalModelDataElementNameAfterRename", s => _syncRelationalModelDataElementNameAfterRename = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("ReflectNullabilityOfElementFieldInTargetField", s => _reflectNullabilityOfElementFieldInTargetField = (TriStateBool)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("EncodingToUse", s => _encodingToUse = (EncodingType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("RelationalModelDataElementNameCasingCaseSensitiveDBs", s => _relationalModelDataElementNameCasingCaseSensitiveDBs = (RelationalModelDataElementNameCasingType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("RelationalModelDataElementNameCasingCaseInsensitiveDBs", s => _relationalModelDataElementNameCasingCaseInsensitiveDBs = (RelationalModelDataElementNameCasingType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("ExcludableOrphanedElementDetectedAction", s => _excludableOrphanedElementDetectedAction = (ExcludableOrphanedElementDetectedActionType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("NonExcludableOrphanedElementDetectedAction", s => _nonExcludableOrphanedElementDetectedAction = (NonExcludableOrphanedElementDetectedActionType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("GroupUsage", s => _groupUsage = (GroupUsageType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("DefaultDeleteRuleAction", s => _defaultDeleteRuleAction = (ForeignKeyRuleAction)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("DefaultUpdateRuleAction", s => _defaultUpdateRuleAction = (ForeignKeyRuleAction)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("EntityActionCombinationDefaultForTable", s => _entityActionCombinationDefaultForTable = (ActionCombinationType)XmlConvert.ToInt32(s));
			propertyDeserializersPerPropertyName.Add("EntityActionCombinationDefaultForView", s => _entityActionCombinationDefaultForView = (ActionCombinationType)XmlConvert.ToInt32(s));

			DeserializationDefinition deSerializerForProperty = new DeserializationDefinition(null, SerializationDefinitionTargetType.PropertyValue);
			deSerializerForProperty.MemberSetFuncPerNameValue = propertyDeserializersPerPropertyName;
			
			_deserializationDefinitions.Add("Property", deSerializerForProperty);
		}
		

		#region Serialization

		/// <summary>
		/// Serializes the content of this object to the Xml Writer specified. This Xml Writer is already positioned to the parent Xml element
		/// to contain the serialized information.
		/// </summary>
		/// <param name="serializer">Serializer object to do the serialization for the object graph</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Properties");

			// the abbreviations first
			serializer.Writer.WriteStartElement("Abbreviations");
			XmlUtils.SerializeNameValuePairs(serializer.Writer, _abbreviations, true, false, "Abbreviation");
			serializer.Writer.WriteEndElement();
			
			// property values
			serializer.SerializeDataToXml(_serializationDefinitions, "Property");
			
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Restores the content of the object which serialized itself into the specified XmlReader object.
		/// </summary>
		/// <param name="reader">Reader object to read from</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			// prepare the reader so we've got the first read available.
			reader.PrepareReaderForFirstRead();

			// it's an element. Use a subtree read for the deserialization.
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				subTreeReader.DeserializeXmlToData(_deserializationDefinitions, (r) =>
															{
																switch(r.LocalName)
																{
																	case "Abbreviations":
																		XmlUtils.DeserializeNameValuePairs(r, _abbreviations, true);
																		break;
																}
															});
			}
			// precalculate values
			PrecalculatePatternFragmentPresence();
		}
		#endregion


		/// <summary>
		/// Initializes the members of this class with their default values.
		/// </summary>
		private void InitClass()
		{
			_projectName = string.Empty;
			_projectCreator = string.Empty;
			_projectLocationPathFilename = string.Empty;
			_entityNameStripPattern = EntityNameStripPatternDefault;
			_typedViewNameStripPattern = TypedViewNameStripPatternDefault;
			_entityFieldNameStripPattern = EntityFieldNameStripPatternDefault;
			_typedViewFieldNameStripPattern = TypedViewFieldNameStripPatternDefault;
			_storedProcNameStripPattern = StoredProcNameStripPatternDefault;
			_tvfNameStripPattern = TvfNameStringPatternDefault;
			_rootNamespace = string.Empty;
			_isChanged = false;
			_connectionStringKeyNamePattern = ConnectionStringKeyNamePatternDefault;
			_encodingToUse = EncodingType.Default;
			_retrieveDBCustomProperties = true;
			_removeUnderscoresFromElementName = true;
			_makeElementNamePascalCasing = true;
			_navigatorMappedOntoManyToManyPattern = NavigatorMappedOntoManyToManyPatternDefault;
			_navigatorMappedOntoOneManyToOnePattern = NavigatorMappedOntoOneManyToOnePatternDefault;
			_navigatorMappedOntoOneToManyPattern = NavigatorMappedOntoOneToManyPatternDefault;
			_cleanUpVsNetProjects = true;
			_additionalTasksFolder = string.Empty;
			_additionalTemplatesFolder = string.Empty;
			_additionalTypeConverterFolder = string.Empty;
			_additionalTaskPerformerFolder = string.Empty;
			_autoAssignTypeConverterToFieldMapping = false;
			_failCodeGenerationOnWriteError = false;
			_fieldMappedOntoRelatedFieldPattern = FieldMappedOntoRelatedFieldPatternDefault;
			_abbreviations = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			_addNewElementsAfterRefresh = TriStateBool.Default;
			_addNewFieldsAfterRefresh = TriStateBool.Default;
			_addNewViewsAsEntitiesAfterRefresh = TriStateBool.Default;
			_syncMappedElementNamesAfterRefresh = TriStateBool.Default;
			_updateCustomPropertiesAfterRefresh = TriStateBool.Default;
			_syncRenamedMappedElementNamesAfterRefresh = TriStateBool.Default;
			_fragmentsPerPattern = new MultiValueDictionary<FieldNamePatternType, FieldNamePatternMacroType>();
			_storeTimeLastGeneratedIntoProject = false;
			_foreignKeyFieldPattern = ForeignKeyFieldPatternDefault;
			_sequencePattern = SequencePatternDefault;
			_relationshipsFollowDBForeignKeyConstraints = TriStateBool.Default;
			_identifyingFieldsFollowDBPrimaryKeyConstraints = TriStateBool.Default;
			_uniqueConstraintsFollowDBUniqueConstraints = TriStateBool.Default;
			_removeUnmappedElementsAfterRefresh = TriStateBool.Default;
			_syncRelationalModelDataElementNameAfterRename = TriStateBool.Default;
			_lengthPrecisionScaleFollowDBLengthPrecisionScale = TriStateBool.Default;
			_insertUnderscoreAtWordBreakCaseSensitiveDBs = false;
			_relationalModelDataElementNameCasingCaseSensitiveDBs = RelationalModelDataElementNameCasingType.AsProjectElement;
			_insertUnderscoreAtWordBreakCaseInsensitiveDBs = false;
			_relationalModelDataElementNameCasingCaseInsensitiveDBs = RelationalModelDataElementNameCasingType.AsProjectElement;
			_excludableOrphanedElementDetectedAction = ExcludableOrphanedElementDetectedActionType.RaiseWarning;
			_nonExcludableOrphanedElementDetectedAction = NonExcludableOrphanedElementDetectedActionType.RaiseWarning;
			_preferVariableLengthTypes = true;
			_preferDecimalOverCurrencyTypes = true;
			_preferNaturalCharacterTypes = true;
			_setGroupNameAfterSchemaName = true;
			_autoAssignSequencesToIntegerPks = true;
			_groupUsage = GroupUsageType.AsVisualGroupingMechanism;
			_fkFieldsAreNamedAfterTargetField = true;
			_useCustomFieldOrderingOnNewElements = false;
			_resetFieldOrderBasedOnTargetOrderAtRefresh = false;
			_targetPerEntityEdgesRequireBackingFkConstraint = true;
			_setSchemaNameAfterGroupName = true;
			_typedViewMappedOnResultsetPattern = TypedViewMappedOnResultsetNamePatternDefault;
			_defaultDeleteRuleAction = ForeignKeyRuleAction.Cascade;
			_defaultUpdateRuleAction = ForeignKeyRuleAction.NoAction;
			_preferSystemSequencesOverSchemaSequencesIfApplicable = true;
			_uniqueConstraintPattern = UniqueConstraintPatternDefault;
			_foreignKeyConstraintPattern = ForeignKeyConstraintPatternDefault;
			_primaryKeyConstraintPattern = PrimaryKeyConstraintPatternDefault;
			_singularizeElementNames = true;
			_entityActionCombinationDefaultForTable = EntityActionCombinationDefaultForTableDefault;
			_entityActionCombinationDefaultForView = EntityActionCombinationDefaultForViewDefault;
			_sequenceNameMatchingPattern = SequenceNameMatchingPatternDefault;
		}


		/// <summary>
		/// Adds the work done from a toAdd object to the work collector available, if any.
		/// </summary>
		/// <param name="toAdd"></param>
		private void AddWorkItemToWorkCollector(WorkItemBase toAdd)
		{
			if(this.WorkCollectorToUse!=null)
			{
				this.WorkCollectorToUse.AddWork(toAdd);
			}
		}


		/// <summary>
		/// Pre-calculates the presence of fragments of macros in the patterns. This is done to avoid costly retrieves from string searches later on. 
		/// This routine will only have effect on the fragments per PatternType registered in this class.
		/// </summary>
		public void PrecalculatePatternFragmentPresence()
		{
			// on the navigator fields
			PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnManyToManyPattern);
			PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnOneManyToOnePattern);
			PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnOneToManyPattern);
		}


		/// <summary>
		/// Precalculates the fragment presence per the given pattern, overwriting any existing information about the pattern, if present.
		/// </summary>
		/// <param name="patternType">Type of the pattern.</param>
		private void PrecalculatePatternFragmentPresence(FieldNamePatternType patternType)
		{
			string pattern = string.Empty;
			// first remove the complete entry for the pattern given.
			_fragmentsPerPattern.Remove(patternType);
			switch(patternType)
			{
				case FieldNamePatternType.FieldMappedOnManyToManyPattern:
					pattern = _navigatorMappedOntoManyToManyPattern;
					break;
				case FieldNamePatternType.FieldMappedOnOneManyToOnePattern:
					pattern = _navigatorMappedOntoOneManyToOnePattern;
					break;
				case FieldNamePatternType.FieldMappedOnOneToManyPattern:
					pattern = _navigatorMappedOntoOneToManyPattern;
					break;
			}

			// macro defaults
			if(pattern.Contains("{$StartEntityName}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.StartEntityName);
			}
			if(pattern.Contains("{$EndEntityName}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.EndEntityName);
			}
			if(pattern.Contains("{$IntermediateEntityName}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.IntermediateEntityName);
			}

			// macro singulars
			if(pattern.Contains("{$StartEntityName$S}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.StartEntityNameSingular);
			}
			if(pattern.Contains(NavigatorMappedOntoOneManyToOnePatternDefault))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.EndEntityNameSingular);
			}
			if(pattern.Contains("{$IntermediateEntityName$S}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.IntermediateEntityNameSingular);
			}

			// macro plurals
			if(pattern.Contains("{$StartEntityName$P}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.StartEntityNamePlural);
			}
			if(pattern.Contains(NavigatorMappedOntoOneToManyPatternDefault))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.EndEntityNamePlural);
			}
			if(pattern.Contains("{$IntermediateEntityName$P}"))
			{
				_fragmentsPerPattern.Add(patternType, FieldNamePatternMacroType.IntermediateEntityNamePlural);
			}
		}


		/// <summary>
		/// Determines whether the constraints of the specified constraint type for entity tables need to be renamed
		/// if the parent table is renamed.
		/// </summary>
		/// <param name="constraintType">Type of the constraint.</param>
		/// <returns>true if constraints have to be renamed if the parent table is renamed</returns>
		internal bool DoConstraintsRequireRenameAfterTableRename(DBElementType constraintType)
		{
			// pk/uq/fk only
			switch(constraintType)
			{
				case DBElementType.ForeignKeyConstraint:
					return ForeignKeyConstraintPattern.Contains("{$TableName}") || ForeignKeyConstraintPattern.Contains("{$PkTableName}");
				case DBElementType.PrimaryKeyConstraint:
					return PrimaryKeyConstraintPattern.Contains("{$TableName");
				case DBElementType.UniqueConstraint:
					return UniqueConstraintPattern.Contains("{$TableName");
				default:
					return false;
			}
		}


		/// <summary>
		/// Determines whether the constraints of the specified constraint type for entity tables need to be renamed
		/// if a field in the table is renamed.
		/// </summary>
		/// <param name="constraintType">Type of the constraint.</param>
		/// <returns>true if constraints have to be renamed if a field is renamed</returns>
		internal bool DoConstraintsRequireRenameAfterTableFieldRename(DBElementType constraintType)
		{
			// pk/uq/fk only
			switch(constraintType)
			{
				case DBElementType.ForeignKeyConstraint:
					return ForeignKeyConstraintPattern.Contains("{$FieldNames}");
				case DBElementType.PrimaryKeyConstraint:
					return PrimaryKeyConstraintPattern.Contains("{$FieldNames");
				case DBElementType.UniqueConstraint:
					return UniqueConstraintPattern.Contains("{$FieldNames");
				default:
					return false;
			}
		}


		#region Properties

		/// <summary>
		/// gets or sets the work collector to use for Work added to the work collector as a result of property changes.
		/// </summary>
		internal WorkCollector WorkCollectorToUse { get; set; }


		/// <summary>
		/// When set to true, EldeRia Pro will rename any entity, navigator, typed view, entity field and typed view field if the name of the element they're mapped on has changed, for example a table field was renamed. 
		/// Setting this option to true can break your own code, so use this option with care. When SyncRenamedMappedElementNamesAfterRefresh is set to false, only non-manually changed element names are synced, otherwise all element names are synced.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true, EldeRia Pro will rename any entity, navigator, typed view, entity field and typed view field if the name of the element they're mapped on has changed, for example a table field was renamed. Setting this option to true can break your own code, so use this option with care. When SyncRenamedMappedElementNamesAfterRefresh is set to false, only non-manually changed element names are synced, otherwise all element names are synced.")]
		public TriStateBool SyncMappedElementNamesAfterRefresh
		{
			get { return _syncMappedElementNamesAfterRefresh; }
			set { _isChanged |= _syncMappedElementNamesAfterRefresh!=value; _syncMappedElementNamesAfterRefresh = value;}
		}

		/// <summary>
		/// When set to true (default: false), EldeRia Pro will sync manually renamed elements after a refresh if SyncMappedElementNamesAfterRefresh is set to true and the 
		/// name of the element they're mapped on has changed. If SyncMappedElementNamesAfterRefresh is set to false, this setting is ignored. 
		/// Multiple entities mapped onto the same target will all be resynced in case of a target name change, so use this setting with care.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (default: false), EldeRia Pro will sync manually renamed elements after a refresh if SyncMappedElementNamesAfterRefresh is set to true and the name of the element they're mapped on has changed. If SyncMappedElementNamesAfterRefresh is set to false, this setting is ignored. Multiple entities mapped onto the same target will all be resynced in case of a target name change, so use this setting with care.")]
		public TriStateBool SyncRenamedMappedElementNamesAfterRefresh
		{
			get { return _syncRenamedMappedElementNamesAfterRefresh; }
			set { _isChanged |= _syncRenamedMappedElementNamesAfterRefresh!=value; _syncRenamedMappedElementNamesAfterRefresh = value;}
		}

		/// <summary>
		/// When set to true, any custom property in an entity, entity field, typed view, typed view field or stored procedure will be updated with a similar named custom property in the newly catalog information, after a refresh of the catalog(s). 
		/// Setting this option to true can break your own code, so use this option with care. If you have set RetrieveDBCustomProperties to false, this option has no effect. 
		/// The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true, any custom property in an entity, entity field, typed view, typed view field or stored procedure will be updated with a similar named custom property in the newly catalog information, after a refresh of the catalog(s). Setting this option to true can break your own code, so use this option with care. If you have set RetrieveDBCustomProperties to false, this option has no effect. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool UpdateCustomPropertiesAfterRefresh
		{
			get { return _updateCustomPropertiesAfterRefresh; }
			set { _isChanged |= _updateCustomPropertiesAfterRefresh!=value; _updateCustomPropertiesAfterRefresh = value;}
		}


		/// <summary>
		/// When set to true, for each new view found in the catalog(s) a new entity will be added to the project automatically, after a catalog refresh has been completed. 
		/// Default is false. This option is ignored if AddNewElementsAfterRefresh has been set to false as well. The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true, for each new view found in the catalog(s) a new entity will be added to the project automatically, after a catalog refresh has been completed. Default is false. This option is ignored if AddNewElementsAfterRefresh has been set to false as well. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool AddNewViewsAsEntitiesAfterRefresh
		{
			get { return _addNewViewsAsEntitiesAfterRefresh; }
			set { _isChanged |= _addNewViewsAsEntitiesAfterRefresh!=value; _addNewViewsAsEntitiesAfterRefresh = value;}
		}


		/// <summary>
		/// When set to true (default), any newly found, unmapped field in an entity's target, which hasn't been removed previously from the entity, 
		/// is added as a new entity field to the Entity automatically after a catalog refresh has been completed, except if the entity is in a TargetPerEntityHierarchy hierarchy and not the root of the hierarchy. 
		/// If the entity is in a TargetPerEntityHierarchy hierarchy and the new target field is not nullable, it's added to the root entity only, if this setting is set to true.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (default), any newly found, unmapped field in an entity's target, which hasn't been removed previously from the entity, is added as a new entity field to the Entity automatically after a catalog refresh has been completed, except if the entity is in a TargetPerEntityHierarchy hierarchy and not the root of the hierarchy. If the entity is in a TargetPerEntityHierarchy hierarchy and the new target field is not nullable, it's added to the root entity only, if this setting is set to true.")]
		public TriStateBool AddNewFieldsAfterRefresh
		{
			get { return _addNewFieldsAfterRefresh; }
			set { _isChanged |= _addNewFieldsAfterRefresh!=value; _addNewFieldsAfterRefresh = value;}
		}


		/// <summary>
		/// When enabled, any new entities, typed views and stored procedures are added to the project automatically after a catalog refresh has been completed. The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true, any new entities, typed views and stored procedures are added to the project automatically after a catalog refresh has been completed. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool AddNewElementsAfterRefresh
		{
			get { return _addNewElementsAfterRefresh; }
			set { _isChanged |= _addNewElementsAfterRefresh!=value; _addNewElementsAfterRefresh = value;}
		}



		/// <summary>
		/// When set to true, any element which doesn't have a mapping after a catalog refresh is removed from the project.
		/// The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true, any element which doesn't have a mapping after a catalog refresh is removed from the project. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool RemoveUnmappedElementsAfterRefresh
		{
			get { return _removeUnmappedElementsAfterRefresh; }
			set { _isChanged |= _removeUnmappedElementsAfterRefresh!=value; _removeUnmappedElementsAfterRefresh = value;}
		}



		/// <summary>
		/// When set to true (Default), all normal relationships which are not marked as 'model-only' have to have a foreign key constraint in the
		/// new relational model data after refresh, or they'll be removed. When set to true, new relationships are created from newly found foreign key constraints. When set to false, relationships
		/// without a foreign key constraint in the new relational model data are left as-is and there aren't any new relationships created from foreign key constraints
		/// found in the new relational model data. The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (Default), all normal relationships which are not marked as 'model-only' have to have a foreign key constraint in the new relational model data after refresh, or they'll be removed. When set to true, new relationships are created from newly found foreign key constraints. When set to false, relationships without a foreign key constraint in the new relational model data are left as-is and there aren't any new relationships created from foreign key constraints found in the new relational model data. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool RelationshipsFollowDBForeignKeyConstraints
		{
			get { return _relationshipsFollowDBForeignKeyConstraints; }
			set { _isChanged |= _relationshipsFollowDBForeignKeyConstraints!=value; _relationshipsFollowDBForeignKeyConstraints = value;}
		}



		/// <summary>
		/// When set to true (Default), a model field / parameter will have its type parameters max length, precision and scale synced with the target it is mapped on
		/// (ValueType contained fields are not updated, as they can have more than one target). When set to false, it will leave the model field / parameter type information
		/// as-is, which could cause validation errors.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (Default), a model field / parameter will have its type parameters max length, precision and scale synced with the target it is mapped on (ValueType contained fields are not updated, as they can have more than one target). When set to false, it will leave the model field / parameter type information as-is, which could cause validation errors.")]
		public TriStateBool LengthPrecisionScaleFollowDBLengthPrecisionScale
		{
			get { return _lengthPrecisionScaleFollowDBLengthPrecisionScale; }
			set { _isChanged |= _lengthPrecisionScaleFollowDBLengthPrecisionScale != value; _lengthPrecisionScaleFollowDBLengthPrecisionScale = value; }
		}


		/// <summary>
		/// When set to true (Default), all unique constraints in entities have to have a unique constraint in the new relational model data after refresh, or they'll be removed. 
		/// When set  to true, new unique constraints are created from newly found unique constraints. When set to false, unique constraints
		/// without a unique constraint in the new relational model data are left as-is and there aren't any new unique constraints created from unique constraints
		/// in the new relational model data. The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (Default), all unique constraints in entities have to have a unique constraint in the new relational model data after refresh, or they'll be removed. When set to true, new unique constraints are created from newly found unique constraints. When set to false, unique constraints without a unique constraint in the new relational model data are left as-is and there aren't any new unique constraints created from unique constraints in the new relational model data. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool UniqueConstraintsFollowDBUniqueConstraints
		{
			get { return _uniqueConstraintsFollowDBUniqueConstraints; }
			set { _isChanged |= _uniqueConstraintsFollowDBUniqueConstraints!=value; _uniqueConstraintsFollowDBUniqueConstraints = value;}
		}


		/// <summary>
		/// When set to true (Default), all identifying fields in entities have to have a target field which is also a primary key in the new relational model data after refresh, 
		/// or they'll be cleared from being identifying fields. When set to true, fields which were identifying fields and were cleared due to the previous yet already applied 
		/// rule and which are primary key fields in the new relational model data will be marked as identifying fields again. 
		/// When set to false, identifying fields without a primary key field as target in the new relational model data are left as-is and there aren't any fields marked as identifying fields based on 
		/// primary key fields found in the new relational model data. The value 'Default' means the value in the preferences is used instead.
		/// </summary>
		[Category("Catalog Refresher"), DefaultValue(TriStateBool.Default), Description("When set to true (Default), all identifying fields in entities have to have a target field which is also a primary key in the new relational model data after refresh, or they'll be cleared from being identifying fields. When set to false, identifying fields without a primary key field as target in the new relational model data are left as-is and there aren't any fields marked as identifying fields based on primary key fields found in the new relational model data. The value 'Default' means the value in the preferences is used instead.")]
		public TriStateBool IdentifyingFieldsFollowDBPrimaryKeyConstraints
		{
			get { return _identifyingFieldsFollowDBPrimaryKeyConstraints; }
			set { _isChanged |= _identifyingFieldsFollowDBPrimaryKeyConstraints!=value; _identifyingFieldsFollowDBPrimaryKeyConstraints = value;}
		}



		/// <summary>
		/// Gets or sets if the project properties have been changed. Is set during validation of the properties
		/// </summary>
		[Browsable(false)]
		public bool IsChanged
		{
			get { return _isChanged; }
			set { _isChanged = value; }
		}


		/// <summary>
		/// The pattern for the key in the generated config file under which the connection string for a target database
		/// is stored. A macro is required for this property: {$ProviderName}. This macro is replaced with the short name
		/// in the driver.config of the active driver. This way multiple connection strings can be emitted into the generated
		/// code without name clashes.
		/// </summary>
		[Category("Task performers, General"), DefaultValue(@"ConnectionString.{$ProviderName}"), Description("The pattern for the key in the generated config file under which the connection string for a target database is stored. A macro is required for this property: {$ProviderName}. This macro is replaced with the short name in the driver.config of the active driver. This way multiple connection strings can be emitted into the generated code without name clashes.")]
		public string ConnectionStringKeyNamePattern
		{
			get { return _connectionStringKeyNamePattern; }
			set { _isChanged |= (_connectionStringKeyNamePattern != value); _connectionStringKeyNamePattern = value; }
		}



		/// <summary>
		/// Property for the root namespaces field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Task performers, General"), Description("The initial root namespace to use for code generation.")]
		public string RootNameSpace
		{
			get { return _rootNamespace; }
			set { _isChanged |= (_rootNamespace != value); _rootNamespace = value; }
		}


		/// <summary>
		/// Property for the project name field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Misc"), Description("The name of the project.")]
		public string ProjectName
		{
			get { return _projectName; }
			set { _isChanged |= (_projectName != value); _projectName = value; }
		}


		/// <summary>
		/// Property for the project creator field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Misc"), Description("The name of the person who created this project.")]
		public string ProjectCreator
		{
			get { return _projectCreator; }
			set { _isChanged |= (_projectCreator != value); _projectCreator = value; }
		}


		/// <summary>
		/// Property for the project location directory/filename field in the data structure class.
		/// </summary>
		[Browsable(false)]
		public string ProjectLocationPathFilename
		{
			get { return _projectLocationPathFilename; }
			set { _projectLocationPathFilename = value; }
		}


		/// <summary>
		/// Property for the entity name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(EntityNameStripPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the entity's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. Example: prefix strip pattern tbl_ and suffix strip pattern _dev will form the strip pattern {tbl_}{_dev}.")]
		public string EntityNameStripPattern
		{
			get { return _entityNameStripPattern; }
			set 
			{ 
				_isChanged |=(_entityNameStripPattern != value); _entityNameStripPattern = value; 
			}
		}

		/// <summary>
		/// Property for the typed view name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(TypedViewNameStripPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the typed view's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. Example: prefix strip pattern vw_ and suffix strip pattern _dev will form the strip pattern {vw_}{_dev}.")]
		public string TypedViewNameStripPattern
		{
			get { return _typedViewNameStripPattern; }
			set 
			{ 
				_isChanged |=(_typedViewNameStripPattern != value); _typedViewNameStripPattern = value; 
			}
		}

		/// <summary>
		/// Property for the entity field name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(EntityFieldNameStripPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the entity field's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive.")]
		public string EntityFieldNameStripPattern
		{
			get { return _entityFieldNameStripPattern; }
			set 
			{ 
				_isChanged |=(_entityFieldNameStripPattern != value); _entityFieldNameStripPattern = value; 
			}
		}

		/// <summary>
		/// Property for the typed view name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(TypedViewFieldNameStripPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the typed view field's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive.")]
		public string TypedViewFieldNameStripPattern
		{
			get { return _typedViewFieldNameStripPattern; }
			set 
			{ 
				_isChanged |=(_typedViewFieldNameStripPattern != value); _typedViewFieldNameStripPattern = value; 
			}
		}


		/// <summary>
		/// Property for the stored proc name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(StoredProcNameStripPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the stored procedure's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. Example: prefix strip patterns pr_ and sp_ and suffix strip pattern _dev will form the strip pattern {pr_, sp_}{_dev}.")]
		public string StoredProcNameStripPattern
		{
			get { return _storedProcNameStripPattern; }
			set 
			{ 
				_isChanged |= (_storedProcNameStripPattern != value); _storedProcNameStripPattern = value; 
			}
		}

		/// <summary>
		/// Property for the table valued function name strip prefix string in the data structure class.
		/// </summary>
		[DefaultValue(TvfNameStringPatternDefault), Category("Name construction, Strip patterns"), Description(@"The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the table valued function's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. Example: prefix strip patterns pr_ and sp_ and suffix strip pattern _dev will form the strip pattern {pr_, sp_}{_dev}.")]
		public string TableValuedFunctionNameStripPattern
		{
			get { return _tvfNameStripPattern; }
			set 
			{ 
				_isChanged |= (_tvfNameStripPattern != value); _tvfNameStripPattern = value; 
			}
		}


		/// <summary>
		/// Property for the encoding to use field in the data structure class.
		/// </summary>
		[DefaultValue(EncodingType.Default), Category("Task performers, General"), Description("The encoding to use for text files being written by the generator task performers. Use UTF8 if you use Visual SourceSafe, as Visual SourceSafe can't handle unicoded textfiles.")]
		public EncodingType EncodingToUse
		{
			get { return _encodingToUse; }
			set { _isChanged |= (_encodingToUse != value); _encodingToUse = value; }
		}


		/// <summary>
		/// Retrieve DB Custom properties field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("When set to true, all custom property data of the database objects a new project object is based on will be copied to the object's Custom Properties.")]
		public bool RetrieveDBCustomProperties
		{
			get { return _retrieveDBCustomProperties; }
			set { _isChanged |= (_retrieveDBCustomProperties != value); _retrieveDBCustomProperties = value; }
		}



		/// <summary>
		/// Get / set the uses PascalCasingStyle in generated code field in the data structure class.
		/// </summary>
		[Category("Name construction"), Description("When set to true, all names of new entities, entity fields, typed views etc. will be properly PasCal cased. This means that each character in the name is lowercased, except the first character after each word boundary ('_' or ' ') and the first character. All spaces are always removed. When set to false, the name is left untouched, except for the first character, which will always be UpperCase.")]
		public bool MakeElementNamePascalCasing
		{
			get { return _makeElementNamePascalCasing; }
			set 
			{ 
				bool valueChanged = (_makeElementNamePascalCasing != value); 
				_isChanged |= (valueChanged); 
				_makeElementNamePascalCasing = value; 
				if(valueChanged && _makeElementNamePascalCasing)
				{
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { GeneralNameConstructionSettingChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the remove underscores from generated code field in the data structure class.
		/// </summary>
		[Category("Name construction"), Description("When set to true, all single underscores in names of new entities, entity fields, typed views etc. will be removed. When set to false, the name is left untouched.")]
		public bool RemoveUnderscoresFromElementName
		{
			get { return _removeUnderscoresFromElementName; }
			set 
			{ 
				bool valueChanged = (_removeUnderscoresFromElementName != value); 
				_isChanged |= (valueChanged); 
				_removeUnderscoresFromElementName = value; 
				if(valueChanged && _removeUnderscoresFromElementName)
				{
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { GeneralNameConstructionSettingChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the material to compose the m:n navigator created from between relations field.
		/// </summary>
		[DefaultValue(NavigatorMappedOntoManyToManyPatternDefault), Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for Navigators mapped on m:n relationships. Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, {$IntermediateEntityName} for the name of the intermediate entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P}), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once.")]
		public string NavigatorMappedOntoManyToManyPattern
		{
			get { return _navigatorMappedOntoManyToManyPattern; }
			set 
			{
				bool valueChanged = _navigatorMappedOntoManyToManyPattern != value; 
				_isChanged |= valueChanged; 
				_navigatorMappedOntoManyToManyPattern = value; 
				if(valueChanged)
				{
					PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnManyToManyPattern);
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { NavigatorManyToManyPatternChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the material to compose the 1:1 and m:1 navigator created from relations field.
		/// </summary>
		[DefaultValue(NavigatorMappedOntoOneManyToOnePatternDefault), Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for Navigators mapped on m:1 or 1:1 relationships. Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P} for a pluralized version of the end-entity name), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once.")]
		public string NavigatorMappedOntoOneManyToOnePattern
		{
			get { return _navigatorMappedOntoOneManyToOnePattern; }
			set 
			{
				bool valueChanged = _navigatorMappedOntoOneManyToOnePattern != value; 
				_isChanged |= valueChanged; 
				_navigatorMappedOntoOneManyToOnePattern = value; 
				if(valueChanged)
				{
					PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnOneManyToOnePattern);
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { NavigatorOneManyToOnePatternChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the material to compose the 1:n navigator created from relations field which translates to a collection in the end entity referred to is a set-set relationship.
		/// </summary>
		[DefaultValue(NavigatorMappedOntoOneToManyPatternDefault), Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for Navigators mapped on 1:n relationships. Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P}), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once.")]
		public string NavigatorMappedOntoOneToManyPattern
		{
			get { return _navigatorMappedOntoOneToManyPattern; }
			set 
			{
				bool valueChanged = (_navigatorMappedOntoOneToManyPattern != value); 
				_isChanged |= valueChanged; 
				_navigatorMappedOntoOneToManyPattern = value; 
				if(valueChanged)
				{
					PrecalculatePatternFragmentPresence(FieldNamePatternType.FieldMappedOnOneToManyPattern);
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { NavigatorOneToManyPatternChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the Clean Up VS.NET projects field in the data structure class.
		/// </summary>
		[Category("Task performers, General"), Description("When set to true, the VS.NET project file task performer will first remove all references to files which were generated by EldeRia Pro from an existing VS.NET project file, before adding the files generated. Default is true.")]
		public bool CleanUpVsNetProjects
		{
			get { return _cleanUpVsNetProjects; }
			set { _isChanged |= (_cleanUpVsNetProjects != value); _cleanUpVsNetProjects = value; }
		}


		/// <summary>
		/// When set to true (default: false), the time the last generation cycle for a project took place is stored inside the project. This will make
		/// the project 'changed' after every generation cycle, which could influence sourcecontrol behavior if you store the .elderiaproj file
		/// in a sourcecontrol system.
		/// </summary>
		[Category("Task performers, General"), Description("When set to true (default: false), the time the last generation cycle for a project took place is stored inside the project. This will make the project 'changed' after every generation cycle, which could influence sourcecontrol behavior if you store the .elderiaproj file in a sourcecontrol system.")]
		public bool StoreTimeLastGeneratedIntoProject
		{
			get { return _storeTimeLastGeneratedIntoProject; }
			set { _isChanged |= (_storeTimeLastGeneratedIntoProject != value); _storeTimeLastGeneratedIntoProject = value; }
		}


		/// <summary>
		/// Property for the FailCodeGenerationOnWriteError field in the data structure class.
		/// </summary>
		[Category("Task performers, General"), Description("When set to true (default is false), the code generator engines of EldeRia Pro will throw a GeneratorAbortException to terminate the code generation cycle if a write error occurs. A write error is generated when the target file exists and is readonly and failwhenexistent is false for the executing task.")]
		public bool FailCodeGenerationOnWriteError
		{
			get { return _failCodeGenerationOnWriteError; }
			set { _isChanged |= (_failCodeGenerationOnWriteError != value); _failCodeGenerationOnWriteError = value; }
		}


		/// <summary>
		/// Property for the AdditionalTasksFolder field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Designer behavior"), Editor(typeof(FolderNameEditor), typeof(UITypeEditor)), Description(@"If specified, EldeRia Pro will look for *.tasks/*.platform/*.presets files in this folder as well, besides the default Tasks folder. Specify the folder with full path or if you want to make the path relative to the project location, specify the path as a relative path. A relative path starts with '.' or with '..' (without the quotes). If you don't want to use an additional folder, leave it empty.")]
		public string AdditionalTasksFolder
		{
			get { return _additionalTasksFolder; }
			set { _isChanged |= (_additionalTasksFolder != value); _additionalTasksFolder = value; }
		}


		/// <summary>
		/// Property for the AdditionalTaskPerformerFolder field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Designer behavior"), Editor(typeof(FolderNameEditor), typeof(UITypeEditor)), Description("If specified, EldeRia Pro will look for taskperformer assemblies in this folder as well, besides the default taskperformer folder. Specify the folder with full path or if you want to make the path relative to the project location, specify the path as a relative path. A relative path starts with '.' or with '..' (without the quotes). If you don't want to use an additional folder, leave it empty.")]
		public string AdditionalTaskPerformerFolder
		{
			get { return _additionalTaskPerformerFolder; }
			set { _isChanged |= (_additionalTaskPerformerFolder != value); _additionalTaskPerformerFolder = value; }
		}


		/// <summary>
		/// Property for the AdditionalTemplatesFolder field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Designer behavior"), Editor(typeof(FolderNameEditor), typeof(UITypeEditor)), Description(@"If specified, EldeRia Pro will look for templateGroups.config/*.language/*.templatebindings/*.frameworksettings files in this folder as well, besides the default Templates folder and the additional templates folder defined in the EldeRia Pro preferences. Specify the folder with full path or if you want to make the path relative to the project location, specify the path as a relative path. A relative path starts with '.' or with '..' (without the quotes). If you don't want to use an additional folder, leave it empty.")]
		public string AdditionalTemplatesFolder
		{
			get { return _additionalTemplatesFolder; }
			set { _isChanged |= (_additionalTemplatesFolder != value); _additionalTemplatesFolder = value; }
		}


		/// <summary>
		/// Property for the AdditionalTypeConverterFolder field in the data structure class.
		/// </summary>
		[DefaultValue(""), Category("Designer behavior"), Editor(typeof(FolderNameEditor), typeof(UITypeEditor)), Description("If specified, EldeRia Pro will look for assemblies with TypeConverter classes in this folder as well as .typeimports files, besides only in the default TypeConverterRootFolder folder defined in the EldeRia Pro config file. Specify the folder with full path or if you want to make the path relative to the project location, specify the path as a relative path. A relative path starts with '.' or with '..' (without the quotes). If you don't want to use an additional TypeConverter folder, leave it empty.")]
		public string AdditionalTypeConverterFolder
		{
			get { return _additionalTypeConverterFolder; }
			set { _isChanged |= (_additionalTypeConverterFolder != value); _additionalTypeConverterFolder = value; }
		}


		/// <summary>
		/// Property for the AutoAssignTypeConverterToFieldMapping field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("When set to true, the Type Conversion Definitions in the project are searched for a matching Type Converter for the mapping of a field and if found the Type Converter is assigned automatically to the field's mapping. Used during reverse engineering, relational model data refresh, forward mapping to new fields and forward mapping to existing fields. Default is false. ")]
		public bool AutoAssignTypeConverterToFieldMapping
		{
			get { return _autoAssignTypeConverterToFieldMapping; }
			set { _isChanged |= (_autoAssignTypeConverterToFieldMapping != value); _autoAssignTypeConverterToFieldMapping = value; }
		}


		/// <summary>
		/// Get / set the field mapped on related field pattern
		/// </summary>
		[DefaultValue(FieldMappedOntoRelatedFieldPatternDefault), Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for Fields mapped onto a related field. Pattern elements can be: {$RelatedEntityName} for the name of the related entity which contains the mapped related field and {$RelatedFieldName} for the name of the field in the related entity which is mapped by the field mapped onto a related field. You can also specify any literal text. An element can be mentioned more than once.")]
		public string FieldMappedOntoRelatedFieldPattern
		{
			get { return _fieldMappedOntoRelatedFieldPattern; }
			set 
			{
				bool valueChanged = (_fieldMappedOntoRelatedFieldPattern != value); 
				_isChanged |= valueChanged; 
				_fieldMappedOntoRelatedFieldPattern = value; 
				if(valueChanged)
				{
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { ForfPatternChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the foreign key field pattern
		/// </summary>
		[DefaultValue(ForeignKeyFieldPatternDefault), Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for Foreign Key fields in entities. Pattern elements can be: {$NavigatorName} for the navigator name mapped onto the relationship used, {$RelatedFieldName} for the field referred to by the foreign key field (the PK field) and {$RelatedEntityName} for the name of the related entity (the PK side). You can also specify any literal text. An element can be mentioned more than once.")]
		public string ForeignKeyFieldPattern
		{
			get { return _foreignKeyFieldPattern; }
			set 
			{
				bool valueChanged = (_foreignKeyFieldPattern != value);
				_isChanged |= valueChanged; 
				_foreignKeyFieldPattern = value;
				if(valueChanged)
				{
					AddWorkItemToWorkCollector(new NameConstructionChangePropagator() { ForeignKeyPatternChanged = true });
				}
			}
		}


		/// <summary>
		/// Property for the sequence pattern
		/// </summary>
		[DefaultValue(SequencePatternDefault), Category("Relational model data element construction, Name patterns"), Description(@"The pattern which is used to construct the names for sequence objects in the relational model data using auto-mapping functionality. Pattern elements can be: {$EntityName} for the name of the entity containing the identifying field which is sequenced and {$FieldName} for the name of the field which is sequenced. You can also specify any literal text. An element can be mentioned more than once.")]
		public string SequencePattern
		{
			get { return _sequencePattern; }
			set { _isChanged |= (_sequencePattern != value); _sequencePattern = value; }
		}


		/// <summary>
		/// Get / set the abbreviations dictionary field
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> Abbreviations
		{
			get { return _abbreviations; }
			set { _abbreviations = value ?? new Dictionary<string, string>(); }
		}


		/// <summary>
		/// Property for the FragmentsPerPattern field in the data structure class.
		/// </summary>
		[Browsable(false)]
		internal MultiValueDictionary<FieldNamePatternType, FieldNamePatternMacroType> FragmentsPerPattern
		{
			get { return _fragmentsPerPattern; }
		}


		/// <summary>
		/// Property for the AutoAddManyToManyRelationships field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("When set to true, the designer will automatically add new m:n relationships it detects during the reverse engineering process of entities from relational model data. Default is false.")]
		public bool AutoAddManyToManyRelationships
		{
			get { return _autoAddManyToManyRelationships; }
			set { _isChanged |= (_autoAddManyToManyRelationships != value); _autoAddManyToManyRelationships = value; }
		}

		/// <summary>
		/// Property for the SyncRelationalModelDataElementNameAfterRename field in the data structure class.
		/// </summary>
		[DefaultValue(TriStateBool.Default), Category("Designer behavior"), Description("When set to true, the designer will automatically synchronize a table name or table field name with its mapped project element if the project element is manually renamed in the designer. 'Default' means it will use the setting value from the preferences.")]
		public TriStateBool SyncRelationalModelDataElementNameAfterRename
		{
			get { return _syncRelationalModelDataElementNameAfterRename; }
			set { _isChanged |= (_syncRelationalModelDataElementNameAfterRename != value); _syncRelationalModelDataElementNameAfterRename = value; }
		}


		/// <summary>
		/// Property for the ReflectNullabilityOfElementFieldInTargetField field in the data structure class.
		/// </summary>
		[DefaultValue(TriStateBool.Default), Category("Designer behavior"), Description("When set to true, the designer will change the nullable flag on a target field based on the IsOptional value of the model field. 'Default' means it will use the setting value from the preferences.")]
		public TriStateBool ReflectNullabilityOfElementFieldInTargetField
		{
			get { return _reflectNullabilityOfElementFieldInTargetField; }
			set { _isChanged |= (_reflectNullabilityOfElementFieldInTargetField != value); _reflectNullabilityOfElementFieldInTargetField = value; }
		}

		/// <summary>
		/// Property for the RelationalModelDataElementNameCasingCaseSensitiveDBs field in the data structure class.
		/// </summary>
		[DefaultValue(RelationalModelDataElementNameCasingType.AsProjectElement), Category("Relational model data element construction"), Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. Ignored on case-insensitive databases. AllUpperCase means all characters are upper-cased. AllLowerCase means all characters are lower-cased, AsProjectElement will use the name of the project element as-is.")]
		public RelationalModelDataElementNameCasingType RelationalModelDataElementNameCasingCaseSensitiveDBs
		{
			get { return _relationalModelDataElementNameCasingCaseSensitiveDBs; }
			set { _isChanged |= (_relationalModelDataElementNameCasingCaseSensitiveDBs != value); _relationalModelDataElementNameCasingCaseSensitiveDBs = value; }
		}


		/// <summary>
		/// Property for the InsertUnderscoreAtWordBreakCaseSensitiveDBs field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. Ignored on case-insensitive databases. When set to true, an underscore is inserted at word breaks. Default is false.")]
		public bool InsertUnderscoreAtWordBreakCaseSensitiveDBs
		{
			get { return _insertUnderscoreAtWordBreakCaseSensitiveDBs; }
			set { _isChanged |= (_insertUnderscoreAtWordBreakCaseSensitiveDBs != value); _insertUnderscoreAtWordBreakCaseSensitiveDBs = value; }
		}


		/// <summary>
		/// Property for the RelationalModelDataElementNameCasingCaseInsensitiveDBs field in the data structure class.
		/// </summary>
		[DefaultValue(RelationalModelDataElementNameCasingType.AsProjectElement), Category("Relational model data element construction"), Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. Ignored on case-sensitive databases. AllUpperCase means all characters are upper-cased. AllLowerCase means all characters are lower-cased, AsProjectElement will use the name of the project element as-is.")]
		public RelationalModelDataElementNameCasingType RelationalModelDataElementNameCasingCaseInsensitiveDBs
		{
			get { return _relationalModelDataElementNameCasingCaseInsensitiveDBs; }
			set { _isChanged |= (_relationalModelDataElementNameCasingCaseInsensitiveDBs != value); _relationalModelDataElementNameCasingCaseInsensitiveDBs = value; }
		}


		/// <summary>
		/// Property for the InsertUnderscoreAtWordBreakCaseInsensitiveDBs field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. Ignored on case-sensitive databases. When set to true, an underscore is inserted at word breaks. Default is false.")]
		public bool InsertUnderscoreAtWordBreakCaseInsensitiveDBs
		{
			get { return _insertUnderscoreAtWordBreakCaseInsensitiveDBs; }
			set { _isChanged |= (_insertUnderscoreAtWordBreakCaseInsensitiveDBs != value); _insertUnderscoreAtWordBreakCaseInsensitiveDBs = value; }
		}


		/// <summary>
		/// Property for the ExcludableOrphanedElementDetectedAction field in the data structure class.
		/// </summary>
		[DefaultValue(ExcludableOrphanedElementDetectedActionType.RaiseWarning), Category("Validation / Relational model data adjustment"), Description(@"The action to perform when the system detects an 'orphaned' excludable relational model data element (element which is not a mapping target). If the specified value isn't applicable for the specific element, ExcludeFromProject is used instead.")]
		public ExcludableOrphanedElementDetectedActionType ExcludableOrphanedElementDetectedAction
		{
			get { return _excludableOrphanedElementDetectedAction; }
			set { _isChanged |= (_excludableOrphanedElementDetectedAction != value); _excludableOrphanedElementDetectedAction = value; }
		}


		/// <summary>
		/// Property for the NonExcludableOrphanedElementDetectedAction field in the data structure class.
		/// </summary>
		[DefaultValue(NonExcludableOrphanedElementDetectedActionType.RaiseWarning), Category("Validation / Relational model data adjustment"), Description(@"The action to perform when the system detects an 'orphaned' non-excludable relational model data element (element which is not a mapping target). If the specified value isn't applicable for the specific element, RaiseError is used instead.")]
		public NonExcludableOrphanedElementDetectedActionType NonExcludableOrphanedElementDetectedAction
		{
			get { return _nonExcludableOrphanedElementDetectedAction; }
			set { _isChanged |= (_nonExcludableOrphanedElementDetectedAction != value); _nonExcludableOrphanedElementDetectedAction = value; }
		}


		/// <summary>
		/// Property for the PreferVariableLengthTypes field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When set to true (default), the designer will, when creating a relational model data field element, prefer variable length database types (e.g. varchar, varbinary) over fixed length database types (e.g. char, binary), when more than one database type matches the model element's .NET type. When set to false, fixed length database types are prefered.")]
		public bool PreferVariableLengthTypes
		{
			get { return _preferVariableLengthTypes; }
			set { _isChanged |= (_preferVariableLengthTypes != value); _preferVariableLengthTypes = value; }
		}


		/// <summary>
		/// Property for the PreferNaturalCharacterTypes field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When set to true (default), the designer will, when creating a relational model data field element, prefer natural character database types (e.g. nvarchar, nchar) over normal character database types (e.g. char, varchar), when more than one database type matches the model element's .NET type.. When set to false, normal character database types are prefered.")]
		public bool PreferNaturalCharacterTypes
		{
			get { return _preferNaturalCharacterTypes; }
			set { _isChanged |= (_preferNaturalCharacterTypes != value); _preferNaturalCharacterTypes = value; }
		}


		/// <summary>
		/// Property for the PreferDecimalOverCurrencyTypes field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When set to true (default), the designer will, when creating a relational model data field element, prefer the decimal type (if present / supported) over currency / money types (if present / supported), when more than one database type matches the model element's .NET type.. When set to false, currency / money types are prefered.")]
		public bool PreferDecimalOverCurrencyTypes
		{
			get { return _preferDecimalOverCurrencyTypes; }
			set { _isChanged |= (_preferDecimalOverCurrencyTypes != value); _preferDecimalOverCurrencyTypes = value; }
		}


		/// <summary>
		/// Property for the PreferSystemSequencesOverSchemaSequencesIfApplicable field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("When set to true (default), the designer will choose system sequences for identity fields instead of creating new / picking existing schema sequences, if schema sequences are supported by the database type. If the database type only supports one type of sequence, that type is chosen regardless of the value of this setting.")]
		public bool PreferSystemSequencesOverSchemaSequencesIfApplicable
		{
			get { return _preferSystemSequencesOverSchemaSequencesIfApplicable; }
			set { _isChanged |= (_preferSystemSequencesOverSchemaSequencesIfApplicable != value); _preferSystemSequencesOverSchemaSequencesIfApplicable = value; }
		}


		/// <summary>
		/// Property for the SetGroupNameAfterSchemaName field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("When set to true (default), the designer will automatically set the group name of new elements to the name of the schema the target element is located in. If the target database has a default schema name (e.g. 'dbo'), the default schema name is converted to the empty string for the group name. If the target database doesn't use schemas, this setting is ignored.")]
		public bool SetGroupNameAfterSchemaName
		{
			get { return _setGroupNameAfterSchemaName; }
			set { _isChanged |= (_setGroupNameAfterSchemaName != value); _setGroupNameAfterSchemaName = value; }
		}


		/// <summary>
		/// Property for the AutoAssignSequencesToIntegerPks field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("When set to true (default), the designer will for every auto-mapping action try to assign a sequence to every integer typed identifying field, if the identifying field is the only field for the entity, it's not a foreign key field and not inherited. If no sequence could be found and the target database supports user sequences, a new sequence will be created, using SequencePattern.")]
		public bool AutoAssignSequencesToIntegerPks
		{
			get { return _autoAssignSequencesToIntegerPks; }
			set { _isChanged |= (_autoAssignSequencesToIntegerPks != value); _autoAssignSequencesToIntegerPks = value; }
		}


		/// <summary>
		/// Property for the GroupUsage field in the data structure class.
		/// </summary>
		[DefaultValue(GroupUsageType.AsVisualGroupingMechanism), Category("Designer behavior"), Description("This setting controls how the grouping functionality of the designer is used with respect to the generated output: solely as visual grouping construct (default) (so all elements in the entire project are seen as one project) or as separate projects (one per group). If you choose to see groups as separate projects, validation will verify that there are no ties between groups whatsoever and will report errors if there are. If you choose to see groups as a visual grouping construct only, validation will verify if there are duplicately named elements among groups and will report errors if there are.")]
		public GroupUsageType GroupUsage
		{
			get { return _groupUsage; }
			set { _isChanged |= (_groupUsage != value); _groupUsage = value; }
		}


		/// <summary>
		/// Property for the FkFieldsAreNamedAfterTargetField field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("When set to true (default), the name of a foreign key field in an entity created through reverse engineering, is created from the target field of the foreign key field. When set to false, the ForeignKeyFieldPattern is used to construct the name for the foreign key field.")]
		public bool FkFieldsAreNamedAfterTargetField
		{
			get { return _fkFieldsAreNamedAfterTargetField; }
			set { _isChanged |= (_fkFieldsAreNamedAfterTargetField != value); _fkFieldsAreNamedAfterTargetField = value; }
		}


		/// <summary>
		/// Property for the UseCustomFieldOrderingOnNewElements field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("If true (default is false), it will initialize the FieldIndexes of fields created through reverse engineering (database-first scenarios) and when fields are added to a new entity / valuetype (model-first scenarios). In database-first scenarios, field indexes will be set to the ordinal of the target field. In model-first scenarios, the field added will get as field index the highest existing index in the element + 1. In model-first scenarios, if there are already fields in the element and the element doesn't have any field ordering, field indexes of new fields are not set.")]
		public bool UseCustomFieldOrderingOnNewElements
		{
			get { return _useCustomFieldOrderingOnNewElements; }
			set { _isChanged |= (_useCustomFieldOrderingOnNewElements != value); _useCustomFieldOrderingOnNewElements = value; }
		}


		/// <summary>
		/// Property for the ResetFieldOrderBasedOnTargetOrderAtRefresh field in the data structure class.
		/// </summary>
		[Category("Catalog Refresher"), Description("If true (default is false), it will reset field indexes of all fields mapped to a target field in the refreshed catalog(s) to the ordinal of the target field, whether the field has a field index set to a value of 0 or higher or not. Use this setting to keep your field indexes in sync with the target database field indexes. If you have mapped your entities to multiple database types (e.g. Oracle and SQL Server), it's recommended to keep this setting set to false, as the order of the table/view fields can be different in each database system. A new project inherits the preferences setting.")]
		public bool ResetFieldOrderBasedOnTargetOrderAtRefresh
		{
			get { return _resetFieldOrderBasedOnTargetOrderAtRefresh; }
			set { _isChanged |= (_resetFieldOrderBasedOnTargetOrderAtRefresh != value); _resetFieldOrderBasedOnTargetOrderAtRefresh = value; }
		}


		/// <summary>
		/// Property for the TargetPerEntityEdgesRequireBackingFkConstraint field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("If true (default), the designer will require that every inheritance ‘edge’ between a subtype and a supertype in a hierachy of type TargetPerEntity has a backing foreign key constraint in the relational model data (if supertype and subtype are mapped both mapped onto tables in the same catalog). Only set this to false in the situation when you need to define a TPE hierarchy and can’t add new foreign key constraints.")]
		public bool TargetPerEntityEdgesRequireBackingFkConstraint
		{
			get { return _targetPerEntityEdgesRequireBackingFkConstraint; }
			set { _isChanged |= (_targetPerEntityEdgesRequireBackingFkConstraint != value); _targetPerEntityEdgesRequireBackingFkConstraint = value; }
		}


		/// <summary>
		/// Property for the SetSchemaNameAfterGroupName field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction"), Description("If true (default), an automatically created table will have its schema name set after the group name the entity is in. Otherwise the schema name will be set to the default schema name.")]
		public bool SetSchemaNameAfterGroupName
		{
			get { return _setSchemaNameAfterGroupName; }
			set { _isChanged |= (_setSchemaNameAfterGroupName != value); _setSchemaNameAfterGroupName = value; }
		}


		/// <summary>
		/// Property for the TypedViewMappedOnResultsSetPattern field in the data structure class.
		/// </summary>
		[Category("Name construction, Name patterns"), Description(@"The pattern which is used to construct the names for typed views which are mapped onto resultsets of stored procedures or table valued functions. Pattern elements can be: {$ResultsetName} for the name of the name of the resultset {$ProcFunctionName} for the name of the stored procedure or function name returning the resultset the typed view is mapped on. {$ResultsetName} is ignored if the procedure or function has just one resultset. You can also specify any literal text. An element can be mentioned more than once.")]
		public string TypedViewMappedOnResultsetPattern
		{
			get { return _typedViewMappedOnResultsetPattern; }
			set { _isChanged |= (_typedViewMappedOnResultsetPattern != value); _typedViewMappedOnResultsetPattern = value; }
		}


		/// <summary>
		/// Property for the DefaultRelationshipUpdateRuleAction field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("This setting controls the default value for the Update Rule Action for new relationships. Update Rule and Delete Rule are used for cascade settings on the backing foreign key constraint (if applicable). Default: NoAction.")]
		public ForeignKeyRuleAction DefaultRelationshipUpdateRuleAction
		{
			get { return _defaultUpdateRuleAction; }
			set { _isChanged |= (_defaultUpdateRuleAction != value); _defaultUpdateRuleAction = value; }
		}
		

		/// <summary>
		/// Property for the DefaultRelationshipDeleteRuleAction field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("This setting controls the default value for the Delete Rule Action for new relationships. Update Rule and Delete Rule are used for cascade settings on the backing foreign key constraint (if applicable). Default: Cascade.")]
		public ForeignKeyRuleAction DefaultRelationshipDeleteRuleAction
		{
			get { return _defaultDeleteRuleAction; }
			set { _isChanged |= (_defaultDeleteRuleAction != value); _defaultDeleteRuleAction = value; }
		}


		/// <summary>
		/// Property for the UniqueConstraintPattern field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction, Name patterns"), Description(@"The pattern which is used to construct the names for unique constraint objects in the relational model data. Pattern elements can be: {$TableName} for the name of the table the unique constraint is part of, {$Guid} for a guid value to ensure a unique name, {$FieldNames} for the names of the table fields, in ordinal order, which are part of the unique constraint. You can also specify any literal text. An element can be mentioned more than once.")]
		public string UniqueConstraintPattern
		{
			get { return _uniqueConstraintPattern; }
			set { _isChanged |= (_uniqueConstraintPattern != value); _uniqueConstraintPattern = value; }
		}


		/// <summary>
		/// Property for the ForeignKeyConstraintPattern field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction, Name patterns"), Description(@"The pattern which is used to construct the names for foreign key constraint objects in the relational model data. Pattern elements can be: {$TableName} for the name of the table the foreign key constraint is part of, {$Guid} for a guid value, to ensure a unique name, {$FieldNames} for the names of the table fields, in ordinal order, which form the foreign key, {$PkTableName} for the name of the primary key side table in the foreign key constraint. You can also specify any literal text. An element can be mentioned more than once.")]
		public string ForeignKeyConstraintPattern
		{
			get { return _foreignKeyConstraintPattern; }
			set { _isChanged |= (_foreignKeyConstraintPattern != value); _foreignKeyConstraintPattern = value; }
		}


		/// <summary>
		/// Property for the PrimaryKeyConstraintPattern field in the data structure class.
		/// </summary>
		[Category("Relational model data element construction, Name patterns"), Description(@"The pattern which is used to construct the names for primary key constraint objects in the relational model data. Pattern elements can be: {$TableName} for the name of the table the primary key constraint is part of, {$Guid} for a guid value to ensure a unique name, {$FieldNames} for the names of the table fields, in ordinal order, which are part of the primary key constraint. You can also specify any literal text. An element can be mentioned more than once.")]
		public string PrimaryKeyConstraintPattern
		{
			get { return _primaryKeyConstraintPattern; }
			set { _isChanged |= (_primaryKeyConstraintPattern != value); _primaryKeyConstraintPattern = value; }
		}


		/// <summary>
		/// Property for the SingularizeElementNames field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("When set to true, the name for a new model element which is derived from the relational model element (e.g. table) it is reverse engineered from, is singularized. Example: a new entity reverse engineered from the table 'Customers' will be called 'Customer'. Default is true.")]
		public bool SingularizeElementNames
		{
			get { return _singularizeElementNames; }
			set { _isChanged |= (_singularizeElementNames != value); _singularizeElementNames = value; }
		}


		/// <summary>
		/// Property for the EntityActionCombinationDefaultForTable field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("The default action combination for an entity mapping if the mapping target is a table. Default is CreateRetrieveUpdateDelete. Not all supported target frameworks support all available values. Please consult the EldeRia Pro documentation on the used target framework for the supported values of that framework regarding table targets. If a framework doesn't support a value, it's ignored.")]
		public ActionCombinationType EntityActionCombinationDefaultForTable
		{
			get { return _entityActionCombinationDefaultForTable; }
			set { _isChanged |= (_entityActionCombinationDefaultForTable != value); _entityActionCombinationDefaultForTable = value; }
		}


		/// <summary>
		/// Property for the EntityActionCombinationDefaultForView field in the data structure class.
		/// </summary>
		[Category("Designer behavior"), Description("The default action combination for an entity mapping if the mapping target is a view. Default is Retrieve. Not all supported target frameworks support all available values. Please consult the EldeRia Pro documentation on the used target framework for the supported values of that framework regarding table targets. If a framework doesn't support a value, it's ignored.")]
		public ActionCombinationType EntityActionCombinationDefaultForView
		{
			get { return _entityActionCombinationDefaultForView; }
			set { _isChanged |= (_entityActionCombinationDefaultForView != value); _entityActionCombinationDefaultForView = value; }
		}


		/// <summary>
		/// Property for the SequenceNameMatchingPattern field in the data structure class.
		/// </summary>
		[Category("Reverse engineering"), Description("The pattern which is used to find a sequence for a numeric primary key field which is being reverse engineered to an entity field. The pattern is used to construct the name of the sequence to find. Pattern elements can be: {$TableName} for the name of the table the field is in and {$FieldName} for the name of the field which is sequenced. You can also specify any literal text. An element can be mentioned more than once.")]
		public string SequenceNameMatchingPattern
		{
			get { return _sequenceNameMatchingPattern; }
			set { _isChanged |= (_sequenceNameMatchingPattern != value); _sequenceNameMatchingPattern = value; }
		}

		#endregion
	}
}
