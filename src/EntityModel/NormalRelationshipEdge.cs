using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using System.ComponentModel;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// NormalRelationship edge provides all the logic for relationships between entities.
	/// </summary>
	public class NormalRelationshipEdge : RelationshipEdge
	{
		#region Class Member Declarations
		private readonly FieldRelationshipList _fieldRelationships;
		private readonly CommandifiedMember<bool, RelationshipEdgeChangeType> _startEntityIsOptional;
		private readonly CommandifiedMember<bool, RelationshipEdgeChangeType> _endEntityIsOptional;
		private readonly CommandifiedMember<bool, RelationshipEdgeChangeType> _startEntityIsPkSide;
		private readonly CommandifiedMember<bool, RelationshipEdgeChangeType> _modelOnly;
		private readonly CommandifiedMember<ForeignKeyRuleAction, RelationshipEdgeChangeType> _updateRuleAction;
		private readonly CommandifiedMember<ForeignKeyRuleAction, RelationshipEdgeChangeType> _deleteRuleAction;
		#endregion

		/// <summary>
		/// CTor, for an end-user created normal relation.
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="modelOnly">modelOnly flag</param>
		public NormalRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, bool modelOnly)
			: this(startEntity, endEntity, EntityRelationshipType.Undefined, string.Empty, string.Empty, false, false, false, modelOnly, ForeignKeyRuleAction.NoAction, ForeignKeyRuleAction.NoAction)
		{
		}


		/// <summary>
		/// CTor, for an end-user created normal relation.
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="relationshipType">Type of the relationship.</param>
		/// <param name="modelOnly">modelOnly flag</param>
		public NormalRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, EntityRelationshipType relationshipType, bool modelOnly)
			: this(startEntity, endEntity, relationshipType, string.Empty, string.Empty, relationshipType == EntityRelationshipType.OneToMany, false, false, modelOnly, ForeignKeyRuleAction.NoAction, ForeignKeyRuleAction.NoAction)
		{
		}



		/// <summary>
		/// CTor, for an end-user created normal relation.
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="relationshipType">Type of the relationship.</param>
		/// <param name="startEntityNavigator">The start entity navigator.</param>
		/// <param name="endEntityNavigator">The end entity navigator.</param>
		/// <param name="modelOnly">modelOnly flag</param>
		public NormalRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, EntityRelationshipType relationshipType, string startEntityNavigator,
			string endEntityNavigator, bool modelOnly)
			: this(startEntity, endEntity, relationshipType, startEntityNavigator, endEntityNavigator, relationshipType == EntityRelationshipType.OneToMany, false, false, modelOnly, ForeignKeyRuleAction.NoAction, ForeignKeyRuleAction.NoAction)
		{
		}



		/// <summary>
		/// Main CTor
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="relationshipType">Type of the relationship.</param>
		/// <param name="startEntityNavigator">The start entity name.</param>
		/// <param name="endEntityNavigator">The end entity name.</param>
		/// <param name="startEntityIsPkSide">startEntityIsPkSide flag</param>
		/// <param name="startEntityIsOptional">startEntityIsOptional flag</param>
		/// <param name="endEntityIsOptional">endEntityIsOptional flag</param>
		/// <param name="modelOnly">modelOnly flag</param>
		/// <param name="updateRuleAction">Action to perform when the update occurs.</param>
		/// <param name="deleteRuleAction">Action to perform on delete.</param>
		public NormalRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, EntityRelationshipType relationshipType, string startEntityNavigator,
			string endEntityNavigator, bool startEntityIsPkSide, bool startEntityIsOptional, bool endEntityIsOptional, bool modelOnly,
			ForeignKeyRuleAction updateRuleAction, ForeignKeyRuleAction deleteRuleAction)
			: base(startEntity, endEntity, relationshipType, startEntityNavigator, endEntityNavigator)
		{
			_startEntityIsOptional = new CommandifiedMember<bool, RelationshipEdgeChangeType>("StartEntityIsOptional", RelationshipEdgeChangeType.StartEntityIsOptional, startEntityIsOptional);
			_endEntityIsOptional = new CommandifiedMember<bool, RelationshipEdgeChangeType>("EndEntityIsOptional", RelationshipEdgeChangeType.EndEntityIsOptional, endEntityIsOptional);
			_startEntityIsPkSide = new CommandifiedMember<bool, RelationshipEdgeChangeType>("StartEntityIsPkSide", RelationshipEdgeChangeType.StartEntityIsPkSide,  startEntityIsPkSide);
			_updateRuleAction = new CommandifiedMember<ForeignKeyRuleAction, RelationshipEdgeChangeType>("UpdateRuleAction", RelationshipEdgeChangeType.UpdateRuleAction, updateRuleAction);
			_deleteRuleAction = new CommandifiedMember<ForeignKeyRuleAction, RelationshipEdgeChangeType>("DeleteRuleAction", RelationshipEdgeChangeType.DeleteRuleAction, deleteRuleAction);
			_modelOnly = new CommandifiedMember<bool, RelationshipEdgeChangeType>("ModelOnly", RelationshipEdgeChangeType.ModelOnly, modelOnly);
			_fieldRelationships = new FieldRelationshipList();
			BindEvents();
			InitializeFieldRelationships();
		}

		#region Serialization
		/// <summary>
		/// Serializes this element to the serializer passed in.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public override void SerializeToWriter(ISerializer serializer)
		{
			var projectSerializer = (ProjectSerializer)serializer;
			string relationshipName = projectSerializer.AddNormalRelationshipEdgeToDictionaries(this);
			serializer.Writer.WriteStartElement("NormalRelationship");
			serializer.Writer.WriteAttributeString("Name", relationshipName);
			serializer.Writer.WriteAttributeString("Start", StartVertex.FullNameForXml);
			serializer.Writer.WriteAttributeString("End", EndVertex.FullNameForXml);
			serializer.Writer.WriteOptionalAttributeString("StartNavigator", StartEntityNavigator);
			serializer.Writer.WriteOptionalAttributeString("EndNavigator", EndEntityNavigator);
			serializer.Writer.WriteAttributeString("Type", XmlConvert.ToString((int)RelationshipType));
			serializer.Writer.WriteOptionalAttributeString("StartIsOptional", StartEntityIsOptional, XmlConvert.ToString(StartEntityIsOptional));
			serializer.Writer.WriteOptionalAttributeString("EndIsOptional", EndEntityIsOptional, XmlConvert.ToString(EndEntityIsOptional));
			serializer.Writer.WriteOptionalAttributeString("StartIsPkSide", StartEntityIsPkSide, XmlConvert.ToString(StartEntityIsPkSide));
			serializer.Writer.WriteOptionalAttributeString("ModelOnly", ModelOnly, XmlConvert.ToString(ModelOnly));
			serializer.Writer.WriteOptionalAttributeString("UpdateRuleAction", (int)UpdateRuleAction, XmlConvert.ToString((int)UpdateRuleAction));
			serializer.Writer.WriteOptionalAttributeString("DeleteRuleAction", (int)DeleteRuleAction, XmlConvert.ToString((int)DeleteRuleAction));

			_fieldRelationships.SerializeToWriter(serializer);
			SerializeOutputSettingValues(serializer);
			serializer.Writer.WriteEndElement();		// </NormalRelationship>
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets the RelationshipEdge's string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string modelOnlySuffix = string.Empty;
			string startEntityNavigatorSuffix = string.Empty;
			string endEntityNavigatorSuffix = string.Empty;
			DetermineToStringSuffixes(out modelOnlySuffix, out startEntityNavigatorSuffix, out endEntityNavigatorSuffix);
			return string.Format("{0}.{1}{2} - {3}.{4}{5} {6}{7}", StartVertex.FullName, StartEntityNavigator, startEntityNavigatorSuffix, EndVertex.FullName,
				EndEntityNavigator, endEntityNavigatorSuffix, ApplicationUtils.RelationshipType2String(RelationshipType), modelOnlySuffix);
		}


		/// <summary>
		/// Returns the stringrepresentation of this relationship, with the order of the start and end vertices swapped. Used for displaying both directions
		/// of a relationship.
		/// </summary>
		/// <returns></returns>
		protected override string ToStringReverse()
		{
			string modelOnlySuffix = string.Empty;
			string startEntityNavigatorSuffix = string.Empty;
			string endEntityNavigatorSuffix = string.Empty;
			DetermineToStringSuffixes(out modelOnlySuffix, out startEntityNavigatorSuffix, out endEntityNavigatorSuffix);
			return string.Format("{0}.{1}{2} - {3}.{4}{5} {6}{7}", EndVertex.FullName, EndEntityNavigator, endEntityNavigatorSuffix, StartVertex.FullName,
				StartEntityNavigator, startEntityNavigatorSuffix, ApplicationUtils.RelationshipType2String(ApplicationUtils.GetOppositeRelationshipType(
				RelationshipType)), modelOnlySuffix);
		}

		/// <summary>
		/// Updates the field relationships collection with the information passed in.
		/// </summary>
		/// <param name="pkFieldFkFieldInfo">The pk field fk field info.</param>
		public void UpdateFieldRelationships(IEnumerable<Pair<string, FieldElement>> pkFieldFkFieldInfo)
		{
			InitializeFieldRelationships();
			foreach(var pair in pkFieldFkFieldInfo)
			{
				var pairForClosure = pair;
				var fieldRelationship = _fieldRelationships.FirstOrDefault(f => f.PkField.Name == pairForClosure.Value1);
				if(fieldRelationship != null)
				{
					fieldRelationship.FkField = pair.Value2;
				}
			}
			SetFkFieldsToOptionalIfRequired();
		}


		/// <summary>
		/// Assigns the fk field specified to the pk field specified
		/// </summary>
		/// <param name="pkField">The pk field.</param>
		/// <param name="fkField">The fk field.</param>
		public void AssignFkFieldToPkField(IIdentifyingField pkField, FieldElement fkField)
		{
			var relationship = _fieldRelationships.FirstOrDefault(fr=>fr.PkField==pkField);
			if(relationship != null)
			{
				relationship.FkField = fkField;
			}
		}



		/// <summary>
		/// Determines whether [contains fkfield as fk field] [the specified fk field].
		/// </summary>
		/// <param name="fkField">The fk field.</param>
		/// <returns>
		/// 	true if [contains fkfield as fk field] [the specified fk field]; otherwise, false.
		/// </returns>
		public bool ContainsFieldAsFkField(IFieldElementCore fkField)
		{
			return _fieldRelationships.Any(fr=>fr.FkField==fkField);
		}


		/// <summary>
		/// Gets the fields which form the pk of the relationship as a string. The fields are gathered from the pk side (start entity) of the relationship.
		/// </summary>
		/// <param name="useSeparator">if set to true, a separator is used (if existing) between field names</param>
		public string GetPkFieldsAsStringFromPkSide(bool useSeparator)
		{
			return (this.EntityPkSide.GetIdentifyingFieldsAsStringSimple(useSeparator));
		}


		/// <summary>
		/// Gets the fields which form the fkey of the relationship as a string. The fields are gathered from the fk side (end entity) of the relationship.
		/// </summary>
		/// <param name="useSeparator">if set to true, a separator is used (if existing) between field names</param>
		public string GetFkFieldsAsStringFromFkSide(bool useSeparator)
		{
			var fieldNamesRetrieved = FieldRelationships.Where(fr => fr.FkField != null).OrderBy(fr=>fr.FkField.Name).Select(fr => fr.FkField.Name);
			string separator = useSeparator ? ", " : string.Empty;
			return string.Join(separator, fieldNamesRetrieved.ToArray());
		}


		/// <summary>
		/// Gets the fk fields which are part of the fk side of the relationship. If no foreign key field is assigned, an element in the resulting collection
		/// can be null.
		/// </summary>
		public IEnumerable<FieldElement> GetFkFieldsFromFkSide()
		{
			return (this._fieldRelationships.Select(ffr => ffr.FkField));
		}


		/// <summary>
		/// Gets the pk fields which are part of the pk side of the relationship. The resulting collection can't be empty.
		/// </summary>
		public IEnumerable<IIdentifyingField> GetPkFieldsFromPkSide()
		{
			return (this._fieldRelationships.Select(ffr => ffr.PkField));
		}



		/// <summary>
		/// Gets the field relationships to populate. This is all the FieldRelationships object which have no FkField assigned.
		/// </summary>
		public IEnumerable<FieldRelationship> GetFieldRelationshipsToPopulate()
		{
			return (this._fieldRelationships.Where(ffr => ffr.FkField == null));
		}


		/// <summary>
		/// Gets the fk field assigned to pk field. If no FieldRelationship object with the given pk field is present, null is returned.
		/// </summary>
		/// <param name="pkField">The pk field.</param>
		public FieldElement GetFkFieldAssignedToPkField(IIdentifyingField pkField)
		{
			return (this._fieldRelationships.Where(fr => fr.PkField == pkField).Select(fr => fr.FkField).FirstOrDefault());
		}


		/// <summary>
		/// Gets the list of Pk-Fk field pairs for this relationship.
		/// </summary>
		/// <returns></returns>
		public List<Pair<IFieldElementCore, IFieldElementCore>> GetPkFkFieldPairs()
		{
			// order it on the name of the pk field.
			return this._fieldRelationships.Select(fr=>new Pair<IFieldElementCore, IFieldElementCore>(fr.PkField, fr.FkField)).OrderBy(p=>p.Value1.Name, 
				ApplicationUtils.GetNameOrderingComparer()).ToList();
		}


		/// <summary>
		/// Gets the pk field assigned to fk field. If no FieldRelationship object with the given fk field is present, null is returned.
		/// </summary>
		/// <param name="fkField">The fk field.</param>
		public IIdentifyingField GetPkFieldAssignedToFkField(FieldElement fkField)
		{
			return (this._fieldRelationships.Where(fr => fr.FkField == fkField).Select(fr => fr.PkField).FirstOrDefault());
		}
		#endregion


		/// <summary>
		/// Gets a unique constraint which would be formed by the fk fields of the FK side. Returns null if the fields passed in doesn't for a unqiue constraint
		/// or if the relationship has cardinality one:n or m:n
		/// </summary>
		/// <returns>A UniqueConstraint object, or null, if no unique constraint is formed by the passed in relationship.</returns>
		public UniqueConstraint GetUniqueConstraintFormedByFkSide()
		{
			if((RelationshipType == EntityRelationshipType.OneToOne) && !this.FkFieldsFormPkOfFkSide)
			{
				var uqNotNullable = new UniqueConstraint();
				uqNotNullable.AddRange(GetFkFieldsFromFkSide().Cast<IFieldElementCore>().Where(f=>f!=null));
				return uqNotNullable;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Gets the entity which is on the one side of the one:n relationship, regardless which one is the pk or fk side, which is the start or end vertex.
		/// </summary>
		/// <returns></returns>
		public EntityDefinition GetEntityOnOneSide()
		{
			EntityDefinition oneSide = this.StartVertex;
			switch(this.RelationshipType)
			{
				case EntityRelationshipType.ManyToOne:
					oneSide = this.EndVertex;
					break;
				case EntityRelationshipType.OneToOne:
				case EntityRelationshipType.OneToMany:
					oneSide = this.StartVertex;
					break;
			}
			return oneSide;
		}


		/// <summary>
		/// Gets the entity which is on the many side of the m:1 or m:n relationship, regardless which one is the pk or fk side, which is the start or end vertex.
		/// </summary>
		/// <returns></returns>
		public EntityDefinition GetEntityOnManySide()
		{
			EntityDefinition manySide = null;
			switch(this.RelationshipType)
			{
				case EntityRelationshipType.ManyToOne:
					manySide = this.StartVertex;
					break;
				case EntityRelationshipType.OneToMany:
					manySide = this.EndVertex;
					break;
			}
			return manySide;
		}



		/// <summary>
		/// Deserializes inner elements from the xtr XmlReader passed in. The reader will be positioned at this element's outer element. When done, the reader
		/// has to be positioned after the outer tag of this element (if any) or at the start tag of any following instance of this element
		/// </summary>
		/// <param name="reader">The reader with the Xml.</param>
		/// <param name="containingProject">The containing project for this element.</param>
		internal void DeserializeInnerElements(XmlReader reader, Project containingProject)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					switch(subReader.LocalName)
					{
						case "FieldRelationships":
							_fieldRelationships.DeserializeFromReader(subReader, containingProject, this);
							break;
						default:
							DeserializeOutputSettingValues(subReader);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Deserializes the name of the field relationships contained in this NormalRelationShipEdge. The information is read from the StartEntity and EndEntity
		/// objects which
		/// are set for this relationship. The fkPkFieldNamePairs has to be loaded before the actual relationships are deserialized with the DeserializeInnerElements
		/// method. The pairs are holding the field names for the pk-fieldname pairs from both entities: the start and end entity both get the complete list of
		/// pk-fk field info objects. The field names can also point to fields in the super type model. The pk-fk field util will use the FieldIndexes to fetch
		/// the right fields for this relation with no lookups at all. 
		/// </summary>
		/// <param name="fkPkFieldNamePairs">A list of storage objects containing pk-fk field pairs.</param>
		internal void DeserializeFieldRelationships(List<Pair<string, string>> fkPkFieldNamePairs)
		{
			_fieldRelationships.DeserializeFieldRelationships(fkPkFieldNamePairs, this);
		}


		/// <summary>
		/// Examines the field relationship objects and sets any fk field to optional if that is required. This method is partially self reflective: if
		/// all fk fields are optional, and one of them is made mandatory, all other fk fields are set to optional as well.
		/// </summary>
		internal void SetFkFieldsToOptionalIfRequired()
		{
			// no special rules for m:n
			if(RelationshipType == EntityRelationshipType.ManyToMany)
			{
				return;
			}
			if(FkFieldsFormPkOfFkSide)
			{
				// 1:1 relationship with the fk fields being identical to the pk fields of the fk side, so all fk fields are pk fields and thus can't be null.
				// skip rest
				return;
			}

			// set optionality of fk fields to optional based on this is relationship system: 1:n or 1:1 where one of the fk fields isn't a pk field.
			bool fkFieldsOptional = StartEntityIsPkSide && StartEntityIsOptional || !StartEntityIsPkSide && EndEntityIsOptional;

			// if there are 2 or more unique optionality settings, we're having more than one fk field which isn't a pk field. If we're optional, that means 
			// we can leave the value in Optional_ as we don't change anything. In all other cases we'll have to set the optionality value in all other fk fields
			// again to get them all the same. This situation happens when the tool is initially configured and a field relationship is deserialized to a
			// new field relationship object.
			if(FieldRelationships.Where(fr => fr.FkField != null).Select(fr => fr.FkField.IsOptional).Distinct().Count()>1)
			{
				// 2 or more fk fields are not part of the pk of the entity. We can change things.
				if(fkFieldsOptional)
				{
					// we keep the existing setting as is will be ok.
					return;
				}
			}

			// set all fk fields which are not a part of the pk to the value of 'fkFieldsOptional'
			foreach(var fkField in FieldRelationships)
			{
				if((fkField.FkField != null) && !fkField.FkField.IsPartOfIdentifyingFields)
				{
					fkField.FkField.IsOptional = fkFieldsOptional;
				}
			}
		}
		

		#region Validation
		/// <summary>
		/// Validates this instance. Returns true if validation passed, false otherwise.
		/// </summary>
		protected internal override bool Validate(Project containingProject)
		{
			bool validationPassed = true;
			// pk side entity is identified?
			if(this.EntityPkSide.IdentifyingFields.Count() <= 0)
			{
				validationPassed = false;
				MessageManager messageManager = MessageManagerSingleton.GetInstance();
				messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, "The PK side of the relationship '{0}' has no identifying fields set.", this.FullDescription).
					AddCorrection("Open entity '{0}' in its editor and manually set one or more fields as the identifying fields for this entity.".AsFormatted(this.EntityPkSide.FullName), 1, 
						()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new EntityDefinitionSourceLocationData(this.EntityPkSide))).AddCorrection("Open relationship '{0}' in its editor and redefine the relationship's primary key side.".AsFormatted(this.FullDescription), 2,
								()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))).AddCorrection("Remove '{0}' from the project".AsFormatted(this.FullDescription), 3, 
									()=>{containingProject.RemoveRelationship(this);return true;}));
			}
			else
			{
				// all fk fields are assigned
				if(this._fieldRelationships.Any(fr => fr.FkField == null))
				{
					validationPassed = false;
					MessageManager messageManager = MessageManagerSingleton.GetInstance();
					messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, "The relationship '{0}' has for at least one primary key field no corresponding foreign key field defined.", this.FullDescription).
						AddCorrection("Open relationship '{0}' in its editor and specify the missing foreign key field(s).".AsFormatted(this.FullDescription), 1,
							()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))).AddCorrection("Remove '{0}' from the project".AsFormatted(this.FullDescription), 2, 
								()=>{containingProject.RemoveRelationship(this);return true;}).AddCorrection("Auto-create a new foreign key field in '{0}' for every "+
								 "primary key field in '{1}' which doesn't have a corresponding foreign key field defined for relationship '{2}'".AsFormatted(this.EntityFkSide.FullName, this.EntityPkSide.FullName, this.FullDescription), 3,
						()=>{this.EntityFkSide.AddForeignKeyFieldsForRelationship(this); return true;}));
				}
				if(this._fieldRelationships.Count < this.EntityPkSide.IdentifyingFields.Count())
				{
					validationPassed = false;
					MessageManager messageManager = MessageManagerSingleton.GetInstance();
					messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, "The relationship '{0}' has for at least one primary key field no corresponding foreign key field assigned. This creates an unsupported m:n relationship", this.FullDescription).
						AddCorrection("Open relationship '{0}' in its editor and specify the missing foreign key field(s).".AsFormatted(this.FullDescription), 1,
							()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))));
				}

				// no fk field is specified twice
				if(this._fieldRelationships.Count > this._fieldRelationships.Select(fr => fr.FkField).Distinct().Count())
				{
					validationPassed = false;
					MessageManager messageManager = MessageManagerSingleton.GetInstance();
					messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, "The relationship '{0}' has at least one foreign key field specified more than once. This leads to issues at runtime.", this.FullDescription).
						AddCorrection("Open relationship '{0}' in its editor and specify each foreign key field only once.".AsFormatted(this.FullDescription), 1,
						()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))));
				}
				// field types of fields match: same value type
				bool allFkFieldsPointToThemselves = this._fieldRelationships.Count > 0;
				foreach(FieldRelationship fieldRelationShip in this._fieldRelationships)
				{
					if((fieldRelationShip.FkField != null) && (fieldRelationShip.PkField != null) && (fieldRelationShip.FkField.FieldType != null))
					{
						allFkFieldsPointToThemselves &= (fieldRelationShip.FkField == fieldRelationShip.PkField);
						if(fieldRelationShip.FkField.FieldType.KindOfType != FieldTypeKind.ValueTypeDefinition)
						{
							FieldElement fkField = fieldRelationShip.FkField;
							IIdentifyingField pkField = fieldRelationShip.PkField;

							// first check the field type
							if(fkField.FieldType != pkField.FieldType)
							{
								// field type differ, fix it
								validationPassed = false;
								MessageManager messageManager = MessageManagerSingleton.GetInstance();
								messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, 
									"The relationship '{0}' has for the primary key field '{1}' the foreign key field '{2}' assigned, which has a different value for '" +
									"field type' ({3}) set than the primary key field ({4}).", this.FullDescription, fieldRelationShip.PkField.FullName, 
									fieldRelationShip.FkField.FullNameWithContainer, fkField.FieldType, pkField.FieldType).
									AddCorrection("Sync the field type of foreign key field '{0}' with the field type ({1}) of its assigned primary key field '{2}'".AsFormatted(
										fkField.FullNameWithContainer, pkField.FieldType, pkField.FullName), 1, 
										()=>{fkField.FieldType=pkField.FieldType; return true;} ).AddCorrection(
										"Open the entity on foreign key side '{0}' of the relationship '{1}' to manually edit the foreign key field '{2}'".AsFormatted(
										fkField.ContainingElement.FullName, this.FullDescription, fkField.FullNameWithContainer), 2, 
										()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(fkField.ContainingElement.CreateSourceLocationDataObject())));
							}
							
							// next, for string and binary based fields, check the max lengths of the fields
							// if <=0 or >=8192 it can be ignored. Max length is unknown in the first case, and unmappable later on
							if(((fieldRelationShip.FkField.MaxLength>0) && (fieldRelationShip.FkField.MaxLength < 8192)) ||
								((fieldRelationShip.PkField.MaxLength>0) && (fieldRelationShip.PkField.MaxLength < 8192)))
							{
								// only check for string/bytearray fields.
								if((new[] {typeof(string), typeof(byte[])}).Contains(fieldRelationShip.FkField.FieldType.RepresentedType))
								{
									if((fieldRelationShip.FkField.MaxLength != fieldRelationShip.PkField.MaxLength))
									{
										// max lengths differ, fix it
										validationPassed = false;
										MessageManager messageManager = MessageManagerSingleton.GetInstance();
										messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, 
											"The relationship '{0}' has for the primary key field '{1}' the foreign key field '{2}' assigned, which has a different value for " +
											"'length' ({3}) set than the primary key field ({4}).", this.FullDescription, fieldRelationShip.PkField.FullName, 
											fieldRelationShip.FkField.FullNameWithContainer, fkField.MaxLength, pkField.MaxLength).
											AddCorrection("Sync the length of foreign key field '{0}' with the length ({1}) of its assigned primary key field '{2}'".AsFormatted(
												fkField.FullNameWithContainer, pkField.MaxLength, pkField.FullName), 1,()=>{fkField.MaxLength=pkField.MaxLength; return true;} ).AddCorrection(
												"Open the entity on foreign key side '{0}' of the relationship '{1}' to manually edit the foreign key field '{2}'".AsFormatted(
												fkField.ContainingElement.FullName, this.FullDescription, fkField.FullNameWithContainer), 2, 
												()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(fkField.ContainingElement.CreateSourceLocationDataObject())));
									}
								}
							}
							
							// decimal checks: check precision and scale
							if(fieldRelationShip.FkField.FieldType.RepresentedType == typeof(decimal))
							{
								// precision
								if(fieldRelationShip.FkField.Precision != fieldRelationShip.PkField.Precision)
								{
									// values differ, fix it
									validationPassed = false;
									MessageManager messageManager = MessageManagerSingleton.GetInstance();
									messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, 
										"The relationship '{0}' has for the primary key field '{1}' the foreign key field '{2}' assigned, which has a different value for " +
										"'precision' ({3}) set than the primary key field ({4}).", this.FullDescription, fieldRelationShip.PkField.FullName, 
										fieldRelationShip.FkField.FullNameWithContainer, fkField.Precision, pkField.Precision).
										AddCorrection("Sync the precision of foreign key field '{0}' with the precision ({1}) of its assigned primary key field '{2}'".AsFormatted(
											fkField.FullNameWithContainer, pkField.Precision, pkField.FullName), 1,()=>{fkField.Precision=pkField.Precision; return true;} ).AddCorrection(
											"Open the entity on foreign key side '{0}' of the relationship '{1}' to manually edit the foreign key field '{2}'".AsFormatted(
											fkField.ContainingElement.FullName, this.FullDescription, fkField.FullNameWithContainer), 2, 
											()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(fkField.ContainingElement.CreateSourceLocationDataObject())));
								}
								// scale
								if(fieldRelationShip.FkField.Scale != fieldRelationShip.PkField.Scale)
								{
									// values differ, fix it
									validationPassed = false;
									MessageManager messageManager = MessageManagerSingleton.GetInstance();
									messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, 
										"The relationship '{0}' has for the primary key field '{1}' the foreign key field '{2}' assigned, which has a different value for " +
										"'scale' ({3}) set than the primary key field ({4}).", this.FullDescription, fieldRelationShip.PkField.FullName, 
										fieldRelationShip.FkField.FullNameWithContainer, fkField.Scale, pkField.Scale).
										AddCorrection("Sync the scale of foreign key field '{0}' with the scale ({1}) of its assigned primary key field '{2}'".AsFormatted(
											fkField.FullNameWithContainer, pkField.Scale, pkField.FullName), 1,()=>{fkField.Scale=pkField.Scale; return true;} ).AddCorrection(
											"Open the entity on foreign key side '{0}' of the relationship '{1}' to manually edit the foreign key field '{2}'".AsFormatted(
											fkField.ContainingElement.FullName, this.FullDescription, fkField.FullNameWithContainer), 2, 
											()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(fkField.ContainingElement.CreateSourceLocationDataObject())));
								}
							}
						}
						else
						{
							// value type definitions can't be used as foreign key field type
							validationPassed = false;
							MessageManager messageManager = MessageManagerSingleton.GetInstance();
							messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, 
								"The relationship '{0}' has for the primary key field '{1}' the foreign key field '{2}' assigned, however the foreign key field '{2}' has a " +
								"ValueTypeDefinition as field type, which isn't supported", this.FullDescription, fieldRelationShip.PkField.FullName, 
								fieldRelationShip.FkField.FullNameWithContainer).
								AddCorrection("Open relationship '{0}' in its editor and specify a different field as foreign key field for the primary key field '{1}'".AsFormatted(
									this.FullDescription, fieldRelationShip.PkField.FullName), 1,
									()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))));
						}
					}
				}
				if(allFkFieldsPointToThemselves)
				{
					validationPassed = false;
					MessageManager messageManager = MessageManagerSingleton.GetInstance();
					messageManager.DispatchMessage(new ErrorMessage(this.FullDescription, true, "The relationship '{0}' has all its foreign key fields point to themselves, which isn't supported.", this.FullDescription).
						AddCorrection("Open relationship '{0}' in its editor and specify a different field as foreign key field for a primary key field".AsFormatted(this.FullDescription), 1,
							()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))).AddCorrection("Remove '{0}' from the project".AsFormatted(this.FullDescription), 2, 
								()=>{containingProject.RemoveRelationship(this);return true;}));
				}
			}
			// let base validate the relationship as well
			if(!base.Validate(containingProject))
			{
				validationPassed = false;
			}
			return validationPassed;
		}
		#endregion


		#region Event handlers
		/// <summary>
		/// Called after the startentityispkside property has changed
		/// </summary>
		protected override void OnStartEntityIsPkSideChanged()
		{
			// start entity changed from being the pk side to being the fk side or the other way around. We have to remove all FieldRelationships contained in 
			// this.
			foreach(FieldRelationship element in this.FieldRelationships.ToList())
			{
				element.MarkAsRemoved();
			}
			// now go and re-add new FieldRelationships
			InitializeFieldRelationships();
			base.OnStartEntityIsPkSideChanged();
		}


		/// <summary>
		/// Binds the events of the instance to the handler methods
		/// </summary>
		private void BindEvents()
		{
			this._startEntityIsOptional.ValueChanged += new EventHandler<MemberChangedEventArgs<RelationshipEdgeChangeType, bool>>(this._member_ValueChanged<bool>);
			this._endEntityIsOptional.ValueChanged += new EventHandler<MemberChangedEventArgs<RelationshipEdgeChangeType, bool>>(this._member_ValueChanged<bool>);
			this._startEntityIsPkSide.ValueChanged += new EventHandler<MemberChangedEventArgs<RelationshipEdgeChangeType, bool>>(this._member_ValueChanged<bool>);
			this._modelOnly.ValueChanged += new EventHandler<MemberChangedEventArgs<RelationshipEdgeChangeType, bool>>(this._member_ValueChanged<bool>);
			this.StartVertex.GroupableModelElementChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(StartVertex_GroupableModelElementChanged);
			this.EndVertex.GroupableModelElementChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(EndVertex_GroupableModelElementChanged);
			this._fieldRelationships.ListChanged += new ListChangedEventHandler(_fieldRelationships_ListChanged);
			this._fieldRelationships.FkFieldOptionalityChanged += new EventHandler(_fieldRelationships_FkFieldOptionalityChanged);
		}


		/// <summary>
		/// Marks the element as changed.
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		protected override void MarkElementAsChanged(RelationshipEdgeChangeType typeOfChange)
		{
			if(!Deserializing)
			{
				base.MarkElementAsChanged(typeOfChange);
				if(typeOfChange == RelationshipEdgeChangeType.StartEntityIsPkSide)
				{
					// orientation of relationship has changed, refresh fk fields
					EntityFkSide.AddForeignKeyFieldsForRelationship(this);
				}
			}
		}


		/// <summary>
		/// Resets the optionality of either the start or end entity, based on the settings in FieldRelationships collection. If all fk fields are optional, one
		/// (start or end, depending on cardinality) is chosen as optional, otherwise the relationship (start or end) is mandatory.
		/// </summary>
		private void ResetOptionalityIfRequired()
		{
			// check whether all fk fields are optional. If so, set the optional flag, otherwise reset it to mandatory.
			// all fields are optional -> User): no: one or more fields are now mandatory, reset optionality and set it to mandatory if no optionality flag is already set to mandatory.
			// all fields are mandatory -> User): all fields are now optional, set optionality to optional if optional is mandatory.
			bool allFieldsAreOptional = this.FieldRelationships.All(fr => (fr.FkField != null) && (!fr.FkField.IsPartOfIdentifyingFields && fr.FkField.IsOptional == true));
			bool optionalityValueIsSetToOptional = (this.StartEntityIsPkSide && this.StartEntityIsOptional) || (!this.StartEntityIsPkSide && this.EndEntityIsOptional);
			if(allFieldsAreOptional != optionalityValueIsSetToOptional)
			{
				// switch no optional to optional or vice versa
				if(this.StartEntityIsPkSide)
				{
					this.StartEntityIsOptional = allFieldsAreOptional;
				}
				else
				{
					this.EndEntityIsOptional = allFieldsAreOptional;
				}
			}
		}


		/// <summary>
		/// Called when the relationshiptype has changed.
		/// </summary>
		protected override void OnRelationshipTypeChanged()
		{
			base.OnRelationshipTypeChanged();
			switch(this.RelationshipType)
			{
				case EntityRelationshipType.OneToOne:
					break;

				case EntityRelationshipType.ManyToMany:
					throw new ArgumentException("RelationshipType can't be set to ManyToMany for NormalRelationEdge instances");

				case EntityRelationshipType.ManyToOne:
					this.StartEntityIsPkSide = false;
					break;
				case EntityRelationshipType.OneToMany:
					this.StartEntityIsPkSide = true;
					break;
			}
		}


		/// <summary>
		/// Sets the start entity is pk side in a safe way. This method performs the validation rules which are in place: i.e. when this relationship has oneToMany as type
		/// the startEntityIsPkSide isn't allowed to change, whereas this is allowed when the relationshiptype is 1:1.
		/// </summary>
		/// <param name="value">if set to <c>true</c> the start entity is pk side.</param>
		private void SetStartEntityIsPkSide(bool value)
		{
			// to prevent the invalid case that both entities are either pk or fk side of the relationship. We need this method for that.
			bool? allowedSetting = null;
			switch(this.RelationshipType)
			{
				// set is allowed as it will start a correct way of things. 	OneToOne			- 1:1
				default:
					break;
					// ManyToMany			- checked earlier
				case EntityRelationshipType.ManyToOne:						// X:1
					allowedSetting = false;
					break;
				case EntityRelationshipType.OneToMany:						// 1:x
					allowedSetting = true;
					break;
			}
			if(allowedSetting == null)
			{
				this._startEntityIsPkSide.MemberValue = value;
			}
			else
			{
				if((allowedSetting == value) && (allowedSetting != null))
				{
					this._startEntityIsPkSide.MemberValue = value;
				}
			}
		}


		/// <summary>
		/// Determines if is target per entity candidate, which is the case when RelationshipType == OneToOne and FkFieldsFormPkOfFkSide == true
		/// </summary>
		/// <returns>true if the relationship's property IsTargetPerEntityCandidate is true, false otherwise</returns>
		private bool DetermineIfIsTargetPerEntityCandidate()
		{
			return ((RelationshipType == EntityRelationshipType.OneToOne) && FkFieldsFormPkOfFkSide);
		}


		/// <summary>
		/// Determines if the fk fields of this relationship are all and only the identifying fields of the fk side of this relationship
		/// </summary>
		/// <returns>true if Kf fields are all and only the identifying fields of the fk side of this relationship, false otherwise</returns>
		private bool DetermineIfFkFieldsFormPkOfFkSide()
		{
			// return true if the set of fk fields equals the set of identifying fields of the fk side.
			var fkFields = this.GetFkFieldsFromFkSide().Cast<IIdentifyingField>();
			return this.EntityFkSide.IdentifyingFields.SetEqual(fkFields);
		}


		/// <summary>
		/// Determines the to string suffixes.
		/// </summary>
		/// <param name="modelOnlySuffix">The model only suffix.</param>
		/// <param name="startEntityNavigatorSuffix">The start entity navigator suffix.</param>
		/// <param name="endEntityNavigatorSuffix">The end entity navigator suffix.</param>
		private void DetermineToStringSuffixes(out string modelOnlySuffix, out string startEntityNavigatorSuffix, out string endEntityNavigatorSuffix)
		{
			modelOnlySuffix = ModelOnly ? " (Model only)" : string.Empty;
			startEntityNavigatorSuffix = string.Empty;
			endEntityNavigatorSuffix = string.Empty;
			if((RelationshipType == EntityRelationshipType.OneToOne) && (this.StartVertex == this.EndVertex) && (this.StartVertex!=null))
			{
				// determine pk/fk side
				startEntityNavigatorSuffix = this.StartEntityIsPkSide ? " (pk side)" : " (fk side)";
				endEntityNavigatorSuffix = this.StartEntityIsPkSide ? " (fk side)" : " (pk side)";
			}
		}


		/// <summary>
		/// Initializes the field relationships to the pk fields of the current PK side entity. If this instance doesn't have a PK side entity yet, nothing
		/// is done.
		/// </summary>
		/// <remarks>If we need to preserve the fk fields of newly created field relationships for newly created identifying fields, this needs to be adjusted</remarks>
		private void InitializeFieldRelationships()
		{
			if(this.EntityPkSide == null)
			{
				// nothing to initialize yet
				return;
			}
			// remove all field relationships which are not identifying fields anymore
			var fieldRelationsToBeRemoved = this._fieldRelationships.Where(fr => !this.EntityPkSide.IdentifyingFields.Contains(fr.PkField)).ToList();
			for(int i = 0; i < fieldRelationsToBeRemoved.Count; i++)
			{
				fieldRelationsToBeRemoved[i].MarkAsRemoved();
			}

			// add the new IdentifyingFields to the collection
			foreach(var field in this.EntityPkSide.IdentifyingFields.Except(this.FieldRelationships.Select(ffr => ffr.PkField)))
			{
				FieldRelationship newFieldRelationship = new FieldRelationship(field, this);
				this.FieldRelationships.Add(newFieldRelationship);
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Handles the VertexContentsChanged event..
		/// </summary>
		/// <param name="startVertex">if set to <c>true</c> [start vertex].</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;GroupableModelElementChangeType,GroupableModelElement&gt;"/> instance containing the event data.</param>
		private void HandleVertexContentsChanged(bool startVertex, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			// identifyingFields and superType of relevant side entity changed, we have to update the contents of FieldRelationships (case: field is updated, pk side is new supertype)
			if((startVertex && this.StartEntityIsPkSide) || (!startVertex && !this.StartEntityIsPkSide))
			{
				switch(e.TypeOfChange)
				{
					case GroupableModelElementChangeType.IdentifyingFields:
					case GroupableModelElementChangeType.SuperType:
						this.InitializeFieldRelationships();
						break;
				}
			}
		}



		/// <summary>
		/// Handles the GroupableModelElementChanged event of the StartVertex control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;GroupableModelElementChangeType,GroupableModelElement&gt;"/> instance containing the event data.</param>
		private void StartVertex_GroupableModelElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			HandleVertexContentsChanged(true, e);
		}


		/// <summary>
		/// Handles the GroupableModelElementChanged event of the EndVertex control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;GroupableModelElementChangeType,GroupableModelElement&gt;"/> instance containing the event data.</param>
		private void EndVertex_GroupableModelElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			HandleVertexContentsChanged(false, e);
		}


		/// <summary>
		/// Handles the ListChanged event of the FieldRelationships collection.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void _fieldRelationships_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.MarkElementAsChanged(RelationshipEdgeChangeType.FieldRelationship);
		}


		/// <summary>
		/// Handles the FkFieldOptionalityChanged event
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		void _fieldRelationships_FkFieldOptionalityChanged(object sender, EventArgs e)
		{
			this.ResetOptionalityIfRequired();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether the FK side (end entity) is a logically optional part of the relationship.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if FK side (end entity) is an optional part of the relationship; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(1)]
		public bool StartEntityIsOptional
		{
			get { return _startEntityIsOptional.MemberValue; }
			set { _startEntityIsOptional.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether the PK side (end entity) is a logically optional part of the relationship.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if  the PK side (end entity) is an optional part of the relationship; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(2)]
		public bool EndEntityIsOptional
		{
			get { return _endEntityIsOptional.MemberValue; }
			set { _endEntityIsOptional.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether [start entity is pK side]. This property specifies whether the start entity contains the corresponding primary
		/// key field(s) for this relationship. For 1:n and n:1 relationships this is simple, but for 1:1 this property leaves it to the user to determine which is
		/// the pk side, so the fk side can be determined.
		/// </summary>
		/// <value><c>true</c> if [start entity is PK side]; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(3)]
		public bool StartEntityIsPkSide
		{
			get { return _startEntityIsPkSide.MemberValue; }
			set { SetStartEntityIsPkSide(value); }
		}


		/// <summary>
		/// Gets or sets a value indicating whether [model only].
		/// </summary>
		/// <value><c>true</c> if [model only]; otherwise, <c>false</c>.</value>
		public override bool ModelOnly
		{
			get { return _modelOnly.MemberValue; }
			set { _modelOnly.MemberValue = value; }
		}


		/// <summary>
		/// Gets the entity containing the pk field(s) of the relationship. This is the entity which contains the primary key the foreign key field(s)
		/// of the relationship point to.
		/// </summary>
		public EntityDefinition EntityPkSide
		{
			get { return this.StartEntityIsPkSide ? this.StartVertex : this.EndVertex; }
		}


		/// <summary>
		/// Gets the entity containing the fk field(s) of the relationship. This is the entity which contains the foreign key field(s)
		/// which point to the primary key of another entity.
		/// </summary>
		public EntityDefinition EntityFkSide
		{
			get { return this.StartEntityIsPkSide ? this.EndVertex : this.StartVertex; }
		}


		/// <summary>
		/// Gets the navigator name used in the fk side (so the getter is used on this property)
		/// </summary>
		public string NavigatorFkSide
		{
			get { return this.StartEntityIsPkSide ? this.EndEntityNavigator : this.StartEntityNavigator; }
		}


		/// <summary>
		/// Gets the navigator name used in the pk side (so the setter is used for this property)
		/// </summary>
		public string NavigatorPkSide
		{
			get { return this.StartEntityIsPkSide ? this.StartEntityNavigator : this.EndEntityNavigator; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is target per entity candidate, which is the case when RelationshipType == OneToOne and FkFieldsFormPkOfFkSide == true.
		/// </summary>		
		/// <value>
		/// 	<c>true</c> if this instance is target per entity candidate; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(5)]
		public bool IsTargetPerEntityCandidate
		{
			get { return DetermineIfIsTargetPerEntityCandidate(); }
		}


		/// <summary>
		/// Gets a value indicating whether this instance's FK side FKs are identical to the PKs of the FK side.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the FK fields form the PK of the FK side; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(4)]
		public bool FkFieldsFormPkOfFkSide
		{
			get { return DetermineIfFkFieldsFormPkOfFkSide(); }
		}


		/// <summary>
		/// Gets the full name for use in the xml, containing both navigators
		/// </summary>
		/// <value></value>
		public string FullNameForXml
		{
			get
			{
				return "{0}.{1}-{2}.{3}".AsFormatted(this.StartVertex.FullName, this.StartEntityNavigator, this.EndVertex.FullName, this.EndEntityNavigator);
			}
		}


		/// <summary>
		/// Returns the FieldRelationships list public
		/// </summary>
		public IList<FieldRelationship> FieldRelationships
		{
			get { return this._fieldRelationships; }
		}


		/// <summary>
		/// Gets or sets a value indicating what action should be taken if the parent ID changes.
		/// </summary>
		/// <value>The update rule.</value>
		[AllowInFilter(6)]
		public ForeignKeyRuleAction UpdateRuleAction
		{
			get { return this._updateRuleAction.MemberValue; }
			set { this._updateRuleAction.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating what action should be taken if the parent is deleted.
		/// </summary>
		/// <value>The delete rule.</value>
		[AllowInFilter(7)]
		public ForeignKeyRuleAction DeleteRuleAction
		{
			get { return this._deleteRuleAction.MemberValue; }
			set { this._deleteRuleAction.MemberValue = value; }
		}
		#endregion
	}
}
