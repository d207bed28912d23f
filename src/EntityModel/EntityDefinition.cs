using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A model element class for the entity definitions model, which contains the structure of an entity 
	/// </summary>
	public class EntityDefinition : EntityBaseElement
	{
		#region Class Member Declarations
		private readonly ForfList _fieldsMappedOntoRelatedFields;						// The FieldsMappedOntoRelatedFields collection

		private CommandifiedMember<bool, GroupableModelElementChangeType> _isAbstract;	// bool flag which indicates whether this definition is abstract or not.
		private CommandifiedMember<InheritanceHierarchyType, GroupableModelElementChangeType> _inheritanceType;		// the type of inheritance hierarchy this definition is in
		private CommandifiedMember<object, GroupableModelElementChangeType> _discriminatorValue;					// the discriminator value for this definition

		private readonly EntityModelGraph _containingEntityModel;		// Field set to a non-null value if this element exists inside a live entity model, which is part of a live project
		private bool _eventsBound;		// bool for remembering whether we're subscribed to our events
		#endregion

		/// <summary>CTor. Creates an EntityDefinition object, but doesn't link it to a model yet</summary>
		/// <param name="containingEntityModel">
		/// The EntityModel object in which this EntityDefinition instance is going to be a vertex (unattached vertex).
		/// Used to retrieve information about the state of the entity model graph it's part of.
		/// </param>
		public EntityDefinition(EntityModelGraph containingEntityModel) : this(string.Empty, string.Empty, containingEntityModel)
		{
			;
		}


		/// <summary>CTor</summary>
		/// <param name="containingEntityModel">
		/// Used to retrieve information about the state of the entity model graph it's part of. Can be null, but Project instance methods and data 
		/// regarding the model containing this element will be unavailable.
		/// </param>
		/// <param name="groupName">the group the entity is part of.</param>
		/// <param name="name">name of the model element</param>
		public EntityDefinition(string groupName, string name, EntityModelGraph containingEntityModel) 
			: base(groupName, name, FrameworkSettingTargetElementType.Entity, FrameworkSettingTargetElementType.NormalField)
		{
			_fieldsMappedOntoRelatedFields = new ForfList { NewElementFactoryFunc = () => new FieldMappedOntoRelatedField(this) };
			_fieldsMappedOntoRelatedFields.ListChanged += _fieldsMappedOntoRelatedFields_ListChanged;

			_isAbstract = new CommandifiedMember<bool, GroupableModelElementChangeType>("IsAbstract", GroupableModelElementChangeType.IsAbstract);
			_inheritanceType = new CommandifiedMember<InheritanceHierarchyType, GroupableModelElementChangeType>(
				"InheritanceType", GroupableModelElementChangeType.InheritanceType, InheritanceHierarchyType.None);
			_discriminatorValue = new CommandifiedMember<object, GroupableModelElementChangeType>(
				"DiscriminatorValue", GroupableModelElementChangeType.DiscriminatorValue);

			_containingEntityModel = containingEntityModel;
		}


		/// <summary>
		/// Gets a list of fields that are allowed by EldeRia Pro to act as discriminator value field
		/// </summary>
		/// <returns></returns>
		public List<IFieldElementCore> GetPotentialDiscriminatorFields()
		{
			return Fields.Cast<IFieldElementCore>().Where(f => (!f.IsOptional) && (f.FieldType != null) && 
									new[] { typeof(long), typeof(int), typeof(short), typeof(byte), typeof(string), typeof(Guid), typeof(decimal), typeof(bool) }.Contains(f.FieldType.RepresentedType)).ToList();
		}


		/// <summary>
		/// Sets the discriminatorField value by setting the field marked as discriminator to IsDiscriminator = false and newDiscriminatorField
		/// to IsDiscriminator = true;
		/// </summary>
		/// <param name="newDiscriminatorField">the new IFieldElementCore which should be the entity discriminator field, cannot be null. 
		/// Will lead to an error if FieldElement instance and not part of this instance</param>
		public void SetDiscriminatorField(IFieldElementCore newDiscriminatorField)
		{
			ArgumentVerifier.CantBeNull(newDiscriminatorField, "newDiscriminatorField");

			// only FieldElements are supported by this method
			FieldElement fieldElement = newDiscriminatorField as FieldElement;
			if(fieldElement == null)
			{
				return;
			}

			// the field must be in the field collection
			if(!this.Fields.Contains(fieldElement))
			{
				return;
			}

			// also unmark the field currently marked as discriminator, if any
			if(DiscriminatorField != null)
			{
				DiscriminatorField.IsDiscriminator = false;
			}

			// set the field to discriminator 
			newDiscriminatorField.IsDiscriminator = true;

			// make read-only
			newDiscriminatorField.IsReadOnly = true;
		}


		/// <summary>
		/// Sets the identifyingFields collection to the new fields specified.
		/// </summary>
		/// <param name="newIdentifyingFields">The new set of identifying fields for the element</param>
		/// <param name="performValidation">Flag which indicates if validation should be performed before making the changes. Set this flag to true
		/// if the provided list can contain user input.</param>
		public void SetIdentifyingFields(List<IIdentifyingField> newIdentifyingFields, bool performValidation)
		{
			// find the elements to remove from the current collection with PK fields
			List<IIdentifyingField> elementsToRemove = this.IdentifyingFields.Where(f => !newIdentifyingFields.Contains(f)).ToList();

			// find the elements to add to the current collection
			List<IIdentifyingField> elementsToAdd = newIdentifyingFields.Where(f => !this.IdentifyingFields.Contains(f)).ToList();

			// check if there's any difference
			if((elementsToAdd.Count <= 0) && (elementsToRemove.Count <= 0))
			{
				return;
			}

			// check if it's a valid tuple if required
			if(performValidation)
			{
				string errormessage;
				bool tupleIsValid = VerifyIfIdentifyingFieldsFormUniqueTuple(newIdentifyingFields, out errormessage);
				if(!tupleIsValid)
				{
					throw new ValidationException(errormessage, "IdentifyingFields");
				}						
			}

			// we use commands with this call: the commands are lightweight as they work on just the names of the fields, not on the references
			Command<IIdentifyingField>.DoNow(() => UpdateIdentifyingFields(elementsToRemove, elementsToAdd), null,
													"Replace set of identifying fields with new set of identifying fields");
		}


		/// <summary>
		/// Will return all relationships which have this entity as the elementFkSide and which contain the specified field as a fk field. 
		/// Note that the field can be a pk field as well in case of a 1:1 relationship. 
		/// </summary>
		/// <param name="fkField">The fkField to search on</param>
		/// <returns>an enumerable set of RelationshipEdges</returns>
		public IEnumerable<NormalRelationshipEdge> GetAllRelationshipsContainingFkField(IFieldElementCore fkField)
		{
			if(_containingEntityModel == null)
			{
				return new List<NormalRelationshipEdge>();
			}
			Project p = _containingEntityModel.ContainingProject;
			if(p == null)
			{
				return new List<NormalRelationshipEdge>();
			}
			IEnumerable<Pair<RelationshipEdge, bool>> allRelationships = p.GetAllRelationshipsOfSpecificTypesForEntity(this, false,
																												new HashSet<EntityRelationshipType>
																													{
																														EntityRelationshipType.ManyToOne,
																														EntityRelationshipType.OneToMany,
																														EntityRelationshipType.OneToOne
																													});

			// cast them to NormalRelationships, ManyToMany relationships are not tested
			IEnumerable<NormalRelationshipEdge> relationships = allRelationships.Select(t => t.Value1).Cast<NormalRelationshipEdge>();

			// check which relationships contain the specified field
			return relationships.Where(r => r.ContainsFieldAsFkField(fkField));
		}


		/// <summary>
		/// returns all fields for this entity for a visualization.  This will be the identifyingFields + all other fields
		/// </summary>
		/// <returns></returns>
		public List<IFieldElementCore> GetAllFieldsForVisualization()
		{
			if(Fields.HasFieldOrdering)
			{
				return Fields.ApplyFieldOrdering().Cast<IFieldElementCore>().ToList();
			}
			return
				GetIdentifyingFields(false).ApplyFieldOrdering().Cast<IFieldElementCore>().Union(
					Fields.Cast<IFieldElementCore>().Where(f => !f.IsPartOfIdentifyingFields).ApplyFieldOrdering()).ToList();
		}


		/// <summary>
		/// Checks if the fields specified can be moved to a super-sub type of this entity. Returns true if so, otherwise false. 
		/// </summary>
		/// <param name="fields"></param>
		/// <returns></returns>
		public override bool CheckIfFieldsCanBeMovedToSuperSubType(List<FieldElement> fields)
		{
			// System supplied elements aren't considered. Identifying fields can't be moved, discriminator fields neither. 
			return ((fields != null) && (fields.Count > 0)	// nothing to move
						&& (!fields.Any(f => f.IsPartOfIdentifyingFields)) // one of the fields to move is an identifying field 
						&& (!fields.Any(f => f.IsDiscriminator))	// one of the fields to move is the discriminator field
						&& (this.InheritanceType != InheritanceHierarchyType.None));	// entity is in inheritance hierarchy
		}


		/// <summary>
		/// Gets all the fields in this element. In case this entity definition instance is linked to a live model, it will retrieve all 
		/// the fields of this instance including inherited fields. In case this instance isn't linked to a live model, it will compose the set from
		/// the own fields and the identifying fields. 
		/// </summary>
		/// <param name="includeInherited">Flag which indicates if fields are to be included from a possible parent entity if this instance is 
		/// linked to a live model</param>
		/// <param name="includeIdentifyingFieldsForSubtypes">Flag which indicates if identifying fields are to be included for subtypes</param>
		/// <returns>an enumerable with FieldElements</returns>
		public override IEnumerable<IFieldElementCore> GetAllFieldsInElement(bool includeInherited, bool includeIdentifyingFieldsForSubtypes)
		{
			IEnumerable<IFieldElementCore> fieldsOfSupertypes = new List<IFieldElementCore>();
			
			if(includeInherited)
			{
				// get all fields from supertypes. These are the entity companion properties. Fields can't go into other inherited classes
				EntityDefinition supertype = GetSuperType();
				if(supertype != null)
				{
					fieldsOfSupertypes = supertype.GetAllFieldsInElement(true);
				}
			}

			// start a set of our own fields
			IEnumerable<IFieldElementCore> fieldsForThisInstance = this.Fields.Cast<IFieldElementCore>();

			// if requested, add the identifying fields as well. We have to do it always if we're not in an inheritance hierarchy or 
			// if this entity is the root of an inheritance hierarchy
			if(includeIdentifyingFieldsForSubtypes || (!this.IsSubType))
			{
				fieldsForThisInstance = fieldsForThisInstance.Union(this.IdentifyingFields.Cast<IFieldElementCore>());
			}
			
			// the order of fields is: inherited fields first, then our own fields
			// if we ask for any set with a field-ordering, we use the order set (if set). Otherwise we leave it up to the caller to 
			// apply orderings on the set. When a defined order is set, this will be the order in the xml element.
			fieldsForThisInstance = fieldsForThisInstance.ApplyFieldOrdering();

			// concatenate and return
			return fieldsOfSupertypes.Concat(fieldsForThisInstance).Distinct();
		}


		/// <summary>
		/// Creates a new instance of an ISourceLocationData descendant which will contain the line number etc. information which will point
		/// at this element 
		/// </summary>
		/// <returns>ready to use ISourceLocationData descendant instance</returns>
		public override SourceLocationData CreateSourceLocationDataObject()
		{
			return new MessageReporting.SourceLocationDataClasses.EntityDefinitionSourceLocationData(this);
		}


		/// <summary>
		/// Gets the instance of the EntityDefinition instance which is the supertype for this instance. If this instance is linked 
		/// to a live model, that live model will be used to retrieve the supertype instance, if any. If not linked, or this instance isn't 
		/// in an inheritance hierarchy, null is returned.
		/// </summary>
		/// <returns>a EntityDefinition instance if this instance is linked to a live model and this instance is in an inheritance hierarchy, or null</returns>
		public EntityDefinition GetSuperType()
		{
			if((_containingEntityModel == null) || (_containingEntityModel.ContainingProject == null))
			{
				return null;
			}
			return _containingEntityModel.ContainingProject.GetSupertypeForEntity(this);
		}


		/// <summary>
		/// Creates and adds a FK field in this instance which is the clone of the specified pkField instance. 
		/// </summary>
		/// <param name="pkField">pk field to clone as a new fk field</param>
		/// <param name="fkSideNavigator">the name of the navigator on the fk side (owner side)</param>
		/// <param name="properties">the properties of the project in which this entity is created. Can be null</param>
		/// <returns>The FieldElement instance created, which was added to this instance after that</returns>
		public FieldElement CreateAndAddFkFieldFromPkField(FieldElement pkField, string fkSideNavigator, ProjectProperties properties)
		{
			FieldElement fkField = pkField.CreateCloneAsFkField(this, ApplicationUtils.CreateForeignKeyFieldName(pkField, fkSideNavigator, properties));
			// because the fk fields are generated by EldeRia Pro, we need to make sure the name is unique, otherwise we'll get errors later on
			var namesInUse = GetAllNamesInUseByOwnedElements();
			fkField.Name = CoreUtils.MakeUniqueName(namesInUse, fkField.Name, true); 
			this.Fields.Add(fkField);
			return fkField;
		}

		#region Class Overriden Methods
		/// <summary>
		/// Creates a new mapping object for this class instance
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>a mapping object which represents a mapping for this model element for a command line read/write mapping generation</returns>
		internal override GroupableModelElementMapping CreateMappingObjectForThisInstance(string driverID)
		{
			return new EntityMapping(this, driverID);
		}

		
		/// <summary>
		/// Finalizes the supertype switch, which removes identifying fields and removes duplicate fields in case of 
		/// subtype. If the pkPkRelationship isn't null, it FK field creation is skipped. This action should be performed
		/// once the new supertype of this instance is set
		/// </summary>
		/// <param name="pkPkRelationship">The pk pk relationship. Can be null</param>
		internal void FinalizeSupertypeSwitch(NormalRelationshipEdge pkPkRelationship)
		{
			// first, empty our own identifying fields.
			this.RemoveIdentifyingFields(pkPkRelationship);

			// second, remove any fields which are duplicated in the inherited fields if subtype.
			RemoveDuplicateFieldsIfSubType();

			// report a change in the identifying fields, because these have changed
			if(this.InheritanceType != InheritanceHierarchyType.None)
			{
				this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
			}
		}


		/// <summary>
		/// Adds FK fields in this instance for a relationship to the pk side of the relationship passed in
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns>a dictionary with the pk field as key in the relationship and the new fk field as the value for that key.</returns>
		internal Dictionary<IIdentifyingField, FieldElement> AddForeignKeyFieldsForRelationship(NormalRelationshipEdge relationship)
		{
			Dictionary<IIdentifyingField, FieldElement> resultSet = new Dictionary<IIdentifyingField, FieldElement>();

			// check if this entity is the fk side
			if(relationship.EntityFkSide != this)
			{
				return resultSet;
			}

			// retrieve the name of the navigator field on the fk side
			string fkSideNavigator = relationship.StartEntityIsPkSide ? relationship.EndEntityNavigator : relationship.StartEntityNavigator;

			if(!relationship.EntityPkSide.IdentifyingFields.Any())
			{
				// no pk fields on the pk side; bail out
				return resultSet;
			}

			// create the fk fields with correct names, if required and create the FieldRelationship for each pairing
			ProjectProperties projectProperties = null;
			if(_containingEntityModel != null)
			{
				projectProperties = _containingEntityModel.ContainingProject.Properties;
			}

			IEnumerable<FieldRelationship> fieldRelationships = relationship.GetFieldRelationshipsToPopulate();
			foreach(FieldRelationship pair in fieldRelationships)
			{ 
				if(pair.PkField is FieldElement)
				{
					FieldElement createdFkField = this.CreateAndAddFkFieldFromPkField((FieldElement)pair.PkField, fkSideNavigator, projectProperties);
					pair.FkField = createdFkField;
					resultSet.Add((FieldElement)pair.PkField, createdFkField);
				}
			}
			relationship.SetFkFieldsToOptionalIfRequired();
			return resultSet;
		}


		/// <summary>
		/// Resets the discriminator info, i.e. sets the IsDiscriminator to false for the discriminator field, if any and 
		/// sets the DiscriminatorValue to null. Called when the inheritance type has changed. 
		/// </summary>
		internal void ResetDiscriminatorInfo()
		{
			IFieldElementCore discrimField = this.DiscriminatorField;
			if(discrimField != null)
			{
				discrimField.IsDiscriminator = false;

				// don't unset the IsReadOnly flags for the discriminator field; the user can still change that setting in the field editor.
			}
			this.DiscriminatorValue = null;
		}


		internal string GetIdentifyingFieldsAsStringSimple(bool useSeparator)
		{
			IEnumerable<string> pkFieldnames = from f in this.IdentifyingFields.OrderBy(f => f.Name) select f.Name;
			string separator = useSeparator ? ", " : string.Empty;
			return string.Join(separator, pkFieldnames.ToArray());
		}


		internal List<FieldMappedOntoRelatedField> GetInheritedForfs()
		{
			var supertype = this.GetSuperType();
			var toReturn = new List<FieldMappedOntoRelatedField>();
			if(supertype!=null)
			{
				toReturn.AddRange(supertype.FieldsMappedOntoRelatedFields);
				toReturn.AddRange(supertype.GetInheritedForfs());
			}
			return toReturn;
		}


		internal List<IFieldElementCore> GetInheritedFields()
		{
			EntityDefinition supertype = this.GetSuperType();
			List<IFieldElementCore> resultSet = new List<IFieldElementCore>();
			if(supertype != null)
			{
				resultSet.AddRange(supertype.Fields.Cast<IFieldElementCore>());
				resultSet.AddRange(supertype.GetInheritedFields());
			}
			return resultSet;
		}


		internal IEnumerable<string> GetAllNamesOfNavigatorsAndForfs(bool includeInherited)
		{
			// concat Navigator part with the name of the forf, so EldeRia Pro doesn't set the name to '...1' when
			// it appends possible navigators to fields (e.g., when a field is optional and the navigator on the fk side 
			// would be exactly the same as the fieldname).
			return ContainingProject.GetAllRelationshipsForEntity(this, includeInherited).Where(r => ((r.StartVertex == this) && (r.StartEntityNavigator.Length > 0)) || 
																									 ((r.EndVertex == this) && (r.EndEntityNavigator.Length > 0))).Select(
									  r =>  r.StartVertex == this ? r.StartEntityNavigator : r.EndEntityNavigator).Union(FieldsMappedOntoRelatedFields.Select(f=>f.Name));
		}


		/// <summary>
		/// Gets all navigator names and all field names for this entity, including the forfs. 
		/// No inherited fields are included.
		/// </summary>
		/// <returns>IEnumerable with string instances</returns>
		internal IEnumerable<string> GetAllNamesOfDirectlyOwnedObjects()
		{
			foreach(var field in this.Fields)
			{
				yield return field.Name;
			}
			foreach(string additionalName in this.GetAllNamesOfNavigatorsAndForfs(false))
			{
				yield return additionalName;
			}
		}


		/// <summary>
		/// Gets all ucs in this entity which include mappable fields. Non unique fields are included as well. 
		/// To filter them out, call GetAllNonUniqueConstraintFields() after calling this method.
		/// </summary>
		/// <returns>a multi value dictionary containing per UC all the fields involved</returns>
		internal MultiValueDictionary<UniqueConstraint, MappableFieldWrapper> GetAllUCsWithMappableFields(bool alsoValueTypedUCs)
		{
			var mappableFields = this.GetAllMappableFields();
			var toReturn = new MultiValueDictionary<UniqueConstraint, MappableFieldWrapper>();
			foreach(MappableFieldWrapper wrapper in mappableFields)
			{
				List<UniqueConstraint> involvedUcs = GetAllContainingUniqueConstraints(wrapper, 0, alsoValueTypedUCs);
				if(involvedUcs.Any())
				{
					// add not a list of ucs but individual ucs
					foreach(UniqueConstraint uc in involvedUcs)
					{
						toReturn.Add(uc, wrapper);
					}
				}
			}
			return toReturn;
		}
		#endregion Class Overriden Methods

		#region Base class Override(s)
		/// <summary>
		/// Updates the output setting values containers with defaults, from the element's settings towards this element
		/// </summary>
		/// <param name="defaultsContainer">The defaults container.</param>
		protected internal override void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			switch(defaultsContainer.ForTargetElementType)
			{
				case FrameworkSettingTargetElementType.Entity:
				case FrameworkSettingTargetElementType.NormalField:
					base.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
					break;
				case FrameworkSettingTargetElementType.FieldMappedOntoRelatedField:
					foreach(FieldMappedOntoRelatedField field in this.FieldsMappedOntoRelatedFields)
					{
						field.OutputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
					}
					break;
			}
		}
		

		/// <summary>
		/// Checks whether this instance wants to have field ordering or not. If this instance is linked to a project, it uses the project 
		/// settings project property to determine whether this instance should have field ordering, otherwise it returns false. 
		/// </summary>
		/// <returns>True if this instance has to have a field ordering, false otherwise.</returns>
		protected internal override bool DetermineIfElementShouldHaveFieldOrdering()
		{
			if(_containingEntityModel == null)
			{
				return base.DetermineIfElementShouldHaveFieldOrdering();
			}
			else
			{
				return (_containingEntityModel.ContainingProject != null) && 
					   (_containingEntityModel.ContainingProject.Properties.UseCustomFieldOrderingOnNewElements);
			}
		}

		/// <summary>Validates the element. If the element is invalid, the method adds message objects to the MessageManager singleton, for
		/// the user to be informed about problems.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>true if the element is valid, false otherwise</returns>
		protected internal override bool Validate(Project containingProject)
		{
			bool toReturn = true;
			
			// validate the FieldMappedOntoRelatedFields
			foreach(FieldMappedOntoRelatedField mappedField in this.FieldsMappedOntoRelatedFields)
			{
				toReturn &= mappedField.Validate(() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject()));
			}

			string errorMessage;
			bool tupleIsValid = VerifyIfIdentifyingFieldsFormUniqueTuple(this.IdentifyingFields, out errorMessage);
			toReturn &= tupleIsValid;
			
			// also, if the provided tuple check indicated a problem, we can fix that by requesting a refresh
			if(!tupleIsValid)
			{
				MessageManager manager = MessageManagerSingleton.GetInstance();
				ErrorMessage messageToDispatch = new ErrorMessage(this.FullName, true, errorMessage);
				manager.DispatchMessage(messageToDispatch.AddCorrection(string.Format("Open '{0}' in its editor and manually correct the problem.", base.FullName),
																		1,
																		() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject())));
			}

			if(this.InheritanceType == InheritanceHierarchyType.None)
			{
				// It's not allowed to have an entity with no fields, no identifying fields and no superSub type (== no fields at all), which isn't in an
				// inheritance hierarchy.
				if(this.Fields.Count <= 0)
				{
					if(this.FieldsMappedOntoRelatedFields.Count <= 0)
					{
						toReturn = false;
						MessageManager manager = MessageManagerSingleton.GetInstance();
						ErrorMessage messageToDispatch = new ErrorMessage(this.FullName, true, "The entity '{0}' has no fields, foreign keys nor fields mapped onto related fields and isn't in an inheritance hierarchy.", this.FullName);
						CorrectableMessage msgToDispatch = messageToDispatch.AddCorrection(string.Format("Open '{0}' in its editor and manually add one or more fields.", this.FullName),
																							1,
																							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject()));
						manager.DispatchMessage(msgToDispatch.AddCorrection(string.Format("Remove '{0}' from the project", this.FullName),
																				2,
																				() =>
																					{
																						this.ContainingProject.RemoveEntityDefinition(this);
																						return true;
																					}));
					}
				}
			}
			else
			{
				EntityDefinition supertype = containingProject.GetSupertypeForEntity(this);
				if(supertype != null)
				{
					// all inherited fields and forfs(!) have to be uniquely named and not overriden in our own entity. 
					// If they are, the code to read and write the target can behave in unpredictable ways.
					HashSet<string> inheritedNames = new HashSet<string>();
					inheritedNames.AddRange(this.GetInheritedFields().Select(f=>f.Name));
					inheritedNames.AddRange(this.GetInheritedForfs().Select(f => f.Name));
					foreach(var fieldToProcess in
							this.Fields.Where(f => inheritedNames.Contains(f.Name)))
					{
						toReturn = false;
						var manager = MessageManagerSingleton.GetInstance();
						var messageToDispatch = new ErrorMessage(this.FullName, true, "In entity '{0}', the field '{1}' overrides an inherited field, foreign key field or field-mapped-onto-related-field, which leads to ambiguistic data-mapping.", this.FullName, fieldToProcess.Name);
						var msgToDispatch = messageToDispatch.AddCorrection(string.Format("Open '{0}' in its editor and manually rename field '{1}' or make '{0}' a sub-type of another entity.", this.FullName, fieldToProcess.Name),
																							1,
																							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject()));
						manager.DispatchMessage(msgToDispatch.AddCorrection(string.Format("Remove '{0}' from entity '{1}'", fieldToProcess.FullName, this.FullName),
																				2,
																				() => this.Fields.Remove(fieldToProcess)));
					}

					foreach(var fieldToProcess in
							this.FieldsMappedOntoRelatedFields.Where(f => inheritedNames.Contains(f.Name)))
					{
						toReturn = false;
						var manager = MessageManagerSingleton.GetInstance();
						var messageToDispatch = new ErrorMessage(this.FullName, true, "In entity '{0}', the Field-mapped-onto-related-field '{1}' overrides an inherited field, foreign key field or field-mapped-onto-related-field, which leads to ambiguistic data-mapping.", this.FullName, fieldToProcess.Name);
						var msgToDispatch = messageToDispatch.AddCorrection(string.Format("Open entity '{0}' in its editor and manually rename Field-mapped-onto-related-field '{1}' or make '{0}' a sub-type of another entity.", this.FullName, fieldToProcess.Name),
																							1,
																							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject()));
						manager.DispatchMessage(msgToDispatch.AddCorrection(string.Format("Remove '{0}' from entity '{1}'", fieldToProcess.Name, this.FullName),
																				2,
																				() => this.FieldsMappedOntoRelatedFields.Remove(fieldToProcess)));
					}
				}
			}

			return base.Validate(containingProject) && toReturn;
		}
		

		/// <summary>
		/// Performs the action of resolving duplication of element names which are unfixable if the fixDuplicateNames flag
		/// was set to true in the Refresh() call.
		/// </summary>
		/// <param name="parentLogNode">The LogNode instance to add new node to the user will see if a duplicate name issue
		/// was resolved</param>
		protected override void PerformFixDuplicateNamesAfterRefresh(LogNode parentLogNode)
		{
			// start out with a list of all names, lowercased. We don't handle navigator names, because they are not equal to entity names
			// and the code which sets the OptionalRelationName behaviour will make sure the names are unique in the entity
			HashSet<string> existingNames = new HashSet<string>();
			foreach(IFieldElementCore field in this.Fields.Cast<IFieldElementCore>())
			{
				string lowercaseName = field.Name.ToLowerInvariant();
				string numberSuffix = string.Empty;
				while(existingNames.Contains(lowercaseName + numberSuffix))
				{
					numberSuffix+="_";
				}
				if(numberSuffix.Length > 0)
				{
					LogNode childNode = new LogNode("Field '{0}.{1}' has been renamed to '{2}' because its name was already in use by another element in its containing element".AsFormatted(this.FullName, field.Name, field.Name + numberSuffix), LogNodeType.ChangeDescription);
					parentLogNode.Nodes.Add(Guid.NewGuid(), childNode);
				}
				field.Name += numberSuffix;
				existingNames.Add(lowercaseName + numberSuffix);
			}
			foreach(FieldMappedOntoRelatedField field in this.FieldsMappedOntoRelatedFields)
			{
				string lowercaseName = field.Name.ToLowerInvariant();
				string numberSuffix = string.Empty;
				while(existingNames.Contains(lowercaseName + numberSuffix))
				{
					numberSuffix += "_";
				}
				if(numberSuffix.Length > 0)
				{
					LogNode childNode = new LogNode("Field-mapped-onto-related-field '{0}.{1}' has been renamed to '{2}' because its name was already in use by another element in its containing element"
													.AsFormatted(this.FullName, field.Name, field.Name + numberSuffix), LogNodeType.ChangeDescription);
					parentLogNode.Nodes.Add(Guid.NewGuid(), childNode);
				}
				field.Name += numberSuffix;
				existingNames.Add(lowercaseName + numberSuffix);
			}

			// walk all relationships for which owned navigators are on this entity.
			IEnumerable<RelationshipEdge> relationshipsWithOwningNavigators = this.ContainingProject.GetAllRelationshipsForEntity(this, false).Where(
							r => ((r.StartVertex == this) && (r.StartEntityNavigator.Length > 0)) || ((r.EndVertex == this) && (r.EndEntityNavigator.Length > 0)));
			foreach(RelationshipEdge relationship in relationshipsWithOwningNavigators)
			{
				List<Pair<string, bool>> navigators = new List<Pair<string, bool>>();
				if(relationship.StartVertex == this)
				{
					navigators.Add(new Pair<string, bool>(relationship.StartEntityNavigator, true));
				}
				if(relationship.EndVertex == this)
				{
					navigators.Add(new Pair<string, bool>(relationship.EndEntityNavigator, false));
				}
				foreach(Pair<string, bool> navigatorPair in navigators)
				{
					string lowercaseName = navigatorPair.Value1.ToLowerInvariant();
					bool isStartNavigator = navigatorPair.Value2;
					if(lowercaseName.Length <= 0)
					{
						// doesn't have a value
						continue;
					}

					string numberSuffix = string.Empty;
					while(existingNames.Contains(lowercaseName + numberSuffix))
					{
						numberSuffix += "_";
					}
					if(numberSuffix.Length > 0)
					{
						string nameOfNavigator = isStartNavigator ? relationship.StartEntityNavigator : relationship.EndEntityNavigator;
						LogNode childNode = new LogNode("Navigator '{0}' on relationship '{1}' has been renamed to '{2}' because its name was already in use by another element"
															.AsFormatted(nameOfNavigator , relationship.FullDescription, nameOfNavigator + numberSuffix), LogNodeType.ChangeDescription);
						parentLogNode.Nodes.Add(Guid.NewGuid(), childNode);
					}
					if(isStartNavigator)
					{
						relationship.StartEntityNavigator += numberSuffix;
					}
					else
					{
						relationship.EndEntityNavigator += numberSuffix;
					}
					existingNames.Add(lowercaseName + numberSuffix);
				}
			}
		}


		/// <summary>
		/// Gets the prefix or suffix pattern to strip from field names provided by the project to use for readability improvement
		/// </summary>
		/// <param name="properties">The properties providing the defaults for the field name strip patterns</param>
		/// <returns>the prefix/suffix pattern for this element</returns>
		protected override string GetFieldNameStripPattern(ProjectProperties properties)
		{
			return properties.EntityFieldNameStripPattern;
		}


		/// <summary>
		/// Creates all FieldNameValidator / FieldRelationshipNameValidator / ForfNameValidator validators. 
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		protected internal override void CreateValidators(Project containingProject)
		{
			base.CreateValidators(containingProject);
			_fieldsMappedOntoRelatedFields.NameValidatorToUse = new FieldNameValidator(this, containingProject);
		}



		/// <summary>
		/// Propagates the validators to loaded objects.
		/// </summary>
		protected internal override void PropagateValidatorsToLoadedObjects()
		{
			// Forfs want a validator, too
			base.PropagateValidatorsToLoadedObjects();
			_fieldsMappedOntoRelatedFields.PropagateValidatorsToLoadedObjects();
		}


		/// <summary>
		/// Gets an enumerable set of MappableFieldWrapper instances which contains the not-inherited fields associated with this instance.
		/// These fields are in addition to the ones returned by GetOwnedFields(). Override this method if you have additional fields which themselves also need mapping. By default
		/// the method will return an empty enumerable.
		/// </summary>
		/// <param name="includeIdentifyingFields">Flag which indicates if identifying fields are to be included as well. May not always be wanted. </param>
		/// <returns>A collection of fields to map, itself owned by this instance and not inherited. 
		/// </returns>
		protected override IEnumerable<MappableFieldWrapper> GetAdditionalMappableFields(bool includeIdentifyingFields)
		{
			// we return the identifying fields (PK fields) if the entity is a subtype in a target per entity hierarchy.
			if(IsSubType && includeIdentifyingFields && (InheritanceType == InheritanceHierarchyType.TargetPerEntity))
			{
				// return PK fields first: we do include PK fields for subtypes, so the related fields (tmp/ org) target fields are set first. Since
				// the fields of this instance are retained by this subclass and returned after this yield return call, we do not loose any fields. 
				// the mappable field wrappers returned contain pointers to the data, so we don't have to adjust after this call again.
				// We do this only if the entity is a subtype, because otherwise GetAllFieldsInElement() already includes the identifying fields as well.
				foreach(IIdentifyingField field in IdentifyingFields)
				{
					IMappableField mappableField = (IMappableField)field;
					yield return new MappableFieldWrapper(mappableField);
				}
			}
			yield break;
		}


		/// <summary>
		/// Gets an enumerable set of strings which contain the additional names which are in use by the elements this instance has as owned elements. Elements owned by 
		/// this instance are e.g. Navigators / ForeignKey field names. Override this method if your subclass needs to provide with additional names. Default 
		/// is string.Empty, i.e. no additional names in use by owned elements.
		/// </summary>
		/// <returns>A collection of strings with additional names, like forf names, navigator names</returns>
		protected override IEnumerable<string> GetAdditionalNamesInUseByOwnedElements()
		{
			return GetAllNamesOfNavigatorsAndForfs(true);
		}

		
		/// <summary>
		/// Gets the all fields suitable for Ucs. Default is all Fields and Identifying Fields 
		/// </summary>
		/// <returns></returns>
		protected override HashSet<IFieldElementCore> GetAllFieldsSuitableForUCs()
		{
			// also add identifying fields to list
			HashSet<IFieldElementCore> ownFields = base.GetAllFieldsSuitableForUCs();
			ownFields.AddRange(this.IdentifyingFields.Cast<IFieldElementCore>());
			return ownFields;
		}


		/// <summary>
		/// Gets all mappable fields for inherited elements. Override if the element is in an inheritance hierarchy in child subtype classes
		/// </summary>
		/// <returns>
		/// Multi value dictionary, whereas the key is the container set (element, relationship etc (source)) for the value set, which 
		/// is a set of mappable fields of the subtype. 
		/// </returns>
		protected override IEnumerable<MappableFieldWrapper> GetInheritedMappableFields()
		{
			if((_containingEntityModel == null) || (InheritanceType == InheritanceHierarchyType.None))
			{
				return base.GetInheritedMappableFields();
			}
			
			// we can retrieve supertypes
			EntityDefinition supertype = GetSuperType();
			return supertype == null ? base.GetInheritedMappableFields() : supertype.GetAllMappableFields(true);
		}

		
		/// <summary>
		/// Method called when anything changed in this element. 
		/// </summary>
		/// <param name="typeOfChange">Indication what caused the change.</param>
		protected override void OnGroupableModelElementChanged(GroupableModelElementChangeType typeOfChange)
		{
			base.OnGroupableModelElementChanged(typeOfChange);
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.InheritanceHierarchy:
					// we typically also do this
					base.OnGroupableModelElementChanged(GroupableModelElementChangeType.IdentifyingFields);
					OnPropertyChanged("IdentifyingFields");
					OnPropertyChanged("IdentifyingFieldsAsString");
					break;
			}
		}


		/// <summary>
		/// Method Called if MarkElementAsChanged() is called with a unknown change type (e.g. derived classes with new elements)
		/// </summary>
		/// <param name="typeOfChange">Indication what type of change was made</param>
		protected override void HandleUnhandledMarkElementAsChanged(GroupableModelElementChangeType typeOfChange)
		{
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.IsAbstract:
					OnPropertyChanged("IsAbstract");
					break;
				default:
					base.HandleUnhandledMarkElementAsChanged(typeOfChange);
					break;
			}
		}


		/// <summary>
		/// Default method to handle a removed field from the model
		/// </summary>
		protected override void HandleFieldRemoved(CollectionElementRemovedEventArgs<FieldElement> e)
		{
			base.HandleFieldRemoved(e);

			// if it was the discriminator, reset discriminatorvalue
			if(e.InvolvedElement.IsDiscriminator)
			{
				DiscriminatorValue = null;
			}
		}


		/// <summary>
		/// Default method to handle the update fields indexes action. Will mark the element as changed as the user data will have changed because the order
		/// of a field is probably changed.
		/// </summary>
		protected override void HandleFieldIndexesUpdated()
		{
			base.HandleFieldIndexesUpdated();
			OnPropertyChanged("IdentifyingFieldsAsString");
		}


		/// <summary>
		/// Handles a FieldElement change in the Fields collection
		/// </summary>
		/// <param name="e">The change argument</param>
		protected override void HandleFieldInFieldsChanged(ElementInListChangedEventArgs<FieldElementChangeType, FieldElement> e)
		{
			base.HandleFieldInFieldsChanged(e);
			switch(e.TypeOfChange)
			{
				case FieldElementChangeType.IsForeignKeyField:
					MarkElementAsChanged(GroupableModelElementChangeType.Fields);
					break;
				case FieldElementChangeType.IsDiscriminator:
					// if the field isn't discriminator, reset discriminator value
					if(!e.InvolvedElement.IsDiscriminator)
					{
						this.DiscriminatorValue = null;
					}
					break;
				case FieldElementChangeType.IsPartOfIdentifyingFields:
					this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
					this.OnPropertyChanged("IdentifyingFieldsAsString");
					if(e.InvolvedElement.IsPartOfIdentifyingFields)
					{
						// check if our created FK fields in relatedEntities should be added to identifying fields and do that
						Command<object>.DoNow(() => AddForeignKeyFieldsToRelatedEntities());
					}
					break;
				case FieldElementChangeType.Name:
					this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
					this.OnPropertyChanged("IdentifyingFieldsAsString");
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Method to handle when the Fields collection itself is changed. 
		/// </summary>
		/// <param name="e">The arguments provided for this event</param>
		protected override void HandleFieldsListChanged(ListChangedEventArgs e)
		{
			if(SuppressEvents)
			{
				return;
			}
			base.HandleFieldsListChanged(e);
			switch(e.ListChangedType)
			{
				case ListChangedType.Reset:
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemDeleted:
				case ListChangedType.ItemMoved:
					this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
					this.OnPropertyChanged("IdentifyingFieldsAsString");
					break;
				default:
					break;
			}
		}
		#endregion

		#region Class IXmlSupport Members
		/// <summary>
		/// Gets the name of the element which represents this class to use with the Xml serialization/deserialization routines
		/// </summary>
		/// <returns>The name of the element which represents this class, namely "EntityDefinition"</returns>
		protected internal override string GetElementNameForXml()
		{
			return "EntityDefinition";
		}
		#endregion
		
		#region IErrorReportingElement Members
		/// <summary>
		/// Gets the element name of this element for error reporting
		/// </summary>
		/// <returns>The string "Entity"</returns>
		public override string GetElementNameForErrorReporting()
		{
			return "Entity";
		}
		#endregion


		#region Class IRefreshable Members
		/// <summary>
		/// Binds the event handlers so it will respond to events raised in fields containing this instance
		/// </summary>
		protected internal override void BindEventHandlers()
		{
			base.BindEventHandlers();
			this.BindEvents();
		}


		/// <summary>
		/// Unbinds the event handlers so it won't respond to events raised in fields containing this instance
		/// </summary>
		protected internal override void UnbindEventHandlers()
		{
			base.UnbindEventHandlers();
			this.UnbindEvents();
		}
		#endregion

		#region Class ModelElement Members

		/// <summary>
		/// Serializes all additional data which is part of the element to the xml stored in the writer.
		/// </summary>
		/// <param name="serializer">The serializer providing capabilities to the class to serialize its content</param>
		protected override void SerializeAdditionalData(ISerializer serializer)
		{
			// write fields
			base.SerializeAdditionalData(serializer);
			
			_fieldsMappedOntoRelatedFields.SerializeToWriter(serializer);
		}


		/// <summary>
		/// Serializes any additional attributes, this instance wants to write to the element specified by the serializer. This method is called 
		/// at the end of the GetElementAttributes() method
		/// </summary>
		/// <param name="serializer">The serializer providing capabilities to the class to serialize its content</param>
		protected override void SerializeAdditionalAttributes(ISerializer serializer)
		{
			base.SerializeAdditionalAttributes(serializer);
			serializer.Writer.WriteOptionalAttributeString("IsAbstract", this.IsAbstract, XmlConvert.ToString(this.IsAbstract));
			if(this.InheritanceType != InheritanceHierarchyType.None)
			{
				serializer.Writer.WriteOptionalAttributeString("InheritanceType", this.InheritanceType, 
															   XmlConvert.ToString((int)this.InheritanceType));
			}
			if(this.DiscriminatorValue != null)
			{
				string discriminatorValueType;
				string valueToSet = ApplicationUtils.ConvertDiscriminatorValueToXmlElements(this.DiscriminatorValue, out discriminatorValueType);
				serializer.Writer.WriteOptionalAttributeString("DiscriminatorValue", valueToSet);
				serializer.Writer.WriteOptionalAttributeString("DiscriminatorValueType", discriminatorValueType);
			}
		}

		
		/// <summary>
		/// Deserializes additional data for this instance from the xml specified.
		/// </summary>
		/// <param name="reader">The XmlReader to read the data from. The current node of the reader is the element 
		/// containing the attributes with the fixed data.</param>
		/// <param name="containingProject">The project instance in which the entity model is the model graph used.</param>
		public override void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			base.DeserializeFromReader(reader, containingProject);
			containingProject.DeserializationTempData.EntityPerFullName.Add(this.FullNameForXml, this);
		}


		/// <summary>
		/// Deserializes additional data for this instance from the xml the reader provides, with the value specified found per child element.
		/// </summary>
		/// <param name="reader">The XmlReader to read the data from. The current node of the reader is the element 
		/// containing the data of the element who's value is of the type of this instance.</param>
		/// <param name="containingProject">The project instance in which the entity model is the model graph used.</param>
		protected override void DeserializeAdditionalData(XmlReader reader, Project containingProject)
		{
			base.DeserializeAdditionalData(reader, containingProject);
			switch(reader.LocalName)
			{
				case "Forfs":
					_fieldsMappedOntoRelatedFields.DeserializeFromReader(reader, this, containingProject);
					break;
				case "ForeignKeyFields":
					DeserializePreRTMForeignKeyFieldData(reader, containingProject);
					break;
			}
		}


		/// <summary>
		/// Deserializes the additional attributes from the reader specified passed in.
		/// </summary>
		/// <param name="reader">The XmlReader to read the data from. The current node of the reader is the element 
		/// containing the data of the element who's value is of the type of this instance.</param>
		/// <param name="containingProject">The project instance in which the entity model is the model graph used.</param>
		protected override void DeserializeAdditionalAttributes(XmlReader reader, Project containingProject)
		{
			UnbindEvents();
			base.DeserializeAdditionalAttributes(reader, containingProject);

			_isAbstract = new CommandifiedMember<bool, GroupableModelElementChangeType>("IsAbstract", GroupableModelElementChangeType.IsAbstract, 
				reader.GetOptionalAttribute<bool>("IsAbstract", s=>XmlConvert.ToBoolean(s)));
			int inheritanceType = reader.GetOptionalAttribute<int>("InheritanceType", s => XmlConvert.ToInt32(s), (int)InheritanceHierarchyType.None);
			_inheritanceType = new CommandifiedMember<InheritanceHierarchyType, GroupableModelElementChangeType>(
								"InheritanceType", GroupableModelElementChangeType.InheritanceType, (InheritanceHierarchyType)inheritanceType);

			// discriminator value
			string discriminatorValue = reader.GetOptionalAttribute<string>("DiscriminatorValue", s=>s, string.Empty);
			if(string.IsNullOrEmpty(discriminatorValue))
			{
				_discriminatorValue = new CommandifiedMember<object, GroupableModelElementChangeType>(
					"DiscriminatorValue", GroupableModelElementChangeType.DiscriminatorValue);
			}
			else
			{
				int valueType = reader.GetOptionalAttribute<int>("DiscriminatorValueType", s=>XmlConvert.ToInt32(s),-1);
				if((valueType <= 0) || (!Enum.IsDefined(typeof(DiscriminatorValueType), valueType)))
				{
					// value missing/invalid
					throw new XmlException("The DiscriminatorValueType attribute value for the DiscriminatorValue is missing, empty or not a valid "
											+ "DiscriminatorValueType value while a valid value is expected as a DiscriminatorValue is specified.");
				}
				_discriminatorValue = new CommandifiedMember<object, GroupableModelElementChangeType>(
					"DiscriminatorValue", GroupableModelElementChangeType.DiscriminatorValue, ApplicationUtils.ConvertXmlElementsToDiscriminatorValue(discriminatorValue, valueType)); 
			}
			BindEvents();
		}
		#endregion	// Class ModelElement Members
		
		#region Private Deserialization Methods 
		/// <summary>
		/// Deserializes pre RTM fk field data.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="containingProject">The project in which this instance is deserialized.</param>
		private void DeserializePreRTMForeignKeyFieldData(XmlReader reader, Project containingProject)
		{
			// This method is kept for the deserialization of pre RTM .lph files. THIS DATA WILL BE SERIALIZED BACK INTO AN
			// UPDATED FILE IN RTM AND LATER VERSIONS!
			using(XmlReader reader2 = reader.GetSubtreeReader())
			{
				while(reader2.ReadNext())
				{
					// we put the fk data into a bucket after reading, so we can process the data later during relationship reconstruction.
					ForeignKeyFieldReadXmlBucket tempBucket = new ForeignKeyFieldReadXmlBucket(this);
					tempBucket.DeserializeFromReader(reader2);
					containingProject.DeserializationTempData.ForeignKeyFieldReadXmlBuckets.Add(tempBucket);
				}
			}
		}
		#endregion

		/// <summary>
		/// Verifies if the identifying fields form a UniqueTuple: this will be the case if the identifyingfields set contains more than one field or if the count == 1
		/// if the row is not a FK field in a N:1 or 1:N relationship. If the counts == 1 and the single FK represents a 1:1 relationship, an error is returned,
		/// because the value of the FK field in that case is directly related to the value of the PK field and therefore it's useless to have a PK consisting of 
		/// just one fk field
		/// </summary>
		/// <param name="tupleToTest">The IIdentifyingField to test if they form a unique tuple for this entity</param>
		/// <param name="errorMessage">A string containing an error message if the method returns false, otherwise empty</param>
		private bool VerifyIfIdentifyingFieldsFormUniqueTuple(IEnumerable<IIdentifyingField> tupleToTest, out string errorMessage)
		{
			bool toReturn=true;
			errorMessage = string.Empty;
			if((tupleToTest != null) && (tupleToTest.Count() > 0))
			{
				// if the identifying field set has more than one field, the set is unique by definition and there is no problem.
				if(tupleToTest.Count()==1)
				{
					// only one field, let's see if that field is a FK field in a N:1/1:N relationship. If it's not a fk field, there is no problem,
					// if it's a FK field in a 1:1 relationship, there is also no problem. In short, it's only a problem if it's a FK field which appears in a N:1/1:N relationship.
					// Otherwise it's used more than once and it isn't guaranteed to be unique.
					IIdentifyingField singleField = tupleToTest.First();
					if((singleField != null) && (singleField.IsForeignKeyField))
					{
						// find all Many:One relationships this entity is part of and which contain the specified fk field as a fk field
						IEnumerable<NormalRelationshipEdge> specificRelationships = GetAllRelationshipsContainingFkField(singleField);
						NormalRelationshipEdge violatingRelationship = specificRelationships.FirstOrDefault(r => (r.RelationshipType != EntityRelationshipType.OneToOne) && 
																												  (r.FieldRelationships.Count == 1));
						if(violatingRelationship!=null)
						{
							// not allowed! It's not unique
							toReturn=false;
							errorMessage = string.Format("In entity '{0}' the set of identifying fields contains just one field and that field, '{1}', is a foreign key in "
														+ "a 1:n/m:1 relationship and therefore isn't a unique value.", this.FullName, singleField.FullName);
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>Attaches the event handlers</summary>
		private void BindEvents()
		{
			if(!_eventsBound)
			{
				_isAbstract.ValueChanged += this._member_ValueChanged;
				_inheritanceType.ValueChanged += this._member_ValueChanged;
				_discriminatorValue.ValueChanged += this._member_ValueChanged;
				this.FieldsMappedOntoRelatedFields.BindEventHandlers();
				_eventsBound = true;
			}
		}


		/// <summary>Detaches the event handlers</summary>                                
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				_isAbstract.ValueChanged -= this._member_ValueChanged;
				_inheritanceType.ValueChanged -= this._member_ValueChanged;
				_discriminatorValue.ValueChanged -= this._member_ValueChanged;
				this.FieldsMappedOntoRelatedFields.UnbindEventHandlers();
				_eventsBound = false;
			}
		}


		/// <summary>Removes the identifying fields set for this entity. This method is used when switching the supertype of an
		/// entity and the old identifying fields set has to be removed.
		/// </summary>
		/// <param name="pkPkRelationship">The pk pk relationship. Can be null.</param>
		private void RemoveIdentifyingFields(NormalRelationshipEdge pkPkRelationship)
		{
			bool oldState = SuppressEvents;
			// turn events off while the fields are removed
			SuppressEvents = true;
			List<FieldElement> identifyingFields = this.Fields.Where(f => f.IsPartOfIdentifyingFields).ToList();
			foreach(FieldElement field in identifyingFields)
			{
				this.RemoveFieldElement(field);
			}
			SuppressEvents = oldState;
			this.MarkElementAsChanged(GroupableModelElementChangeType.Fields);
			this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
			this.OnPropertyChanged("IdentifyingFieldsAsString");
			if(pkPkRelationship == null)
			{
				// only do so if the switch isn't performed on a 1:1 pk-pk relationship
				AddForeignKeyFieldsToRelatedEntities();
			}
		}


		/// <summary>Removes the duplicate fields, which are in NOT an inherited set, if this instance is a subtype
		/// in an inheritance hierarchy</summary>
		private void RemoveDuplicateFieldsIfSubType()
		{
			// nothing to do if the entity doesn't participate in an inheritance hierarchy or isn't a subtype
			if((this.InheritanceType == InheritanceHierarchyType.None) || !this.IsSubType)
			{
				return;
			}
			EntityDefinition superType = GetSuperType();
			if(superType == null)
			{
				// nothing to do, this entity is the supertype in an hierarchy
				return;
			}

			// remove all names in an inherited set of the entity
			IEnumerable<IFieldElementCore> superTypeFields = superType.GetAllFieldsInElement(true, false);
			var superTypeFieldNames = new HashSet<string>(superTypeFields.Select(f => f.Name.ToLowerInvariant()));
			List<FieldElement> fieldsToRemove = this.Fields.Where(f => superTypeFieldNames.Contains(f.Name.ToLowerInvariant())).ToList();
			foreach(FieldElement fieldToRemove in fieldsToRemove)
			{
				this.Fields.Remove(fieldToRemove);
			}
		}


		/// <summary>
		/// Adds the FK fields to related entities, in case they are needed, namely in the case of this entity is a subtype
		/// and has new identifying fields and there are unidirectional M:1 relationships pointing to this subtype
		/// </summary>
		private void AddForeignKeyFieldsToRelatedEntities()
		{
			if(_containingEntityModel == null)
			{
				return;
			}

			// find all normal relationships of this instance and let the fk-side of each add its fk fields
			var allRelationships = _containingEntityModel.ContainingProject.GetAllRelationshipsForEntity(this, false).OfType<NormalRelationshipEdge>();
			foreach(var relationship in allRelationships)
			{
				relationship.EntityFkSide.AddForeignKeyFieldsForRelationship(relationship);
			}
			IEnumerable<EntityDefinition> subtypes = _containingEntityModel.ContainingProject.GetAllSubtypesForEntity(this);
			foreach(EntityDefinition subtype in subtypes)
			{
				subtype.AddForeignKeyFieldsToRelatedEntities();
			}
		}


		/// <summary>
		/// Determines if this instance is a hierarchy root or not.
		/// </summary>
		private bool GetIsHierarchyRootValue()
		{
			bool toReturn = (this.InheritanceType != InheritanceHierarchyType.None);
			if(toReturn)
			{
				// is part of a hierarchy, check if any supertype exists. If not, this instance is the root of the hierarchy
				EntityDefinition superType = GetSuperType();
				toReturn = (superType == null);
			}
			return toReturn;
		}
		

		/// <summary>
		/// Determines if this instance is a subtype or not;
		/// </summary>
		private bool GetIsSubTypeValue()
		{
			return (this.InheritanceType != InheritanceHierarchyType.None) && !IsHierarchyRoot;
		}


		/// <summary>
		/// Updates the identifying fields by marking them as not part of identifyingfields for the fields specified in the
		/// elementsToRemove list and by adding those specified in the elementsToAdd list as part of identifying fields.
		/// </summary>
		/// <param name="elementsToRemove">The elements to remove.</param>
		/// <param name="elementsToAdd">The elements to add.</param>
		private void UpdateIdentifyingFields(IEnumerable<IIdentifyingField> elementsToRemove, IEnumerable<IIdentifyingField> elementsToAdd)
		{
			bool oldState = SuppressEvents;
			SuppressEvents = true;
			foreach(IIdentifyingField field in elementsToRemove)
			{
				field.IsPartOfIdentifyingFields = false;
			}
			foreach(IIdentifyingField field in elementsToAdd)
			{
				field.IsPartOfIdentifyingFields = true;
			}
			SuppressEvents = oldState;
			this.MarkElementAsChanged(GroupableModelElementChangeType.IdentifyingFields);
		}


		/// <summary>
		/// Gets the string representation of the identifying fields which are part of this entity.
		/// </summary>
		private string GetIdentifyingFieldsAsString()
		{
			IEnumerable<string> pkFieldnames = from f in this.IdentifyingFields.ApplyFieldOrdering() select f.FullName;
			string toReturn = string.Join(", ", pkFieldnames.ToArray());
			if(toReturn.Length <= 0)
			{
				toReturn = "<empty>";
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the identifying fields.
		/// </summary>
		private IEnumerable<IIdentifyingField> GetIdentifyingFields()
		{
			return GetIdentifyingFields(true);
		}


		/// <summary>
		/// Gets the identifying fields.
		/// </summary>
		/// <param name="includeInherited">Flag which indicates if inherited fields should be included in the result set. If false only the set of the
		/// fields which form the identifying fields for this instance will be returned, even if this instance would return a different set along
		/// with additional inherited fields.</param>
		private IEnumerable<IIdentifyingField> GetIdentifyingFields(bool includeInherited)
		{
			IEnumerable<IIdentifyingField> toReturn = this.Fields.Where(f => f.IsPartOfIdentifyingFields).Cast<IIdentifyingField>();

			// if this instance is connected to a live model, include the identifying fields of the supertype, if any.
			if(includeInherited && (_containingEntityModel != null))
			{
				EntityDefinition supertype = this._containingEntityModel.ContainingProject.GetSupertypeForEntity(this);
				if(supertype != null)
				{
					toReturn = toReturn.Union(supertype.IdentifyingFields);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets a list of fields which can potentially be added to the identifying set of fields
		/// </summary>
		private IEnumerable<IIdentifyingField> GetPotentialIdentifyingFields()
		{
			return this.Fields.Where(f => (f.FieldType != null) && 
										  (f.FieldType.KindOfType != FieldTypeKind.ValueTypeDefinition) && 
										  (!f.IsDiscriminator)).Cast<IIdentifyingField>();
		}


		/// <summary>
		/// Determines whether we're an intermediate entity for a pure M:N relationship or not. 
		/// </summary>
		/// <returns>true if this instance is an intermediate for a pure M:N relationship, false otherwise</returns>
		private bool CheckIfIsPureManyToManyIntermediate()
		{
			// get all M:N relationships and check which are pure. Then check if this instance is their intermediate.
			return _containingEntityModel.Edges.Where(e => e.RelationshipType == EntityRelationshipType.ManyToMany).Cast<IndirectRelationshipEdge>().
					Where(e => e.DetermineIntermediateEntity() == this).Any(e => e.IsPureManyToMany);
		}


		/// <summary>
		/// Called when the forfs list has been changed
		/// </summary>
		private void _fieldsMappedOntoRelatedFields_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.MarkElementAsChanged(GroupableModelElementChangeType.FieldsMappedOntoRelatedFields);
		}




		#region Class Property Definitions
		/// <summary>
		/// Gets the project.
		/// </summary>
		/// <remarks>internal because read-only from other assemblies, but set-able from within this assembly.</remarks>
		protected internal override Project ContainingProject
		{
			get { return _containingEntityModel.ContainingProject; }
			set { throw new NotSupportedException("Setter of ContainingProject isn't supported in EntityDefinition"); }
		}


		/// <summary>
		/// Gets the identifying fields for this entity.
		/// </summary>
		public IEnumerable<IIdentifyingField> IdentifyingFields
		{
			get { return GetIdentifyingFields(); }
		}


		/// <summary>
		/// Gets the no. of identifying fields for this element
		/// </summary>
		[AllowInSettingRule("No. of PK fields")]
		public int IdentifyingFieldsCount
		{
			get { return IdentifyingFields.Count(); }
		}


		/// <summary>
		/// Gets a list of fields which can potentially used as PK fields.
		/// </summary>
		public IEnumerable<IIdentifyingField> PotentialIdentifyingFields
		{
			get { return GetPotentialIdentifyingFields(); }
		}


		/// <summary>
		/// Gets the identifying fields for this entity as a string
		/// </summary>
		public string IdentifyingFieldsAsString
		{
			get { return GetIdentifyingFieldsAsString(); }
		}


		/// <summary>
		/// Gets the field mapped onto related fields for this entity.
		/// </summary>
		public ForfList FieldsMappedOntoRelatedFields
		{
			get { return _fieldsMappedOntoRelatedFields; }
		}


		/// <summary>
		/// Gets / sets the IsAbstract property
		/// </summary>
		[AllowInFilter(3)]
		[AllowInSettingRule("Is abstract")]
		public bool IsAbstract
		{
			get { return _isAbstract.MemberValue; }
			set { _isAbstract.MemberValue = value; }
		}


		/// <summary>
		/// Gets if this instance is in an inheritance hierarchy and is a subtype. Is false if InheritanceType == None or if this instance is the root of a hierarchy
		/// </summary>
		[AllowInSettingRule("Is sub-type")]
		[AllowInFilter(4)]
		public bool IsSubType
		{
			get { return this.GetIsSubTypeValue(); }
		}


		/// <summary>
		/// Gets if this instance is the root entity of a inheritance hierarchy. Returns False if this instance is not in an inheritance hierarchy or 
		/// isn't the root of the hierarchy.
		/// </summary>
		[AllowInSettingRule("Is hierarchy root")]
		[AllowInFilter(5)]
		public bool IsHierarchyRoot
		{
			get { return this.GetIsHierarchyRootValue(); }
		}


		/// <summary>
		/// Gets/ sets the InheritanceType property
		/// </summary>
		[AllowInFilter(2)]
		[AllowInSettingRule("Inheritance type")]
		public InheritanceHierarchyType InheritanceType
		{
			get { return _inheritanceType.MemberValue; }
			set 
			{
				InheritanceHierarchyType currentValue = this.InheritanceType;
				Command<InheritanceHierarchyType>.DoNow(() =>
															{
																_inheritanceType.MemberValue = value;
																if((this.InheritanceType != currentValue) && (currentValue == InheritanceHierarchyType.TargetPerEntityHierarchy))
																{
																	// mode has changed and the old mode was TPH. Discriminator info is no longer required and should be cleared.
																	this.ResetDiscriminatorInfo();
																}
															});
			}
		}


		/// <summary>
		/// Gets the value of the discriminator field, if any
		/// </summary>
		[AllowInFilter(6)]
		public IFieldElementCore DiscriminatorField
		{
			// only FieldElement instances can be marked as discriminator.
			get { return this.Fields.Cast<IFieldElementCore>().FirstOrDefault(f => f.IsDiscriminator); }
		}


		/// <summary>
		/// Gets / sets the value of the discriminator. Will return null if no discriminator is set or it isn't needed (e.g. no hierarcheable participant)
		/// </summary>
		[AllowInFilter(7)]
		[AllowInSettingRule("Discriminator value")]
		public object DiscriminatorValue
		{
			get { return _discriminatorValue.MemberValue; }
			set { _discriminatorValue.MemberValue = value; }
		}


		/// <summary>
		/// Gets whether this entity is an intermediate for a pure M:N relationship or not
		/// </summary>
		[AllowInSettingRule("Is pure M:N intermediate")]
		[AllowInFilter(8)]
		public bool IsPureManyToManyIntermediate
		{
			get { return CheckIfIsPureManyToManyIntermediate(); }
		} 
		#endregion
	}
}
