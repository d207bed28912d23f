using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Base class for entity and complex type elements.
	/// </summary>
	/// <remarks>Both entity and complex types are more or less the same as classes with fields and have base elements for
	/// other project elements to relate to.</remarks>
	public abstract class EntityBaseElement : GroupableModelElement
	{
		#region Class Member Declarations
		private readonly UniqueConstraintList _uniqueConstraints;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="name">Name of the entity.</param>
		/// <param name="targetElementType">The element type used to resolve framework setting for this element.</param>
		/// <param name="fieldsTargetElementType">Type of the fields target element.</param>
		protected EntityBaseElement(string groupName, string name, FrameworkSettingTargetElementType targetElementType, FrameworkSettingTargetElementType fieldsTargetElementType) 
			: base(groupName, name, targetElementType, fieldsTargetElementType)
		{
			this._uniqueConstraints = new UniqueConstraintList { NewUcFactoryFunc = () => new UniqueConstraint() };
			this._uniqueConstraints.UniqueConstraintInListChanged += this._uniqueConstraints_UniqueConstraintInListChanged;
			this._uniqueConstraints.ListChanged += this._uniqueConstraints_ListChanged;
		}


		/// <summary>
		/// Checks if the fields passed in can be converted into a valuetypedefinition. Overridden to include checks for
		/// elements which don't support value types at all.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <returns></returns>
		public override bool CheckIfFieldsCanBeConvertedToValueType(List<FieldElement> fields)
		{
			if((fields == null) || (fields.Count <= 0))
			{
				return false; // no fields, no valuetypes
			}
			if(fields.Any(f => f.IsPartOfIdentifyingFields))
			{
				return false; // identifying fields are not allowed in value types.
			}
			if(fields.Any(f => f.IsDiscriminator))
			{
				return false; // discriminator fields are not allowed in value types.
			}
			return true;
		}



		/// <summary>
		/// Determines whether these fields can be bounced to localfields. Local implementation.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <returns>
		/// 	<c>true</c> if these fields can be bounced to localfields; otherwise, <c>false</c>.
		/// </returns>
		public override bool CheckIfFieldsCanBeBouncedToLocalFields(List<FieldElement> fields)
		{
			if((fields == null) || (fields.Count <= 0))
			{
				return false; // no fields, no bouncing
			}
			// fields being converted from another valuetype to a new type can be bounced to local fields. 
			return fields.Any(f => (f.FieldType != null) && (f.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition));
		}

		/// <summary>
		/// Replaces existing fields with a new or existing value type, one based on the actual field data in the fieldsToConvert list.
		/// </summary>
		/// <param name="fieldsToConvert">The fields to convert.</param>
		/// <param name="replacement">The value type definition instance to replace the actual fields with.</param>
		/// <param name="valueTypesContainer">The value types container. Can be the value types list of the projet or group. Used to obtain
		/// the indexed field index.</param>
		/// <param name="isNewValueType">if set to true, the replacement has been added to the container already.</param>
		internal void ReplaceExistingFieldsInElementWithValueType(List<FieldElement> fieldsToConvert, ValueTypeDefinition replacement, ValueTypeDefinitionList valueTypesContainer, bool isNewValueType)
		{
			IEnumerable<FieldElement> fieldsToProcess = fieldsToConvert.Any(f => f.FieldIndex >= 0) ? fieldsToConvert.ApplyFieldOrdering() : fieldsToConvert;
			// create a field element wrapping the valuetypedefinition and add it to the Fields. 
			var newField = new FieldElement(this, replacement.GroupName + replacement.Name + "Field", 0, 0, 0, string.Empty, fieldsToConvert.All(f => f.IsOptional), false, replacement, false, ParameterDirection.InputOutput, FrameworkSettingTargetElementType.NormalField);
			Command<Project>.DoNow(
				// do:
				() =>
				{
					// sure we do this in a transaction. If an exception is raised, the command rolls back the work.
					if(isNewValueType)
					{
						valueTypesContainer.Add(replacement);
					}
					this.Fields.Add(newField);
					bool fieldOrderFixupNeeded = false;
					foreach(var fieldToConvert in fieldsToProcess)
					{
						this.RemoveFieldElement(fieldToConvert);
						if(isNewValueType)
						{
							replacement.Fields.Add(fieldToConvert);
							fieldToConvert.SetNewContainingElement(replacement);
							fieldOrderFixupNeeded |= (fieldToConvert.FieldIndex >= 0);
						}
					}
					// fixup the field order in the valuetype
					if(fieldOrderFixupNeeded)
					{
						replacement.Fields.FixupFieldOrderIfNecessary();
					}
				},
				// undo:
				null,
				// name:
				"Converted the field(s) '{0}' of element '{1}' into value type '{2}'".AsFormatted(string.Join(", ", fieldsToConvert.Select(f => f.FullName).ToArray()), this.FullName, replacement.FullName)
			);
		}


		/// <summary>
		/// Deserializes the unique constraint from the bucket
		/// </summary>
		/// <param name="bucket">The bucket.</param>
		internal void DeserializeUniqueConstraintFromBucket(UniqueConstraintReadXmlBucket bucket)
		{
			bool isDeserializingState = this.Deserializing;
			this.Deserializing = true;
			var uniqueConstraint = new UniqueConstraint();
			uniqueConstraint.DeserializeFromBucket(bucket, this.GetAllFieldsSuitableForUCs());
			this.UniqueConstraints.Add(uniqueConstraint);
			this.Deserializing = isDeserializingState;
		}


		/// <summary>
		/// Virtual routine that allows derived classes to create there own validator instances for running check on the element it which they
		/// are contained. Called after all custom properties have been set and formerly so after deserialization.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <remarks>The default implementation creates a validator based on the current worker and sets it as the ValidatorToUse property value. If 
		/// a descendant wants to create more than one validators, this method should be used, in combination with a call to base.CreateValidators.</remarks>
		protected internal override void CreateValidators(Project containingProject)
		{
			base.CreateValidators(containingProject);
			this.UniqueConstraints.NameValidatorToUse = new UniqueConstraintNameValidator(this, containingProject);
		}


		/// <summary>
		/// Virtual routine to allow derived classes to propagate the validator instances kept on this instance to loaded objects contained within this instance. 
		/// </summary>
		protected internal override void PropagateValidatorsToLoadedObjects()
		{
			base.PropagateValidatorsToLoadedObjects();
			this.UniqueConstraints.PropagateValidatorsToLoadedObjects();
		}


		/// <summary>
		/// Overridden routine to make it possible for the instance to run validation checks on typed lists inside it
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns></returns>
		protected internal override bool Validate(Project containingProject)
		{
			// do self checks
			bool result = true;
			foreach(var uc in this.UniqueConstraints)
			{
				result &= uc.Validate(()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject()), this);
			}
			if(containingProject.Properties.GroupUsage == GroupUsageType.AsSeparateProjects)
			{
				// groups are converted to separate projects on code generation, so verifying have only types from this group as field types is important. 
				// find all valuetype fields with a type in a different group
				var fieldsWithWrongVTTypes = this.Fields.Cast<IFieldElementCore>().ToList().Where(f=>(f.FieldType != null) && 
																									(f.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition) &&
																									(((ValueTypeDefinition)f.FieldType).GroupName!=this.GroupName)).ToList();
				if(fieldsWithWrongVTTypes.Count > 0)
				{
					result = false;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage(this.FullName, true, "The {0} '{1}' has one or more fields which have a ValueTypeDefinition as type which is in another group than the {0}. This isn't allowed as the GroupUsage setting in the project properties is set to 'AsSeparateProjects'.", this.GetElementNameForErrorReporting(), this.FullName)
						.AddCorrection(string.Format("Open '{0}' in its editor and manually correct the fields with the wrong types.", this.FullName), 1, ()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject()))
					);
				}
			}

			return base.Validate(containingProject) && result;
		}
		

		#region XML
		
		/// <summary>
		/// When overridden in a derived class, will perform the serialization of the derived class specific data to xml using the writer supplied
		/// in the serializer instance. Is called by SerializeState. Again, element data, encapsulated in the serializer hasn't been written yet, 
		/// when this method is called.
		/// </summary>
		/// <remarks>When overridden, this writes out all element state data to underlying xml and property references and the base class version
		/// should be called too!</remarks>
		/// <param name="serializer">An opened xml stream used for persisting state</param>
		protected override void SerializeAdditionalData(ISerializer serializer)
		{
			this._uniqueConstraints.SerializeToWriter(serializer);
		}
		

		/// <summary>
		/// When overridden in a derived class, returns the name of the derived element in the xml. 
		/// </summary>
		/// <returns>Name of a xml node element, but without the namespace part</returns>
		protected internal override string GetElementNameForXml()
		{
			return "EntityBaseElement";
		}
		
		
		/// <summary>
		/// Called when additional data is encountered in the xml read from the reader. Is meant to deserialize the additional data into
		/// the state of the current instance. 
		/// </summary>
		/// <param name="reader">XmlReader to deserialize the element from</param>
		/// <param name="containingProject">The project containing the element</param>
		protected override void DeserializeAdditionalData(XmlReader reader, Project containingProject)
		{
			switch(reader.LocalName)
			{
				case "UniqueConstraints":
					this.UniqueConstraints.DeserializeFromReader(reader, this, containingProject);
					break;
			}
		}
		#endregion



		#region Class Property Definitions

		/// <summary>
		/// Gets the unique constraints
		/// </summary>
		public UniqueConstraintList UniqueConstraints
		{
			get { return this._uniqueConstraints; }
		}

		#endregion

		#region helpers

		/// <summary>
		/// Gets all fields suitable for UCs. Can be overriden in descendents, defaults to this.Fields.
		/// </summary>
		/// <returns></returns>
		protected virtual HashSet<IFieldElementCore> GetAllFieldsSuitableForUCs()
		{
			return new HashSet<IFieldElementCore>(this.Fields.Cast<IFieldElementCore>());
		}

		/// <summary>
		/// Gets the containing unique constraints.
		/// </summary>
		/// <param name="mappableField">The mappable field.</param>
		/// <param name="indexInPath">The index in path.</param>
		/// <param name="alsoValueTypedUCs">if set to <c>true</c> any UC containing the first path field can be returned.</param>
		/// <returns></returns>
		protected List<UniqueConstraint> GetAllContainingUniqueConstraints(MappableFieldWrapper mappableField, int indexInPath, bool alsoValueTypedUCs)
		{
			if((indexInPath > 0) && (!alsoValueTypedUCs))
			{
				return new List<UniqueConstraint>();
			}

			// check if we're at the last field in the path. If so, get all UCs containing the field. 
			if(indexInPath == mappableField.Path.Count -1)
			{
				return this.UniqueConstraints.Where(uc => uc.Any(f=>f==(IFieldElementCore)mappableField.ReferredField)).ToList();
			}
			// otherwise we have to search deeper, the field is a value type type. 
			var vt = mappableField.Path[indexInPath].FieldType as ValueTypeDefinition;
			if(vt == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "The field '{0}' at index '{1}' of mappable field '{2}' isn't a value type!".AsFormatted(mappableField.Path[indexInPath].FullName, indexInPath, mappableField.PathAsStringForTargetFieldName));
			}
			return vt.GetAllContainingUniqueConstraints(mappableField, indexInPath + 1, alsoValueTypedUCs);
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Handles the ListChanged event of the _uniqueConstraints list
		/// </summary>
		private void _uniqueConstraints_ListChanged(object sender, ListChangedEventArgs e)
		{
			this.MarkElementAsChanged(GroupableModelElementChangeType.UniqueConstraints);
		}


		/// <summary>
		/// Handles the UniqueConstraintInListChanged event of the _uniqueConstraints list
		/// </summary>
		private void _uniqueConstraints_UniqueConstraintInListChanged(object sender, UniqueConstraintListChangedEventArgs e)
		{
			this.MarkElementAsChanged(GroupableModelElementChangeType.UniqueConstraints);
		}
		#endregion
	}
}
