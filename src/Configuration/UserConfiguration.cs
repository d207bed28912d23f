using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Configuration;
using System.Xml;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Class which encapsulates the serializable Preferences data. An instance of this object is stored globally in the application.
	/// </summary>
	[Serializable]
	[DefaultProperty("AddNewElementsAfterRefresh"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.MaintainabilityRules", "CA1053")]
	public class UserConfiguration : ISerializableToXml
	{
		/// <summary>
		/// CTor.
		/// </summary>
		public UserConfiguration()
		{
			this.VsNetXsdFolder					= @"C:\Program Files\Microsoft Visual Studio 10.0\Xml\Schemas\";
			this.PreferredProjectFolder			= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "EldeRia Pro Projects");
			this.EntityNameStripPattern			= "{tbl_}{}";
			this.TypedViewNameStripPattern		= "{vw_}{}";
			this.StoredProcNameStripPattern		= "{pr_, sp_}{}";
			this.EntityFieldNameStripPattern	= "{}{}";
			this.TypedViewFieldNameStripPattern	= "{}{}";
			this.TableValuedFunctionNameStripPattern = "{fn_, pr_, sp_}{}";
			this.VerboseApplicationOutput		= true;
			this.PreferredNamespacePrefix		= "";
			this.EncodingToUse					= EncodingType.UTF8;
			this.RetrieveDBCustomProperties		= false;
			this.RemoveUnderscoresFromElementName = true;
			this.MakeElementNamePascalCasing	= true;
			this.NavigatorMappedOntoManyToManyPattern	= "{$EndEntityName}CollectionVia{$IntermediateEntityName$S}";
			this.NavigatorMappedOntoOneManyToOnePattern	= "{$EndEntityName$S}";
			this.NavigatorMappedOntoOneToManyPattern	= "{$EndEntityName$P}";
			this.FieldMappedOntoRelatedFieldPattern		= "{$RelatedFieldName}";
			this.ForeignKeyFieldPattern			= "{$NavigatorName}{$RelatedFieldName}";
			this.CreateBackupBeforeRefresh		= true;
			this.SyncMappedElementNamesAfterRefresh		= false;
			this.SyncRenamedMappedElementNamesAfterRefresh	= false;
			this.UpdateCustomPropertiesAfterRefresh		= false;
			this.ShowReportAfterRefresh			= true;
			this.AddNewElementsAfterRefresh		= false;
			this.ConfirmDesignerClose			= false;
			this.ProjectExplorerOpenElementOnDoubleClick = false;
			this.ChangedElementForeColor		= Color.DarkSlateGray;
			this.ChangedElementBackColor		= Color.OldLace;
			this.CreateBackupBeforeRunningPlugin = true;
			this.AddNewViewsAsEntitiesAfterRefresh = false;
			this.ShowReportAfterCodeGeneration	= true;
			this.CleanUpVsNetProjects			= true;
			this.AddNewFieldsAfterRefresh		= true;
			this.AutoAssignTypeConverterToFieldMapping	= false;
			this.FailCodeGenerationOnWriteError	= false;
			this.DriverCommandTimeout			= 30;
			this.DefaultBackupFolder			= ".\\";
			this.AdditionalPluginsFolder		= string.Empty;
			this.AdditionalTasksFolder			= string.Empty;
			this.AdditionalTemplatesFolder		= string.Empty;
			this.StoreTimeLastGeneratedIntoProject = false;
			this.HideForeignKeyFieldsInEditor	= false;
			this.AutoAddManyToManyRelationships	= false;
			this.IdentifyingFieldsFollowDBPrimaryKeyConstraints = true;
			this.RelationshipsFollowDBForeignKeyConstraints = true;
			this.UniqueConstraintsFollowDBUniqueConstraints = true;
			this.RemoveUnmappedElementsAfterRefresh = false;
			this.SyncRelationalModelDataElementNameAfterRename = false;
			this.RelationalModelDataElementNameCasingCaseSensitiveDBs	= RelationalModelDataElementNameCasingType.AsProjectElement;
			this.InsertUnderscoreAtWordBreakCaseSensitiveDBs = false;
			this.RelationalModelDataElementNameCasingCaseInsensitiveDBs	= RelationalModelDataElementNameCasingType.AsProjectElement;
			this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs = false;
			this.WordWrap = false;
			this.TextEditorFont = new System.Drawing.Font("Courier New", 9.0f);
			this.AlwaysLoadLptSourceCode					= false;
			this.ExcludableOrphanedElementDetectedAction	= ExcludableOrphanedElementDetectedActionType.RaiseWarning;
			this.NonExcludableOrphanedElementDetectedAction = NonExcludableOrphanedElementDetectedActionType.RaiseWarning;
			this.PreferDecimalOverCurrencyTypes = true;
			this.PreferNaturalCharacterTypes = true;
			this.PreferVariableLengthTypes = true;
			this.SearchQueryDefaultLanguage = SearchQueryLanguageType.CSharp;

			this.SetGroupNameAfterSchemaName = true;
			this.AutoAssignSequencesToIntegerPks = true;
			this.SequencePattern = "SEQ_{$EntityName}";
			this.ShowReportAfterAutoMap = true;
			this.GroupUsage = GroupUsageType.AsVisualGroupingMechanism;
			this.LengthPrecisionScaleFollowDBLengthPrecisionScale = true;
			this.FkFieldsAreNamedAfterTargetField = true;
			this.CreateBackupBeforeImport = true;
			this.UseCustomFieldOrderingOnNewElements = false;
			this.ResetFieldOrderBasedOnTargetOrderAtRefresh = false;
			this.TargetPerEntityEdgesRequireBackingFkConstraint = true;
			this.ExpandGroupNodesOnProjectLoad = true;
			this.SetSchemaNameAfterGroupName = true;
			this.ShowHomeTabOnStartup = true;
			this.ReflectNullabilityOfElementFieldInTargetField = false;
			this.TypedViewMappedOnResultsetPattern = "{$ProcFunctionName}{$ResultsetName}Result";
			this.DefaultRelationshipDeleteRuleAction = ForeignKeyRuleAction.Cascade;
			this.DefaultRelationshipUpdateRuleAction = ForeignKeyRuleAction.NoAction;
			this.PreferSystemSequencesOverSchemaSequencesIfApplicable = true;
			this.UniqueConstraintPattern = "UC_{$Guid}";
			this.ForeignKeyConstraintPattern = "FK_{$Guid}";
			this.PrimaryKeyConstraintPattern = "PK_{$Guid}";
			this.SingularizeElementNames = true;
			this.EntityActionCombinationDefaultForTable = ActionCombinationType.CreateRetrieveUpdateDelete;
			this.EntityActionCombinationDefaultForView = ActionCombinationType.Retrieve;
			this.SequenceNameMatchingPattern = "SEQ_{$TableName}";
			this.UseCurrentCultureForNameSorting = true;
		}


		/// <summary>
		/// Creates a one-level deep clone of this object and returns it.
		/// </summary>
		/// <returns>instance of this object</returns>
		public UserConfiguration ShallowClone()
		{
			return this.MemberwiseClone() as UserConfiguration;
		}
		
		
		/// <summary>
		/// Creates a new instance with the settings of this object copied into it.
		/// </summary>
		public UserConfiguration Clone()
		{
			UserConfiguration toReturn = new UserConfiguration();
			toReturn.EntityNameStripPattern = this.EntityNameStripPattern;
			toReturn.EntityFieldNameStripPattern = this.EntityFieldNameStripPattern;
			toReturn.PreferredNamespacePrefix = this.PreferredNamespacePrefix;
			toReturn.StoredProcNameStripPattern = this.StoredProcNameStripPattern;
			toReturn.TypedViewNameStripPattern = this.TypedViewNameStripPattern;
			toReturn.TypedViewFieldNameStripPattern = this.TypedViewFieldNameStripPattern;
			toReturn.VerboseApplicationOutput = this.VerboseApplicationOutput;
			toReturn.PreferredProjectFolder = this.PreferredProjectFolder;
			toReturn.NavigatorMappedOntoManyToManyPattern = this.NavigatorMappedOntoManyToManyPattern;
			toReturn.NavigatorMappedOntoOneManyToOnePattern = this.NavigatorMappedOntoOneManyToOnePattern;
			toReturn.MakeElementNamePascalCasing = this.MakeElementNamePascalCasing;
			toReturn.RemoveUnderscoresFromElementName = this.RemoveUnderscoresFromElementName;
			toReturn.EncodingToUse = this.EncodingToUse;
			toReturn.RetrieveDBCustomProperties = this.RetrieveDBCustomProperties;
			toReturn.CreateBackupBeforeRefresh	= this.CreateBackupBeforeRefresh;
			toReturn.SyncMappedElementNamesAfterRefresh	= this.SyncMappedElementNamesAfterRefresh;
			toReturn.UpdateCustomPropertiesAfterRefresh	= this.UpdateCustomPropertiesAfterRefresh;
			toReturn.ShowReportAfterRefresh				= this.ShowReportAfterRefresh;
			toReturn.AddNewElementsAfterRefresh			= this.AddNewElementsAfterRefresh;
			toReturn.ConfirmDesignerClose				= this.ConfirmDesignerClose;
			toReturn.ProjectExplorerOpenElementOnDoubleClick = this.ProjectExplorerOpenElementOnDoubleClick;
			toReturn.ChangedElementForeColor			= this.ChangedElementForeColor;
			toReturn.ChangedElementBackColor			= this.ChangedElementBackColor;
			toReturn.CreateBackupBeforeRunningPlugin	= this.CreateBackupBeforeRunningPlugin;
			toReturn.CreateBackupBeforeImport			= this.CreateBackupBeforeImport;
			toReturn.AddNewViewsAsEntitiesAfterRefresh	= this.AddNewViewsAsEntitiesAfterRefresh;
			toReturn.ShowReportAfterCodeGeneration		= this.ShowReportAfterCodeGeneration;
			toReturn.CleanUpVsNetProjects				= this.CleanUpVsNetProjects;
			toReturn.NavigatorMappedOntoOneToManyPattern	= this.NavigatorMappedOntoOneToManyPattern;
			toReturn.AddNewFieldsAfterRefresh			= this.AddNewFieldsAfterRefresh;
			toReturn.AutoAssignTypeConverterToFieldMapping = this.AutoAssignTypeConverterToFieldMapping;
			toReturn.FailCodeGenerationOnWriteError		= this.FailCodeGenerationOnWriteError;
			toReturn.DriverCommandTimeout				= this.DriverCommandTimeout;
			toReturn.DefaultBackupFolder				= this.DefaultBackupFolder;
			toReturn.FieldMappedOntoRelatedFieldPattern = this.FieldMappedOntoRelatedFieldPattern;
			toReturn.AdditionalPluginsFolder			= this.AdditionalPluginsFolder;
			toReturn.StoreTimeLastGeneratedIntoProject = this.StoreTimeLastGeneratedIntoProject;
			toReturn.SyncRenamedMappedElementNamesAfterRefresh = this.SyncRenamedMappedElementNamesAfterRefresh;
			toReturn.ForeignKeyFieldPattern = this.ForeignKeyFieldPattern;
			toReturn.AutoAddManyToManyRelationships = this.AutoAddManyToManyRelationships;
			toReturn.UniqueConstraintsFollowDBUniqueConstraints = this.UniqueConstraintsFollowDBUniqueConstraints;
			toReturn.RelationshipsFollowDBForeignKeyConstraints = this.RelationshipsFollowDBForeignKeyConstraints;
			toReturn.IdentifyingFieldsFollowDBPrimaryKeyConstraints = this.IdentifyingFieldsFollowDBPrimaryKeyConstraints;
			toReturn.RemoveUnmappedElementsAfterRefresh = this.RemoveUnmappedElementsAfterRefresh;
			toReturn.AdditionalTasksFolder = this.AdditionalTasksFolder;
			toReturn.AdditionalTemplatesFolder = this.AdditionalTemplatesFolder;
			toReturn.SyncRelationalModelDataElementNameAfterRename = this.SyncRelationalModelDataElementNameAfterRename;
			toReturn.InsertUnderscoreAtWordBreakCaseSensitiveDBs = this.InsertUnderscoreAtWordBreakCaseSensitiveDBs;
			toReturn.RelationalModelDataElementNameCasingCaseSensitiveDBs = this.RelationalModelDataElementNameCasingCaseSensitiveDBs;
			toReturn.VsNetXsdFolder = this.VsNetXsdFolder;
			toReturn.TextEditorFont = this.TextEditorFont;
			toReturn.WordWrap = this.WordWrap;
			toReturn.AlwaysLoadLptSourceCode = this.AlwaysLoadLptSourceCode;
			toReturn.ExcludableOrphanedElementDetectedAction	= this.ExcludableOrphanedElementDetectedAction;
			toReturn.NonExcludableOrphanedElementDetectedAction	= this.NonExcludableOrphanedElementDetectedAction;
			toReturn.PreferDecimalOverCurrencyTypes = this.PreferDecimalOverCurrencyTypes;
			toReturn.PreferNaturalCharacterTypes = this.PreferNaturalCharacterTypes;
			toReturn.PreferVariableLengthTypes = this.PreferVariableLengthTypes;
			toReturn.SearchQueryDefaultLanguage = this.SearchQueryDefaultLanguage;
			toReturn.SetGroupNameAfterSchemaName = this.SetGroupNameAfterSchemaName;
			toReturn.AutoAssignSequencesToIntegerPks = this.AutoAssignSequencesToIntegerPks;
			toReturn.SequencePattern = this.SequencePattern;
			toReturn.ShowReportAfterAutoMap = this.ShowReportAfterAutoMap;
			toReturn.GroupUsage = this.GroupUsage;
			toReturn.LengthPrecisionScaleFollowDBLengthPrecisionScale = this.LengthPrecisionScaleFollowDBLengthPrecisionScale;
			toReturn.FkFieldsAreNamedAfterTargetField = this.FkFieldsAreNamedAfterTargetField;
			toReturn.HideForeignKeyFieldsInEditor = this.HideForeignKeyFieldsInEditor;
			toReturn.UseCustomFieldOrderingOnNewElements = this.UseCustomFieldOrderingOnNewElements;
			toReturn.ResetFieldOrderBasedOnTargetOrderAtRefresh = this.ResetFieldOrderBasedOnTargetOrderAtRefresh;
			toReturn.TargetPerEntityEdgesRequireBackingFkConstraint = this.TargetPerEntityEdgesRequireBackingFkConstraint;
			toReturn.ExpandGroupNodesOnProjectLoad = this.ExpandGroupNodesOnProjectLoad;
			toReturn.SetSchemaNameAfterGroupName = this.SetSchemaNameAfterGroupName;
			toReturn.RelationalModelDataElementNameCasingCaseInsensitiveDBs = this.RelationalModelDataElementNameCasingCaseInsensitiveDBs;
			toReturn.InsertUnderscoreAtWordBreakCaseInsensitiveDBs = this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs;
			toReturn.ShowHomeTabOnStartup = this.ShowHomeTabOnStartup;
			toReturn.ReflectNullabilityOfElementFieldInTargetField = this.ReflectNullabilityOfElementFieldInTargetField;
			toReturn.TableValuedFunctionNameStripPattern = this.TableValuedFunctionNameStripPattern;
			toReturn.TypedViewMappedOnResultsetPattern = this.TypedViewMappedOnResultsetPattern;
			toReturn.DefaultRelationshipDeleteRuleAction = this.DefaultRelationshipDeleteRuleAction;
			toReturn.DefaultRelationshipUpdateRuleAction = this.DefaultRelationshipUpdateRuleAction;
			toReturn.PreferSystemSequencesOverSchemaSequencesIfApplicable = this.PreferSystemSequencesOverSchemaSequencesIfApplicable;
			toReturn.UniqueConstraintPattern = this.UniqueConstraintPattern;
			toReturn.PrimaryKeyConstraintPattern = this.PrimaryKeyConstraintPattern;
			toReturn.ForeignKeyConstraintPattern = this.ForeignKeyConstraintPattern;
			toReturn.SingularizeElementNames = this.SingularizeElementNames;
			toReturn.EntityActionCombinationDefaultForTable = this.EntityActionCombinationDefaultForTable;
			toReturn.EntityActionCombinationDefaultForView = this.EntityActionCombinationDefaultForView;
			toReturn.SequenceNameMatchingPattern = this.SequenceNameMatchingPattern;
			toReturn.UseCurrentCultureForNameSorting = this.UseCurrentCultureForNameSorting;
			return toReturn;
		}


		/// <summary>
		/// Merges with this instance.
		/// </summary>
		/// <param name="toMerge">To merge.</param>
		public void MergeWithThisInstance(UserConfiguration toMerge)
		{
			if((toMerge == null) || (toMerge == this))
			{
				return;
			}

			this.AdditionalPluginsFolder = toMerge.AdditionalPluginsFolder;
			this.AdditionalTasksFolder = toMerge.AdditionalTasksFolder;
			this.AdditionalTemplatesFolder = toMerge.AdditionalTemplatesFolder;
			this.AddNewElementsAfterRefresh = toMerge.AddNewElementsAfterRefresh;
			this.AddNewFieldsAfterRefresh = toMerge.AddNewFieldsAfterRefresh;
			this.AddNewViewsAsEntitiesAfterRefresh = toMerge.AddNewViewsAsEntitiesAfterRefresh;
			this.AlwaysLoadLptSourceCode = toMerge.AlwaysLoadLptSourceCode;
			this.AutoAddManyToManyRelationships = toMerge.AutoAddManyToManyRelationships;
			this.AutoAssignSequencesToIntegerPks = toMerge.AutoAssignSequencesToIntegerPks;
			this.AutoAssignTypeConverterToFieldMapping = toMerge.AutoAssignTypeConverterToFieldMapping;
			this.ChangedElementBackColor = toMerge.ChangedElementBackColor;
			this.ChangedElementForeColor = toMerge.ChangedElementForeColor;
			this.CleanUpVsNetProjects = toMerge.CleanUpVsNetProjects;
			this.ConfirmDesignerClose = toMerge.ConfirmDesignerClose;
			this.CreateBackupBeforeImport = toMerge.CreateBackupBeforeImport;
			this.CreateBackupBeforeRefresh = toMerge.CreateBackupBeforeRefresh;
			this.CreateBackupBeforeRunningPlugin = toMerge.CreateBackupBeforeRunningPlugin;
			this.DefaultBackupFolder = toMerge.DefaultBackupFolder;
			this.DefaultRelationshipDeleteRuleAction = toMerge.DefaultRelationshipDeleteRuleAction;
			this.DefaultRelationshipUpdateRuleAction = toMerge.DefaultRelationshipUpdateRuleAction;
			this.DriverCommandTimeout = toMerge.DriverCommandTimeout;
			this.EncodingToUse = toMerge.EncodingToUse;
			this.EntityActionCombinationDefaultForTable = toMerge.EntityActionCombinationDefaultForTable;
			this.EntityActionCombinationDefaultForView = toMerge.EntityActionCombinationDefaultForView;
			this.EntityFieldNameStripPattern = toMerge.EntityFieldNameStripPattern;
			this.EntityNameStripPattern = toMerge.EntityNameStripPattern;
			this.ExcludableOrphanedElementDetectedAction = toMerge.ExcludableOrphanedElementDetectedAction;
			this.ExpandGroupNodesOnProjectLoad = toMerge.ExpandGroupNodesOnProjectLoad;
			this.FailCodeGenerationOnWriteError = toMerge.FailCodeGenerationOnWriteError;
			this.FieldMappedOntoRelatedFieldPattern = toMerge.FieldMappedOntoRelatedFieldPattern;
			this.FkFieldsAreNamedAfterTargetField = toMerge.FkFieldsAreNamedAfterTargetField;
			this.ForeignKeyConstraintPattern = toMerge.ForeignKeyConstraintPattern;
			this.ForeignKeyFieldPattern = toMerge.ForeignKeyFieldPattern;
			this.GroupUsage = toMerge.GroupUsage;
			this.HideForeignKeyFieldsInEditor = toMerge.HideForeignKeyFieldsInEditor;
			this.IdentifyingFieldsFollowDBPrimaryKeyConstraints = toMerge.IdentifyingFieldsFollowDBPrimaryKeyConstraints;
			this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs = toMerge.InsertUnderscoreAtWordBreakCaseInsensitiveDBs;
			this.InsertUnderscoreAtWordBreakCaseSensitiveDBs = toMerge.InsertUnderscoreAtWordBreakCaseSensitiveDBs;
			this.LengthPrecisionScaleFollowDBLengthPrecisionScale = toMerge.LengthPrecisionScaleFollowDBLengthPrecisionScale;
			this.MakeElementNamePascalCasing = toMerge.MakeElementNamePascalCasing;
			this.NavigatorMappedOntoManyToManyPattern = toMerge.NavigatorMappedOntoManyToManyPattern;
			this.NavigatorMappedOntoOneManyToOnePattern = toMerge.NavigatorMappedOntoOneManyToOnePattern;
			this.NavigatorMappedOntoOneToManyPattern = toMerge.NavigatorMappedOntoOneToManyPattern;
			this.NonExcludableOrphanedElementDetectedAction = toMerge.NonExcludableOrphanedElementDetectedAction;
			this.PreferDecimalOverCurrencyTypes = toMerge.PreferDecimalOverCurrencyTypes;
			this.PreferNaturalCharacterTypes = toMerge.PreferNaturalCharacterTypes;
			this.PreferredNamespacePrefix = toMerge.PreferredNamespacePrefix.Replace(" ", "").Replace("\t", "");
			this.PreferredProjectFolder = toMerge.PreferredProjectFolder;
			this.PreferSystemSequencesOverSchemaSequencesIfApplicable = toMerge.PreferSystemSequencesOverSchemaSequencesIfApplicable;
			this.PreferVariableLengthTypes = toMerge.PreferVariableLengthTypes;
			this.PrimaryKeyConstraintPattern = toMerge.PrimaryKeyConstraintPattern;
			this.ProjectExplorerOpenElementOnDoubleClick = toMerge.ProjectExplorerOpenElementOnDoubleClick;
			this.ReflectNullabilityOfElementFieldInTargetField = toMerge.ReflectNullabilityOfElementFieldInTargetField;
			this.RelationalModelDataElementNameCasingCaseInsensitiveDBs = toMerge.RelationalModelDataElementNameCasingCaseInsensitiveDBs;
			this.RelationalModelDataElementNameCasingCaseSensitiveDBs = toMerge.RelationalModelDataElementNameCasingCaseSensitiveDBs;
			this.RelationshipsFollowDBForeignKeyConstraints = toMerge.RelationshipsFollowDBForeignKeyConstraints;
			this.RemoveUnderscoresFromElementName = toMerge.RemoveUnderscoresFromElementName;
			this.RemoveUnmappedElementsAfterRefresh = toMerge.RemoveUnmappedElementsAfterRefresh;
			this.ResetFieldOrderBasedOnTargetOrderAtRefresh = toMerge.ResetFieldOrderBasedOnTargetOrderAtRefresh;
			this.RetrieveDBCustomProperties = toMerge.RetrieveDBCustomProperties;
			this.SearchQueryDefaultLanguage = toMerge.SearchQueryDefaultLanguage;
			this.SequenceNameMatchingPattern = toMerge.SequenceNameMatchingPattern;
			this.SequencePattern = toMerge.SequencePattern;
			this.SetGroupNameAfterSchemaName = toMerge.SetGroupNameAfterSchemaName;
			this.SetSchemaNameAfterGroupName = toMerge.SetSchemaNameAfterGroupName;
			this.ShowHomeTabOnStartup = toMerge.ShowHomeTabOnStartup;
			this.ShowReportAfterAutoMap = toMerge.ShowReportAfterAutoMap;
			this.ShowReportAfterCodeGeneration = toMerge.ShowReportAfterCodeGeneration;
			this.ShowReportAfterRefresh = toMerge.ShowReportAfterRefresh;
			this.SingularizeElementNames = toMerge.SingularizeElementNames;
			this.StoredProcNameStripPattern = toMerge.StoredProcNameStripPattern;
			this.StoreTimeLastGeneratedIntoProject = toMerge.StoreTimeLastGeneratedIntoProject;
			this.SyncMappedElementNamesAfterRefresh = toMerge.SyncMappedElementNamesAfterRefresh;
			this.SyncRelationalModelDataElementNameAfterRename = toMerge.SyncRelationalModelDataElementNameAfterRename;
			this.SyncRenamedMappedElementNamesAfterRefresh = toMerge.SyncRenamedMappedElementNamesAfterRefresh;
			this.TableValuedFunctionNameStripPattern = toMerge.TableValuedFunctionNameStripPattern;
			this.TargetPerEntityEdgesRequireBackingFkConstraint = toMerge.TargetPerEntityEdgesRequireBackingFkConstraint;
			this.TextEditorFont = toMerge.TextEditorFont;
			this.TypedViewFieldNameStripPattern = toMerge.TypedViewFieldNameStripPattern;
			this.TypedViewMappedOnResultsetPattern = toMerge.TypedViewMappedOnResultsetPattern;
			this.TypedViewNameStripPattern = toMerge.TypedViewNameStripPattern;
			this.UniqueConstraintPattern = toMerge.UniqueConstraintPattern;
			this.UniqueConstraintsFollowDBUniqueConstraints = toMerge.UniqueConstraintsFollowDBUniqueConstraints;
			this.UpdateCustomPropertiesAfterRefresh = toMerge.UpdateCustomPropertiesAfterRefresh;
			this.UseCurrentCultureForNameSorting = toMerge.UseCurrentCultureForNameSorting;
			this.UseCustomFieldOrderingOnNewElements = toMerge.UseCustomFieldOrderingOnNewElements;
			this.VerboseApplicationOutput = toMerge.VerboseApplicationOutput;
			this.VsNetXsdFolder = toMerge.VsNetXsdFolder;
			this.WordWrap = toMerge.WordWrap;
		}


		#region Handling of Serialization/Deserialization

		/// <summary>
		/// Deserializes this element from the reader specified.
		/// </summary>
		/// <param name="reader">Reader to get data from. Will be positioned <b> on the element defining
		/// this class' data</b>. Has to leave reader at the last position of the data of this class.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			while(reader.Read())
			{
				string attributeToGet = reader.GetAttribute("value");
				switch(reader.Name)
				{
					case "preferredProjectFolder":
						this.PreferredProjectFolder = attributeToGet;
						break;
					case "preferredNamespacePrefix":
						this.PreferredNamespacePrefix = attributeToGet;
						break;
					case "verboseApplicationOutput":
						this.VerboseApplicationOutput = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "entityNamePrefixStripPattern":
						this.EntityNameStripPattern = "{" + attributeToGet + "}{}";
						break;
					case "typedViewNamePrefixStripPattern":
						this.TypedViewNameStripPattern = "{" + attributeToGet + "}{}";
						break;
					case "storedProcNamePrefixStripPattern":
						this.StoredProcNameStripPattern = "{" + attributeToGet + "}{}";
						break;
					case "entityNameStripPattern":
						this.EntityNameStripPattern = attributeToGet;
						break;
					case "typedViewNameStripPattern":
						this.TypedViewNameStripPattern = attributeToGet;
						break;
					case "entityFieldNameStripPattern":
						this.EntityFieldNameStripPattern = attributeToGet;
						break;
					case "typedViewFieldNameStripPattern":
						this.TypedViewFieldNameStripPattern = attributeToGet;
						break;
					case "storedProcNameStripPattern":
						this.StoredProcNameStripPattern = attributeToGet;
						break;
					case "tableValuedFunctionNameStripPattern":
						this.TableValuedFunctionNameStripPattern = attributeToGet;
						break;
					case "navigatorMappedOntoManyToManyPattern":
						this.NavigatorMappedOntoManyToManyPattern = attributeToGet;
						break;
					case "navigatorMappedOntoOneManyToOnePattern":
						this.NavigatorMappedOntoOneManyToOnePattern = attributeToGet;
						break;
					case "navigatorMappedOntoOneToManyPattern":
						this.NavigatorMappedOntoOneToManyPattern = attributeToGet;
						break;					
					case "correctNameCasing":						// for backward compatibility
						this.RemoveUnderscoresFromElementName = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						this.MakeElementNamePascalCasing = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "removeUnderscoresFromElementName":
						this.RemoveUnderscoresFromElementName = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "makeElementNamePascalCasing":
						this.MakeElementNamePascalCasing = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "retrieveDBCustomProperties":
						this.RetrieveDBCustomProperties = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "createBackupBeforeRefresh":
						this.CreateBackupBeforeRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "syncMappedElementNamesAfterRefresh":
						this.SyncMappedElementNamesAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "syncRenamedMappedElementNamesAfterRefresh":
						this.SyncRenamedMappedElementNamesAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "updateCustomPropertiesAfterRefresh":
						this.UpdateCustomPropertiesAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "showReportAfterRefresh":
						this.ShowReportAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "addNewElementsAfterRefresh":
						this.AddNewElementsAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "projectExplorerOpenElementOnDoubleClick":
						this.ProjectExplorerOpenElementOnDoubleClick = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "confirmDesignerClose":
						this.ConfirmDesignerClose = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "addNewViewsAsEntitiesAfterRefresh":
						this.AddNewViewsAsEntitiesAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "createBackupBeforeRunningPlugin":
						this.CreateBackupBeforeRunningPlugin = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "showReportAfterCodeGeneration":
						this.ShowReportAfterCodeGeneration = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "cleanUpVsNetProjects":
						this.CleanUpVsNetProjects = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "addNewFieldsAfterRefresh":
						this.AddNewFieldsAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "autoAssignTypeConverterToFieldMapping":
						this.AutoAssignTypeConverterToFieldMapping = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "failCodeGenerationOnWriteError":
						this.FailCodeGenerationOnWriteError = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "storeTimeLastGeneratedIntoProject":
						this.StoreTimeLastGeneratedIntoProject = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "driverCommandTimeout":
						this.DriverCommandTimeout = XmlConvert.ToInt32(attributeToGet.ToLowerInvariant());
						break;
					case "defaultBackupFolder":
						this.DefaultBackupFolder = attributeToGet;
						break;
					case "additionalPluginsFolder":
						this.AdditionalPluginsFolder = attributeToGet;
						break;
					case "additionalTemplatesFolder":
						this.AdditionalTemplatesFolder = attributeToGet;
						break;
					case "additionalTasksFolder":
						this.AdditionalTasksFolder = attributeToGet;
						break;
					case "hideForeignKeyFieldsInEditor":
						this.HideForeignKeyFieldsInEditor = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "autoAddManyToManyRelationships":
						this.AutoAddManyToManyRelationships = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "foreignKeyFieldPattern":
						this.ForeignKeyFieldPattern = attributeToGet;
						break;
					case "relationshipsFollowDBForeignKeyConstraints":
						this.RelationshipsFollowDBForeignKeyConstraints = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "lengthPrecisionScaleFollowDBLengthPrecisionScale":
						this.LengthPrecisionScaleFollowDBLengthPrecisionScale = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "uniqueConstraintsFollowDBUniqueConstraints":
						this.UniqueConstraintsFollowDBUniqueConstraints = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "identifyingFieldsFollowDBPrimaryKeyConstraints":
						this.IdentifyingFieldsFollowDBPrimaryKeyConstraints = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "removeUnmappedElementsAfterRefresh":
						this.RemoveUnmappedElementsAfterRefresh = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "syncRelationalModelDataElementNameAfterRename":
						this.SyncRelationalModelDataElementNameAfterRename = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "relationalModelDataElementNameCasingCaseSensitiveDBs":
						if(!string.IsNullOrEmpty(attributeToGet))
						{
							try
							{
								this.RelationalModelDataElementNameCasingCaseSensitiveDBs = (RelationalModelDataElementNameCasingType)XmlConvert.ToInt32(attributeToGet);
							}
							catch
							{
								// set to a safe value.
								this.RelationalModelDataElementNameCasingCaseSensitiveDBs = RelationalModelDataElementNameCasingType.AsProjectElement;
							}
						}
						break;
					case "insertUnderscoreAtWordBreakCaseSensitiveDBs":
						this.InsertUnderscoreAtWordBreakCaseSensitiveDBs = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "relationalModelDataElementNameCasingCaseInsensitiveDBs":
						if(!string.IsNullOrEmpty(attributeToGet))
						{
							try
							{
								this.RelationalModelDataElementNameCasingCaseInsensitiveDBs = (RelationalModelDataElementNameCasingType)XmlConvert.ToInt32(attributeToGet);
							}
							catch
							{
								// set to a safe value.
								this.RelationalModelDataElementNameCasingCaseInsensitiveDBs = RelationalModelDataElementNameCasingType.AsProjectElement;
							}
						}
						break;
					case "insertUnderscoreAtWordBreakCaseInsensitiveDBs":
						this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs = XmlConvert.ToBoolean(attributeToGet.ToLowerInvariant());
						break;
					case "changedElementForeColor":
						Color readColor = Color.FromName(attributeToGet);
						if(!readColor.IsKnownColor)
						{
							// use convert from argb value
							try
							{
								readColor = Color.FromArgb(System.Convert.ToInt32(attributeToGet));
							}
							catch
							{
								// set to a safe value
								readColor = Color.Maroon;
							}
						}
						this.ChangedElementForeColor = readColor;
						break;
					case "changedElementBackColor":
						readColor = Color.FromName(attributeToGet);
						if(!readColor.IsKnownColor)
						{
							// use convert from argb value
							try
							{
								readColor = Color.FromArgb(System.Convert.ToInt32(attributeToGet));
							}
							catch
							{
								// set to a safe value
								readColor = SystemColors.Window;
							}
						}
						this.ChangedElementBackColor = readColor;
						break;
					case "encodingToUse":
						switch(attributeToGet.ToLowerInvariant())
						{
							case "utf7":
								this.EncodingToUse = EncodingType.UTF7;
								break;
							case "utf8":
								this.EncodingToUse = EncodingType.UTF8;
								break;
							case "unicode":
								this.EncodingToUse = EncodingType.Unicode;
								break;
							case "ascii":
								this.EncodingToUse = EncodingType.ASCII;
								break;
							case "bigendianunicode":
								this.EncodingToUse = EncodingType.BigEndianUnicode;
								break;
							default:
								this.EncodingToUse = EncodingType.UTF8;
								break;
						}
						break;
					case "fieldMappedOntoRelatedFieldPattern":
						this.FieldMappedOntoRelatedFieldPattern = attributeToGet;
						break;
					case "vsNetXsdFolder":
						this.VsNetXsdFolder = attributeToGet;
						break;
					case "wordWrap":
						this.WordWrap = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "textEditorFont":
						this.TextEditorFont = (Font)(TypeDescriptor.GetConverter(typeof(Font)).ConvertFromString(attributeToGet));
						break;
					case "alwaysLoadLptSourceCode":
						this.AlwaysLoadLptSourceCode = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "excludableOrphanedElementDetectedAction":
						this.ExcludableOrphanedElementDetectedAction = (ExcludableOrphanedElementDetectedActionType)XmlConvert.ToInt32(attributeToGet);
						break;
					case "nonExcludableOrphanedElementDetectedAction":
						this.NonExcludableOrphanedElementDetectedAction = (NonExcludableOrphanedElementDetectedActionType)XmlConvert.ToInt32(attributeToGet);
						break;
					case "preferVariableLengthTypes":
						this.PreferVariableLengthTypes = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "preferNaturalCharacterTypes":
						this.PreferNaturalCharacterTypes = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "preferDecimalOverCurrencyTypes":
						this.PreferDecimalOverCurrencyTypes = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "searchQueryDefaultLanguage":
						this.SearchQueryDefaultLanguage = (SearchQueryLanguageType)XmlConvert.ToInt32(attributeToGet);
						break;
					case "setGroupNameAfterSchemaName":
						this.SetGroupNameAfterSchemaName = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "autoAssignSequencesToIntegerPks":
						this.AutoAssignSequencesToIntegerPks = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "showReportAfterAutoMap":
						this.ShowReportAfterAutoMap = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "sequencePattern":
						this.SequencePattern = attributeToGet;
						break;
					case "groupUsage":
						this.GroupUsage = (GroupUsageType)XmlConvert.ToInt32(attributeToGet);
						break;
					case "defaultRelationshipDeleteRuleAction":
						this.DefaultRelationshipDeleteRuleAction = (ForeignKeyRuleAction)XmlConvert.ToInt32(attributeToGet);
						break;
					case "defaultRelationshipUpdateRuleAction":
						this.DefaultRelationshipUpdateRuleAction = (ForeignKeyRuleAction)XmlConvert.ToInt32(attributeToGet);
						break;
					case "fkFieldsAreNamedAfterTargetField":
						this.FkFieldsAreNamedAfterTargetField = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "createBackupBeforeImport":
						this.CreateBackupBeforeImport = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "useCustomFieldOrderingOnNewElements":
						this.UseCustomFieldOrderingOnNewElements = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "resetFieldOrderBasedOnTargetOrderAtRefresh":
						this.ResetFieldOrderBasedOnTargetOrderAtRefresh = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "targetPerEntityEdgesRequireBackingFkConstraint":
						this.TargetPerEntityEdgesRequireBackingFkConstraint = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "expandGroupNodesOnProjectLoad":
						this.ExpandGroupNodesOnProjectLoad = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "setSchemaNameAfterGroupName":
						this.SetSchemaNameAfterGroupName = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "showHomeTabOnStartup":
						this.ShowHomeTabOnStartup = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "reflectNullabilityOfElementFieldInTargetField":
						this.ReflectNullabilityOfElementFieldInTargetField = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "typedViewMappedOnResultsetPattern":
						this.TypedViewMappedOnResultsetPattern = attributeToGet;
						break;
					case "preferSystemSequencesOverSchemaSequencesIfApplicable":
						this.PreferSystemSequencesOverSchemaSequencesIfApplicable = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "uniqueConstraintPattern":
						this.UniqueConstraintPattern = attributeToGet;
						break;
					case "foreignKeyConstraintPattern":
						this.ForeignKeyConstraintPattern = attributeToGet;
						break;
					case "primaryKeyConstraintPattern":
						this.PrimaryKeyConstraintPattern = attributeToGet;
						break;
					case "singularizeElementNames":
						this.SingularizeElementNames = XmlConvert.ToBoolean(attributeToGet);
						break;
					case "entityActionCombinationDefaultForTable":
						if(!string.IsNullOrEmpty(attributeToGet))
						{
							this.EntityActionCombinationDefaultForTable = (ActionCombinationType)XmlConvert.ToInt32(attributeToGet);
						}
						break;
					case "entityActionCombinationDefaultForView":
						if(!string.IsNullOrEmpty(attributeToGet))
						{
							this.EntityActionCombinationDefaultForView = (ActionCombinationType)XmlConvert.ToInt32(attributeToGet);
						}
						break;
					case "sequenceNameMatchingPattern":
						this.SequenceNameMatchingPattern = attributeToGet;
						break;
					case "useCurrentCultureForNameSorting":
						this.UseCurrentCultureForNameSorting = XmlConvert.ToBoolean(attributeToGet);
						break;
				}
			}
		}


		/// <summary>
		/// Serializes this element using the serializer and its xml writer specified.
		/// </summary>
		/// <param name="serializer">Serializer data structure</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Preferences");
			serializer.Writer.WriteStartElement("preferredProjectFolder");
			serializer.Writer.WriteAttributeString("value", this.PreferredProjectFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("preferredNamespacePrefix");
			serializer.Writer.WriteAttributeString("value", this.PreferredNamespacePrefix);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("verboseApplicationOutput");
			serializer.Writer.WriteAttributeString("value", this.VerboseApplicationOutput.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("entityNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.EntityNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("typedViewNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.TypedViewNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("entityFieldNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.EntityFieldNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("typedViewFieldNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.TypedViewFieldNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("storedProcNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.StoredProcNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("tableValuedFunctionNameStripPattern");
			serializer.Writer.WriteAttributeString("value", this.TableValuedFunctionNameStripPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("navigatorMappedOntoOneManyToOnePattern");
			serializer.Writer.WriteAttributeString("value", this.NavigatorMappedOntoOneManyToOnePattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("navigatorMappedOntoManyToManyPattern");
			serializer.Writer.WriteAttributeString("value", this.NavigatorMappedOntoManyToManyPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("navigatorMappedOntoOneToManyPattern");
			serializer.Writer.WriteAttributeString("value", this.NavigatorMappedOntoOneToManyPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("fieldMappedOntoRelatedFieldPattern");
			serializer.Writer.WriteAttributeString("value", this.FieldMappedOntoRelatedFieldPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("removeUnderscoresFromElementName");
			serializer.Writer.WriteAttributeString("value", this.RemoveUnderscoresFromElementName.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("makeElementNamePascalCasing");
			serializer.Writer.WriteAttributeString("value", this.MakeElementNamePascalCasing.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("retrieveDBCustomProperties");
			serializer.Writer.WriteAttributeString("value", this.RetrieveDBCustomProperties.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("createBackupBeforeRefresh");
			serializer.Writer.WriteAttributeString("value", this.CreateBackupBeforeRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("syncMappedElementNamesAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.SyncMappedElementNamesAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("syncRenamedMappedElementNamesAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.SyncRenamedMappedElementNamesAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("updateCustomPropertiesAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.UpdateCustomPropertiesAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("showReportAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.ShowReportAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("addNewElementsAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.AddNewElementsAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("projectExplorerOpenElementOnDoubleClick");
			serializer.Writer.WriteAttributeString("value", this.ProjectExplorerOpenElementOnDoubleClick.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("confirmDesignerClose");
			serializer.Writer.WriteAttributeString("value", this.ConfirmDesignerClose.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("createBackupBeforeRunningPlugin");
			serializer.Writer.WriteAttributeString("value", this.CreateBackupBeforeRunningPlugin.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("addNewViewsAsEntitiesAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.AddNewViewsAsEntitiesAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("showReportAfterCodeGeneration");
			serializer.Writer.WriteAttributeString("value", this.ShowReportAfterCodeGeneration.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("cleanUpVsNetProjects");
			serializer.Writer.WriteAttributeString("value", this.CleanUpVsNetProjects.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("addNewFieldsAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.AddNewFieldsAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("autoAssignTypeConverterToFieldMapping");
			serializer.Writer.WriteAttributeString("value", this.AutoAssignTypeConverterToFieldMapping.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("failCodeGenerationOnWriteError");
			serializer.Writer.WriteAttributeString("value", this.FailCodeGenerationOnWriteError.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("driverCommandTimeout");
			serializer.Writer.WriteAttributeString("value", this.DriverCommandTimeout.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("encodingToUse");
			serializer.Writer.WriteAttributeString("value", this.EncodingToUse.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("defaultBackupFolder");
			serializer.Writer.WriteAttributeString("value", this.DefaultBackupFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("additionalPluginsFolder");
			serializer.Writer.WriteAttributeString("value", this.AdditionalPluginsFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("additionalTemplatesFolder");
			serializer.Writer.WriteAttributeString("value", this.AdditionalTemplatesFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("additionalTasksFolder");
			serializer.Writer.WriteAttributeString("value", this.AdditionalTasksFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("storeTimeLastGeneratedIntoProject");
			serializer.Writer.WriteAttributeString("value", this.StoreTimeLastGeneratedIntoProject.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("hideForeignKeyFieldsInEditor");
			serializer.Writer.WriteAttributeString("value", this.HideForeignKeyFieldsInEditor.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("autoAddManyToManyRelationships");
			serializer.Writer.WriteAttributeString("value", this.AutoAddManyToManyRelationships.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("foreignKeyFieldPattern");
			serializer.Writer.WriteAttributeString("value", this.ForeignKeyFieldPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("sequencePattern");
			serializer.Writer.WriteAttributeString("value", this.SequencePattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("relationshipsFollowDBForeignKeyConstraints");
			serializer.Writer.WriteAttributeString("value", this.RelationshipsFollowDBForeignKeyConstraints.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("lengthPrecisionScaleFollowDBLengthPrecisionScale");
			serializer.Writer.WriteAttributeString("value", this.LengthPrecisionScaleFollowDBLengthPrecisionScale.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("uniqueConstraintsFollowDBUniqueConstraints");
			serializer.Writer.WriteAttributeString("value", this.UniqueConstraintsFollowDBUniqueConstraints.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("identifyingFieldsFollowDBPrimaryKeyConstraints");
			serializer.Writer.WriteAttributeString("value", this.IdentifyingFieldsFollowDBPrimaryKeyConstraints.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("removeUnmappedElementsAfterRefresh");
			serializer.Writer.WriteAttributeString("value", this.RemoveUnmappedElementsAfterRefresh.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("syncRelationalModelDataElementNameAfterRename");
			serializer.Writer.WriteAttributeString("value", this.SyncRelationalModelDataElementNameAfterRename.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("insertUnderscoreAtWordBreakCaseSensitiveDBs");
			serializer.Writer.WriteAttributeString("value", this.InsertUnderscoreAtWordBreakCaseSensitiveDBs.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("relationalModelDataElementNameCasingCaseSensitiveDBs");
			serializer.Writer.WriteAttributeString("value", ((int)this.RelationalModelDataElementNameCasingCaseSensitiveDBs).ToString());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("insertUnderscoreAtWordBreakCaseInsensitiveDBs");
			serializer.Writer.WriteAttributeString("value", this.InsertUnderscoreAtWordBreakCaseInsensitiveDBs.ToString().ToLowerInvariant());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("relationalModelDataElementNameCasingCaseInsensitiveDBs");
			serializer.Writer.WriteAttributeString("value", ((int)this.RelationalModelDataElementNameCasingCaseInsensitiveDBs).ToString());
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("vsNetXsdFolder");
			serializer.Writer.WriteAttributeString("value", this.VsNetXsdFolder);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("wordWrap");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.WordWrap));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("textEditorFont");
			serializer.Writer.WriteAttributeString("value", TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertToString(this.TextEditorFont));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("alwaysLoadLptSourceCode");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.AlwaysLoadLptSourceCode));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("excludableOrphanedElementDetectedAction");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.ExcludableOrphanedElementDetectedAction));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("nonExcludableOrphanedElementDetectedAction");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.NonExcludableOrphanedElementDetectedAction));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("preferVariableLengthTypes");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.PreferVariableLengthTypes));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("preferNaturalCharacterTypes");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.PreferNaturalCharacterTypes));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("preferDecimalOverCurrencyTypes");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.PreferDecimalOverCurrencyTypes));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("setGroupNameAfterSchemaName");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.SetGroupNameAfterSchemaName));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("searchQueryDefaultLanguage");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.SearchQueryDefaultLanguage));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("autoAssignSequencesToIntegerPks");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.AutoAssignSequencesToIntegerPks));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("showReportAfterAutoMap");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.ShowReportAfterAutoMap));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("fkFieldsAreNamedAfterTargetField");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.FkFieldsAreNamedAfterTargetField));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("createBackupBeforeImport");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.CreateBackupBeforeImport));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("useCustomFieldOrderingOnNewElements");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.UseCustomFieldOrderingOnNewElements));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("resetFieldOrderBasedOnTargetOrderAtRefresh");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.ResetFieldOrderBasedOnTargetOrderAtRefresh));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("targetPerEntityEdgesRequireBackingFkConstraint");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.TargetPerEntityEdgesRequireBackingFkConstraint));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("expandGroupNodesOnProjectLoad");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.ExpandGroupNodesOnProjectLoad));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("setSchemaNameAfterGroupName");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.SetSchemaNameAfterGroupName));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("showHomeTabOnStartup");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.ShowHomeTabOnStartup));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("changedElementForeColor");
			var readColor = this.ChangedElementForeColor;
			string colorValue = readColor.Name;
			if(!readColor.IsKnownColor)
			{
				// use convert from argb value
				colorValue = this.ChangedElementForeColor.ToArgb().ToString();
			}
			serializer.Writer.WriteAttributeString("value", colorValue);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("changedElementBackColor");
			readColor = this.ChangedElementBackColor;
			colorValue = readColor.Name;
			if(!readColor.IsKnownColor)
			{
				// use convert from argb value
				colorValue = this.ChangedElementBackColor.ToArgb().ToString();
			}
			serializer.Writer.WriteAttributeString("value", colorValue);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("groupUsage");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.GroupUsage));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("defaultRelationshipDeleteRuleAction");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.DefaultRelationshipDeleteRuleAction));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("defaultRelationshipUpdateRuleAction");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.DefaultRelationshipUpdateRuleAction));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("reflectNullabilityOfElementFieldInTargetField");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.ReflectNullabilityOfElementFieldInTargetField));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("typedViewMappedOnResultsetPattern");
			serializer.Writer.WriteAttributeString("value", this.TypedViewMappedOnResultsetPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("preferSystemSequencesOverSchemaSequencesIfApplicable");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.PreferSystemSequencesOverSchemaSequencesIfApplicable));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("uniqueConstraintPattern");
			serializer.Writer.WriteAttributeString("value", this.UniqueConstraintPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("foreignKeyConstraintPattern");
			serializer.Writer.WriteAttributeString("value", this.ForeignKeyConstraintPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("primaryKeyConstraintPattern");
			serializer.Writer.WriteAttributeString("value", this.PrimaryKeyConstraintPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("singularizeElementNames");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.SingularizeElementNames));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("entityActionCombinationDefaultForTable");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.EntityActionCombinationDefaultForTable));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("entityActionCombinationDefaultForView");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString((int)this.EntityActionCombinationDefaultForView));
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("sequenceNameMatchingPattern");
			serializer.Writer.WriteAttributeString("value", this.SequenceNameMatchingPattern);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("useCurrentCultureForNameSorting");
			serializer.Writer.WriteAttributeString("value", XmlConvert.ToString(this.UseCurrentCultureForNameSorting));
			serializer.Writer.WriteEndElement();

			serializer.Writer.WriteEndElement();
		}

		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the preferred project folder.
		/// </summary>
		/// <value>The preferred project folder.</value>
		[Browsable(false)]
		public string PreferredProjectFolder { get; set; }


		/// <summary>
		/// Gets or sets the preferred namespace prefix.
		/// </summary>
		/// <value>The preferred namespace prefix.</value>
		[Category("Task performers, General"),
		Description("The prefix that is inserted before the initially root namespace. "
			+"Typically this is your company name. You can change this in the generator "
			+"configuration window. Do not include a '.' suffix.")]
		public string PreferredNamespacePrefix { get; set; }


		/// <summary>
		/// Gets or sets the group usage mechanism.
		/// </summary>
		/// <value>The group usage mechanism.</value>
		[Category("Designer behavior"),
		Description("This setting controls how the grouping functionality of the designer is "
			+ "used with respect to the generated output: solely as visual grouping construct (default) (so all elements in the entire "
			+ "project are seen as one project) or as separate projects (one per group). If you choose to see groups as separate projects, "
			+ "validation will verify that there are no ties between groups whatsoever and will report errors if there are. If you choose "
			+ "to see groups as a visual grouping construct only, validation will verify if there are duplicately named elements among "
			+ "groups and will report errors if there are. A new project will inherit this value.")]
		public GroupUsageType GroupUsage { get; set; }


		/// <summary>
		/// Gets or sets the default relationship update rule action.
		/// </summary>
		/// <value>The default relationship update rule action.</value>
		[Category("Designer behavior"),
		Description("This setting controls the default value for the Update Rule Action for new relationships. Update Rule and Delete Rule are used for cascade settings on the backing foreign key constraint (if applicable). Default: NoAction. A new project will inherit this value.")]
		public ForeignKeyRuleAction DefaultRelationshipUpdateRuleAction { get; set; }


		/// <summary>
		/// Gets or sets the default relationship delete rule action.
		/// </summary>
		/// <value>The default relationship delete rule action.</value>
		[Category("Designer behavior"),
		Description("This setting controls the default value for the Delete Rule Action for new relationships. Update Rule and Delete Rule are used for cascade settings on the backing foreign key constraint (if applicable). Default: Cascade. A new project will inherit this value.")]
		public ForeignKeyRuleAction DefaultRelationshipDeleteRuleAction { get; set; }
		

		/// <summary>
		/// Gets or sets the entity name strip pattern.
		/// </summary>
		/// <value>The entity name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes "
					+ "to strip off by separating them by a comma. The first match is stripped. If the entity's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value. Example: prefix strip pattern tbl_ and suffix strip pattern _dev will form the strip pattern {tbl_}{_dev}.")]
		public string EntityNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets the entity field name strip pattern.
		/// </summary>
		/// <value>The entity field name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes "
					+ "to strip off by separating them by a comma. The first match is stripped. If the entity field's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value.")]
		public string EntityFieldNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets the typed view name strip pattern.
		/// </summary>
		/// <value>The typed view name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes "
					+ "to strip off by separating them by a comma. The first match is stripped. If the typed view's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value. Example: prefix strip pattern vw_ and suffix strip pattern _dev will form the strip pattern {vw_}{_dev}.")]
		public string TypedViewNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets the typed view field name strip pattern.
		/// </summary>
		/// <value>The typed view field name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes "
					+ "to strip off by separating them by a comma. The first match is stripped. If the typed view field's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value.")]
		public string TypedViewFieldNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets the stored proc name strip pattern.
		/// </summary>
		/// <value>The stored proc name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes "
					+ "to strip off by separating them by a comma. The first match is stripped. If the stored procedure's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value. Example: prefix strip patterns pr_ and sp_ and suffix strip pattern _dev will form the strip pattern {pr_, sp_}{_dev}.")]
		public string StoredProcNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets the table valued function name strip pattern.
		/// </summary>
		/// <value>The table valued function name strip pattern.</value>
		[Category("Name construction, Strip patterns"),
		Description("The pattern which contains two sections, enclosed in {}, one for the prefixes and one for the suffixes. Add prefixes and suffixes to strip off by separating them by a comma. The first match is stripped. If the table valued function's name is equal to a prefix/suffix strip pattern, nothing is stripped off. Stripping is case insensitive. A new project will inherit this value. Example: prefix strip patterns pr_ and sp_ and suffix strip pattern _dev will form the strip pattern {pr_, sp_}{_dev}.")]
		public string TableValuedFunctionNameStripPattern { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to use verbose application output.
		/// </summary>
		/// <value><c>true</c> if [verbose application output]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true, the application output window's verbose setting will be set to true at application startup.")]
		public bool VerboseApplicationOutput { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to retrieve the DB custom properties.
		/// </summary>
		/// <value><c>true</c> if [retrieve DB custom properties]; otherwise, <c>false</c>.</value>
		[Category("Reverse engineering"),
		Description("When set to true, all custom property data of the database objects a new project "
					+ "object is based on will be copied to the object's Custom Properties. A new project will inherit this value.")]
		public bool RetrieveDBCustomProperties { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether foreign key fields are named after their target field.
		/// </summary>
		/// <value>
		/// <c>true</c> if [fk fields are named after target field]; otherwise, <c>false</c>.
		/// </value>
		[Category("Reverse engineering"),
		Description("When set to true (default), the name of a foreign key field in an entity created through reverse engineering, is created from the target field of the foreign key field. When set to false, the ForeignKeyFieldPattern is used to construct the name for the foreign key field. A new project will inherit this value.")]
		public bool FkFieldsAreNamedAfterTargetField { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [make element name pascal casing].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [make element name pascal casing]; otherwise, <c>false</c>.
		/// </value>
		[Category("Name construction"),
		Description("When set to true, all names of new entities, entity fields, typed views etc. will be "
					+ "properly PasCal cased. This means that each character in the name is lowercased, except the first character after each word boundary ('_' or ' ') and the first character. "
					+ "All spaces are always removed. When set to false, the name is left untouched, except for the first character, "
					+ "which will always be UpperCase. A new project will inherit this value.")]
		public bool MakeElementNamePascalCasing { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [remove underscores form element name].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [remove underscores form element name]; otherwise, <c>false</c>.
		/// </value>
		[Category("Name construction"),
		Description("When set to true, all single underscores in names of new entities, entity fields, typed views etc. will be "
					+ "removed. When set to false, the name is left untouched. A new project will inherit this value.")]
		public bool RemoveUnderscoresFromElementName { get; set; }


		/// <summary>
		/// Gets or sets the encoding to use.
		/// </summary>
		/// <value>The encoding to use.</value>
		[Category("Task performers, General"),
		Description("The encoding to use for text files being written by the generator task performers. Use UTF8 if you use Visual SourceSafe, as Visual SourceSafe can't handle unicoded textfiles.")]
		public EncodingType EncodingToUse { get; set; }


		/// <summary>
		/// Gets or sets the navigator mapped onto many to many pattern.
		/// </summary>
		/// <value>The navigator mapped onto many to many pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for Navigators mapped on m:n relationships. "
			+ "Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, {$IntermediateEntityName} for the name of the intermediate entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P}), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string NavigatorMappedOntoManyToManyPattern { get; set; }


		/// <summary>
		/// Gets or sets the navigator mapped onto many to one / one to one pattern.
		/// </summary>
		/// <value>The navigator mapped onto many to one / one to one pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for Navigators mapped on m:1 or 1:1 relationships. "
			+ "Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P}), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string NavigatorMappedOntoOneManyToOnePattern { get; set; }


		/// <summary>
		/// Gets or sets the navigator mapped onto one to many pattern.
		/// </summary>
		/// <value>The navigator mapped onto one to many pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for Navigators mapped on 1:n relationships. "
			+ "Pattern elements can be: {$StartEntityName} for the name of the start entity, {$EndEntityName} for the name of the end entity, $P or $S suffix to entity name macros to pluralize or singularize them (example: {$EndEntityName$P}), {$StartEntityFieldNames} for all the names of the fields of the relationship in start entity, {$EndEntityFieldNames} for all the names of the fields of the relationship in the end entity and any literal text. An element can be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string NavigatorMappedOntoOneToManyPattern { get; set; }

		/// <summary>
		/// Gets or sets the typed view mapped on resultset pattern.
		/// </summary>
		/// <value>The typed view mapped on resultset pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for typed views which are mapped onto resultsets of stored procedures or table valued functions. "
			+ "Pattern elements can be: {$ResultsetName} for the name of the name of the resultset {$ProcFunctionName} for the name of the stored procedure or function name returning the resultset the typed view is mapped on. {$ResultsetName} is ignored if the procedure or function has just one resultset. You can also specify any literal text. An element can be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string TypedViewMappedOnResultsetPattern { get; set; }


		/// <summary>
		/// Gets or sets the field mapped onto related field pattern.
		/// </summary>
		/// <value>The field mapped onto related field pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for Fields mapped onto a related field. "
			+ "Pattern elements can be: {$RelatedEntityName} for the name of the related entity which contains the mapped related field and "
			+ "{$RelatedFieldName} for the name of the field in the related entity which is mapped by the field mapped onto a related "
			+ "field. You can also specify any literal text. An element can be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string FieldMappedOntoRelatedFieldPattern { get; set; }


		/// <summary>
		/// Gets or sets the FK entity field pattern.
		/// </summary>
		/// <value>The FK entity field pattern.</value>
		[Category("Name construction, Name patterns"),
		Description("The pattern which is used to construct the names for Foreign Key fields in entities. "
			+ "Pattern elements can be: {$NavigatorName} for the navigator name mapped onto the relationship used, "
			+ "{$RelatedFieldName} for the field referred to by the foreign key field (the PK field) and {$RelatedEntityName} "
			+ "for the name of the related entity (the PK side). You can also specify any literal text. An element can "
			+ "be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string ForeignKeyFieldPattern { get; set; }


		/// <summary>
		/// Gets or sets the sequence pattern.
		/// </summary>
		/// <value>The sequence pattern.</value>
		[Category("Relational model data element construction, Name patterns"),
		Description("The pattern which is used to construct the names for sequence objects in the relational model data using auto-mapping functionality. "
			+ "Pattern elements can be: {$EntityName} for the name of the entity containing the identifying field which is sequenced and {$FieldName} for the name of the field which is sequenced. You can also specify any literal text. An element can "
			+ "be mentioned more than once. "
			+ "A new project will inherit this value.")]
		public string SequencePattern { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to create a backup before a refresh of the catalog is performed.
		/// </summary>
		/// <value><c>true</c> if a backup is to be made of the project before refreshing; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, EldeRia Pro will backup your current project before refreshing any catalogs. This is the default and recommended setting.")]
		public bool CreateBackupBeforeRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to sync mapped element names after refresh.
		/// </summary>
		/// <value><c>true</c> if [sync mapped element names after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, EldeRia Pro will rename any entity, navigator, typed view, entity field and typed view field "
					+ "if the name of the element they're mapped on has changed, for example a table field was renamed. Setting this option to true can break your own code, "
					+ "so use this option with care. When SyncRenamedMappedElementNamesAfterRefresh is set to false, only non-manually changed element names are synced, otherwise "
					+ "all element names are synced.")]
		public bool SyncMappedElementNamesAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to sync renamed mapped element names after refresh.
		/// </summary>
		/// <value><c>true</c> if [sync renamed mapped element names after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true (default: false), EldeRia Pro will sync manually renamed elements after a refresh if SyncMappedElementNamesAfterRefresh "
					+ "is set to true and the name of the element they're mapped on has changed. If SyncMappedElementNamesAfterRefresh is set to false, this setting is ignored. Multiple entities "
					+ "mapped onto the same target will all be resynced in case of a target name change, so use this setting with care.")]
		public bool SyncRenamedMappedElementNamesAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to update custom properties after refresh.
		/// </summary>
		/// <value><c>true</c> if [update custom properties after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, any custom property in an entity, entity field, typed view, typed view field or stored procedure will "
					+ "be updated with a similar named custom property in the newly catalog information, after a refresh of the catalog(s). Setting this "
					+ "option to true can break your own code, so use this option with care. If you have set RetrieveDBCustomProperties to false, this option has no effect.")]
		public bool UpdateCustomPropertiesAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to show report after refresh.
		/// </summary>
		/// <value><c>true</c> if [show report after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, the refresher will show a report after the refresh has been completed with the changes it could detect. "
					+ "It's recommended to have this option set to true.")]
		public bool ShowReportAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to show report after auto map.
		/// </summary>
		/// <value><c>true</c> if [show report after auto map]; otherwise, <c>false</c>.</value>
		[Category("Relational model data element construction"),
		Description("When set to true (default), the designer will show a report after the Auto-map of unmapped entities/unmapped entity fields features have been executed.")]
		public bool ShowReportAfterAutoMap { get; set; }


		/// <summary>
		/// Gets or sets the driver command timeout.
		/// </summary>
		/// <value>The driver command timeout.</value>
		[Category("Catalog Refresher"),
		Description("The value of this setting controls the timeout value of the ADO.NET commands used to retrieve relational model data from the database when a project is created or when a catalog is refreshed. Specified in seconds. Not used with Firebird as Firebird doesn't support command timeouts.")]
		public int DriverCommandTimeout { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to add new elements after refresh.
		/// </summary>
		/// <value><c>true</c> if [add new elements after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, any new entities, typed views and stored procedures are added to the project "
					+ "automatically after a catalog refresh has been completed.")]
		public bool AddNewElementsAfterRefresh { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to add new fields after refresh.
		/// </summary>
		/// <value><c>true</c> if [add new fields after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true (default), any newly found, unmapped field in an entity's target, which hasn't been removed previously from the entity, is added as a new entity field to the Entity automatically "
					+ "after a catalog refresh has been completed, except if the entity is in a TargetPerEntityHierarchy hierarchy and not the root of the hierarchy. If the entity is in a TargetPerEntityHierarchy hierarchy and the new target field is not nullable, it's added to the root entity only, if this setting is set to true.")]
		public bool AddNewFieldsAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to add new views as entities after refresh.
		/// </summary>
		/// <value><c>true</c> if [add new views as entities after refresh]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true, for each new view found in the catalog(s) a new entity will be added to the project "
					+ "automatically, after a catalog refresh has been completed. Default is false. This option is ignored if AddNewElementsAfterRefresh has been set to false as well.")]
		public bool AddNewViewsAsEntitiesAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [relationships follow DB foreign key constraints].
		/// </summary>
		/// <value><c>true</c> if [relationships follow DB foreign key constraints]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("When set to true (Default), all normal relationships which are not marked as 'model-only' have to have a "
					+ "foreign key constraint in the new relational model data after refresh, or they'll be removed. When set to true, new relationships are created from newly found foreign key constraints. When set to false, relationships without a foreign key constraint in the new relational model data are left as-is "
					+ "and there aren't any new relationships created from foreign key constraints found in the new relational model data.")]
		public bool RelationshipsFollowDBForeignKeyConstraints { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [length, precision and scale follow db length precision and scale].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [length, precision and scale follow db length precision and scale]; otherwise, <c>false</c>.
		/// </value>
		[Category("Catalog Refresher"),
		Description("When set to true (Default), a model field / parameter will have its type parameters max length, precision and scale synced with "
					+ "the target it is mapped on (ValueType contained fields are not updated, as they can have more than one target). "
					+ "When set to false, it will leave the model field / parameter type information as-is, which could cause validation errors.")]
		public bool LengthPrecisionScaleFollowDBLengthPrecisionScale { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [unique constraints follow db unique constraints].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [unique constraints follow db unique constraints]; otherwise, <c>false</c>.
		/// </value>
		[Category("Catalog Refresher"),
		Description("When set to true (Default), all unique constraints in entities have to have a "
					+ "unique constraint in the new relational model data after refresh, or they'll be removed. When set to true, new unique constraints are created from newly found unique constraints. When set to false, unique constraints without a unique constraint in the new relational model data are left as-is "
					+ "and there aren't any new unique constraints created from unique constraints in the new relational model data.")]
		public bool UniqueConstraintsFollowDBUniqueConstraints { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [identifying fields follow db primary key constraints].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [identifying fields follow db primary key constraints]; otherwise, <c>false</c>.
		/// </value>
		[Category("Catalog Refresher"),
		Description("When set to true (Default), all identifying fields in entities have to have a "
					+ "target field which is also a primary key in the new relational model data after refresh, or they'll be cleared from being identifying fields. When set to false, identifying fields without a primary key field as target in the new relational model data are left as-is "
					+ "and there aren't any fields marked as identifying fields based on primary key fields found in the new relational model data.")]
		public bool IdentifyingFieldsFollowDBPrimaryKeyConstraints { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [remove unmapped elements after refresh].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [remove unmapped elements after refresh]; otherwise, <c>false</c>.
		/// </value>
		[Category("Catalog Refresher"),
		Description("When set to true, any element which doesn't have a mapping after a catalog refresh is removed "
					+ "from the project. Default is false.")]
		public bool RemoveUnmappedElementsAfterRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to show a dialog to confirm the close of the designer gui.
		/// </summary>
		/// <value><c>true</c> if [confirm designer close]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true, the user has to confirm a closure of the EldeRia Pro designer.")]
		public bool ConfirmDesignerClose { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [create backup before import].
		/// </summary>
		/// <value><c>true</c> if [create backup before import]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true (default), EldeRia Pro will backup your current project before importing data using the import system. "
					+ "This is the default and recommended setting, because undo-ing an import action isn't possible. The backup will allow you to revert the import action.")]
		public bool CreateBackupBeforeImport { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to open the element related to a node in the project explorer on double click.
		/// </summary>
		/// <value><c>true</c> if [project explorer open element on double click]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true, double-clicking an element node (entity / typed list / typed view / stored procedure call) will also open "
					+ "the element in its editor. The element's node is also expanded/collapsed. When set to false, double-clicking a node in the tree will just expand/collapse the node.")]
		public bool ProjectExplorerOpenElementOnDoubleClick { get; set; }


		/// <summary>
		/// Gets or sets the color of the fore of an element which is changed.
		/// </summary>
		/// <value>The color of the fore.</value>
		[Category("Designer behavior"),
		Description("When an entity, typed list, typed view or stored procedure call definition is changed, its node's "
					+ "text color in the project explorer will change color to the color set as ChangedElementForeColor.")]
		public Color ChangedElementForeColor { get; set; }


		/// <summary>
		/// Gets or sets the color of the back of an element which is changed.
		/// </summary>
		/// <value>The color of the back.</value>
		[Category("Designer behavior"),
		Description("When an entity, typed list, typed view or stored procedure call definition is changed, its node's "
					+ "back color in the project explorer will change color to the color set as ChangedElementBackColor.")]
		public Color ChangedElementBackColor { get; set; }


		/// <summary>
		/// Gets or sets the default backup folder. Default is '.\'.
		/// </summary>
		/// <value>The default backup folder.</value>
		[Category("Designer behavior"),
		Description("The default backup folder in which EldeRia Pro will create backups of the project loaded, for example "
			+ "before when a refresh is performed. Specify the folder with full path or if you want to make the path relative to the project location, specify the path as a relative path. A relative path starts with '.\\' or with '..\\' (without the quotes). If you leave this "
			+ "preference empty, the default, the folder the project file is located in, is used.")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string DefaultBackupFolder { get; set; }


		/// <summary>
		/// Gets or sets the additional plugins folder.
		/// </summary>
		/// <value>The additional plugins folder.</value>
		[Category("Designer behavior"),
		Description("The additional plug-ins folder to load plug-ins from. This can be an absolute path, or a relative path to the .exe startup folder.")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string AdditionalPluginsFolder { get; set; }


		/// <summary>
		/// Gets or sets the additional templates folder.
		/// </summary>
		/// <value>The additional templates folder.</value>
		[Category("Designer behavior"),
		Description("The additional templates folder to load templates from. This is an absolute path. The designer will search this folder for templateGroups.config/*.language/*.templatebindings/*.frameworksettings files"),
		Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string AdditionalTemplatesFolder { get; set; }


		/// <summary>
		/// Gets or sets the additional tasks folder.
		/// </summary>
		/// <value>The additional tasks folder.</value>
		[Category("Designer behavior"),
		Description("The additional tasks folder to load tasks and related files from. This is an absolute path. The designer will search this folder for *.tasks/*.platform/*.presets files"),
		Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string AdditionalTasksFolder { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to create a backup before running a plugin.
		/// </summary>
		/// <value><c>true</c> if [create backup before running plugin]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true (default), a backup of the current project is created before you "
					+ "run a plugin. It is recommended you leave this setting set to true.")]
		public bool CreateBackupBeforeRunningPlugin { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to [fail code generation when stream write fails]. Default is false.
		/// </summary>
		/// <value><c>true</c> if [fail code generation when stream write fails]; otherwise, <c>false</c>.</value>
		[Category("Task performers, General"),
		Description("When set to true (default is false), the code generator engines of EldeRia Pro will throw "
					+ "a GeneratorAbortException to terminate the code generation cycle if a write error occurs. A write error is generated when the target file exists "
					+ "and is readonly and failwhenexistent is false for the executing task. A new project will inherit this value.")]
		public bool FailCodeGenerationOnWriteError { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [show report after code generation].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [show report after code generation]; otherwise, <c>false</c>.
		/// </value>
		[Category("Task performers, General"),
		Description("When set to true (default), EldeRia Pro will show the report "
					+ "in a modal dialog as logged by the task performers executed during code generation. The report can be copied to the clipboard, with "
					+ "formatting, if desired.")]
		public bool ShowReportAfterCodeGeneration { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [clean up VS.NET projects].
		/// </summary>
		/// <value><c>true</c> if [clean up VS.NET projects]; otherwise, <c>false</c>.</value>
		[Category("Task performers, General"),
		Description("When set to true, the VS.NET project file task performer will first remove all references to files which were generated by "
					+ "EldeRia Pro from an existing VS.NET project file, before adding the files generated. Default is true. A new project will inherit this value.")]
		public bool CleanUpVsNetProjects { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [store time last generated into project].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [store time last generated into project]; otherwise, <c>false</c>.
		/// </value>
		[Category("Task performers, General"),
		Description("When set to true (default: false), the time the last generation cycle for a project took place is stored inside the project. This will make the project 'changed' after every generation cycle, which could influence sourcecontrol behavior if you store the .elderiaproj file in a sourcecontrol system. A new project will inherit this value.")]
		public bool StoreTimeLastGeneratedIntoProject { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [always load LPT source code].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [always load LPT source code]; otherwise, <c>false</c>.
		/// </value>
		[Category("Task performers, General"),
		Description("When set to true, after each code generation cycle, the .lpt template runner sourcecode (if any) is opened in the text editor. The sourcecode is always opened if there are errors detected during template compilation. Default is false.")]
		public bool AlwaysLoadLptSourceCode { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to auto assign type converter to field mapping.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [auto assign type converter to field mapping]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("When set to true, the Type Conversion Definitions in the project are searched for a matching Type Converter for the mapping "
					+ "of a field and if found the Type Converter is assigned automatically to the field's mapping. Used during reverse engineering, "
					+"relational model data refresh, forward mapping to new fields and forward mapping to existing fields. "
					+ "Default is false. A new project will inherit this value.")]
		public bool AutoAssignTypeConverterToFieldMapping { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to Auto assign sequences to integer pks.
		/// </summary>
		/// <value><c>true</c> if [auto assign sequences to integer pks]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true (default), the designer will for every auto-mapping action try to assign a sequence to every "
					+"integer typed identifying field, if the identifying field is the only field for the entity, it's not a foreign key field and not inherited. "
					+"If no sequence could be found and the target database supports user sequences, a new sequence will be created, using SequencePattern. "
					+ "A new project will inherit this value.")]
		public bool AutoAssignSequencesToIntegerPks { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [hide foreign key fields in editor].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [hide foreign key fields in editor]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("When set to true, the designer will hide foreign key fields in field editors using a filter (which is editable). When set to false (default) all fields are shown by default in the field editors.")]
		public bool HideForeignKeyFieldsInEditor { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [auto add many to many relationships].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [auto add many to many relationships]; otherwise, <c>false</c>.
		/// </value>
		[Category("Reverse engineering"),
		Description("When set to true, the designer will automatically add new m:n relationships it detects during the reverse engineering process "
					+ "of entities from relational model data. Default is false. A new project will inherit this value.")]
		public bool AutoAddManyToManyRelationships { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [sync table name or table field name after rename].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [sync table name or table field name after rename]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("When set to true, the designer will automatically synchronize a table name or table field name with "
					+ "its mapped project element if the project element is manually renamed in the designer. Default is false.")]
		public bool SyncRelationalModelDataElementNameAfterRename { get; set; }


		/// <summary>
		/// Gets or sets the table name and table field name construct casing type.
		/// </summary>
		/// <value>The table name and table field name construct casing type.</value>
		[Category("Relational model data element construction"),
		Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and "
					+ "SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using "
					+ "this setting. Ignored on case-insensitive databases. AllUpperCase means all characters are upper-cased. AllLowerCase means all characters are "
					+ "lower-cased, AsProjectElement will use the name of the project element as-is. A new project will inherit this value.")]
		public RelationalModelDataElementNameCasingType RelationalModelDataElementNameCasingCaseSensitiveDBs { get; set; }


		/// <summary>
		/// Gets or sets the table name and table field name construct casing type.
		/// </summary>
		/// <value>The table name and table field name construct casing type.</value>
		[Category("Relational model data element construction"),
		Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and "
					+ "SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using "
					+ "this setting. Ignored on case-sensitive databases. AllUpperCase means all characters are upper-cased. AllLowerCase means all characters are "
					+ "lower-cased, AsProjectElement will use the name of the project element as-is. A new project will inherit this value.")]
		public RelationalModelDataElementNameCasingType RelationalModelDataElementNameCasingCaseInsensitiveDBs { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to Insert underscores at word breaks.
		/// </summary>
		/// <value>
		/// <c>true</c> if [insert underscore at word break]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and "
					+ "SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. "
					+ "Ignored on case-insensitive databases. When set to true, an underscore is inserted at word breaks. Default is false. A new project will inherit this value.")]
		public bool InsertUnderscoreAtWordBreakCaseSensitiveDBs { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to Insert underscores at word breaks.
		/// </summary>
		/// <value>
		/// <c>true</c> if [insert underscore at word break]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When a new table or table field has to be constructed based on a project element (entity, field, typed view), or when the project element is manually renamed and "
					+ "SyncRelationalModelDataElementNameAfterRename is set to true, the name for the element is based on the project element name using this setting. "
					+ "Ignored on case-sensitive databases. When set to true, an underscore is inserted at word breaks. Default is false. A new project will inherit this value.")]
		public bool InsertUnderscoreAtWordBreakCaseInsensitiveDBs { get; set; }


		/// <summary>
		/// Gets or sets the VS.net xsd folder, with the xsds of the xml files which intellisense is enabled for in the text editor.
		/// </summary>
		/// <value>The VS.net xsd folder.</value>
		[Category("Text editor"),
		Description("The folder where VS.NET stores the .xsd files for intellisense on xml based files. Please adjust the default to the "
					+ "folder of the VS.NET instance you want to use, where the xsds are located."),
		Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string VsNetXsdFolder { get; set; }


		/// <summary>
		/// Gets or sets the text editor font.
		/// </summary>
		/// <value>The text editor font.</value>
		[Category("Text editor"),
		Description("The font to use in the text editor, which is used for editing template files and other text-based files opened in the designer.")]
		public Font TextEditorFont { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [text editor word wrap]. Default is false.
		/// </summary>
		/// <value>
		///     <c>true</c> if [text editor word wrap]; otherwise, <c>false</c>.
		/// </value>
		[Category("Text editor"),
		Description("When set to true, word-wrap is enabled in text editors opened in the designer. Default is false.")]
		public bool WordWrap { get; set; }

		/// <summary>
		/// Gets or sets what to do when an excludable orphaned element is detected
		/// </summary>
		/// <value>The excludable orphaned element detected action.</value>
		[Category("Validation / Relational model data adjustment"),
		Description("The action to perform when the system detects an 'orphaned' excludable relational model data element (element which "
					+ "is not a mapping target). If the specified value isn't applicable for the specific element, ExcludeFromProject is used instead. "
					+ "A new project will inherit this value.")]
		public ExcludableOrphanedElementDetectedActionType ExcludableOrphanedElementDetectedAction { get; set; }


		/// <summary>
		/// Gets or sets what to do when a non-excludable orphaned element is detected
		/// </summary>
		/// <value>The non-excludable orphaned element detected action.</value>
		[Category("Validation / Relational model data adjustment"),
		Description("The action to perform when the system detects an 'orphaned' non-excludable relational model data element (element which "
					+ "is not a mapping target). If the specified value isn't applicable for the specific element, RaiseError is used instead. "
					+ "A new project will inherit this value.")]
		public NonExcludableOrphanedElementDetectedActionType NonExcludableOrphanedElementDetectedAction { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to [prefer variable length types].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [prefer variable length types]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When set to true (default), the designer will, when creating a relational model data field element, prefer variable length database types (e.g. varchar, varbinary) over fixed length database types (e.g. char, binary), when more than one database type matches "
					+ "the model element's .NET type. When set to false, fixed length database types are prefered. A new project will inherit this value.")]
		public bool PreferVariableLengthTypes { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to [prefer natural character types].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [prefer natural character types]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When set to true (default), the designer will, when creating a relational model data field element, prefer natural character database types (e.g. nvarchar, nchar) over normal character database types (e.g. char, varchar), when more than one database type matches "
					+ "the model element's .NET type.. When set to false, normal character database types are prefered. A new project will inherit this value.")]
		public bool PreferNaturalCharacterTypes { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [prefer decimal over currency types].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [prefer decimal over currency types]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When set to true (default), the designer will, when creating a relational model data field element, prefer the decimal type (if present / supported) over currency / money types (if present / supported), when more than one database type matches "
					+ "the model element's .NET type.. When set to false, currency / money types are prefered. A new project will inherit this value.")]
		public bool PreferDecimalOverCurrencyTypes { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to [prefer system sequence over schema sequences if applicable].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [prefer system sequence over schema sequences if applicable]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("When set to true (default), the designer will choose system sequences for identity fields instead of creating new / picking existing schema sequences, if schema sequences are supported by the database type. If the database type only supports one type of sequence, that type is chosen regardless of the value of "
					+ "this setting. A new project will inherit this value.")]
		public bool PreferSystemSequencesOverSchemaSequencesIfApplicable { get; set; }


		/// <summary>
		/// Gets or sets the default language to pick in the search query dialog.
		/// </summary>
		/// <value>The search query default language.</value>
		[Category("Designer behavior"),
		Description("The .NET language to pre-select in the Element Search dialog.")]
		public SearchQueryLanguageType SearchQueryDefaultLanguage { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether group name is set after schema name.
		/// </summary>
		/// <value><c>true</c> if group name is set after schema name; otherwise, <c>false</c>.</value>
		[Category("Reverse engineering"),
		Description("When set to true (default), the designer will automatically set the group name of new elements to the name of the schema the target "
					+ "element is located in. If the target database has a default schema name (e.g. 'dbo'), the default schema name is converted to the empty string for the group name. "
					+ "If the target database doesn't use schemas, this setting is ignored. A new project will inherit this value.")]
		public bool SetGroupNameAfterSchemaName { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to use custom field ordering on new elements.
		/// </summary>
		/// <value>
		///     <c>true</c> if [use custom field ordering on new elements]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("If true (default is false), it will initialize the FieldIndexes of fields created through reverse engineering (database-first scenarios) and when fields are added to a new entity / "
					+ "valuetype (model-first scenarios). In database-first scenarios, field indexes will be set to the ordinal of the target field. In model-first scenarios, the field added will get as field index "
					+ "the highest existing index in the element + 1. In model-first scenarios, if there are already fields in the element and the element doesn't have any field ordering, field indexes of new "
					+ "fields are not set. A new project inherits the preferences setting.")]
		public bool UseCustomFieldOrderingOnNewElements { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether field order is reset to target order when a catalog refresh takes place.
		/// </summary>
		/// <value><c>true</c> if [reset field order false]; otherwise, <c>false</c>.</value>
		[Category("Catalog Refresher"),
		Description("If true (default is false), it will reset field indexes of all fields mapped to a target field in the refreshed catalog(s) to the ordinal of the target field, whether the field has a field index "
					+ "set to a value of 0 or higher or not. Use this setting to keep your field indexes in sync with the target database field indexes. If you have mapped your entities to multiple database types "
					+ "(e.g. Oracle and SQL Server), it's recommended to keep this setting set to false, as the order of the table/view fields can be different in each database system. A new project inherits the "
					+ "preferences setting.")]
		public bool ResetFieldOrderBasedOnTargetOrderAtRefresh { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [target per entity edges require backing fk constraint].
		/// </summary>
		/// <value>
		///     <c>true</c> if [require backing fk constraint]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("If true (default), the designer will require that every inheritance ‘edge’ between a subtype and a supertype in a hierachy of type TargetPerEntity has a backing foreign key constraint in the "
					+ "relational model data (if supertype and subtype are mapped both mapped onto tables in the same catalog). Only set this to false in the situation when you need to define a TPE hierarchy and "
					+ "can’t add new foreign key constraints. A new project inherits the preferences setting.")]
		public bool TargetPerEntityEdgesRequireBackingFkConstraint { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether the need to expand group nodes on project load.
		/// </summary>
		/// <value>
		/// <c>true</c> if [expand group nodes on project load]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("If true (default), the designer will expand all group nodes in the project explorer after a project has been loaded.")]
		public bool ExpandGroupNodesOnProjectLoad { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [set schema name after group name].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [set schema name after group name]; otherwise, <c>false</c>.
		/// </value>
		[Category("Relational model data element construction"),
		Description("If true (default), an automatically created table will have its schema name set after the group name the entity is in. Otherwise the schema name will be set to the default schema name. A new project inherits this value")]
		public bool SetSchemaNameAfterGroupName { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether the designer should show the home tab with the quickstarts guides.
		/// </summary>
		/// <value>
		/// <c>true</c> if [show home tab on startup]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("If true (default), the designer will show the home tab with the quick start guides at startup.")]
		public bool ShowHomeTabOnStartup { get; set; }


		/// <summary>
		/// Gets or sets whether to reflect the nullability of an element field in the target field.
		/// </summary>
		/// <value>
		/// <c>true</c> if [reflect nullability in target field]; otherwise, <c>false</c>.
		/// </value>
		[Category("Designer behavior"),
		Description("When set to true, the designer will change the nullable flag on a target field based on the IsOptional value of the model field. Default is false.")]
		public bool ReflectNullabilityOfElementFieldInTargetField { get; set; }


		/// <summary>
		/// Gets or sets the unique constraint pattern.
		/// </summary>
		/// <value>The unique constraint pattern.</value>
		[Category("Relational model data element construction, Name patterns"),
		Description("The pattern which is used to construct the names for unique constraint objects in the relational model data. "
					+ "Pattern elements can be: {$TableName} for the name of the table the unique constraint is part of, {$Guid} for a guid value to ensure a unique name, {$FieldNames} for the "
					+ "names of the table fields, in ordinal order, which are part of the unique constraint. You can also specify any literal text. An element can "
					+ "be mentioned more than once. A new project will inherit this value.")]
		public string UniqueConstraintPattern { get; set; }


		/// <summary>
		/// Gets or sets the foreign key constraint pattern.
		/// </summary>
		/// <value>The foreign key constraint pattern.</value>
		[Category("Relational model data element construction, Name patterns"),
		Description("The pattern which is used to construct the names for foreign key constraint objects in the relational model data. "
					+ "Pattern elements can be: {$TableName} for the name of the table the foreign key constraint is part of, {$Guid} for a guid value to ensure a unique name, {$FieldNames} for the "
					+ "names of the table fields, in ordinal order, which form the foreign key, {$PkTableName} for the name of the primary key side table in the foreign key constraint. You can also specify any literal text. An element can "
					+ "be mentioned more than once. A new project will inherit this value.")]
		public string ForeignKeyConstraintPattern { get; set; }


		/// <summary>
		/// Gets or sets the primary key constraint pattern.
		/// </summary>
		/// <value>The primary key constraint pattern.</value>
		[Category("Relational model data element construction, Name patterns"),
		Description("The pattern which is used to construct the names for primary key constraint objects in the relational model data. "
					+ "Pattern elements can be: {$TableName} for the name of the table the primary key constraint is part of, {$Guid} for a guid value to ensure a unique name, {$FieldNames} for the "
					+ "names of the table fields, in ordinal order, which are part of the primary key constraint. You can also specify any literal text. An element can "
					+ "be mentioned more than once. A new project will inherit this value.")]
		public string PrimaryKeyConstraintPattern { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether [singularize element names].
		/// </summary>
		/// <value><c>true</c> if [singularize element names]; otherwise, <c>false</c>.</value>
		[Category("Reverse engineering"),
		Description("When set to true, the name for a new model element which is derived from the relational model element (e.g. table) it is "
					+ "reverse engineered from, is singularized. Example: a new entity reverse engineered from the table 'Customers' will be called 'Customer'. Default is true. A new project will inherit this value.")]
		public bool SingularizeElementNames { get; set; }


		/// <summary>
		/// Gets or sets the action combination to use for new entity mappings if table target.
		/// </summary>
		/// <value>The entity action combination default for table.</value>
		[Category("Designer behavior"),
		Description("The default action combination for an entity mapping if the mapping target is a table. "
					+ "Default is CreateRetrieveUpdateDelete. Not all supported target frameworks support all available values. Please consult the EldeRia Pro documentation on the used "
					+ "target framework for the supported values of that framework regarding table targets. If a framework doesn't support a value, it's ignored. "
					+ "A new project will inherit this value.")]
		public ActionCombinationType EntityActionCombinationDefaultForTable { get; set; }


		/// <summary>
		/// Gets or sets the action combination to use for new entity mappings if view target.
		/// </summary>
		/// <value>The entity action combination default for view.</value>
		[Category("Designer behavior"),
		Description("The default action combination for an entity mapping if the mapping target is a view. "
					+ "Default is Retrieve. Not all supported target frameworks support all available values. Please consult the EldeRia Pro documentation on the used "
					+ "target framework for the supported values of that framework regarding table targets. If a framework doesn't support a value, it's ignored. "
					+ "A new project will inherit this value.")]
		public ActionCombinationType EntityActionCombinationDefaultForView { get; set; }


		/// <summary>
		/// Gets or sets the sequence name matching pattern.
		/// </summary>
		/// <value>The sequence name matching pattern.</value>
		[Category("Reverse engineering"),
		Description("The pattern which is used to find a sequence for a numeric primary key field which is being reverse "
					+ "engineered to an entity field. The pattern is used to construct the name of the sequence to find. "
					+ "Pattern elements can be: {$TableName} for the name of the table the field is in and {$FieldName} for the name of the field which is sequenced. "
					+ "You can also specify any literal text. An element can be mentioned more than once. A new project will inherit this value.")]
		public string SequenceNameMatchingPattern { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether to use current culture for name sorting.
		/// </summary>
		/// <value><c>true</c> if [use current culture for name sorting]; otherwise, <c>false</c>.</value>
		[Category("Designer behavior"),
		Description("When set to true (default), all name sorting will be done using the current culture setting of the operating system, which is the default of Linq OrderBy. "
					+ "If set to false, name sorting will use the invariant culture. Name sorting is used both during code generation (ordering of e.g. field names) as well as ordering of "
					+ "elements in the project file on disk. The value 'True' will give you the behavior of previous versions of EldeRia Pro.")]
		public bool UseCurrentCultureForNameSorting { get; set; }
		#endregion
	}
}
