using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The name builders of ApplicationUtils: names of model elements derived from relational model elements, names of relational model
	/// elements derived from model elements, names built from the name patterns in the project properties, and macro replacement.
	/// </summary>
	public static partial class ApplicationUtils
	{
		#region Class Member Declarations
		/// <summary>Macro for the name of the element, in attributes, interfaces, namespaces and setting values.</summary>
		private const string NameMacro = "{$Name}";
		/// <summary>Macro for the group name of the element.</summary>
		private const string GroupNameMacro = "{$GroupName}";
		/// <summary>Macro for the full name of the element.</summary>
		private const string FullNameMacro = "{$FullName}";
		/// <summary>Macro for the name of the element containing the element (e.g. the entity of a field).</summary>
		private const string ContainingElementNameMacro = "{$ContainingElementName}";
		/// <summary>Macro for the length of a field.</summary>
		private const string LengthMacro = "{$Length}";
		/// <summary>Macro for the precision of a field.</summary>
		private const string PrecisionMacro = "{$Precision}";
		/// <summary>Macro for the scale of a field.</summary>
		private const string ScaleMacro = "{$Scale}";
		#endregion

		#region Public methods
		/// <summary>
		/// Creates the name for a model element from the name of the target specified: the strip pattern is applied and the name is
		/// made CLS compliant using the project's abbreviations, pascal casing and underscore removal settings.
		/// </summary>
		public static string CreateElementName(IProjectElementMapTargetElement target, ProjectProperties properties, string stripPattern)
		{
			return MakeElementNameClsCompliant(CoreUtils.StripName(target.Name, stripPattern), properties);
		}


		/// <summary>
		/// Creates the name for an entity mapped onto the target specified, singularized if the project says so.
		/// </summary>
		public static string CreateEntityName(IProjectElementMapTargetElement target, ProjectProperties properties)
		{
			return SingularizeIfRequired(CreateElementName(target, properties, properties.EntityNameStripPattern), properties);
		}


		/// <summary>
		/// Creates the name for a typed view mapped onto the target specified. A typed view on a resultset of a stored procedure or
		/// table valued function gets its name from the TypedViewMappedOnResultsetPattern.
		/// </summary>
		public static string CreateTypedViewName(IProjectElementMapTargetElement target, ProjectProperties properties)
		{
			var resultset = target as DBStoredProcedureResultset;
			if(resultset == null)
			{
				return SingularizeIfRequired(CreateElementName(target, properties, properties.TypedViewNameStripPattern), properties);
			}
			var owningProcedure = resultset.OwningStoredProcedure;
			string procFunctionName = owningProcedure == null ?
										CoreUtils.StripName(resultset.OwningTableValuedFunction.Name, properties.TableValuedFunctionNameStripPattern) :
										CoreUtils.StripName(owningProcedure.Name, properties.StoredProcNameStripPattern);
			// the resultset name is only used if the procedure has more than one resultset
			string resultsetName = ((owningProcedure != null) && (owningProcedure.Resultsets.Count > 1)) ? MakeElementNameClsCompliant(resultset.Name, properties) : string.Empty;
			return properties.TypedViewMappedOnResultsetPattern.Replace("{$ProcFunctionName}", MakeElementNameClsCompliant(procFunctionName, properties))
							.Replace("{$ResultsetName}", resultsetName);
		}


		/// <summary>
		/// Creates the name for a stored procedure call mapped onto the target specified.
		/// </summary>
		public static string CreateSPCallName(IProjectElementMapTargetElement target, ProjectProperties properties)
		{
			return CreateElementName(target, properties, properties.StoredProcNameStripPattern);
		}


		/// <summary>
		/// Creates the name for a table valued function call mapped onto the target specified.
		/// </summary>
		public static string CreateTvfCallName(IProjectElementMapTargetElement target, ProjectProperties properties)
		{
			return CreateElementName(target, properties, properties.TableValuedFunctionNameStripPattern);
		}


		/// <summary>
		/// Creates the name for a field mapped onto the target field specified.
		/// </summary>
		public static string CreateFieldName(IProjectElementFieldMapTargetElement targetField, ProjectProperties properties, string stripPattern)
		{
			return MakeElementNameClsCompliant(CoreUtils.StripName(targetField.FieldName, stripPattern), properties);
		}


		/// <summary>
		/// Creates a name for an element mapped onto the target specified which is unique among the names in use.
		/// </summary>
		/// <param name="nameCreator">The function which creates the name for the target.</param>
		/// <param name="namesInUse">The names in use, lower case; full names (group.name) if groups are used as separate projects.</param>
		/// <param name="target">The target.</param>
		/// <param name="groupName">The group name of the element to name.</param>
		/// <param name="properties">The project properties.</param>
		/// <param name="returnKeyForNamesInUse">If true, uniqueNameKey is the name as it has to be added to namesInUse, otherwise the
		/// element's full name (group.name, or name if the group is empty).</param>
		/// <param name="uniqueNameKey">See returnKeyForNamesInUse.</param>
		/// <returns>the unique name for the element</returns>
		public static string CreateUniqueElementName(Func<IProjectElementMapTargetElement, string> nameCreator, HashSet<string> namesInUse, IProjectElementMapTargetElement target,
													 string groupName, ProjectProperties properties, bool returnKeyForNamesInUse, out string uniqueNameKey)
		{
			string fullNamePrefix = string.IsNullOrEmpty(groupName) ? string.Empty : groupName + ".";
			string keyPrefix = properties.GroupUsage == GroupUsageType.AsSeparateProjects ? fullNamePrefix.ToLowerInvariant() : string.Empty;
			string baseName = nameCreator(target);
			string toReturn = baseName;
			int counter = 1;
			while(namesInUse.Contains(keyPrefix + toReturn.ToLowerInvariant()))
			{
				toReturn = baseName + counter.ToString(CultureInfo.InvariantCulture);
				counter++;
			}
			uniqueNameKey = returnKeyForNamesInUse ? keyPrefix + toReturn.ToLowerInvariant() : fullNamePrefix + toReturn;
			return toReturn;
		}


		/// <summary>
		/// Creates the name of a field mapped onto a related field, using the FieldMappedOntoRelatedFieldPattern.
		/// </summary>
		public static string CreateForfName(RelatedFieldElement mappedField, ProjectProperties properties)
		{
			return properties.FieldMappedOntoRelatedFieldPattern.Replace("{$RelatedEntityName}", mappedField.Field.ContainingElement.Name)
							.Replace("{$RelatedFieldName}", mappedField.Field.Name);
		}


		/// <summary>
		/// Creates the name of a foreign key field which refers to the pk field specified, using the ForeignKeyFieldPattern.
		/// </summary>
		/// <param name="pkField">The pk field the fk field refers to.</param>
		/// <param name="navigatorName">The navigator on the fk side mapped onto the relationship.</param>
		/// <param name="properties">The project properties. If null, the default pattern is used.</param>
		public static string CreateForeignKeyFieldName(IIdentifyingField pkField, string navigatorName, ProjectProperties properties)
		{
			string pattern = properties == null ? ProjectProperties.ForeignKeyFieldPatternDefault : properties.ForeignKeyFieldPattern;
			return pattern.Replace("{$NavigatorName}", navigatorName).Replace("{$RelatedFieldName}", pkField.Name)
						.Replace("{$RelatedEntityName}", pkField.ContainingElement.Name);
		}


		/// <summary>
		/// Creates the names of the navigators of the relationship specified, using the navigator patterns of the project.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <param name="properties">The project properties.</param>
		/// <param name="startNavigatorName">The name for the navigator in the start entity.</param>
		/// <param name="endNavigatorName">The name for the navigator in the end entity.</param>
		public static void CreateNavigatorNames(RelationshipEdge relationship, ProjectProperties properties, out string startNavigatorName, out string endNavigatorName)
		{
			string startFieldNames = string.Empty;
			string endFieldNames = string.Empty;
			string intermediateEntityName = string.Empty;
			var normalRelationship = relationship as NormalRelationshipEdge;
			var indirectRelationship = relationship as IndirectRelationshipEdge;
			if(normalRelationship != null)
			{
				startFieldNames = GetRelationshipFieldNames(normalRelationship, normalRelationship.StartEntityIsPkSide);
				endFieldNames = GetRelationshipFieldNames(normalRelationship, !normalRelationship.StartEntityIsPkSide);
			}
			if(indirectRelationship != null)
			{
				intermediateEntityName = indirectRelationship.DetermineIntermediateEntity().Name;
				var startSideRelationship = indirectRelationship.FirstRelationship.EntityPkSide == relationship.StartVertex ? indirectRelationship.FirstRelationship : indirectRelationship.SecondRelationship;
				var endSideRelationship = startSideRelationship == indirectRelationship.FirstRelationship ? indirectRelationship.SecondRelationship : indirectRelationship.FirstRelationship;
				startFieldNames = GetRelationshipFieldNames(startSideRelationship, true);
				endFieldNames = GetRelationshipFieldNames(endSideRelationship, true);
			}
			// each navigator is named from the view of the entity it's in: that entity is the start entity in the pattern.
			startNavigatorName = CreateNavigatorName(GetNavigatorPattern(relationship.RelationshipType, properties), relationship.StartVertex.Name, relationship.EndVertex.Name,
													  intermediateEntityName, startFieldNames, endFieldNames);
			endNavigatorName = CreateNavigatorName(GetNavigatorPattern(relationship.RelationshipType.GetOppositeRelationshipType(), properties), relationship.EndVertex.Name,
													relationship.StartVertex.Name, intermediateEntityName, endFieldNames, startFieldNames);
		}


		/// <summary>
		/// Creates the name for a table, table field or schema from the name of a model element, using the project's casing and word break
		/// settings for the kind of database and clamped to the name length limit.
		/// </summary>
		/// <param name="name">The name of the model element.</param>
		/// <param name="properties">The project properties.</param>
		/// <param name="caseSensitiveDatabase">true if the database has case sensitive element names.</param>
		/// <param name="nameLengthLimit">The name length limit of the database, 0 if there's no limit.</param>
		public static string CreateMetaDataElementName(string name, ProjectProperties properties, bool caseSensitiveDatabase, int nameLengthLimit)
		{
			bool insertUnderscores = caseSensitiveDatabase ? properties.InsertUnderscoreAtWordBreakCaseSensitiveDBs : properties.InsertUnderscoreAtWordBreakCaseInsensitiveDBs;
			var casing = caseSensitiveDatabase ? properties.RelationalModelDataElementNameCasingCaseSensitiveDBs : properties.RelationalModelDataElementNameCasingCaseInsensitiveDBs;
			string toReturn = insertUnderscores ? InsertUnderscoresAtWordBreaks(name) : name;
			switch(casing)
			{
				case RelationalModelDataElementNameCasingType.AllUpperCase:
					toReturn = toReturn.ToUpperInvariant();
					break;
				case RelationalModelDataElementNameCasingType.AllLowerCase:
					toReturn = toReturn.ToLowerInvariant();
					break;
			}
			return ClampName(toReturn, nameLengthLimit);
		}


		/// <summary>
		/// Creates the name for a table, table field or schema from the name of a model element, for the database of the driver specified.
		/// </summary>
		public static string CreateMetaDataElementName(string name, ProjectProperties properties, string driverID)
		{
			var driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
			return CreateMetaDataElementName(name, properties, driverConfiguration.CaseSensitiveElementNames, driverConfiguration.NameLengthLimit);
		}


		/// <summary>
		/// Clamps the name to the name length limit of the database of the driver specified.
		/// </summary>
		public static string ClampMetaDataNameToNameLengthLimit(string driverID, string name)
		{
			return ClampName(name, CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID).NameLengthLimit);
		}


		/// <summary>
		/// Creates the name for a new sequence for the field specified, using the SequencePattern.
		/// </summary>
		public static string CreateSequenceName(IFieldElementCore field, ProjectProperties properties, bool caseSensitiveDatabase, int nameLengthLimit)
		{
			string name = properties.SequencePattern.Replace("{$EntityName}", field.ContainingElement.Name).Replace("{$FieldName}", field.Name);
			return CreateMetaDataElementName(name, properties, caseSensitiveDatabase, nameLengthLimit);
		}


		/// <summary>
		/// Creates the name of the sequence to look for for the target field specified, using the SequenceNameMatchingPattern.
		/// </summary>
		public static string CreateSequenceMatchingName(IProjectElementFieldMapTargetElement targetField, ProjectProperties properties, bool caseSensitiveDatabase, int nameLengthLimit)
		{
			string name = properties.SequenceNameMatchingPattern.Replace("{$TableName}", targetField.Parent.Name).Replace("{$FieldName}", targetField.FieldName);
			return CreateMetaDataElementName(name, properties, caseSensitiveDatabase, nameLengthLimit);
		}


		/// <summary>
		/// Creates the name for the primary key constraint of the table specified, using the PrimaryKeyConstraintPattern.
		/// </summary>
		public static string CreatePkConstraintName(DBTable table, ProjectProperties properties, string driverID)
		{
			return CreateConstraintName(properties.PrimaryKeyConstraintPattern, table.Name, table.PrimaryKeyFields.Select(f => f.FieldName), string.Empty, driverID);
		}


		/// <summary>
		/// Creates the name for a foreign key constraint over the field pairs specified (fk field, pk field), using the ForeignKeyConstraintPattern.
		/// </summary>
		public static string CreateFkConstraintName(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, ProjectProperties properties, string driverID)
		{
			return CreateConstraintName(properties.ForeignKeyConstraintPattern, fieldPairs[0].Value1.Parent.Name, fieldPairs.Select(p => p.Value1.FieldName),
										fieldPairs[0].Value2.Parent.Name, driverID);
		}


		/// <summary>
		/// Creates the name for the foreign key constraint specified, using the ForeignKeyConstraintPattern.
		/// </summary>
		public static string CreateFkConstraintName(DBForeignKeyConstraint foreignKeyConstraint, ProjectProperties properties, string driverID)
		{
			return CreateConstraintName(properties.ForeignKeyConstraintPattern, foreignKeyConstraint.AppliesToTable.Name, foreignKeyConstraint.ForeignKeyFields.Select(f => f.FieldName),
										foreignKeyConstraint.PrimaryKeyFields.First().ParentTable.Name, driverID);
		}


		/// <summary>
		/// Creates the name for a unique constraint over the fields specified of the table specified, using the UniqueConstraintPattern.
		/// </summary>
		public static string CreateUniqueConstraintName(DBTable table, IEnumerable<IProjectElementFieldMapTargetElement> fields, ProjectProperties properties, string driverID)
		{
			return CreateConstraintName(properties.UniqueConstraintPattern, table.Name, fields.Select(f => f.FieldName), string.Empty, driverID);
		}


		/// <summary>
		/// Creates the name for the unique constraint specified, using the UniqueConstraintPattern.
		/// </summary>
		public static string CreateUniqueConstraintName(DBUniqueConstraint uniqueConstraint, ProjectProperties properties, string driverID)
		{
			return CreateConstraintName(properties.UniqueConstraintPattern, uniqueConstraint.AppliesToTable.Name, uniqueConstraint.Fields.Select(f => f.FieldName), string.Empty, driverID);
		}


		/// <summary>
		/// Sets the name of an element to the name derived from its new target if the name of the target changed and the element's name is
		/// still the name derived from its old target, or, if syncRenamedElements is true, whatever its name is.
		/// </summary>
		/// <param name="nameSetter">The function which sets the element's name.</param>
		/// <param name="currentName">The element's current name.</param>
		/// <param name="nameFromOldTarget">The name derived from the old target.</param>
		/// <param name="nameFromNewTarget">The name derived from the new target.</param>
		/// <param name="syncNames">If false, nothing is done.</param>
		/// <param name="syncRenamedElements">If true, elements renamed by the user are synced too.</param>
		/// <returns>true if the element was renamed</returns>
		public static bool SyncName(Action<string> nameSetter, string currentName, string nameFromOldTarget, string nameFromNewTarget, bool syncNames, bool syncRenamedElements)
		{
			if(!syncNames || (nameFromOldTarget == nameFromNewTarget) || (currentName == nameFromNewTarget))
			{
				return false;
			}
			if((currentName != nameFromOldTarget) && !syncRenamedElements)
			{
				return false;
			}
			nameSetter(nameFromNewTarget);
			return true;
		}


		/// <summary>
		/// Replaces the name macros in the values with the values specified. The containing element name macro is left as is if
		/// containingElementName is empty.
		/// </summary>
		public static IEnumerable<string> ConvertNameMacrosToRealValues(IEnumerable<string> values, string name, string groupName, string fullName, string containingElementName)
		{
			return values.Select(v => ConvertNameMacrosToRealValuesForString(v, groupName, name, fullName, containingElementName)).ToList();
		}


		/// <summary>
		/// Replaces the name macros in the value with the values specified. The containing element name macro is left as is if
		/// containingElementName is empty.
		/// </summary>
		public static string ConvertNameMacrosToRealValuesForString(string value, string groupName, string name, string fullName, string containingElementName)
		{
			string toReturn = value.Replace(NameMacro, name).Replace(GroupNameMacro, groupName).Replace(FullNameMacro, fullName);
			return string.IsNullOrEmpty(containingElementName) ? toReturn : toReturn.Replace(ContainingElementNameMacro, containingElementName);
		}


		/// <summary>
		/// Replaces the length, precision and scale macros in the values with the values specified.
		/// </summary>
		public static IEnumerable<string> ConvertLengthPrecisionScaleMacrosToRealValues(IEnumerable<string> values, int length, int precision, int scale)
		{
			return values.Select(v => v.Replace(LengthMacro, length.ToString(CultureInfo.InvariantCulture)).Replace(PrecisionMacro, precision.ToString(CultureInfo.InvariantCulture))
										.Replace(ScaleMacro, scale.ToString(CultureInfo.InvariantCulture))).ToList();
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Makes the name CLS compliant using the project's abbreviations, pascal casing and underscore removal settings.
		/// </summary>
		private static string MakeElementNameClsCompliant(string name, ProjectProperties properties)
		{
			return CoreUtils.MakeCLSCompliantName(name, properties.Abbreviations, true, properties.MakeElementNamePascalCasing, properties.RemoveUnderscoresFromElementName);
		}


		/// <summary>
		/// Singularizes the name through the designer event for that if the project's SingularizeElementNames setting is set.
		/// </summary>
		private static string SingularizeIfRequired(string name, ProjectProperties properties)
		{
			return properties.SingularizeElementNames ? DesignerEventController.OnNamePluralToSingularConversion(name) : name;
		}


		/// <summary>
		/// Gets the navigator pattern for a navigator in an entity which has the relationship type specified with the related entity.
		/// </summary>
		private static string GetNavigatorPattern(EntityRelationshipType relationshipType, ProjectProperties properties)
		{
			switch(relationshipType)
			{
				case EntityRelationshipType.OneToMany:
					return properties.NavigatorMappedOntoOneToManyPattern;
				case EntityRelationshipType.ManyToMany:
					return properties.NavigatorMappedOntoManyToManyPattern;
				default:
					return properties.NavigatorMappedOntoOneManyToOnePattern;
			}
		}


		/// <summary>
		/// Fills in the navigator pattern. The start entity is the entity the navigator is in.
		/// </summary>
		private static string CreateNavigatorName(string pattern, string startEntityName, string endEntityName, string intermediateEntityName, string startFieldNames,
												  string endFieldNames)
		{
			string toReturn = ReplaceEntityNameMacros(pattern, "StartEntityName", startEntityName);
			toReturn = ReplaceEntityNameMacros(toReturn, "EndEntityName", endEntityName);
			toReturn = ReplaceEntityNameMacros(toReturn, "IntermediateEntityName", intermediateEntityName);
			return toReturn.Replace("{$StartEntityFieldNames}", startFieldNames).Replace("{$EndEntityFieldNames}", endFieldNames);
		}


		/// <summary>
		/// Replaces the macro with the name specified, its $P variant with the plural and its $S variant with the singular of the name.
		/// </summary>
		private static string ReplaceEntityNameMacros(string pattern, string macroName, string entityName)
		{
			string toReturn = pattern.Replace("{$" + macroName + "}", entityName);
			string pluralMacro = "{$" + macroName + "$P}";
			if(toReturn.Contains(pluralMacro))
			{
				toReturn = toReturn.Replace(pluralMacro, DesignerEventController.OnNameSingularToPluralConversion(entityName));
			}
			string singularMacro = "{$" + macroName + "$S}";
			if(toReturn.Contains(singularMacro))
			{
				toReturn = toReturn.Replace(singularMacro, DesignerEventController.OnNamePluralToSingularConversion(entityName));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the names of the fields of the relationship on the pk side or the fk side, concatenated.
		/// </summary>
		private static string GetRelationshipFieldNames(NormalRelationshipEdge relationship, bool pkSide)
		{
			return string.Concat(relationship.FieldRelationships.Select(fr => pkSide ? fr.PkField.Name : (fr.FkField == null ? string.Empty : fr.FkField.Name)));
		}


		/// <summary>
		/// Fills in a constraint name pattern and clamps the result to the name length limit of the driver's database.
		/// </summary>
		private static string CreateConstraintName(string pattern, string tableName, IEnumerable<string> fieldNames, string pkTableName, string driverID)
		{
			string name = pattern.Replace("{$TableName}", tableName).Replace("{$PkTableName}", pkTableName).Replace("{$FieldNames}", string.Join("_", fieldNames));
			if(name.Contains("{$Guid}"))
			{
				name = name.Replace("{$Guid}", Guid.NewGuid().ToString("N"));
			}
			return ClampMetaDataNameToNameLengthLimit(driverID, name);
		}


		/// <summary>
		/// Inserts an underscore at each word break in the name: before an upper case character which follows a lower case character or
		/// a digit, or which starts a word after an acronym (XMLFile becomes XML_File).
		/// </summary>
		private static string InsertUnderscoresAtWordBreaks(string name)
		{
			var toReturn = new StringBuilder(name.Length + 8);
			for(int i = 0; i < name.Length; i++)
			{
				char current = name[i];
				if((i > 0) && char.IsUpper(current))
				{
					char previous = name[i - 1];
					bool nextIsLower = (i + 1 < name.Length) && char.IsLower(name[i + 1]);
					if(char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower))
					{
						toReturn.Append('_');
					}
				}
				toReturn.Append(current);
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Cuts the name off at the name length limit, if there's a limit (greater than 0).
		/// </summary>
		private static string ClampName(string name, int nameLengthLimit)
		{
			return ((nameLengthLimit > 0) && (name.Length > nameLengthLimit)) ? name.Substring(0, nameLengthLimit) : name;
		}
		#endregion
	}
}
