/*
 * Represents one field of an entity that exposes a field of a related entity, reached through a
 * relationship. Its name, read-only flag and mapped related field each live in a member object
 * that logs into one shared error container and raises change events. BindEvents routes those
 * events to MarkElementAsChanged, which sets IsChanged, raises ForfChanged for the containing list
 * and fires the matching PropertyChanged names. Validate fills the same error container, which
 * also backs IDataErrorInfo, and on failure can dispatch an error message with two corrections.
 * Output setting values supply attributes and setting values with macros resolved.
 */
namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml;
	using SD.EldeRia.Pro.ApplicationCore.Configuration;
	using SD.EldeRia.Pro.ApplicationCore.Interfaces;
	using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
	using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using SD.EldeRia.Pro.ApplicationCore.Xml;
	using SD.EldeRia.Pro.Core;
	using SD.EldeRia.Pro.Core.Attributes;
	using SD.EldeRia.Pro.Core.GeneralDataStructures;
	using SD.EldeRia.Pro.Core.Xml;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
	using SD.Tools.BCLExtensions.SystemRelated;

	/// <summary>
	/// Class which represents a field on a related entity, which is mapped onto a containing element
	/// as a field. 
	/// </summary>
	[FilterProperties]
	public class FieldMappedOntoRelatedField: INotifyPropertyChanged, ISerializableToXml, IDataErrorInfo, IEditableObject, IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		/// <summary>
		/// Guards BindEvents and UnbindEvents, so repeated calls don't add or remove handlers
		/// twice.
		/// </summary>
		private bool _eventsBound;
		private readonly ValidatableMember<string, ForfChangeType> _name;
		private readonly CommandifiedMember<bool, ForfChangeType> _isReadOnly;
		private readonly CommandifiedMember<RelatedFieldElement, ForfChangeType> _mappedField;
		/// <summary>
		/// Shared by all three members and by Validate. The text passed to it in the constructor
		/// heads the error summary, and Error and the indexer read from it.
		/// </summary>
		private readonly ErrorContainer _loggedErrors;
		private readonly EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// Set and cleared by the containing list; while it is null, RemoveFromContainer and the
		/// removal handler do nothing.
		/// </summary>
		private IList _containingList;
		/// <summary>
		/// GetAttributes falls back to empty group and entity names when this is null.
		/// </summary>
		private readonly EntityDefinition _containingEntity;
		private readonly OutputSettingValuesContainer _outputSettingValues;

		/// <summary>
		/// Occurs when a change to a field value has occurred.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<ForfChangeType, FieldMappedOntoRelatedField>> ForfChanged;
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FieldMappedOntoRelatedField"/> class.
		/// </summary>
		/// <param name="containingEntity">The containing entity.</param>
		public FieldMappedOntoRelatedField(EntityDefinition containingEntity)
			: this(containingEntity, string.Empty, null, false, null)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FieldMappedOntoRelatedField"/> class which is typically used 
		/// during deserialization. 
		/// </summary>
		/// <param name="containingEntity">The containing entity.</param>
		/// <param name="name">The name.</param>
		/// <param name="mappedField">The mapped field.</param>
		/// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
		internal FieldMappedOntoRelatedField(EntityDefinition containingEntity, string name, RelatedFieldElement mappedField, bool isReadOnly)
			: this(containingEntity, name, mappedField, isReadOnly, null)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FieldMappedOntoRelatedField"/> class which is typically used
		/// during deserialization. 
		/// </summary>
		/// <param name="containingEntity">The containing entity.</param>
		/// <param name="name">The name.</param>
		/// <param name="mappedField">The mapped field.</param>
		/// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
		/// <param name="outputSettingValues">Output setting values container to initialize with</param>
		internal FieldMappedOntoRelatedField(EntityDefinition containingEntity, string name, RelatedFieldElement mappedField, bool isReadOnly, OutputSettingValuesContainer outputSettingValues)
		{
			_containingEntity = containingEntity;
			// The error container must exist before the three members, because each one receives
			// it. BindEvents runs last, once every member exists.
			_editableObjectContainer = new EditableObjectDataContainer(this);
			_loggedErrors = new ErrorContainer("This field mapped onto a related field has some invalid properties");
			_name = new ValidatableMember<string, ForfChangeType>("Name", ForfChangeType.Name, _loggedErrors, name);
			_isReadOnly = new CommandifiedMember<bool, ForfChangeType>("IsReadOnly", ForfChangeType.IsReadOnly, _loggedErrors, isReadOnly);
			_mappedField = new CommandifiedMember<RelatedFieldElement, ForfChangeType>("MappedField", ForfChangeType.MappedField, _loggedErrors, mappedField);
			// A container passed in, for example from deserialization, is used as it is and
			// pointed at this field; otherwise a new one is made for this element type.
			_outputSettingValues = outputSettingValues ?? new OutputSettingValuesContainer(FrameworkSettingTargetElementType.FieldMappedOntoRelatedField);
			_outputSettingValues.ContainingElement = this;
			// Binding here makes a new field raise change events right away, even before it joins
			// a list. When OnAddingItem calls BindEvents again, _eventsBound turns that call into
			// a no-op.
			this.BindEvents();
		}
			

		/// <summary>
		/// Serializes this instance to the passed in ProjectSerializer instance, by the underlying xml writer. 
		/// </summary>
		/// <param name="serializer">Serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Forf");
			serializer.Writer.WriteAttributeString("Name", _name.MemberValue);
			// The mapped field is dereferenced for several attributes, so saving needs MappedField
			// to be set.
			serializer.Writer.WriteAttributeString("MappedField", _mappedField.MemberValue.FieldAsStringForXml);
			// The relationship is written as the name returned by the project serializer, which
			// also records the relationship in its dictionaries. The cast requires the serializer
			// to be a ProjectSerializer.
			serializer.Writer.WriteAttributeString("RelationshipName", ((ProjectSerializer)serializer).AddNormalRelationshipEdgeToDictionaries(_mappedField.MemberValue.RelationshipUsed));
			serializer.Writer.WriteOptionalAttributeString("ViaStartNavigator", _mappedField.MemberValue.ViaStartNavigator, XmlConvert.ToString(_mappedField.MemberValue.ViaStartNavigator));
			serializer.Writer.WriteOptionalAttributeString("IsReadOnly", this.IsReadOnly, XmlConvert.ToString(_isReadOnly.MemberValue));
			_outputSettingValues.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
			// Saving clears IsChanged, so only edits made after the last save count as changes.
			this.IsChanged = false;
		}


		/// <summary>
		/// Removes the field from the container it's in, and triggers a change event for removal. 
		/// </summary>
		internal void RemoveFromContainer()
		{
			// Does nothing for a field that isn't in a list. When the list is a ForfList, its
			// removal hook unbinds this field and clears _containingList.
			if(_containingList != null)
			{
				_containingList.Remove(this);
			}
		}


		/// <summary>
		/// Binds the events to handlers.
		/// </summary>
		internal void BindEvents()
		{
			if(!_eventsBound)
			{
				_name.ValueChanged += this._member_ValueChanged;
				_isReadOnly.ValueChanged += this._member_ValueChanged;
				_mappedField.ValueChanged += this._member_ValueChanged;
				// Besides value changes, the mapped-field member reports removal of its element,
				// which is handled by _mappedField_ValueElementRemoved. The related element's own
				// events are bound too, if one is set.
				_mappedField.ValueElementRemoved += this._mappedField_ValueElementRemoved;
				_mappedField.BindToElementChanged();
				_mappedField.BindToElementRemoved();
				if(_mappedField.MemberValue != null)
				{
					_mappedField.MemberValue.BindEvents();
				}
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events from the handlers.
		/// </summary>
		internal void UnbindEvents()
		{
			if(_eventsBound)
			{
				_name.ValueChanged -= this._member_ValueChanged;
				_isReadOnly.ValueChanged -= this._member_ValueChanged;
				_mappedField.ValueChanged -= this._member_ValueChanged;
				_mappedField.ValueElementRemoved -= this._mappedField_ValueElementRemoved;
				_mappedField.UnbindFromElementChanged();
				_mappedField.UnbindFromElementRemoved();
				if(_mappedField.MemberValue != null)
				{
					_mappedField.MemberValue.UnbindEvents();
				}
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Validates the mapping. Normally called by the containing list of this instance. Supply action delegate to take
		/// e.g. navigate to the location of the error. 
		/// </summary>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <returns></returns>
		internal bool Validate(Action goLocationFunc)
		{
			// Name validity is the starting value. The mapped-field checks below can only set it
			// to false, never back to true, so every failure is logged before the method returns.
			bool toReturn = CoreUtils.Validate(_name.MemberValue, _name.MemberValue, _name.ValidatorToUse, false, false, "Name", _loggedErrors, false);

			if(_mappedField != null)
			{
				// field validity is determined by the existance of a field
				if(_mappedField.MemberValue == null)
				{
					_loggedErrors.SetPropertyError("MappedField", "The field mapped onto a related field has no target field.");
					toReturn = false;
				}
				else
				{
					// A writable field may not expose a read-only related field. For example, a
					// related field with IsReadOnly true and this field with IsReadOnly false logs
					// an IsReadOnly error; if both are true, or the related field is writable, the
					// check passes.
					if(_mappedField.MemberValue.Field.IsReadOnly && !this.IsReadOnly)
					{
						// not valid
						_loggedErrors.SetPropertyError("IsReadOnly", "The related field is marked as ReadOnly so this field also should be marked as ReadOnly");
						toReturn = false;
					}
				}
			}

			// Only a call with a delegate dispatches a message. IsValid passes null, so reading it
			// logs property errors without reporting them.
			if(!toReturn && goLocationFunc != null)
			{
				// Correction 1 runs the caller's navigation delegate. Correction 2 removes this
				// field from its containing entity's list of fields mapped onto related fields.
				MessageManagerSingleton.GetInstance().DispatchMessage(new ErrorMessage(this.FullNameWithContainer, true, "The field-mapped-onto-related-field '{0}' has the following errors:\n{1}", this.FullNameWithContainer, _loggedErrors.ConvertToNewLineDelimitedList(true))
					.AddCorrection(string.Format("Open containing element '{0}' in its editor and manually correct the errors.", this.ContainingElement.FullName), 1, goLocationFunc)
					.AddCorrection("Remove field-mapped-onto-related-field '{0}' from containing element '{1}'.".AsFormatted(this.Name, this.ContainingElement.FullName), 
									2, () => this.ContainingElement.FieldsMappedOntoRelatedFields.Remove(this)));
			}
			return toReturn;
		}

		
		/// <summary>
		/// Marks the element as changed.
		/// </summary>
		protected virtual void MarkElementAsChanged(ForfChangeType typeOfChange)
		{
			// Every change sets IsChanged and raises ForfChanged before the PropertyChanged
			// events, so the containing list hears of it first.
			this.IsChanged = true;
			this.ForfChanged.RaiseEvent(this, new ElementChangedEventArgs<ForfChangeType, FieldMappedOntoRelatedField>(typeOfChange, this));
			switch(typeOfChange)
			{
				case ForfChangeType.FieldType:
					this.OnPropertyChanged("FieldType");
					break;
				case ForfChangeType.IsReadOnly:
					this.OnPropertyChanged("IsReadOnly");
					break;
				case ForfChangeType.Name:
					this.OnPropertyChanged("Name");
					break;
				// A new mapped field also changes the derived FieldType and MappedFieldAsString,
				// so binding gets three notifications for this one change type.
				case ForfChangeType.MappedField:
					this.OnPropertyChanged("MappedField");
					this.OnPropertyChanged("FieldType");
					this.OnPropertyChanged("MappedFieldAsString");
					break;
			}
		}


		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged.RaiseEvent(this, propertyName);
		}


		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <returns></returns>
		private bool Validate()
		{
			return this.Validate(null);
		}


		#region data binding event handlers
		private void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<ForfChangeType, TValue> e)
		{
			// Generic, so one handler serves the string, bool and RelatedFieldElement members;
			// only the change type is used.
			this.MarkElementAsChanged(e.TypeOfChange);
		}

		
		/// <summary>
		/// Handles the ValueElementRemoved event of the _mappedField member and this way removes
		/// the Field from its container if its container is active
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Instance containing the event data.</param>
		private void _mappedField_ValueElementRemoved(object sender, EventArgs e)
		{
			// if the list containing this element is set, remove the field from the list. We do that here
			// to avoid that we remove the field from its containing list when a project is loaded, which
			// would empty the containing list.
			if(_containingList != null)
			{
				// When the related element is removed from the model, this field leaves its list
				// and drops the reference, which in turn raises a MappedField change.
				_containingList.Remove(this);
				this.MappedField = null;
			}
		}

		#endregion
		#region Interface implementation IOutputSettingValuesTarget
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			// Contributes no extra interfaces or namespaces; each call returns a new empty list.
			return new List<string>();
		}


		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			return new List<string>();
		}


		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			// Attributes go through two substitution steps: first the name macros are filled in,
			// with this field's name used in two places, then the length, precision and scale
			// macros are filled in from the related field.
			var toReturn = _outputSettingValues.GetRealAttributes(containingProject);
			var containingGroupName = _containingEntity == null ? string.Empty : _containingEntity.GroupName;
			var containingElementName = _containingEntity == null ? string.Empty : _containingEntity.Name;
			// this field isn't generated on its own so it doesn't have a class name or codefilename. We supply the name as classname to be replaced.
			toReturn = ApplicationUtils.ConvertNameMacrosToRealValues(toReturn, this.Name, containingGroupName, this.Name, containingElementName);

			// get length/precision/scale out of the mapped field, if available.
			int maxLength = 0, precision = 0, scale = 0;
			// For example, a related field with MaxLength 50 resolves its length macro to 50. When
			// MappedField or its Field is null, all three macros resolve to 0.
			if((this.MappedField != null) && (this.MappedField.Field != null))
			{
				maxLength = this.MappedField.Field.MaxLength;
				precision = this.MappedField.Field.Precision;
				scale = this.MappedField.Field.Scale;
			}
			return ApplicationUtils.ConvertLengthPrecisionScaleMacrosToRealValues(toReturn, maxLength, precision, scale);
		}
		#endregion

		/// <summary>
		/// Gets the real string setting value with macros resolved.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns></returns>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			// A setting without a value becomes an empty string, so the macro conversion never
			// gets null. The group, entity name and full name come from the containing entity, and
			// the last argument is empty.
			var rawSettingValue = _outputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty;

			// this field isn't generated on its own so it doesn't have a class name or codefilename. We supply the name as classname to be replaced.
			return ApplicationUtils.ConvertNameMacrosToRealValuesForString(rawSettingValue, ContainingElement.GroupName, ContainingElement.Name, ContainingElement.FullName, string.Empty);
		}


		#region Interface implementation IDataErrorInfo
		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		/// <returns>
		/// An error message indicating what is wrong with this object. The default is an empty string ("").
		/// </returns>
		public string Error
		{
			// Both IDataErrorInfo members show what the members and the last Validate run logged
			// in the shared error container.
			get { return _loggedErrors.Error; }
		}


		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <returns>
		/// The error message for the property. The default is an empty string ("").
		/// </returns>
		/// <param name="columnName">The name of the property whose error message to get.</param>
		public string this[string columnName]
		{
			get { return _loggedErrors[columnName]; }
		}
		#endregion
		
		#region Interface implementation IEditableObject
		/// <summary>
		/// Begins an edit on an object.
		/// </summary>
		public void BeginEdit()
		{
			// Edit state is kept by the editable-object container created for this instance;
			// ForfList.AddNew links that container to the list through DatabindingContainer.
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// Discards changes since the last <see cref="M:System.ComponentModel.IEditableObject.BeginEdit"/> call.
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// Pushes changes since the last <see cref="M:System.ComponentModel.IEditableObject.BeginEdit"/> or <see cref="M:System.ComponentModel.IBindingList.AddNew"/> call into the underlying object.
		/// </summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}
		#endregion


		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			// Each read runs full validation and rewrites the logged errors, without dispatching a
			// message.
			get { return this.Validate(); }
		}

		#region Class Property Declarations

		/// <summary>
		/// Gets the field type.
		/// </summary>
		/// <value>The field type.</value>
		[AllowInFilter(1)]
		[AllowInSettingRule("Field type")]
		public IFieldType FieldType
		{
			get
			{
				// An unmapped field has no type: null is returned instead of an exception.
				if(_mappedField.MemberValue == null)
					return null;

				return _mappedField.MemberValue.FieldType;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[AllowInSettingRule("Name")]
		public string Name
		{
			get { return _name.MemberValue; }
			set { _name.MemberValue = value; }
		}


		/// <summary>
		/// Gets the full name of the name with the container of this field, e.g. Employee.FullName
		/// </summary>
		/// <value>The name of the full.</value>
		[AllowInFilter(0)]
		public string FullNameWithContainer
		{
			// Requires a containing entity. Validate uses this both as the error message source
			// and in the message text.
			get { return string.Format("{0}.{1}", this.ContainingElement.FullName, this.Name); }
		}


		/// <summary>
		/// Gets or sets the field to map onto.
		/// </summary>
		/// <value>The mapped field.</value>
		[AllowInFilter(2)]
		public RelatedFieldElement MappedField
		{
			get { return _mappedField.MemberValue; }
			set { _mappedField.MemberValue = value; }
		}


		/// <summary>
		/// Gets the string representation for the field we're mapping onto. Used for setting rules validation. 
		/// </summary>
		/// <value>The mapped field as string.</value>
		[AllowInSettingRule("Mapped field name")]
		public string MappedFieldAsString
		{
			// Returns an empty string, not null, when unmapped, so setting rules always get text
			// to compare.
			get { return _mappedField.MemberValue == null ? string.Empty : _mappedField.MemberValue.FieldAsString; }
		}
		

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only. 
		/// </summary>
		/// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
		[AllowInFilter(3)]
		[AllowInSettingRule("Is read-only")]
		public bool IsReadOnly
		{
			get { return _isReadOnly.MemberValue; }
			set { _isReadOnly.MemberValue = value; }
		}


		/// <summary>
		/// Sets the name validator to use. 
		/// </summary>
		/// <value>The name validator to use.</value>
		public IValidator<string> NameValidatorToUse
		{
			// Write-only: ForfList pushes its validator here on add and through
			// PropagateValidatorsToLoadedObjects.
			set { _name.ValidatorToUse = value; }
		}
		

		/// <summary>
		/// Gets the field which contains this element in its model. Usefull for 
		/// code which has access to a part of the model but which requires
		/// to know which project it is in.
		/// </summary>
		/// <value>The containing element.</value>
		public EntityDefinition ContainingElement
		{
			get { return _containingEntity; }
		}


		/// <summary>
		/// Sets the databinding container. This can be a dynamic data structure.
		/// </summary>
		/// <value>The databinding container.</value>
		internal IList DatabindingContainer
		{
			// Write-only; ForfList.AddNew sets it before adding the field.
			set { _editableObjectContainer.DatabindingContainer = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance is changed.
		/// </summary>
		/// <value><c>true</c> if this instance is changed; otherwise, <c>false</c>.</value>
		public bool IsChanged
		{
			// Set by MarkElementAsChanged and cleared by SerializeToWriter; other callers can also
			// set it.
			get;
			set;
		}


		/// <summary>
		/// Sets the containing list. Used by this instance to remove themselves from the containing list.
		/// </summary>
		/// <value>The containing list.</value>
		internal IList ContainingList
		{
			// Set by ForfList when the field is added, and set to null on removal or clearing.
			set { _containingList = value; }
		}


		/// <summary>
		/// Gets the output setting values container for this field.
		/// </summary>
		/// <value>The output setting values.</value>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get { return _outputSettingValues; }
		}


		/// <summary>
		/// Gets the type of the target element.
		/// </summary>
		/// <value>The type of the target element.</value>
		public FrameworkSettingTargetElementType TargetElementType
		{
			// Read from the output settings container, so a container passed to the constructor
			// decides this value.
			get { return _outputSettingValues.ForTargetElementType; }
		}


		/// <summary>
		/// Gets the name of the target. Usefull for logging name conflicts when copying to objects.
		/// </summary>
		/// <value>The name of the target.</value>
		string IOutputSettingValuesTarget.TargetName
		{
			get { return this.Name; }
		}
		#endregion
	}
}
