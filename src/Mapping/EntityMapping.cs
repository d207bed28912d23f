using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// Class for mappings for Elements to tables, views etc. in the database. Mostly used for entities
	/// </summary>
	public class EntityMapping : GroupableModelElementMapping
	{
		#region Class Member Declarations
		internal const string MappedElementAttributeNameForXml = "EntityName";
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityMapping"/> class.
		/// </summary>
		/// <param name="mappedEntity">The mapped entity.</param>
		/// <param name="driverID">The driver ID.</param>
		public EntityMapping(EntityDefinition mappedEntity, string driverID)
			: this(mappedEntity, null, driverID, true, ActionCombinationType.CreateRetrieveUpdateDelete)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="EntityMapping"/> class.
		/// </summary>
		/// <param name="mappedEntity">The mapped entity.</param>
		/// <param name="mappedTarget">The mapped target.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="initFieldMappings">if set to <c>true</c> [init field mappings].</param>
		/// <param name="actionCombination">The action combination.</param>
		internal EntityMapping(EntityDefinition mappedEntity, IProjectElementMapTargetElement mappedTarget,
							   string driverID, bool initFieldMappings, ActionCombinationType actionCombination)
			: base(mappedEntity, mappedTarget, driverID, initFieldMappings, MappingType.EntityMapping, actionCombination)
		{
		}


		/// <summary>
		/// Gets all potential sequences. Returns a list with one null sequence as the first item. Then all system-level sequences encountered in in
		/// the database meta data are listed, followed by all sequences found in the adapter's catalog and schema container.
		/// </summary>
		/// <param name="containingProject">The project which contains this mapping</param>
		/// <returns>List with sequences</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This method can't be split into submethods without unnecessarily complicating the code.")]
		public List<DBSequence> GetAllPotentialSequences(Project containingProject)
		{
			List<DBSequence> toReturn = new List<DBSequence> {null};
			DatabaseMetaData metaData = containingProject.MetaData.GetMetaDataForDriverID(this.DriverID);
			if(metaData != null)
			{
				// Add the sequences at 'system' level (not in a schema of a catalog)
				toReturn.AddRange(metaData.SystemSequences);
				if(this.MappedTarget != null)
				{
					// We have a form of database element to list the sequences of. First get all the schema elements for the given type of database element
					IEnumerable<DBSequence> sequencesToUse = metaData.GetAllSchemaSequences();
					IEnumerable<DBSequence> sortedMatchingSequences;
					if(sequencesToUse != null)
					{
						if(this.MappedTarget.ContainingSchema == null)
						{
							// There is no schema element defined, so we use all the sequences over all schemas of all catalogs found in the database
							sortedMatchingSequences = sequencesToUse.OrderBy(s => s.FullNameWithCatalog, ApplicationUtils.GetNameOrderingComparer());
						}
						else
						{
							// There is a schema element defined, so we make it the first in the list of mapping names found, so it is the preferred option in the UI.
							// Get the sequences of the which are found in the same schema and catalog, ordered our way
							IEnumerable<DBSequence> primeSequences = this.MappedTarget.ContainingSchema.Sequences
																	 .OrderBy(s => s.Name, ApplicationUtils.GetNameOrderingComparer());

							// Then order the rest of the sequences
							IEnumerable<DBSequence> secondarySequences = sequencesToUse
																		 .OrderBy(s => s.FullNameWithCatalog, ApplicationUtils.GetNameOrderingComparer());
							// Now union those two together. Primary sequences first.
							sortedMatchingSequences = primeSequences.Union(secondarySequences);
						}
						toReturn.AddRange(sortedMatchingSequences);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all mappable fields which contain a sequence.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<MappableFieldWrapper> GetAllMappableFieldsWhichContainASequence()
		{
			return this.FieldMappings.Where(fm => fm.SequenceToUse != null).Select(fm => fm.MappedFieldWrapper);
		}


		/// <summary>
		/// Gets all field mappings which contain a sequence.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<FieldMapping> GetAllFieldMappingsWhichContainASequence()
		{
			return this.FieldMappings.Where(fm => fm.SequenceToUse != null);
		}


		/// <summary>
		/// Called when [serialize to xml]. Writes additional attributes to the EntityMapping node.
		/// </summary>
		protected override void SerializeAdditionalAttributes(ISerializer serializer)
		{
			serializer.Writer.WriteOptionalAttributeString("ActionCombination", (int)this.ActionCombination, ((int)(this.ActionCombination)).ToString(), 0);
			base.SerializeAdditionalAttributes(serializer);
		}


		/// <summary>
		/// Deserializes the additional attributes. Called by DeserializeFromReader, when all attributes of the EntityMapping node
		/// are read. Reads the Xml fully, which has to be read and set on the fields.
		/// Note: Assumes there is no preference for a child table type yet, so query-derived mappings with action combination CRUD are turned
		/// into a Retrieve query-derived mapping.
		/// </summary>
		/// <param name="localReader">Reader at the level of the EntityMapping element.</param>
		protected override void DeserializeAdditionalAttributes(XmlReader localReader)
		{
			ActionCombinationType aType = ActionCombinationType.CreateRetrieveUpdateDelete;
			if((this.MappedTarget != null) && (this.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoredProcedureResultset))
			{
				aType = ActionCombinationType.Retrieve;
			}

			this.ActionCombination = localReader.GetOptionalAttribute("ActionCombination", 
												s => (ActionCombinationType)XmlConvert.ToInt32(s),
												aType);
			base.DeserializeAdditionalAttributes(localReader);
		}


		/// <summary>
		/// Creates the new field mapping object based on the field and optionally on the target specified. We override now to setup a sequence mapping
		/// if it's missing.
		/// </summary>
		/// <param name="field">Field to map</param>
		/// <param name="targetField">The field inside the target to map to. If null, Unmapped type mapping is created</param>
		/// <param name="containingProject">The project this mapping is defined in</param>
		/// <param name="converterToUse">The converter to use to convert the field to a field of type 'targetField.ValueType'. Optional.</param>
		/// <returns>Newly created FieldMapping ready to use</returns>
		protected internal override FieldMapping CreateNewFieldMapping(IMappableField field, IProjectElementFieldMapTargetElement targetField,
																  Project containingProject, TypeConverterDefinition converterToUse)
		{
			FieldMapping toReturn = base.CreateNewFieldMapping(field, targetField, containingProject, converterToUse);
			MapperCore.SetSequenceIfRequired(toReturn, targetField, this, containingProject);
			return toReturn;
		}


		/// <summary>
		/// Returns the fieldstrippattern for the mapped element, based on its type. Always called on a mapped element. 
		/// </summary>
		/// <param name="properties">The properties element contained in a project, containing the field strip patterns for the Entity and Resultset fieldmapping sets.</param>
		/// <returns>Found pattern if field is found, null otherwise. If not null, it's a semi-colon seprated list of patterns</returns>
		protected internal override string GetFieldStripPatternForMappedElement(ProjectProperties properties)
		{
			// We deal with an entity mapping, so obtain entity pattern
			return properties.EntityFieldNameStripPattern;
		}


		/// <summary>
		/// Hook for additional validations specific to this mapping instance.
		/// </summary>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <param name="dbDescription">The db description.</param>
		/// <returns></returns>
		protected override bool AdditionalValidations(Action goLocationFunc, string dbDescription)
		{
			EntityDefinition mappedEntity = this.MappedElement as EntityDefinition;
			if(mappedEntity == null)
			{
				if(this.MappedElement != null)
				{
					throw new InternalErrorException(MethodInfo.GetCurrentMethod(),
														"The mapping for element '{0}' is an EntityMapping but the mapped element is of type '{1}'".AsFormatted(this.MappedElement.FullName, this.MappedElement.GetType().FullName));
				}
				return true;
			}

			bool areMappingsValid = true;
			// test 1: does every unique constraint map onto fields which are allmapped to the same table.
			foreach(UniqueConstraint uc in mappedEntity.UniqueConstraints)
			{
				int uniqueConstraintFieldMappingCount = (from efm in this.FieldMappings
													  where (efm.MappedTarget != null) &&
														  (efm.MappedFieldInstance.TypeOfMappableField == MappableFieldType.FieldElement) &&
														  uc.Contains((FieldElement)efm.MappedFieldInstance)
													  select efm.MappedTarget.Parent).Distinct().Count();
				if(uniqueConstraintFieldMappingCount > 1)
				{
					this.LoggedErrors.AppendPropertyError("FieldMappings", string.Format("The unique constraint '{0}' is mapped onto two or more tables", uc.Name));
					areMappingsValid = false;
					break;
				}
			}

			var targetMappings = (from fm 
								in this.FieldMappings.Where(fm => fm.MappedTarget != null)
								select fm).ToMultiValueDictionary(fm => fm.MappedTarget);
			var redundantTargetMappings = from kvp in targetMappings
									   where kvp.Value.Count > 1 && kvp.Value.Any(fm => fm.MappedFieldInstance.TypeOfMappableField == MappableFieldType.ForeignKeyField)
									   select kvp;
			foreach(var kvp in redundantTargetMappings)
			{
				this.LoggedErrors.AppendPropertyError("FieldMappings", ("The target '{0}' is mapped by more than one field and at least one of them is a foreign key field. "
																	   + "Foreign key field targets can only be the target of one field (the foreign key field).").AsFormatted(kvp.Key.FullName));
				areMappingsValid = false;
			}
			return areMappingsValid;
		}


		/// <summary>
		/// Hook to be overridden if sub classes of this class bind events with project elements
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		protected override void HandleGroupableModelElementChanged(GroupableModelElementChangeType typeOfChange)
		{
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.InheritanceHierarchy:
					// needs to validate the entity target mappings, if there are any.
					this.CheckAndCorrectFieldMappings();
					break;
				default:
					base.HandleGroupableModelElementChanged(typeOfChange);
					break;
			}
		}


		/// <summary>
		/// Gets the name of the element for xml.
		/// </summary>
		/// <returns></returns>
		protected override string GetElementNameForXml()
		{
			return "EntityMapping";
		}


		/// <summary>
		/// Gets the name of the mapped element attribute for xml.
		/// </summary>
		/// <returns></returns>
		protected override string GetMappedElementAttributeNameForXml()
		{
			return MappedElementAttributeNameForXml;
		}


		/// <summary>
		/// Gets the mapped entity. 
		/// </summary>
		/// <value>The mapped entity.</value>
		public EntityDefinition MappedEntity
		{
			get { return (EntityDefinition)this.MappedElement; }
		}


		/// <summary>
		/// Gets the types of element target elements the derived mapping instance can use as target for a mapping.
		/// </summary>
		/// <value>The usable target types.</value>
		public override List<ProjectElementMapTargetElementType> UsableTargetTypes
		{
			get
			{
				return new List<ProjectElementMapTargetElementType> {ProjectElementMapTargetElementType.Table, ProjectElementMapTargetElementType.View};
			}
		}
	}
}
