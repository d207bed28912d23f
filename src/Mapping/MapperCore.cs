using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// Helper class for the 'mapping core', which is the mapping logic between a model element and a database element.
	/// </summary>
	public static class MapperCore
	{
		#region Class Static Functions

		/// <summary>
		/// Tries to map the specified field mapping to a new target element, which it will create in the target collection
		/// of the mapping in which the specified field mapping is contained.
		/// </summary>
		/// <param name="mapping">The mapping to map automatically</param>
		/// <param name="driverToUse">The driver to use.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>true if successful, false otherwise</returns>
		public static bool AutoMapFieldToNewTargetField(FieldMapping mapping, DBDriverBase driverToUse, Project containingProject)
		{
			if(mapping.ContainingMapping==null)
			{
				return false;
			}
			IProjectElementFieldMapTargetElement targetField = MapperCore.CreateNewTargetFieldFromFieldMapping(driverToUse, mapping.ContainingMapping.MappedTarget as DBTable, mapping, containingProject);
			if(targetField!=null)
			{
				mapping.MappedTarget = targetField;
			}
			return targetField!=null;
		}
		
		
		/// <summary>
		/// Automatically maps unmapped fields to new fields, using the mapped target as the target for the new fields
		/// </summary>
		/// <param name="mapping">Mapping for which all unmapped fields will be mepped to new fields</param>
		/// <param name="driverToUse">the driver to use for new field creation</param>
		/// <param name="containingProject">The containing project.</param>
		public static void AutoMapUnmappedFieldsToNewFieldsInMapping(GroupableModelElementMapping mapping, DBDriverBase driverToUse, Project containingProject)
		{
			Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> createdMappings = MapperCore.CreateNewTargetFieldsFromMapping(mapping, mapping.MappedTarget, driverToUse, containingProject);
			SetTargetsInFieldMappings(mapping, containingProject, createdMappings);
			AutoSetSequencesIfNecessary(mapping, containingProject);
		}


		/// <summary>
		/// Auto maps the unmapped fields to existing fields, using the mapped target to determine targets to map to
		/// </summary>
		/// <param name="mapping">The mapping to process.</param>
		public static void AutoMapUnmappedFieldsToExistingFieldsInMapping(GroupableModelElementMapping mapping)
		{
			if(mapping==null || mapping.MappedTarget==null)
			{
				return;
			}
			Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> createdMappings = MapperCore.DetermineTargetFieldsFromExistingTarget(mapping, mapping.MappedTarget, mapping.MappedElement.ContainingProject, false);
			SetTargetsInFieldMappings(mapping, mapping.MappedElement.ContainingProject, createdMappings);
		}


		/// <summary>
		/// Sets the existing target on specified mapping, optionally using the existing target to map open model fields to database fields.
		/// </summary>
		/// <param name="mapping">The mapping to work with.</param>
		/// <param name="target">The target.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <remarks>This method uses an arbitrary <i>(read: better fitting) target</i> match. It's only useful if the open fields all
		/// map to a real entity model, <i>(read: don't map Distinct=bit (t-sql) onto something like FieldMapping..</i>:p)</remarks>
		public static void SetExistingTargetOnGroupableModelElementMapping(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, Project containingProject)
		{
			SetExistingTargetOnGroupableModelElementMapping(mapping, target, containingProject, null);
		}


		/// <summary>
		/// Sets the existing target on specified mapping, optionally using the existing target to map open model fields to database fields.
		/// </summary>
		/// <param name="mapping">The mapping to work with.</param>
		/// <param name="target">The target.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="driverToUse">The driver to use.</param>
		/// <remarks>This method uses an arbitrary <i>(read: better fitting) target</i> match. It's only useful if the open fields all
		/// map to a real entity model, <i>(read: don't map Distinct=bit (t-sql) onto something like FieldMapping..</i>:p). Setting a driver
		/// is only useful for DBTables: if target is a dbtable and the table has no fields, the fields are created when the model fields
		/// a not yet mapped</remarks>
		public static void SetExistingTargetOnGroupableModelElementMapping(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, Project containingProject, DBDriverBase driverToUse)
		{
			if(target==null)
			{
				// remove mapping
				mapping.MappedTarget = target;
				return;
			}

			Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> createdMappings;
			if((target.Fields.Count<=0)&& (driverToUse!=null) && (target.ElementType == ProjectElementMapTargetElementType.Table))
			{
				createdMappings = MapperCore.CreateNewTargetFieldsFromMapping(mapping, target, driverToUse, containingProject);
			}
			else
			{
				createdMappings = MapperCore.DetermineTargetFieldsFromExistingTarget(mapping, target, containingProject, true);
			}
			mapping.MappedTarget = target;
			SetTargetsInFieldMappings(mapping, containingProject, createdMappings);
		}
		

			/// <summary>
		/// Figures out if the 'sequenced' field (the most likely pk) of the entity in the specified mapping has to have a sequence assigned to the target it is mapped on.
		/// If so and no sequence can be/is found results in nothing. If a sequence is found, the
		/// mapping is updated with the found sequence. 
		/// </summary>
		/// <param name="mapping">The mapping to inspect.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>A log node if a new value has been assigned, otherwise null</returns>
		public static LogNode AutoSetSequencesIfNecessary(GroupableModelElementMapping mapping, Project containingProject)
		{
			DBSequence toAssign = null;
			EntityMapping mappingAsEntityMapping = mapping as EntityMapping;
			if(mappingAsEntityMapping == null || mappingAsEntityMapping.MappedTarget==null)
			{
				return null;
			}

			EntityDefinition entity = mappingAsEntityMapping.MappedEntity;
			if(entity==null)
			{
				return null;
			}

			FieldElement fieldElement = entity.IdentifyingFields.FirstOrDefault() as FieldElement;
			FieldMapping fieldMapping = mappingAsEntityMapping.GetFieldMappingOfField(fieldElement);
			LogNode newLogNode = null;
			if(fieldMapping!=null && fieldMapping.SequenceToUse==null)
			{
				if(containingProject.Properties.AutoAssignSequencesToIntegerPks && 
					entity.IdentifyingFields.Count() == 1 && fieldElement != null && !entity.IsSubType &&
					fieldElement.FieldType!=null && !fieldElement.IsForeignKeyField)
				{
					// check for numeric pk type or identity target..
					if(CoreUtils.CheckIfTypeIsNumericType(fieldElement.FieldType.RepresentedType) || (fieldMapping.MappedTarget != null && fieldMapping.MappedTarget.IsIdentity))
					{
						DatabaseDriverConfiguration driverConfig = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(mappingAsEntityMapping.DriverID);
						string suggestedSequenceName = ApplicationUtils.CreateSequenceName(fieldElement, containingProject.Properties, driverConfig.CaseSensitiveElementNames, driverConfig.NameLengthLimit);
						if(!string.IsNullOrEmpty(suggestedSequenceName))
						{
							toAssign = containingProject.MetaData.GetOrCreateSequenceIfNecessary(mappingAsEntityMapping.DriverID, mappingAsEntityMapping.MappedTarget.ContainingSchema.ParentCatalog.CatalogName,
								mappingAsEntityMapping.MappedTarget.ContainingSchema.SchemaOwner, suggestedSequenceName, containingProject.Properties.PreferSystemSequencesOverSchemaSequencesIfApplicable);
						}
					}
				}
				if(toAssign!=null)
				{
					fieldMapping.SequenceToUse = toAssign;
					newLogNode = new LogNode("Field '{0}' is now a sequenced field using sequence '{1}'".AsFormatted(fieldElement.Name, toAssign.FullName), LogNodeType.ActionDescription);
				}
			}
			return newLogNode;
		}


		/// <summary>
		/// Maps the return element of a tvf call mapping. 
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="tvfMapping">The tvf mapping.</param>
		/// <returns>
		/// The return value.
		/// </returns>
		public static GroupableModelElementMapping MapReturnElement(Project currentProject, TvfCallMapping tvfMapping)
		{
			var tvfCallDefinition = tvfMapping.MappedElement as TvfCallDefinition;
			if(tvfCallDefinition == null)
			{
				return null;
			}
			var returnElement = tvfCallDefinition.ReturnElement;
			if(returnElement == null)
			{
				return null;
			}
			var dbResultset = default(DBStoredProcedureResultset);
			var dbTableValuedFunction = tvfMapping.MappedTarget as DBTableValuedFunction;
			if(dbTableValuedFunction != null)
			{
				// tvf itself is resultset
				dbResultset = dbTableValuedFunction.Resultset;
			}
			var groupableModelElementMapping = currentProject.GetOrCreateGroupableModelElementMapping(returnElement, tvfMapping.DriverID, true);
			groupableModelElementMapping.MappedTarget = dbResultset;
			groupableModelElementMapping.IsAutoCreated = true;
			MapperCore.AutoMapUnmappedFieldsToExistingFieldsInMapping(groupableModelElementMapping);
			return groupableModelElementMapping;
		}


		/// <summary>
		/// Sets the sequence to use for a field mapping, if the field mapping belongs to an identity target/sequenced pk and a sequence is used which
		/// exists in the meta-data.
		/// </summary>
		/// <param name="fieldMapping">The field mapping.</param>
		/// <param name="target">The new target for the field mapping.</param>
		/// <param name="mapping">The mapping.</param>
		/// <param name="containingProject">The containing project.</param>
		public static void SetSequenceIfRequired(FieldMapping fieldMapping, IProjectElementFieldMapTargetElement target, EntityMapping mapping, Project containingProject)
		{
			DatabaseMetaData metaData = containingProject.MetaData.GetMetaDataForDriverID(mapping.DriverID);
			if(fieldMapping != null && fieldMapping.MappedFieldInstance != null && !fieldMapping.MappedFieldInstance.IsForeignKeyField)
			{
				if(target.IsIdentity)
				{
					if(metaData!=null)
					{
						if(target.DefaultSequence == null)
						{
							// assume first one or current one if already existing
							if(metaData.SystemSequences.Count > 0)
							{
								DBSequence toAssign = metaData.SystemSequences.FirstOrDefault(ss=>ss.Equals(fieldMapping.SequenceToUse));
								if(toAssign==null)
								{
									toAssign = metaData.SystemSequences.FirstOrDefault();
								}
								fieldMapping.SequenceToUse = toAssign;
							}
						}
						else
						{
							// use the default sequence
							fieldMapping.SequenceToUse = target.DefaultSequence;
						}
					}
				}
				else
				{
					if(fieldMapping.MappedTarget.IsPrimaryKey && fieldMapping.MappedFieldInstance.FieldType != null &&
						CoreUtils.CheckIfTypeIsNumericType(fieldMapping.MappedFieldInstance.FieldType.RepresentedType))
					{
						// not identity, it's a pk field of a numeric type. 
						if(fieldMapping.SequenceToUse == null)
						{
							DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(mapping.DriverID, false);
							DatabaseDriverConfiguration driverConfig = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(mapping.DriverID);
							if((driver==null) || (driverConfig==null))
							{
								return;
							}
							if(driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.Sequences))
							{
								string sequenceToSearchFor = string.Format("{0}:{1}", mapping.MappedTarget.ContainingSchema.FullNameForXmlWithCatalog, 
									ApplicationUtils.CreateSequenceMatchingName(fieldMapping.MappedTarget, containingProject.Properties, driverConfig.CaseSensitiveElementNames, driverConfig.NameLengthLimit));
								fieldMapping.SequenceToUse = metaData.FindSequence(sequenceToSearchFor);
							}
						}
					}
				}
			}
		}
		#endregion


		#region Class Private Functions

		/// <summary>
		/// Creates the new targets from the mapping, using the driver to create new targets. 
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <param name="target">The target to map the field mappings on</param>
		/// <param name="driverToUse">The driver to use.</param>
		/// <param name="containingProject">The containing project.</param>
		private static Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> CreateNewTargetFieldsFromMapping(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, DBDriverBase driverToUse, Project containingProject)
		{
			Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> toReturn = new Dictionary<FieldMapping, IProjectElementFieldMapTargetElement>();
			if(target==null || mapping.FieldMappings.Count <=0 || target.ElementType != ProjectElementMapTargetElementType.Table || driverToUse==null)
			{
				return toReturn;
			}

			DBTable targetAsTable = target as DBTable;
			if(targetAsTable==null)
			{
				return toReturn;
			}
			// first create an ordered enumerable of field mappings, ordered on field index and then on name
			var unmappedFields = mapping.FieldMappings
								 .OrderBy(fm => fm.MappedFieldFieldIndex)
								 .ThenBy(fm => fm.MappedFieldNameForTargetFieldName, ApplicationUtils.GetNameOrderingComparer());
			foreach(FieldMapping unmappedFieldMapping in unmappedFields)
			{
				if((unmappedFieldMapping.MappedTarget == null) && (unmappedFieldMapping.MappedFieldInstance.FieldType != null))
				{
					IProjectElementFieldMapTargetElement toMapWith = MapperCore.CreateNewTargetFieldFromFieldMapping(driverToUse, targetAsTable, unmappedFieldMapping, containingProject);
					if(toMapWith != null)
					{
						toReturn.Add(unmappedFieldMapping, toMapWith);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Creates the new target field, named suitably for the specified field mapping and adds it to the list of dbtable fields in the passed in targetAsTable.
		/// </summary>
		/// <param name="driverToUse">The driver to use.</param>
		/// <param name="targetAsTable">The target as table.</param>
		/// <param name="fieldMapping">The field mapping.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>
		/// Field mapping if succesful, null otherwise
		/// </returns>
		private static IProjectElementFieldMapTargetElement CreateNewTargetFieldFromFieldMapping(DBDriverBase driverToUse, DBTable targetAsTable, FieldMapping fieldMapping, Project containingProject)
		{
			if(targetAsTable==null)
			{
				return null;
			}
			// 1: check if there is a type conversion definition defined with the ConverterCoreType set to the type of the mapped field. 
			// 2: check the mapped field for it's type, max-length, precision and scale, based on that we can select the right target type
			//		using the type conversions
			string newName = fieldMapping.MappedFieldNameForTargetFieldName;
			DatabaseDriverConfiguration driverConfig = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverToUse.DBDriverID);
			newName = ApplicationUtils.CreateMetaDataElementName(fieldMapping.MappedFieldNameForTargetFieldName, containingProject.Properties, driverConfig.CaseSensitiveElementNames, driverConfig.NameLengthLimit);

			Type newFieldType = fieldMapping.MappedFieldInstance.FieldType.RepresentedType;
			int newMaxLength = fieldMapping.MappedFieldInstance.MaxLength;
			int newPrecision = fieldMapping.MappedFieldInstance.Precision;
			int newScale = fieldMapping.MappedFieldInstance.Scale;

			// switch on the type, if it's an enum, convert it to the underlying type
			if(newFieldType.IsEnum)
			{
				newFieldType = Enum.GetUnderlyingType(newFieldType);
			}
			else
			{
				// check if we can convert, using a matching type conversion.
				if(containingProject.Properties.AutoAssignTypeConverterToFieldMapping)
				{
					TypeConversionDefinition tcToUse = containingProject.FindMatchingTypeConversion(newFieldType, null, driverToUse.DBDriverID);
					if(tcToUse != null)
					{
						newFieldType = tcToUse.DbDotNetType;
						if(tcToUse.FilterLengthSet)
						{
							newMaxLength = tcToUse.FilterLength;
						}
						if(tcToUse.FilterPrecisionSet)
						{
							newPrecision = tcToUse.FilterPrecision;
						}
						if(tcToUse.FilterScaleSet)
						{
							newScale = tcToUse.FilterScale;
						}
					}
				}
			}
			bool isOptional = fieldMapping.MappedFieldWrapper.IsOptional;
			// if the field is part of a non-hierarchyroot sub-entity in a tpe
			GroupableModelElementMapping groupableModelElementMapping = fieldMapping.ContainingMapping;
			if(groupableModelElementMapping != null)
			{
				var mappedAsEntity = (groupableModelElementMapping.MappedElement as EntityDefinition);
				if(mappedAsEntity != null && 
					mappedAsEntity.IsSubType && 
					(mappedAsEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
				{
					// the field is a subtype field in a entity tool is created table, and is as such optional.
					isOptional = true;
				}
			}
			return targetAsTable.CreateNewField(driverToUse, newName,
				newFieldType, newMaxLength, newPrecision, newScale, isOptional, fieldMapping.MappedFieldWrapper.IsPartOfIdentifyingFields);
		}


		/// <summary>
		/// Determines the targetfields from existing target. based on name. The target has to have fields. This method calculates
		/// the mapping of field mappings in the mapping to the right target fields. Only fields which are not mapped yet are mapped, 
		/// unless param parameterMapAlreadyMappedFields is true. In that case ALL entityfields are mapped. Use this method only on models
		/// where any entity field is known in the mapping.
		/// </summary>
		/// <param name="mapping">The mapping from which the field mappings will be collected.</param>
		/// <param name="target">The target to be processed and from which targets are extracted</param>
		/// <param name="mapAlreadyMappedFields">if set to <c>true</c> all entity fields are mapped, including ones already mapped, replacing the existing field mappings.</param>
		/// <param name="containingProject">the containing project</param>
		private static Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> DetermineTargetFieldsFromExistingTarget(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, Project containingProject, bool mapAlreadyMappedFields)
		{
			var toReturn = new Dictionary<FieldMapping, IProjectElementFieldMapTargetElement>();
			if(target==null)
			{
				return toReturn;
			}

			// 1/2 construct a hashtable with fieldname as key and as value the actual field, full filled with match attempts
			// 3: add unmapped model fields to a list of fields _to_ be mapped
			// 4: build a hashtable with .NET type as key and target fields as values
			// 5: create a list of fields which are already mapped. These are removed from the targetfields available for mapping.
			// 6: create a new list, as we modify this list in the loop below
			// 7: Loop over the fields to map:
			//		7a: if there are fields available for mapping based on name, map to the first one not yet mapped
			//		7b: if there are no name matches and the field is an identifying field, map onto a primary key field with a matching type
			//		7c: fields still unmapped are mapped onto remaining target fields with a matching type.

			//1 /2
			MultiValueDictionary<string, IProjectElementFieldMapTargetElement> allPossibleTargetFieldsPerLowercaseName = new MultiValueDictionary<string, IProjectElementFieldMapTargetElement>();

			// insert all available targetfields into the hashtable, based on their entiyName, which is derived from the key, but stripped for tablename if necessary.
			var allMappableTargetFields = containingProject.GetAllMappableTargetFields(mapping, target, true);
			foreach(IProjectElementFieldMapTargetElement currentField in allMappableTargetFields)
			{
				string idName = CoreUtils.MakeCLSCompliantName(CoreUtils.StripName(currentField.FieldName, containingProject.Properties.EntityFieldNameStripPattern),
					containingProject.Properties.Abbreviations, true, containingProject.Properties.MakeElementNamePascalCasing, containingProject.Properties.RemoveUnderscoresFromElementName);
				allPossibleTargetFieldsPerLowercaseName.Add(idName.ToLowerInvariant(), currentField);
			}

			// 3 : add unmapped fields to list 
			// or, if parameterMapAlreadyMappedFields is true: add all fields to list, so all are potentially remapped
			List<FieldMapping> mappableFieldMappings = mapAlreadyMappedFields ? mapping.FieldMappings.ToList() : mapping.FieldMappings.Where(fm => fm.MappedTarget == null).ToList();
			
			// 4: create hashtable for mapping based on shared targettype
			var targetFieldsPerDotnettype = target.Fields.Cast<IProjectElementFieldMapTargetElement>().ToMultiValueDictionary(f => f.TypeDefinition.DBTypeAsNETType);

			
			List<FieldMapping> mappingsMatched = new List<FieldMapping>();
			// 5: Determine already mapped fields
			HashSet<IProjectElementFieldMapTargetElement> targetsMapped = new HashSet<IProjectElementFieldMapTargetElement>();
			if(!mapAlreadyMappedFields)
			{
				targetsMapped.AddRange((from fm in mapping.FieldMappings where fm.MappedTarget != null select fm.MappedTarget));
			}

			// 7a & 7b
		    foreach(FieldMapping currentFieldMapping in mappableFieldMappings)
            {
                if(currentFieldMapping.MappedFieldInstance.FieldType != null)
                {
                    HashSet<IProjectElementFieldMapTargetElement> matches = allPossibleTargetFieldsPerLowercaseName.GetValues(currentFieldMapping.MappedFieldInstance.Name.ToLowerInvariant(), true);
					IProjectElementFieldMapTargetElement availableTempField;
                    if(matches.Count == 0)
                    {
						// no name matches. Determine based on types if there is a match, through typeconversions.
						var matchesBasedOnTypes = GetPotentialTargetsBasedOnTypes(currentFieldMapping.MappedFieldInstance.FieldType.RepresentedType,
							targetFieldsPerDotnettype, containingProject, mapping.DriverID);
						// limit the field matching only to fields which are mappable.
						matchesBasedOnTypes.IntersectWith(allMappableTargetFields);		// intersect with those fields
						if(!currentFieldMapping.MappedFieldInstance.IsPartOfIdentifyingFields)
						{
							// not an identifying field: these are handled in 7c.
							continue;
						}
						// because it's an identifying field, it will be mapped onto a primary key field, regardless
						// if there are duplicate mappings.
						availableTempField = matchesBasedOnTypes.FirstOrDefault(f=>f.IsPrimaryKey);
					}
					else
					{
						availableTempField = matches.Where(t=>!targetsMapped.Contains(t)).FirstOrDefault();
					}

					if(availableTempField!=null)
					{
						// map field.
						toReturn.Add(currentFieldMapping, availableTempField);
						mappingsMatched.Add(currentFieldMapping);
						targetsMapped.Add(availableTempField);
					}
				}
			}
			// 7c
			// skip the targets which are already matched.
			List<IProjectElementFieldMapTargetElement> emptyFieldsToMapWith = target.Fields.Cast<IProjectElementFieldMapTargetElement>().Except(targetsMapped).ToList();
			
			// there are fewer targetfields available for the mappings and all mappings are checked. Now varify if there are targetfields left with type
			// matching the 'instance-type'. (e.g. 'DataTime' or 'Nullable{DateTime}) instead of the basetype of the instance-type. 
			foreach(var currentFieldMapping in mappableFieldMappings.Except(mappingsMatched).ToList())
			{
				if(currentFieldMapping.MappedFieldInstance.FieldType != null)
				{
					var potentialMatchesBasedOnTypes = GetPotentialTargetsBasedOnTypes(currentFieldMapping.MappedFieldInstance.FieldType.RepresentedType,
						targetFieldsPerDotnettype, containingProject, mapping.DriverID);
					// limit the field matching only to fields which are mappable.
					potentialMatchesBasedOnTypes.IntersectWith(allMappableTargetFields);		// intersect with those fields
			
					if(potentialMatchesBasedOnTypes.Count > 0)
					{
						IProjectElementFieldMapTargetElement availableTempField = potentialMatchesBasedOnTypes.Intersect(emptyFieldsToMapWith).FirstOrDefault();
						if(availableTempField != null)
						{
							// map field.
							toReturn.Add(currentFieldMapping, availableTempField);
							mappingsMatched.Add(currentFieldMapping);
							targetsMapped.Add(availableTempField);
							emptyFieldsToMapWith.Remove(availableTempField);
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the potential targets based on the available TypeConversionDefinition objects in the passed in project and the passed in targetFieldsPerDotNetType, seen as potential
		/// targets and their type. If a potential target's type match the converter core type (conversion source type) the target is added. It's used for
		/// mapping-time type conversion.
		/// </summary>
		/// <param name="modelElementType">Type of the model element.</param>
		/// <param name="targetFieldsPerDotNetType">Table.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="driverId">The driver identifier.</param>
		/// <returns>A HashSet instance containing potential targets as set by the method parameters</returns>
		private static HashSet<IProjectElementFieldMapTargetElement> GetPotentialTargetsBasedOnTypes(Type modelElementType,
			MultiValueDictionary<Type, IProjectElementFieldMapTargetElement> targetFieldsPerDotNetType, Project containingProject, string driverId)
		{
			List<Type> potentialTypes = new List<Type>();
			// get the typeconversions
			List<TypeConversionDefinition> typeConversions = containingProject.GetAllTypeConversionDefinitionsForDatabase(driverId);

			List<Type> allTypesToMatchOn = new List<Type>();
			// switch on the type, if it's an enum, convert it to the underlying type, convert the remaining list of potentialtargettypes too.
			if(modelElementType.IsEnum)
			{
				potentialTypes.Add(Enum.GetUnderlyingType(modelElementType));
			}
			else
			{	// can't match an enum with type conversions..
				potentialTypes.Add(modelElementType);
				if(containingProject.Properties.AutoAssignTypeConverterToFieldMapping)
				{
					allTypesToMatchOn = typeConversions.Where(tc=>tc.ConverterCoreType == modelElementType).Select(tc=>tc.DbDotNetType).Distinct().ToList();
				}
			}

			HashSet<IProjectElementFieldMapTargetElement> toReturn = new HashSet<IProjectElementFieldMapTargetElement>();
			
			// simple method and quick method first: check if there are targetfields with .NET types which match 
			// one of the types in the list, then all the matched fields to the potentialMatches
			foreach(var potentialTargetType in potentialTypes)
			{
				toReturn.AddRange(targetFieldsPerDotNetType.GetValues(potentialTargetType, true));
			}

			// second: check if there fields with .NET types which match one of the left over types after the simple match and 
			// if a type conversion with 'targettype' and the matched field's type exists, map the field onto that target field
			foreach(var potentialTargetType in allTypesToMatchOn)
			{
				var potentialMatchesBasedOnTypeConversion = targetFieldsPerDotNetType.GetValues(potentialTargetType, true);
				foreach(IProjectElementFieldMapTargetElement potentialMatchBasedOnTypeConversion in potentialMatchesBasedOnTypeConversion)
				{
					TypeConversionDefinition typeConverter = containingProject.FindMatchingTypeConversion(modelElementType, potentialMatchBasedOnTypeConversion.TypeDefinition, driverId);
					if(typeConverter != null)
					{
						// match. Add
						toReturn.Add(potentialMatchBasedOnTypeConversion);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the targets in field mappings, as indicated in the dictionary fieldTargetPerMapping. This dictionary binds a field mapping to a target to which it should be mapped. 
		/// </summary>
		/// <param name="mapping">The mapping to change</param>
		/// <param name="containingProject">The GUI containing project.</param>
		/// <param name="fieldTargetPerMapping">The field mapping to targets mapping. Dictionary with key=field mapping, value=targetfield to which to map.</param>
		private static void SetTargetsInFieldMappings(GroupableModelElementMapping mapping, Project containingProject, Dictionary<FieldMapping, IProjectElementFieldMapTargetElement> fieldTargetPerMapping)
		{
			foreach(FieldMapping currentFieldMapping in mapping.FieldMappings)
			{
				IProjectElementFieldMapTargetElement value = fieldTargetPerMapping.GetValue(currentFieldMapping);
				if(value!=null)
				{
					currentFieldMapping.MappedTarget = value;
					EntityMapping mappingAsEntityMapping = mapping as EntityMapping;
					if(mappingAsEntityMapping!=null)
					{
						SetSequenceIfRequired(currentFieldMapping, value, mappingAsEntityMapping, containingProject);
					}
				}
			}
		}
		#endregion


	}
}
