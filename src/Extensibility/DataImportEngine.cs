using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.Exceptions;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using System.Reflection;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Import engine, which imports data from an ImportableData instance into the project supplied.
	/// </summary>
	/// <remarks>There are import classes to import an xml source and an xml file.</remarks>
	internal class DataImportEngine
	{
		#region Class Member Declarations
		private Project _importDestination;
		private Dictionary<string, TypeShortcut> _typeShortCutFromTo;
		private Dictionary<string, ValueTypeDefinition> _typeNameToValueTypeDefinition;
		private HashSet<string> _existingNames;
		private Dictionary<ImportableValueType, ValueTypeDefinition> _importToRealValueType;
		private Dictionary<ImportableField, IFieldElementCore> _importToRealField;
		private Dictionary<ImportableEntity, EntityDefinition> _importToRealEntity;
		private Dictionary<ImportableTypedView, TypedViewDefinition> _importToRealTypedView;
		private Dictionary<ImportableSPCall, SPCallDefinition> _importToRealSPCall;
		private Dictionary<ImportableTvfCall, TvfCallDefinition> _importToRealTvfCall;
		private Dictionary<ImportableNormalRelationship, NormalRelationshipEdge> _importToRealNormalRelationship;
		private Dictionary<ImportableDBField, IProjectElementFieldMapTargetElement> _importToRealDBField;
		private Dictionary<ImportableDBTable, DBTable> _importToRealDBTable;
		private Dictionary<ImportableDBTable, DBTable> _importToNewlyCreatedTable;
		private Dictionary<ImportableDBTarget, IProjectElementMapTargetElement> _importToRealDBTarget;
		private Dictionary<ImportableDBSequence, DBSequence> _importToRealDBSequence;
		private Dictionary<Guid, GroupableModelElement> _existingGroupableModelElementsPerObjectID;
		private HashSet<ImportableGroupableModelElement> _importablesOfReusedElements;
		private HashSet<ImportableNormalRelationship> _importableRelationshipsOfReusedElements;
		private Stack<LogNode> _logNodesInScope;
		private bool _errorsAreFatal;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DataImportEngine"/> class.
		/// </summary>
		/// <param name="importDestination">The import destination.</param>
		/// <param name="errorsAreFatal">if set to <c>true</c> errors during the import are treated as fatal, and will abort the import operation.</param>
		internal DataImportEngine(Project importDestination, bool errorsAreFatal)
		{
			ArgumentVerifier.CantBeNull(importDestination, "importDestination");
			_logNodesInScope = new Stack<LogNode>();
			_importDestination = importDestination;
			_existingGroupableModelElementsPerObjectID = _importDestination.GetAllGroupableModelElements().ToDictionary(e => e.ObjectID);
			_typeShortCutFromTo = new Dictionary<string, TypeShortcut>();
			_typeNameToValueTypeDefinition = new Dictionary<string, ValueTypeDefinition>();
			_existingNames = importDestination.GetAllUniqueGroupableModelElementNames();
			_importToRealValueType = new Dictionary<ImportableValueType, ValueTypeDefinition>();
			_importToRealField = new Dictionary<ImportableField, IFieldElementCore>();
			_importToRealEntity = new Dictionary<ImportableEntity, EntityDefinition>();
			_importToRealNormalRelationship = new Dictionary<ImportableNormalRelationship, NormalRelationshipEdge>();
			_importToRealTypedView = new Dictionary<ImportableTypedView, TypedViewDefinition>();
			_importToRealSPCall = new Dictionary<ImportableSPCall, SPCallDefinition>();
			_importToRealTvfCall = new Dictionary<ImportableTvfCall, TvfCallDefinition>();
			_importToRealDBField = new Dictionary<ImportableDBField, IProjectElementFieldMapTargetElement>();
			_importToRealDBTable = new Dictionary<ImportableDBTable, DBTable>();
			_importToNewlyCreatedTable = new Dictionary<ImportableDBTable, DBTable>();
			_importToRealDBSequence = new Dictionary<ImportableDBSequence, DBSequence>();
			_importToRealDBTarget = new Dictionary<ImportableDBTarget, IProjectElementMapTargetElement>();
			_importablesOfReusedElements = new HashSet<ImportableGroupableModelElement>();
			_importableRelationshipsOfReusedElements = new HashSet<ImportableNormalRelationship>();
			_errorsAreFatal = errorsAreFatal;
		}


		#region Import methods

		/// <summary>
		/// Import the ImportableData instance into the in the constructor supplied Project instance.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		/// <param name="preferences">Preferences which are used during the import.</param>
		/// <returns></returns>
		internal LogNode Import(ImportableData dataToImport, UserConfiguration preferences)
		{
			return this.Import(dataToImport, preferences, true);
		}


		/// <summary>
		/// Import the ImportableData instance into the in the constructor supplied Project instance.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		/// <param name="importMappings">if set to <c>true</c> the mapping data is imported.</param>
		/// <param name="preferences">Preferences which are used during the import.</param>
		/// <returns></returns>
		internal LogNode Import(ImportableData dataToImport, UserConfiguration preferences, bool importMappings)
		{
			LogNode toReturn = new LogNode("Import results", LogNodeType.GroupNode);
			_logNodesInScope.Push(toReturn);
			try
			{
				this.ImportTypeShortcuts(dataToImport);
				this.ImportValueTypes(dataToImport);
				this.ImportEntities(dataToImport);
				this.ImportTypedViews(dataToImport);
				this.ImportSPCalls(dataToImport);
				this.ImportInheritanceEdges(dataToImport);
				this.ImportRelationships(dataToImport);
				this.ImportTypedLists(dataToImport);
				this.ImportForfs(dataToImport);
				this.ImportTvfCalls(dataToImport);
				if(importMappings)
				{
					this.ImportMappings(dataToImport);
					this.ImportFKConstraints(dataToImport);
				}
			}
			catch(ImporterAbortException)
			{
				throw;
			}
			catch(Exception err)
			{
				this.ReportError("Exception occured during import. Please see the inner exception for details.", err);
			}
			_logNodesInScope.Pop();
			return toReturn;
		}
		

		/// <summary>
		/// Imports the FK constraints.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportFKConstraints(ImportableData dataToImport)
		{
			foreach(ImportableDBData dbData in dataToImport.DBData)
			{
				foreach(ImportableDBForeignKeyConstraint importableConstraint in dbData.ForeignKeyConstraints)
				{
					if(importableConstraint.AppliedToTable == null)
					{
						continue;
					}
					if(importableConstraint.FieldPairs.Any() && _importToNewlyCreatedTable.ContainsKey(importableConstraint.AppliedToTable))
					{
						// check if we have to import the constraint: check if the table of the pk side is imported
						ImportableDBTable parent = importableConstraint.FieldPairs.First().Value1.Parent as ImportableDBTable;
						if(parent == null ||  !_importToRealDBTable.ContainsKey(parent))
						{
							continue;
						}
						// fk constraint, add in the imported meta data.
						DBForeignKeyConstraint fkConstraint = new DBForeignKeyConstraint(importableConstraint.Name);
						fkConstraint.CreatedByDesigner = true;
						DBTable appliedToTable = _importToRealDBTable.GetValue(importableConstraint.AppliedToTable);
						foreach(Pair<ImportableDBField, ImportableDBField> fieldPair in importableConstraint.FieldPairs)
						{
							DBTableField pkSideField = this.GetRealDBFieldInstance(fieldPair.Value1) as DBTableField;
							DBTableField fkSideField = this.GetRealDBFieldInstance(fieldPair.Value2) as DBTableField;
							if(pkSideField != null && fkSideField != null)
							{
								// correct FK fields
								fkConstraint.ForeignKeyFields.Add(fkSideField);
								fkConstraint.PrimaryKeyFields.Add(pkSideField);
							}
						}
						// if the number of PK & FK fields isn't the same, there's something weird up. Also do not add constraints with zero fields, it's a
						// parse error in that case.
						if(fkConstraint.PrimaryKeyFields.Count != fkConstraint.ForeignKeyFields.Count || !fkConstraint.ForeignKeyFields.Any())
						{
							continue;
						}
						fkConstraint.AppliesToTable = appliedToTable;
						appliedToTable.ForeignKeyConstraints.Add(fkConstraint);
						fkConstraint.CustomProperties.MergeCustomProperties(importableConstraint.CustomProperties);
					}
				}
			}
		}


		/// <summary>
		/// Imports the Mappings
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportMappings(ImportableData dataToImport)
		{
			LogNode metaDataNode = new LogNode("Imported Meta Data", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("MetaData", metaDataNode);
			_logNodesInScope.Push(metaDataNode);
			try
			{
				foreach(ImportableMappingData mappingData in dataToImport.MappingData)
				{
					_importDestination.AddEmptyMetaAndMappingDataStore(mappingData.DriverID);
					foreach(ImportableGroupableModelElementMapping<ImportableEntity> entityMapping in mappingData.EntityMappings)
					{
						if(!_importablesOfReusedElements.Contains(entityMapping.MappedElement))
						{
							this.ImportMapping<ImportableEntity, EntityDefinition>(this.GetRealInstance(entityMapping.MappedElement), "entity", 
								entityMapping, mappingData.DriverID);
						}
					}
					foreach(ImportableGroupableModelElementMapping<ImportableTypedView> typedViewMapping in mappingData.TypedViewMappings)
					{
						if(!_importablesOfReusedElements.Contains(typedViewMapping.MappedElement))
						{
							this.ImportMapping<ImportableTypedView, TypedViewDefinition>(this.GetRealInstance(typedViewMapping.MappedElement), "typed view", 
								typedViewMapping, mappingData.DriverID);
						}
					}
					foreach(ImportableGroupableModelElementMapping<ImportableSPCall> spCallMapping in mappingData.SPCallMappings)
					{
						if(!_importablesOfReusedElements.Contains(spCallMapping.MappedElement))
						{
							this.ImportMapping<ImportableSPCall, SPCallDefinition>(this.GetRealInstance(spCallMapping.MappedElement), "stored procedure", 
								spCallMapping, mappingData.DriverID);
						}
					}
					foreach(ImportableGroupableModelElementMapping<ImportableTvfCall> tvfCallMapping in mappingData.TvfCallMappings)
					{
						if(!_importablesOfReusedElements.Contains(tvfCallMapping.MappedElement))
						{
							this.ImportMapping<ImportableTvfCall, TvfCallDefinition>(this.GetRealInstance((tvfCallMapping.MappedElement)), "table valued function", 
								tvfCallMapping, mappingData.DriverID);
						}
					}
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Imports the mapping
		/// </summary>
		/// <typeparam name="TImportableElement">The type of the importable element.</typeparam>
		/// <typeparam name="TRealElement">The type of the real element.</typeparam>
		/// <param name="element">The element.</param>
		/// <param name="elementDescription">The element description.</param>
		/// <param name="importableMapping">The importable mapping.</param>
		/// <param name="driverId">The driver id.</param>
		private void ImportMapping<TImportableElement, TRealElement>(TRealElement element, string elementDescription, 
																				 ImportableGroupableModelElementMapping<TImportableElement> importableMapping, 
																				 string driverId)
					where TImportableElement : ImportableGroupableModelElement
					where TRealElement : GroupableModelElement
		{
			IProjectElementMapTargetElement mappedTarget = this.GetRealInstance(importableMapping.MappedTarget, driverId);
			if(mappedTarget == null)
			{
				this.ReportWarning(string.Format("The mapping for {0} '{1}' wasn't imported as the target '{2}' wasn't found/creatable.",
																	elementDescription, element.FullName, importableMapping.MappedTarget.FullName));
				return;
			}
			this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode(string.Format("The mapping for {0} '{1}' was imported and now targets the target '{2}'.", 
												 elementDescription, element.FullName, mappedTarget.FullNameWithCatalog), LogNodeType.ActionDescription));
			GroupableModelElementMapping mapping = _importDestination.GetOrCreateGroupableModelElementMapping(element, mappedTarget, importableMapping.IsAutoCreated);
			this.ImportFieldMappings(importableMapping, mapping, driverId);
		}


		/// <summary>
		/// Imports the field mappings.
		/// </summary>
		/// <typeparam name="TImportableElement">The type of the importable element.</typeparam>
		/// <param name="importableMapping">The importable mapping.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="driverId">The driver id.</param>
		private void ImportFieldMappings<TImportableElement>(ImportableGroupableModelElementMapping<TImportableElement> importableMapping, GroupableModelElementMapping mapping, 
																							string driverId)
					where TImportableElement : ImportableGroupableModelElement
		{
			foreach(ImportableFieldMapping fieldMapping in importableMapping.FieldMappings)
			{
				MappableFieldWrapper wrapper = this.GetRealFieldWrapperInstance(fieldMapping.MappedField);
				if(wrapper == null)
				{
					continue;
				}
				IProjectElementFieldMapTargetElement targetIfMappableOntoRemoteSchema = this.GetRealDBFieldInstance(fieldMapping.MappedTarget);
				TypeConverterDefinition converterDefinition = null;
				if(!string.IsNullOrEmpty(fieldMapping.TypeConverterToUse))
				{
					converterDefinition = _importDestination.GetTypeConverterDefinition(fieldMapping.TypeConverterToUse);
				}
				mapping.AddNewFieldMapping(wrapper, targetIfMappableOntoRemoteSchema, this.GetRealInstance(fieldMapping.SequenceToUse, driverId), converterDefinition);
			}
		}


		/// <summary>
		/// Imports the forfs.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportForfs(ImportableData dataToImport)
		{
			List<ImportableEntity> importableEntitiesWithForfs = dataToImport.Entities.Where(e => e.Forfs.Any()).ToList();
			if(importableEntitiesWithForfs.Count <= 0)
			{
				return;
			}
			foreach(ImportableEntity importableEntity in importableEntitiesWithForfs)
			{
				EntityDefinition realEntity = this.GetRealInstance(importableEntity);
				foreach(ImportableForf importableForf in importableEntity.Forfs)
				{
					if(_importablesOfReusedElements.Contains(importableEntity))
					{
						// only process the forf if it's a new one / doesn't exist.
						ForfList existingForfs = realEntity.FieldsMappedOntoRelatedFields;
						if(existingForfs.Any(f => (f.Name == importableForf.Name) && (f.MappedField.Field.Name == importableForf.RelatedField.Name)))
						{
							continue;
						}
					}
					NormalRelationshipEdge usedRelationship = _importToRealNormalRelationship.GetValue(importableForf.UsedRelationship);
					if(usedRelationship == null)
					{
						// Major error, report it as there's no forf fixup set. 
						this.ReportError(string.Format("The entity '{0}' has a field-mapped-onto-related-field which refers to a relationship which wasn't imported. Aborting", realEntity));
						continue;
					}
					RelatedFieldElement relatedField = new RelatedFieldElement(this.GetRealFieldInstance(importableForf.RelatedField), usedRelationship, 
																														 importableForf.ViaStartNavigator);
					FieldMappedOntoRelatedField forf = new FieldMappedOntoRelatedField(realEntity, importableForf.Name, relatedField, importableForf.IsReadOnly);
					realEntity.FieldsMappedOntoRelatedFields.Add(forf);
				}
			}
		}


		/// <summary>
		/// Imports the typed lists.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportTypedLists(ImportableData dataToImport)
		{
			if(dataToImport.TypedLists.Count <= 0)
			{
				return;
			}
			LogNode typedListNode = new LogNode("Imported Typed List Definitions", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("Typed Lists", typedListNode);
			_logNodesInScope.Push(typedListNode);
			try
			{
				foreach(ImportableTypedList importableTypedList in dataToImport.TypedLists)
				{
					string name = this.GetNameToUse(importableTypedList.Group, importableTypedList.Name);
					TypedListDefinition realTypedList = _importDestination.AddNewTypedList(importableTypedList.Group, name);
					this.Populate(realTypedList, importableTypedList);
					string fullName = this.GetFullNameForLog(importableTypedList.Group, name);
					this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("TypedList '{0}' has been imported as '{1}'".AsFormatted(importableTypedList.FullName, fullName),
						LogNodeType.ActionDescription));
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}
		

		/// <summary>
		/// Imports the relationships.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportRelationships(ImportableData dataToImport)
		{
			foreach(ImportableNormalRelationship relationship in dataToImport.Relationships.OfType<ImportableNormalRelationship>())
			{
				EntityDefinition startEntity = this.GetRealInstance(relationship.StartEntity);
				if(startEntity == null)
				{
					this.ReportError("A StartEntity property of a normal relationship was null.");
					continue;
				}
				EntityDefinition endEntity = this.GetRealInstance(relationship.EndEntity);
				if(endEntity == null)
				{
					this.ReportError("An EndEntity property of a normal relationship was null");
					continue;
				}
				NormalRelationshipEdge realRelationship = null;
				if(_importablesOfReusedElements.Contains(relationship.StartEntity) && _importablesOfReusedElements.Contains(relationship.EndEntity))
				{
					// look for an existing one first. 
					HashSet<RelationshipEdge> existingEdges = _importDestination.EntityModel.GetEdges(startEntity, endEntity);
					List<RelationshipEdge> mostLikelyOne = existingEdges.Where(
												r => (r.RelationshipType == relationship.RelationshipType)
													&& (r.StartEntityNavigator == relationship.StartNavigator)
													&& (r.EndEntityNavigator == relationship.EndNavigator)).ToList();
					realRelationship = mostLikelyOne.FirstOrDefault() as NormalRelationshipEdge;
				}
				if(realRelationship == null)
				{
					// create a new one. 
					realRelationship = new NormalRelationshipEdge(startEntity, endEntity, relationship.RelationshipType, 
																								relationship.StartNavigator, relationship.EndNavigator,
																								relationship.StartEntityIsPkSide, relationship.StartEntityIsOptional, 
																								relationship.EndEntityIsOptional, relationship.ModelOnly,
																								relationship.UpdateRuleAction, relationship.DeleteRuleAction);
					foreach(Pair<ImportableField, ImportableField> fieldRelationship in relationship.FieldRelationships)
					{
						IIdentifyingField pkField = (IIdentifyingField)this.GetRealFieldInstance(fieldRelationship.Value1);
						if(pkField == null)
						{
							this.ReportError(string.Format("A pk field in the relationship '{0}' wasn't found.", relationship.ToString()));
							continue;
						}
						FieldElement fkField = (FieldElement)this.GetRealFieldInstance(fieldRelationship.Value2);
						if(fkField == null)
						{
							this.ReportError(string.Format("A fk field in the relationship '{0}' wasn't found.", relationship.ToString()));
							continue;
						}
						realRelationship.AssignFkFieldToPkField(pkField, fkField);
					}
					_importDestination.AddRelationship(realRelationship);
				}
				else
				{
					// save for later, so we can determine how to process an indirect relationship later on. 
					_importableRelationshipsOfReusedElements.Add(relationship);
				}
				_importToRealNormalRelationship.Add(relationship, realRelationship);
			}
			// process indirect relationships
			foreach(ImportableIndirectRelationship relationship in dataToImport.Relationships.OfType<ImportableIndirectRelationship>())
			{
				EntityDefinition startEntity = this.GetRealInstance(relationship.StartEntity);
				if(startEntity == null)
				{
					this.ReportError("A StartEntity property of an indirect (m:n) relationship was null.");
					continue;
				}
				EntityDefinition endEntity = this.GetRealInstance(relationship.EndEntity);
				if(endEntity == null)
				{
					this.ReportError("An EndEntity property of an indirect (m:n) relationship was null.");
					continue;
				}
				// As the parts are NormalRelationships we create the indirect relationship the best we can using the already known normal relationships.
				// However, we check if the indirect relationship already exists, if so, we obviously don't add it. 
				// The first and second relationship are created by the same code, so should be present or not present at the same time. Hence we only have to
				// check for presence of one of the two.
				NormalRelationshipEdge firstPart = _importToRealNormalRelationship.GetValue(relationship.FirstRelationship);
				if(firstPart == null)
				{
					this.ReportError(string.Format("The first relationship of the indirect relationship '{0}' was null.", relationship.ToString()));
					continue;
				}
				NormalRelationshipEdge secondPart = _importToRealNormalRelationship.GetValue(relationship.SecondRelationship);
				if(secondPart == null)
				{
					this.ReportError(string.Format("The second relationship of the indirect relationship '{0}' was null.", relationship.ToString()));
					continue;
				}
				bool alreadyPresent = false;
				if(_importableRelationshipsOfReusedElements.Contains(relationship.FirstRelationship) &&
					 _importableRelationshipsOfReusedElements.Contains(relationship.SecondRelationship))
				{
					// existing indirect relationship, check if they're the same, if so, we don't add it.
					List<IndirectRelationshipEdge> existingIndirectRelationships = _importDestination.EntityModel.GetEdges(startEntity, endEntity).OfType<IndirectRelationshipEdge>().ToList();
					foreach(IndirectRelationshipEdge possibleMatch in existingIndirectRelationships)
					{
						if((possibleMatch.FirstRelationship == firstPart) && (possibleMatch.SecondRelationship == secondPart))
						{
							alreadyPresent = true;
							break;
						}
					}
				}
				if(alreadyPresent)
				{
					continue;
				}
				IndirectRelationshipEdge realRelationship = new IndirectRelationshipEdge(startEntity, endEntity, new NormalRelationshipPair(firstPart, secondPart),
																									relationship.StartNavigator, relationship.EndNavigator);
				_importDestination.AddRelationship(realRelationship);
			}
		}


		/// <summary>
		/// Imports the inheritance edges.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportInheritanceEdges(ImportableData dataToImport)
		{
			foreach(ImportableInheritanceEdge inheritanceEdge in dataToImport.InheritanceEdges)
			{
				EntityDefinition realSubType = this.GetRealInstance(inheritanceEdge.SubType);
				EntityDefinition realSuperType = this.GetRealInstance(inheritanceEdge.SuperType);
				_importDestination.SetSuperTypeForEntity(realSubType, realSuperType, realSubType.InheritanceType);
			}
		}
		

		/// <summary>
		/// Imports the SP calls.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportSPCalls(ImportableData dataToImport)
		{
			if(dataToImport.StoredProcedureCalls.Count <= 0)
			{
				return;
			}
			LogNode spCallNode = new LogNode("Imported Stored Procedure Calls", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("Stored Procedure Calls", spCallNode);
			_logNodesInScope.Push(spCallNode);
			try
			{
				foreach(ImportableSPCall importableSPCall in dataToImport.StoredProcedureCalls)
				{
					// first look if the stored procedure already exists. 
					SPCallDefinition spCall = this.GetExistingGroupableModelElementIfPresent(importableSPCall, _importToRealSPCall);
					if(spCall == null)
					{
						string name = this.GetNameToUse(importableSPCall.Group, importableSPCall.Name);
						spCall = _importDestination.CreateNewSPCallDefinition(importableSPCall.Group, name);
						if(!importableSPCall.IsIncludedDirectly)
						{
							spCall.ObjectID = importableSPCall.ObjectID;
						}
						_importDestination.SPCalls.Add(spCall);
						_importToRealSPCall.Add(importableSPCall, spCall);
						this.Populate(spCall, importableSPCall, FrameworkSettingTargetElementType.SPCallParameter);
						string fullName = this.GetFullNameForLog(importableSPCall.Group, name);
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Stored Procedure Call '{0}' has been imported as '{1}'".AsFormatted(importableSPCall.FullName, fullName),
							LogNodeType.ActionDescription));
					}
					else
					{
						// obviously we have to cache the real fields in the imported definition
						this.CacheFields(spCall, importableSPCall);
					}
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Imports the TVF calls.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportTvfCalls(ImportableData dataToImport)
		{
			if(dataToImport.TvfCalls.Count <= 0)
			{
				return;
			}
			LogNode tvfCallNode = new LogNode("Imported Table Valued Function Calls", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("Table Valued Function Calls", tvfCallNode);
			_logNodesInScope.Push(tvfCallNode);
			try
			{
				foreach(ImportableTvfCall importableTvfCall in dataToImport.TvfCalls)
				{
					// first look if the table valued function call already exists. 
					TvfCallDefinition tvfCall = this.GetExistingGroupableModelElementIfPresent(importableTvfCall, _importToRealTvfCall);
					if(tvfCall == null)
					{
						string name = this.GetNameToUse(importableTvfCall.Group, importableTvfCall.Name);
						GroupableModelElement returnEntity = _importToRealEntity.GetValue(importableTvfCall.ReturnElement as ImportableEntity);
						if(returnEntity == null)
						{
							returnEntity = _importToRealTypedView.GetValue(importableTvfCall.ReturnElement as ImportableTypedView);
						}
						if(returnEntity == null)
						{
							this.ReportError(string.Format("The table valued function call '{0}' returns a set of element type '{1}' which wasn't imported.",
								importableTvfCall.FullName, importableTvfCall.ReturnElement.FullName));
							continue;
						}
						tvfCall = _importDestination.CreateNewTvfCallDefinition(importableTvfCall.Group, name, returnEntity);
						if(!importableTvfCall.IsIncludedDirectly)
						{
							tvfCall.ObjectID = importableTvfCall.ObjectID;
						}
						_importDestination.TvfCalls.Add(tvfCall);
						_importToRealTvfCall.Add(importableTvfCall, tvfCall);
						this.Populate(tvfCall, importableTvfCall, FrameworkSettingTargetElementType.TvfCallParameter);
						string fullName = this.GetFullNameForLog(importableTvfCall.Group, name);
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Table Valued Function Call '{0}' has been imported as '{1}'".AsFormatted(importableTvfCall.FullName, fullName),
							LogNodeType.ActionDescription));
					}
					else
					{
						// obviously we have to cache the real fields in the imported definition
						this.CacheFields(tvfCall, importableTvfCall);
					}
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}
		

		/// <summary>
		/// Imports the typed views.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportTypedViews(ImportableData dataToImport)
		{
			if(dataToImport.TypedViews.Count <= 0)
			{
				return;
			}
			LogNode typedViewNode = new LogNode("Imported TypedView Definitions", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("TypedViews", typedViewNode);
			_logNodesInScope.Push(typedViewNode);
			try
			{
				foreach(ImportableTypedView importableTypedView in dataToImport.TypedViews)
				{
					// first look if the typedview already exists. 
					TypedViewDefinition typedView = this.GetExistingGroupableModelElementIfPresent(importableTypedView, _importToRealTypedView);
					if(typedView == null)
					{
						string name = this.GetNameToUse(importableTypedView.Group, importableTypedView.Name);
						typedView = _importDestination.CreateNewTypedViewDefinition(importableTypedView.Group, name);
						if(!importableTypedView.IsIncludedDirectly)
						{
							typedView.ObjectID = importableTypedView.ObjectID;
						}
						_importDestination.TypedViews.Add(typedView);
						_importToRealTypedView.Add(importableTypedView, typedView);
						this.Populate(typedView, importableTypedView);
						string fullName = this.GetFullNameForLog(importableTypedView.Group, name);
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("TypedView Definition '{0}' has been imported as '{1}'".AsFormatted(importableTypedView.FullName, fullName),
							LogNodeType.ActionDescription));
					}
					else
					{
						// obviously we have to cache the real fields in the imported definition
						this.CacheFields(typedView, importableTypedView);
					}
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Imports the entities.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportEntities(ImportableData dataToImport)
		{
			if(dataToImport.Entities.Count <= 0)
			{
				return;
			}
			LogNode entityNode = new LogNode("Imported Entity Definitions", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("Entities", entityNode);
			_logNodesInScope.Push(entityNode);
			try
			{
				foreach(ImportableEntity importableEntity in dataToImport.Entities)
				{
					// first look if the entity already exists. 
					EntityDefinition realEntity = this.GetExistingGroupableModelElementIfPresent(importableEntity, _importToRealEntity);
					if(realEntity == null)
					{
						string name = this.GetNameToUse(importableEntity.Group, importableEntity.Name);
						realEntity = this.GetRealInstance(importableEntity, name);
						this.Populate(realEntity, importableEntity);
						// populate values also set during real create. These are inheritance stuff, which will probably be imported later, but they
						// need a guid for now.
						if(importableEntity.DiscriminatorField != null)
						{
							realEntity.SetDiscriminatorField(this.GetRealFieldInstance(importableEntity.DiscriminatorField));
						}
						realEntity.DiscriminatorValue = importableEntity.DiscriminatorValue;
						realEntity.InheritanceType = importableEntity.InheritanceType;
						realEntity.IsAbstract = importableEntity.IsAbstract;
						if(!importableEntity.IsIncludedDirectly)
						{
							realEntity.ObjectID = importableEntity.ObjectID;
						}
						string fullName = this.GetFullNameForLog(importableEntity.Group, name);
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Entity Definition '{0}' has been imported as '{1}'".AsFormatted(importableEntity.FullName, fullName),
							LogNodeType.ActionDescription));
						this.PopulateUCs(realEntity, importableEntity);
					}
					else
					{
						// obviously we have to cache the real fields in the imported definition
						this.CacheFields(realEntity, importableEntity);
					}
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Imports the value types.
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportValueTypes(ImportableData dataToImport)
		{
			if(dataToImport.ValueTypes.Count <= 0)
			{
				return;
			}
			// we do an initial topological sorting to avoid dependency issues. This is probably a waste of time as they will be sorted later again by a
			// real project, we can still ignore those and solve them later.
			DirectedGraph<ImportableValueType, DirectedEdge<ImportableValueType>> importableValueTypeGraph =
				new DirectedGraph<ImportableValueType, DirectedEdge<ImportableValueType>>((a, b) => new DirectedEdge<ImportableValueType>(a, b));
			Dictionary<string, ImportableValueType> typeNameToImportableValueType = dataToImport.ValueTypes.ToDictionary(v => v.FullName);
			foreach(ImportableValueType val in dataToImport.ValueTypes)
			{
				importableValueTypeGraph.Add(val);
				foreach(ImportableField field in val.Fields.Where(f => typeNameToImportableValueType.ContainsKey(f.FieldType)))
				{
					ImportableValueType referredType = typeNameToImportableValueType.GetValue(field.FieldType);
					importableValueTypeGraph.Add(importableValueTypeGraph.EdgeProducerFunc(val, referredType));
				}
			}
			TopologicalSorter<ImportableValueType, DirectedEdge<ImportableValueType>> importableTypeSorter =
				new TopologicalSorter<ImportableValueType, DirectedEdge<ImportableValueType>>(importableValueTypeGraph);
			try
			{
				importableTypeSorter.Sort();
			}
			catch(InvalidOperationException err)
			{
				this.ReportError("The ordering of valuetypes to import caused an exception, likely due to a cycle within the types to import (value type X"
					+ " refers (in)directly to itself through field types). ", err);
				return;
			}
			LogNode valueTypeNode = new LogNode("Imported Value Type Definitions", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("ValueTypes", valueTypeNode);
			_logNodesInScope.Push(valueTypeNode);
			try
			{
				foreach(ImportableValueType valueType in importableTypeSorter.SortResults)
				{
					// first look if the value type already exists. 
					ValueTypeDefinition realValueType = this.GetExistingGroupableModelElementIfPresent(valueType, _importToRealValueType);
					if(realValueType == null)
					{
						string name = this.GetNameToUse(valueType.Group, valueType.Name);
						realValueType = this.GetRealInstance(valueType, name);
						if(!valueType.IsIncludedDirectly)
						{
							realValueType.ObjectID = valueType.ObjectID;
						}
						this.Populate(realValueType, valueType);
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Value Type Definition '{0}' has been imported as '{1}'".AsFormatted(valueType.FullName, realValueType.FullName),
							LogNodeType.ActionDescription));
						this.PopulateUCs(realValueType, valueType);
					}
					else
					{
						// obviously we have to cache the real fields in the imported definition
						this.CacheFields(realValueType, valueType);
					}
					_typeNameToValueTypeDefinition.Add(valueType.FullName, realValueType);
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Caches the fields of the real instance in the importable instance, so we don't have to recreate them when we want to use them 
		/// </summary>
		/// <param name="parentElement">The parent element.</param>
		/// <param name="importable">The importable.</param>
		/// <remarks>Use this method on all export elements which are *not* new, i.e. already passed along when populating the instance for the first time.
		/// As the instance is not updated, the fields which exist in the imported instance are cached this way, so they can be used via _importToRealField</remarks>
		private void CacheFields(GroupableModelElement parentElement, ImportableGroupableModelElement importable)
		{
			Dictionary<string, IFieldElementCore> realFields = parentElement.GetAllFieldsInElement(false, false).ToDictionary(f => f.Name);
			foreach(ImportableField importableField in importable.Fields)
			{
				IFieldElementCore realField = realFields.GetValue(importableField.Name);
				if(realField != null)
				{
					_importToRealField.Add(importableField, realField);
				}
			}
		}


		/// <summary>
		/// Populates the UCS of the passed in importable element
		/// </summary>
		/// <param name="toPopulate">To populate.</param>
		/// <param name="importableElement">The importable element.</param>
		private void PopulateUCs(EntityBaseElement toPopulate, ImportableEntityBaseElement importableElement)
		{
			foreach(ImportableUniqueConstraint importableUC in importableElement.UniqueConstraints)
			{
				UniqueConstraint uc = new UniqueConstraint(importableUC.Name);
				uc.AddRange(importableUC.Select(f => this.GetRealFieldInstance(f)));
				toPopulate.UniqueConstraints.Add(uc);
			}
		}


		/// <summary>
		/// Populates the specified toPopulate instance with the data of the importableElement.
		/// </summary>
		/// <param name="toPopulate">To populate.</param>
		/// <param name="importableElement">The importable element.</param>
		private void Populate(GroupableModelElement toPopulate, ImportableGroupableModelElement importableElement)
		{
			this.Populate(toPopulate, importableElement, FrameworkSettingTargetElementType.NormalField);
		}
		

		/// <summary>
		/// Populates the specified toPopulate instance with the data of the importableElement.
		/// </summary>
		/// <param name="toPopulate">To populate.</param>
		/// <param name="importableElement">The importable element.</param>
		/// <param name="fieldType">Type of the field.</param>
		private void Populate(GroupableModelElement toPopulate, ImportableGroupableModelElement importableElement, FrameworkSettingTargetElementType fieldType)
		{
			foreach(ImportableField importableField in importableElement.Fields)
			{
				toPopulate.Fields.Add((FieldElement)this.GetRealFieldInstance(importableField, toPopulate, fieldType));
			}
		}


		/// <summary>
		/// Populates the specified to populate with the data from table.
		/// </summary>
		/// <param name="toPopulate">To populate.</param>
		/// <param name="table">The table.</param>
		/// <param name="driverId">The driver id.</param>
		private void Populate(DBTable toPopulate, ImportableDBTable table, string driverId)
		{
			foreach(ImportableDBField importableDBField in table.Fields)
			{
				DBTableField field = (DBTableField)this.GetRealDBFieldInstance(importableDBField, table, driverId);
				field.ParentTable = toPopulate;
				toPopulate.Fields.Add(field);
			}
		}
		

		/// <summary>
		/// Populates the specified toPopulate instance with the data in the importableElement
		/// </summary>
		/// <param name="toPopulate">To populate.</param>
		/// <param name="importableTypedlist">The importableTypedlist.</param>
		private void Populate(TypedListDefinition toPopulate, ImportableTypedList importableTypedlist)
		{
			// entity aliases
			Dictionary<ImportableTypedListEntityAlias, EntityAlias> importedToRealAliases = new Dictionary<ImportableTypedListEntityAlias,EntityAlias>();
			foreach(ImportableTypedListEntityAlias aliasDef in importableTypedlist.EntityAliases)
			{
				var entityDef = _importToRealEntity.GetValue(aliasDef.RepresentedEntity);
				if(entityDef == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more entities which weren't imported.", importableTypedlist.FullName));
				}
				else
				{
					EntityAlias alias = new EntityAlias(entityDef, aliasDef.Alias);
					importedToRealAliases.Add(aliasDef, alias);
					toPopulate.Add(alias);
				}
			}
			foreach(ImportableTypedListRelationship relationship in importableTypedlist.Relationships)
			{
				EntityAlias startAlias = importedToRealAliases.GetValue(relationship.StartEntityAlias);
				if(startAlias == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more relationships which has a start alias which refers to "
						+ "an alias which isn't in the typedlist. ", importableTypedlist.FullName));
					continue;
				}
				EntityAlias endAlias = importedToRealAliases.GetValue(relationship.EndEntityAlias);
				if(endAlias == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more relationships which has an end alias which refers to "
						+ "an alias which isn't in the typedlist. ", importableTypedlist.FullName));
					continue;
				}
				NormalRelationshipEdge realRelationship = _importToRealNormalRelationship.GetValue(relationship.RepresentedRelationship);
				if(realRelationship == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more typed list relationships"
						+ " which refer to a normal relationship which has been imported. ", importableTypedlist.FullName));
					continue;
				}
				TypedListRelationshipEdge edge = new TypedListRelationshipEdge(startAlias, endAlias, realRelationship, relationship.HintForJoins,
					relationship.StartAliasIsRelationshipStartEntity);
				toPopulate.Add(edge);
			}
			foreach(ImportableTypedListField importableTypedListField in importableTypedlist.Fields)
			{
				MappableFieldWrapper fieldWrapper = this.GetRealFieldWrapperInstance(importableTypedListField.RepresentedField);
				if(fieldWrapper == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more fields which (indirectly) refer to a field in "
						+ "an entity which hasn't been imported. ", importableTypedlist.FullName));
					continue;
				}
				EntityAlias sourceAlias = importedToRealAliases.GetValue(importableTypedListField.SourceEntityAlias);
				if(sourceAlias == null)
				{
					this.ReportError(string.Format("The typed list '{0}' contains one or more fields which refer to an entity alias which isn't in "
						+ "the typedlist. ", importableTypedlist.FullName));
					continue;
				}
				TypedListFieldDefinition field = new TypedListFieldDefinition(fieldWrapper, sourceAlias, importableTypedListField.FieldAlias, importableTypedListField.Caption,
					importableTypedListField.AggregateFunctionToUse);
				toPopulate.Fields.Add(field);
			}
		}


		/// <summary>
		/// Gets the real field wrapper instance.
		/// </summary>
		/// <param name="sourceWrapper">The source wrapper.</param>
		/// <returns></returns>
		private MappableFieldWrapper GetRealFieldWrapperInstance(ImportableMappableFieldWrapper sourceWrapper)
		{
			IMappableField realField = (IMappableField)this.GetRealFieldInstance(sourceWrapper.ReferredField);
			if(realField == null)
			{
				return null;
			}
			MappableFieldWrapper realWrapper = new MappableFieldWrapper(realField);
			realWrapper.Path.Clear();
			foreach(ImportableField fieldInPath in sourceWrapper.Path)
			{
				IMappableField fieldToAdd = (IMappableField)this.GetRealFieldInstance(fieldInPath);
				if(fieldToAdd == null)
				{
					return null;
				}
				realWrapper.Path.Add(fieldToAdd);
			}
			return realWrapper;
		}


		/// <summary>
		/// Gets the real instance of the passed in source field instance
		/// </summary>
		/// <param name="sourceField">The source field.</param>
		/// <returns>The real imported instance of the field at hand.</returns>
		private IFieldElementCore GetRealFieldInstance(ImportableField sourceField)
		{
			if(sourceField == null)
			{
				return null;
			}
			IFieldElementCore toReturn = _importToRealField.GetValue(sourceField);
			if(toReturn == null)
			{
				this.ReportError(string.Format("The field '{0}' has been requested without a parent notification, however it hasn't been created yet. Import data is incomplete. ",
																	sourceField.Name));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the real instance of the passed in source DBField instance. Will return null when no instance was founded
		/// </summary>
		/// <param name="dbField">The db field.</param>
		/// <returns>The real imported instance of the field at hand or null if not founded</returns>
		private IProjectElementFieldMapTargetElement GetRealDBFieldInstance(ImportableDBField dbField)
		{
			if(dbField == null)
			{
				return null;
			}
			return _importToRealDBField.GetValue(dbField);
		}


		/// <summary>
		/// Gets the real DB field instance.
		/// </summary>
		/// <param name="dbField">The db field.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="driverId">The driver id.</param>
		/// <returns></returns>
		private IProjectElementFieldMapTargetElement GetRealDBFieldInstance(ImportableDBField dbField, ImportableDBTarget parent, string driverId)
		{
			IProjectElementFieldMapTargetElement toReturn = _importToRealDBField.GetValue(dbField);
			if(toReturn != null)
			{
				// field already created, return it.
				return toReturn;
			}
			DBTypeDefinition realDefinition = new DBTypeDefinition(dbField.DBType, dbField.DbTypeAsString, dbField.DbTypeAsNETType, dbField.UserDefinedTypeName, 
				dbField.UserDefinedTypeCatalog, dbField.UserDefinedTypeOwner, dbField.Length, dbField.Precision, dbField.Scale, 
				dbField.RequiresInsertValue, dbField.NetTypeSetByUserDefinedType);
			switch(parent.ElementType)
			{
				case DBElementType.Table:
					DBTableField tableField = new DBTableField(dbField.FieldName, realDefinition, string.Empty, dbField.IsNullable, dbField.IsPrimaryKey, dbField.OrdinalPosition);
					tableField.DefaultSequence = this.GetRealInstance(dbField.DefaultSequence, driverId);
					tableField.DefaultValue = dbField.DefaultValue;
					tableField.IsComputed = dbField.IsComputed;
					tableField.IsIdentity = dbField.IsIdentity;
					tableField.IsRowGUID = dbField.IsRowGUID;
					tableField.IsTimeStamp = dbField.IsTimeStamp;
					toReturn = tableField;
					tableField.ResetChangeTracker();
					break;
				case DBElementType.TableValuedFunction:
				case DBElementType.View:
					DBViewField viewField = new DBViewField(dbField.FieldName, realDefinition, string.Empty);
					viewField.IsIdentity = dbField.IsIdentity;
					viewField.IsTimeStamp = dbField.IsTimeStamp;
					toReturn = viewField;
					break;
				case DBElementType.StoredProcedure:
					toReturn = new DBStoredProcedureParameter(dbField.FieldName, realDefinition, string.Empty) { Direction = dbField.Direction };
					break;
			}
			toReturn.CustomProperties.MergeCustomProperties(dbField.CustomProperties);
			_importToRealDBField.Add(dbField, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Gets the real instance of the passed in source field instance and creates one of it doesn't exist yet
		/// </summary>
		/// <param name="sourceField">The source field.</param>
		/// <param name="parent">The parent element which wants this field.</param>
		/// <param name="elementType">the type of the element the field belongs to.</param>
		/// <returns>The real imported instance of the field at hand.</returns>
		private IFieldElementCore GetRealFieldInstance(ImportableField sourceField, GroupableModelElement parent, FrameworkSettingTargetElementType elementType)
		{
			if(sourceField == null)
			{
				return null;
			}
			IFieldElementCore toReturn = _importToRealField.GetValue(sourceField);
			if(toReturn != null)
			{
				return toReturn;
			}
			// not found, create it. 
			switch(elementType)
			{
				case FrameworkSettingTargetElementType.NormalField:
				case FrameworkSettingTargetElementType.TypedViewField:
					toReturn = new FieldElement(parent, elementType);
					break;
				case FrameworkSettingTargetElementType.SPCallParameter:
					toReturn = new SPCallParameterDefinition(parent);
					break;
				case FrameworkSettingTargetElementType.TvfCallParameter:
					toReturn = new TvfCallParameterDefinition(parent);
					break;
				default:
					throw new InternalErrorException(MethodInfo.GetCurrentMethod(), string.Format("Method called with unknown element type: '{0}'", elementType));
			}
			_importToRealField.Add(sourceField, toReturn);
			this.SetFieldProperties(sourceField, toReturn);
			return toReturn;
		}
		

		/// <summary>
		/// Sets the field properties.
		/// </summary>
		/// <param name="sourceField">The source field.</param>
		/// <param name="field">The field.</param>
		private void SetFieldProperties(ImportableField sourceField, IFieldElementCore field)
		{
			FieldElement toPopulate = field as FieldElement;
			if(toPopulate == null)
			{
				// parameters of stored procedure calls and table valued function calls define their members themselves.
				return;
			}
			toPopulate.Description = sourceField.Description;
			toPopulate.Direction = sourceField.Direction;
			toPopulate.FieldType = this.GetFieldTypeInstance(sourceField.FieldType);
			toPopulate.IsDiscriminator = sourceField.IsDiscriminator;
			toPopulate.IsOptional = sourceField.IsOptional;
			toPopulate.IsPartOfIdentifyingFields = sourceField.IsPartOfIdentifyingFields;
			toPopulate.IsReadOnly = sourceField.IsReadOnly;
			toPopulate.MaxLength = sourceField.MaxLength;
			toPopulate.Name = sourceField.Name;
			toPopulate.Precision = sourceField.Precision;
			toPopulate.Scale = sourceField.Scale;
			toPopulate.IsAutoCreatedFkField = sourceField.IsAutoCreatedFkField;
			toPopulate.FieldIndex = sourceField.FieldIndex;
		}


		/// <summary>
		/// Gets the field type instance by name. Looks through Type shortcuts (custom ones hopefully already imported) and valuetypedefs.
		/// </summary>
		/// <param name="typeName">Name of the type.</param>
		/// <returns></returns>
		private IFieldType GetFieldTypeInstance(string typeName)
		{
			IFieldType toReturn = _typeNameToValueTypeDefinition.GetValue(typeName);
			if(toReturn != null)
			{
				return toReturn;
			}
			toReturn = _typeShortCutFromTo.GetValue(typeName);
			if(toReturn == null)
			{
				this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode(string.Format("Wrong import data: the type '{0}' isn't found as a valuetype nor as a typeshortcut. Defaulted to string.", typeName),
																	LogNodeType.ErrorDescription));
				if(!_errorsAreFatal)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage(this.GetType().Name,
						string.Format("Wrong import data: the type '{0}' isn't found as a valuetype nor as a typeshortcut. Defaulted to string.", typeName));
				}
				// default to string.
				toReturn = _typeShortCutFromTo.GetValue("string");
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the real instance of a valuetype instance. If the instance isn't created a new one will be created.
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		private ValueTypeDefinition GetRealInstance(ImportableValueType importableInstance, string name)
		{
			// first try to locate already created instances. 
			ValueTypeDefinition toReturn = _importToRealValueType.GetValue(importableInstance);
			if(toReturn != null)
			{
				return toReturn;
			}
			// not found, create it and add it to our project, so it's being seen by the other methods.
			toReturn = _importDestination.AddNewValueType(importableInstance.Group, name);
			_importToRealValueType.Add(importableInstance, toReturn);
			// process the rest of the values outside this method.
			return toReturn;
		}


		/// <summary>
		/// Gets the real entity instance
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <param name="name">The name to use for the entity.</param>
		/// <returns></returns>
		private EntityDefinition GetRealInstance(ImportableEntity importableInstance, string name)
		{
			// first try to locate already created instances. 
			EntityDefinition toReturn = _importToRealEntity.GetValue(importableInstance);
			if(toReturn != null)
			{
				return toReturn;
			}
			// not found, create it. 
			toReturn = _importDestination.AddNewEntity(importableInstance.Group, name);
			_importToRealEntity.Add(importableInstance, toReturn);
			return toReturn;
		}


		/// <summary>
		/// Gets the real instance of an existing entity or creates a new one if the instance doesn't exist.
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <returns></returns>
		private EntityDefinition GetRealInstance(ImportableEntity importableInstance)
		{
			return this.GetRealInstance<EntityDefinition, ImportableEntity>(importableInstance, i => _importToRealEntity.GetValue(i), "entity");
		}


		/// <summary>
		/// Gets the real instance of an existing typed view or creates a new one if the instance doesn't exist.
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <returns></returns>
		private TypedViewDefinition GetRealInstance(ImportableTypedView importableInstance)
		{
			return this.GetRealInstance<TypedViewDefinition, ImportableTypedView>(importableInstance, i => _importToRealTypedView.GetValue(i), "typed view");
		}


		/// <summary>
		/// Gets the real instance of an existing SPCall or creates a new one if the instance doesn't exist.
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <returns></returns>
		private SPCallDefinition GetRealInstance(ImportableSPCall importableInstance)
		{
			return this.GetRealInstance<SPCallDefinition, ImportableSPCall>(importableInstance, i => _importToRealSPCall.GetValue(i), "stored procedure call");
		}


		/// <summary>
		/// Gets the real instance of an existing TvfCall or creates a new one if the instance doesn't exist.
		/// </summary>
		/// <param name="importableInstance">The importable instance.</param>
		/// <returns></returns>
		private TvfCallDefinition GetRealInstance(ImportableTvfCall importableInstance)
		{
			return this.GetRealInstance<TvfCallDefinition, ImportableTvfCall>(importableInstance, i => _importToRealTvfCall.GetValue(i), "table valued function call");
		}


		/// <summary>
		/// Gets the real instance of an existing groupable element or creates a new one if the instance doesn't exist.
		/// </summary>
		/// <typeparam name="TRealElement">The type of the real element.</typeparam>
		/// <typeparam name="TImportableElement">The type of the importable element.</typeparam>
		/// <param name="importableInstance">The importable instance.</param>
		/// <param name="retrieverFunc">The retriever func.</param>
		/// <param name="elementDescription">The element description.</param>
		/// <returns></returns>
		private TRealElement GetRealInstance<TRealElement, TImportableElement>(TImportableElement importableInstance, 
																																	Func<TImportableElement, TRealElement> retrieverFunc, string elementDescription)
					where TRealElement : GroupableModelElement
					where TImportableElement : ImportableGroupableModelElement
		{
			if(importableInstance == null)
			{
				return null;
			}
			TRealElement toReturn = retrieverFunc(importableInstance);
			if(toReturn == null)
			{
				this.ReportError(string.Format("The {0} '{1}' wasn't imported although it is specified as such in the import data.",
					elementDescription, importableInstance.FullName));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the real instance of a DBTable instance. Will create it if it's not created yet.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="driverId">The driver id.</param>
		/// <returns></returns>
		private DBTable GetRealInstance(ImportableDBTable table, string driverId)
		{
			DBTable dbTable = _importToRealDBTable.GetValue(table);
			if(dbTable != null)
			{
				return dbTable;
			}
			string actualSchema = string.Empty;
			string actualCatalog = string.Empty;
			_importDestination.MetaData.ProduceUsableSchemaAndCatalogNamesForNewTable(driverId, table.Schema, table.Catalog, out actualSchema, out actualCatalog);
			dbTable = _importDestination.MetaData.GetOrCreateTable(driverId, actualSchema, actualCatalog, table.Name);
			if(dbTable.CreatedByDesigner && !dbTable.Fields.Any())
			{
				this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode(string.Format("Table '{0}' has been successfully imported as the new table '{1}'.", 
																	table.FullName, dbTable.FullNameWithCatalog), LogNodeType.ActionDescription));
				_importToNewlyCreatedTable.Add(table, dbTable);
				dbTable.CustomProperties.MergeCustomProperties(table.CustomProperties);
				this.Populate(dbTable, table, driverId);
				this.SetPkFieldsInRealTable(dbTable, table, driverId);
				foreach(ImportableDBUniqueConstraint importableUC in table.UniqueConstraints)
				{
					DBUniqueConstraint uc = this.GetRealInstance(importableUC);
					if(uc != null)
					{
						uc.AppliesToTable = dbTable;
						uc.CustomProperties.MergeCustomProperties(importableUC.CustomProperties);
						dbTable.UniqueConstraints.Add(uc);
					}
				}
			}
			_importToRealDBTable.Add(table, dbTable);
			return dbTable;
		}


		/// <summary>
		/// Gets the real instance of a DBUniqueConstraint instance. Will create it if it's not created yet.
		/// </summary>
		/// <param name="importableUC">The importable UC.</param>
		/// <returns></returns>
		private DBUniqueConstraint GetRealInstance(ImportableDBUniqueConstraint importableUC)
		{
			DBUniqueConstraint toReturn = new DBUniqueConstraint(importableUC.Name) {CreatedByDesigner = true};
			foreach(ImportableDBField dbField in importableUC)
			{
				DBTableField tableField = (DBTableField)this.GetRealDBFieldInstance(dbField);
				if(tableField != null)
				{
					toReturn.Fields.Add(tableField);
				}
			}
			return toReturn.Fields.Any() ? toReturn : null;
		}


		/// <summary>
		/// Gets the real instance of the DBSequence instance. Will create it if it's not created yet.
		/// </summary>
		/// <param name="sequence">The table.</param>
		/// <param name="driverId">The driver id.</param>
		/// <returns></returns>
		private DBSequence GetRealInstance(ImportableDBSequence sequence, string driverId)
		{
			if(sequence == null)
			{
				return null;
			}
			DBSequence dbSequence = _importToRealDBSequence.GetValue(sequence);
			if(dbSequence != null)
			{
				return dbSequence;
			}
			string actualSchema = string.Empty;
			string actualCatalog = string.Empty;
			_importDestination.MetaData.ProduceUsableSchemaAndCatalogNamesForNewTable(driverId, sequence.Schema, sequence.Catalog, out actualSchema, out actualCatalog);
			dbSequence = _importDestination.MetaData.GetOrCreateSequenceIfNecessary(driverId, actualSchema, actualCatalog, sequence.Name,
				_importDestination.Properties.PreferSystemSequencesOverSchemaSequencesIfApplicable);
			_importToRealDBSequence.Add(sequence, dbSequence);
			return dbSequence;
		}


		/// <summary>
		/// Gets the real instance of a ImportableDBTarget instance. Will create it if it's not created yet.
		/// </summary>
		/// <param name="dbTarget">The table or view.</param>
		/// <param name="driverId">The driver id.</param>
		/// <returns></returns>
		private IProjectElementMapTargetElement GetRealInstance(ImportableDBTarget dbTarget, string driverId)
		{
			IProjectElementMapTargetElement toReturn = _importToRealDBTarget.GetValue(dbTarget);
			if(toReturn != null)
			{
				return toReturn;
			}
			switch(dbTarget.ElementType)
			{
				case DBElementType.Table:
					toReturn = this.GetRealInstance(dbTarget as ImportableDBTable, driverId);
					break;
				case DBElementType.View:
				case DBElementType.TableValuedFunction:
				case DBElementType.StoredProcedure:
					// use the meta data store to find this map target element
					toReturn = _importDestination.MetaData.FindMapTargetElement(dbTarget.FullNameForMetaData, driverId);
					break;
			}
			_importToRealDBTarget[dbTarget] = toReturn;
			if(toReturn != null)
			{
				// cache the fields in the dbtarget
				this.CacheDBTargetFields(dbTarget, toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Imports the type shortcuts
		/// </summary>
		/// <param name="dataToImport">The data to import.</param>
		private void ImportTypeShortcuts(ImportableData dataToImport)
		{
			if(dataToImport.TypeShortcuts.Count <= 0)
			{
				// nothing to import, but the imported fields still find their types among the destination's type shortcuts.
				foreach(TypeShortcut existingShortcut in _importDestination.GetAllTypeShortcutsByType().Values.SelectMany(list => list))
				{
					_typeShortCutFromTo[existingShortcut.Shortcut] = existingShortcut;
				}
				return;
			}
			LogNode typeShortcutNode = new LogNode("Imported Type Shortcuts", LogNodeType.GroupNode);
			this.AppendLogNodeToScopedParent("TypeShortcuts", typeShortcutNode);
			_logNodesInScope.Push(typeShortcutNode);
			try
			{
				// Build a dictionary of type to TypeShortcuts tied to each type, so we don't import a shortcut for a type if
				// an existing single, non-array based type shortcut is already present for this type.
				MultiValueDictionary<Type, TypeShortcut> availableTypeShortcuts = _importDestination.GetAllTypeShortcutsByType();
				foreach(KeyValuePair<string, ImportableTypeShortcut> kvpToImport in dataToImport.TypeShortcuts)
				{
					HashSet<TypeShortcut> shortcutsAvailableForType = availableTypeShortcuts.GetValues(kvpToImport.Value.RepresentedType, true);
					TypeShortcut newShortcut = shortcutsAvailableForType.FirstOrDefault(ts => ts.Shortcut.Equals(kvpToImport.Key, StringComparison.InvariantCultureIgnoreCase));
					if(newShortcut == null)
					{
						// non existent, create a new one.
						newShortcut = kvpToImport.Value.ToTypeShortcut();
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Type Shortcut '{0}', for type '{1}'".AsFormatted(
																													kvpToImport.Key, kvpToImport.Value.RepresentedType.FullName), LogNodeType.ActionDescription));
					}
					else
					{
						// an existing shortcut for the same type has the same name
						if(newShortcut.Shortcut.Equals(kvpToImport.Key, StringComparison.InvariantCultureIgnoreCase))
						{
							// equivalent, so skip this import and use the existent one.
							continue;
						}
						this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode("Type Shortcut '{0}' has been imported as existing Type Shortcut '{1}', for type '{2}'".AsFormatted(
									kvpToImport.Key, newShortcut.Shortcut, kvpToImport.Value.RepresentedType.FullName), LogNodeType.ActionDescription));
					}
					_typeShortCutFromTo.Add(kvpToImport.Key, newShortcut);
					if(!newShortcut.IsSystemTypeShortcut)
					{
						// add all non-system type shortcuts to the type shortcuts list.
						_importDestination.AddNewCustomTypeShortcut(newShortcut);
					}
				}
				foreach(TypeShortcut newShortcut in availableTypeShortcuts.Values.SelectMany(list => list))
				{
					// add all available shortcuts to the typeShortcutFromTo dictionary so they can (if possible) be used for future fields.
					_typeShortCutFromTo[newShortcut.Shortcut] = newShortcut;
				}
			}
			finally
			{
				_logNodesInScope.Pop();
			}
		}


		/// <summary>
		/// Gets the name to use. Makes sure the name is unique.
		/// </summary>
		/// <param name="groupName">The group name parameter.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		private string GetNameToUse(string groupName, string name)
		{
			string newName = name;
			string groupNameToUse = string.Empty;
			if(_importDestination.Properties.GroupUsage == GroupUsageType.AsSeparateProjects)
			{
				if(!string.IsNullOrEmpty(groupName))
				{
					groupNameToUse = groupName.ToLowerInvariant() + ".";
				}
			}
			int counter = 0;
			// first create the absolutely unique name, which is a combination of group name + . + aliastocheck + counter.
			string totalNameToCheck = groupNameToUse + newName.ToLowerInvariant();
			while(_existingNames.Contains(totalNameToCheck + counter.PaddingCounterToString()))
			{
				counter++;
			}
			// create unique name
			_existingNames.Add(totalNameToCheck + counter.PaddingCounterToString());
			return newName + counter.PaddingCounterToString();
		}


		/// <summary>
		/// Caches the DB target fields in the ImportableTarget instance, so we don't have to recreate them when we want to use them 
		/// </summary>
		/// <param name="dbTarget">The import db target.</param>
		/// <param name="target">The target.</param>
		/// <remarks>Use this method on all DBTargets which are *not* new, i.e. already passed along when populating the instance for the first time.
		/// As the instance is not updated, the fields which exist in the imported instance are cached this way, so they can be used via _importToRealDBField</remarks>
		private void CacheDBTargetFields(ImportableDBTarget dbTarget, IProjectElementMapTargetElement target)
		{
			Dictionary<int, ImportableDBField> ordPosMappings = dbTarget.Fields.ToDictionary(f => f.OrdinalPosition);
			Dictionary<int, IProjectElementFieldMapTargetElement> realFields = target.Fields.Cast<IProjectElementFieldMapTargetElement>().ToDictionary(f => f.OrdinalPosition);
			bool fieldsDontMatch = false;
			for(int i = 1; i <= Math.Min(ordPosMappings.Count, realFields.Count); i++)
			{
				ImportableDBField importableField = ordPosMappings.GetValue(i);
				if(importableField != null)
				{
					IProjectElementFieldMapTargetElement realField = realFields.GetValue(i);
					if(realField != null)
					{
						if(realField.FieldName.ToLowerInvariant() != importableField.FieldName.ToLowerInvariant())
						{
							// mismatch
							fieldsDontMatch = true;
							break;
						}
						_importToRealDBField[importableField] = realField;
					}
				}
			}
			if(fieldsDontMatch)
			{
				// do a pass based on fieldname
				Dictionary<string, IProjectElementFieldMapTargetElement> fieldNameMappings = target.Fields.Cast<IProjectElementFieldMapTargetElement>().ToDictionary(f => f.FieldName.ToLowerInvariant());
				foreach(ImportableDBField importableField in dbTarget.Fields)
				{
					IProjectElementFieldMapTargetElement realField = fieldNameMappings.GetValue(importableField.FieldName.ToLowerInvariant());
					if(realField != null)
					{
						_importToRealDBField[importableField] = realField;
					}
				}
			}
		}


		/// <summary>
		/// Sets the pk fields in real table.
		/// </summary>
		/// <param name="realTable">The real table.</param>
		/// <param name="table">The table.</param>
		/// <param name="driverId">The driver id.</param>
		private void SetPkFieldsInRealTable(DBTable realTable, ImportableDBTable table, string driverId)
		{
			List<IProjectElementFieldMapTargetElement> pkFields = new List<IProjectElementFieldMapTargetElement>();
			foreach(ImportableDBField dbField in table.Fields.Where(f => f.IsPrimaryKey))
			{
				IProjectElementFieldMapTargetElement realField = this.GetRealDBFieldInstance(dbField);
				if(realField != null)
				{
					pkFields.Add(realField);
				}
			}
			_importDestination.MetaData.SetPkFieldsInTargetForDatabase(driverId, pkFields, realTable);
		}
		

		/// <summary>
		/// Gets the full name for log.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		private string GetFullNameForLog(string groupName, string name)
		{
			return string.Format("{0}{1}{2}", groupName, string.IsNullOrEmpty(groupName) ? string.Empty : ".", name);
		}


		/// <summary>
		/// Gets the existing groupable model element if present.
		/// </summary>
		/// <typeparam name="TElement">The type of the element.</typeparam>
		/// <typeparam name="TImportable">The type of the importable.</typeparam>
		/// <param name="importable">The importable.</param>
		/// <param name="importableToExistingToUpdate">The importable to existing to update.</param>
		/// <returns></returns>
		private TElement GetExistingGroupableModelElementIfPresent<TElement, TImportable>(TImportable importable, Dictionary<TImportable, TElement> importableToExistingToUpdate)
			where TElement : GroupableModelElement
			where TImportable : ImportableGroupableModelElement
		{
			if(importable.IsIncludedDirectly)
			{
				// as we're forcing an import of this element, we don't look for the element in the existing ones.
				return null;
			}
			TElement real = _existingGroupableModelElementsPerObjectID.GetValue(importable.ObjectID) as TElement;
			if(real != null)
			{
				importableToExistingToUpdate.Add(importable, real);
				_importablesOfReusedElements.Add(importable);
			}
			return real;
		}


		/// <summary>
		/// Appends the log node to scoped parent.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="toAppend">To append.</param>
		private void AppendLogNodeToScopedParent(object key, LogNode toAppend)
		{
			if(toAppend == null || _logNodesInScope.Count <= 0)
			{
				return;
			}
			LogNode node = _logNodesInScope.Peek();
			node.Nodes.Add(key == null ? Guid.NewGuid() : key, toAppend);
		}


		/// <summary>
		/// Reports the error. 
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <exception cref="ImporterAbortException">If _errorsAreFatal is true.</exception>
		private void ReportError(string errorMessage)
		{
			this.ReportError(errorMessage, null);
		}


		/// <summary>
		/// Reports the error.
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <exception cref="ImporterAbortException">If _errorsAreFatal is true.</exception>
		private void ReportError(string errorMessage, Exception innerException)
		{
			if(_errorsAreFatal)
			{
				throw new ImporterAbortException(errorMessage, innerException);
			}
			else
			{
				MessageManagerSingleton.GetInstance().DispatchNormalMessage(this.GetType().Name, errorMessage);
			}
		}


		/// <summary>
		/// Reports the warning.
		/// </summary>
		/// <param name="warningMessage">The warning message.</param>
		private void ReportWarning(string warningMessage)
		{
			if(_errorsAreFatal)
			{
				this.AppendLogNodeToScopedParent(Guid.NewGuid(), new LogNode(warningMessage, LogNodeType.WarningDescription));
				return;
			}
			MessageManagerSingleton.GetInstance().DispatchNormalMessage(this.GetType().Name, warningMessage);
		}
		#endregion
	}
}
