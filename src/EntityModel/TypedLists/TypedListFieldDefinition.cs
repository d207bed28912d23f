/*
 * Models one column of a typed list: a fixed mapping to an entity field reached through an entity
 * alias, plus an editable alias, caption and aggregate function held in change-tracking member
 * objects. BindEvents subscribes to those members and to the mapped field and alias. Every change
 * then passes through MarkElementAsChanged, which raises the element-changed, has-been-changed and
 * property-changed events in that order. The containing list, containing typed list and alias
 * validator are supplied through internal setters, and nothing is subscribed until BindEvents is
 * called; UnbindEvents detaches everything again. Validate checks the alias through that validator
 * and dispatches an error message with corrections. SerializeToWriter and
 * DeserializeOutputSettingValues write and read the XML form, and GetAttributes and
 * GetRealStringSettingValueWithMacrosResolved turn stored output settings into values for
 * generated code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Object which defines a single field in a typedList
	/// </summary>
	[FilterProperties()]
	public class TypedListFieldDefinition : IEditableObject, IDataErrorInfo, INotifyPropertyChanged, INotifyAsChanged, IEventBasedObserver, ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Member Declarations

		// Alias, caption and aggregatefunction can change, but mapping cannot.
		private readonly MappableFieldWrapper _mappedField;
		/// <summary>
		/// Entity alias through which the mapped field is reached; together with the mapped field
		/// it defines equality and the hash code, and the constructor requires it to be non-null.
		/// </summary>
		private readonly EntityAlias _sourceEntityAlias;
		/// <summary>
		/// Alias of the field, checked by the validator supplied through FieldAliasValidatorToUse;
		/// it reports into _loggedErrors.
		/// </summary>
		private readonly ValidatableMember<string, TypedListFieldChangeType> _fieldAlias;
		/// <summary>
		/// The caption shares the error container with the alias, so errors from either member show
		/// up through Error and the indexer.
		/// </summary>
		private readonly CommandifiedMember<string, TypedListFieldChangeType> _caption;
		/// <summary>
		/// The aggregate function is constructed without an error container, so it contributes
		/// nothing to Error or the indexer.
		/// </summary>
		private readonly CommandifiedMember<AggregateFunction, TypedListFieldChangeType> _aggregateFunction;
		/// <summary>
		/// Errors logged for alias and caption; backs the IDataErrorInfo members and supplies the
		/// error list in the message built by Validate.
		/// </summary>
		private readonly ErrorContainer _loggedErrors;
		private readonly EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// Guards BindEvents and UnbindEvents so handlers are attached at most once and detached
		/// only while attached.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// List the field removes itself from when its mapped field reports removal; null until set
		/// through ContainingList.
		/// </summary>
		private IList _containingList;
		private readonly OutputSettingValuesContainer _outputSettingValues;
		/// <summary>
		/// Typed list used for ContainingTypedListFullName and for the name macros in
		/// GetRealStringSettingValueWithMacrosResolved.
		/// </summary>
		private TypedListDefinition _containingTypedList;

		/// <summary> Fires when a property of the typed list field has changed.</summary>
		public event EventHandler<ElementChangedEventArgs<TypedListFieldChangeType, TypedListFieldDefinition>> TypedListFieldChanged;
		/// <summary>Implementation for <see cref="INotifyPropertyChanged.PropertyChanged"/>.</summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>implementation for <see cref="INotifyAsChanged.HasBeenChanged"/>.</summary>
		public event EventHandler HasBeenChanged;

		#endregion


		#region Constructors

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="mappedField">MappableField where this one is mapped to. Real mapping</param>
		/// <param name="sourceEntityAlias">The EntityAlias instance which holds the entity which this typed list field is mapped too. Mappable field mapped entity type is 
		/// equal to source entity alias entity type</param>
		/// <param name="fieldAlias">Name this field will have in the typedlist. Also used as the caption.</param>
		public TypedListFieldDefinition(MappableFieldWrapper mappedField, EntityAlias sourceEntityAlias, string fieldAlias)
			: this(mappedField, sourceEntityAlias, fieldAlias, fieldAlias, AggregateFunction.None) {}


		/// <summary>
		/// CTor
		/// </summary>
		/// <remarks>Called from de-serialization code</remarks>
		/// <param name="mappedField">MappableField where this one is mapped to. Real mapping</param>
		/// <param name="sourceEntityAlias">The EntityAlias instance which holds the entity which this typed list field is mapped too. Mappable field
		/// mapped entity type is equal to source entity alias entity type</param>
		/// <param name="fieldAlias">Name this field will have in the typedlist.</param>
		/// <param name="caption">Caption this field has in the typedlist, can be used for display purposes</param>
		/// <param name="aggregateFunctionToUse">Aggregate function to use.</param>
		internal TypedListFieldDefinition(MappableFieldWrapper mappedField, EntityAlias sourceEntityAlias, string fieldAlias, string caption, AggregateFunction aggregateFunctionToUse)
		{
			// Both references are required because equality, hashing, the string properties and
			// event binding all dereference them.
			ArgumentVerifier.CantBeNull(mappedField, "mappedField");
			ArgumentVerifier.CantBeNull(sourceEntityAlias, "sourceEntityAlias");

			// The error container must exist before the members below, which receive it.
			_loggedErrors = new ErrorContainer("This TypedListField has some invalid properties");
			_editableObjectContainer = new EditableObjectDataContainer(this);
			_mappedField = mappedField;
			_sourceEntityAlias = sourceEntityAlias;
			// The change type given to each member is what it hands back in its ValueChanged
			// event, and MarkElementAsChanged switches on it.
			this._fieldAlias = new ValidatableMember<string, TypedListFieldChangeType>("FieldAlias", TypedListFieldChangeType.FieldAlias, _loggedErrors, fieldAlias);
			this._caption = new CommandifiedMember<string, TypedListFieldChangeType>("Caption", TypedListFieldChangeType.Caption, _loggedErrors, caption);
			this._aggregateFunction = new CommandifiedMember<AggregateFunction, TypedListFieldChangeType>("AggregateFunctionToUse", TypedListFieldChangeType.AggregateFunction, aggregateFunctionToUse);
			// The container is told this instance owns it, and its target type matches what
			// TargetElementType returns.
			_outputSettingValues = new OutputSettingValuesContainer(FrameworkSettingTargetElementType.TypedListField) { ContainingElement = this};
		}


		/// <summary>
		/// Returns a friendly name for this instance.
		/// </summary>
		/// <returns>The name of the instance.</returns>
		public override string ToString() { return string.Format("FieldAlias: {0}. EntityAlias: {1}. RealEntityName: {2}", FieldAlias, SourceEntityAliasAsString, SourceEntityAlias == null ? "<null>" : SourceEntityAlias.AliassedEntity.FullName); }

		#endregion


		#region ISerializableToXml Members

		/// <summary>
		/// Serializes this object to the writer specified
		/// </summary>
		/// <param name="serializer">Serializer to use for serialization</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Field");
			serializer.Writer.WriteAttributeString("FieldAlias", FieldAlias);
			// The caption is only written when it differs from the alias, so a caption equal to
			// the alias is not stored as a separate attribute.
			if(FieldAlias != Caption)
			{
				serializer.Writer.WriteAttributeString("Caption", Caption);
			}
			// The target is alias text plus field path joined by a dot, for example alias text 'O'
			// and path 'Total' give 'O.Total'.
			serializer.Writer.WriteAttributeString("TargetField", MappedFieldWithSourceEntityAliasAsString);
			serializer.Writer.WriteOptionalAttributeString("AggregateFunction", (int)AggregateFunctionToUse, XmlConvert.ToString((int)AggregateFunctionToUse));
			// Output setting values are written as children of the Field element before it is
			// closed; DeserializeOutputSettingValues reads them back from inside that element.
			_outputSettingValues.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}

		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets the name of the mapped field, path.
		/// </summary>
		/// <value> as string representation of the mapped field path and field name.</value>
		[AllowInSettingRule("Mapped field name")]
		public string MappedFieldAsString { get { return _mappedField.PathAsString; } }
		
		/// <summary>
		/// Gets the name of the mapped field including the source entity alias string
		/// </summary>
		/// <value> as string representation of the mapped field path and field name.</value>
		[AllowInFilter(FilterPropertyType.UserInputNeeded)]
		public string MappedFieldWithSourceEntityAliasAsString { get { return string.Format("{0}.{1}", _sourceEntityAlias.TextualRepresentation, _mappedField.PathAsString); } }

		/// <summary>
		/// Gets or sets the field alias for this field.
		/// </summary>
		/// <value></value>
		[AllowInSettingRule("Field alias")]
		[AllowInFilter(FilterPropertyType.Name)]
		public string FieldAlias { get { return _fieldAlias.MemberValue; } set { _fieldAlias.MemberValue = value; } }

		/// <summary>
		/// Gets (optionally) the full name of the typed list this field is contained in. If the field isn't contained in a typed list, this property returns an empty string.
		/// </summary>
		/// <value></value>
		[AllowInFilter(FilterPropertyType.UserSpecificTextOnly)]
		public string ContainingTypedListFullName { get { return _containingTypedList != null ? _containingTypedList.FullName : string.Empty; } }

		/// <summary>
		/// Gets or sets the caption for this field.
		/// </summary>
		/// <value></value>
		[AllowInFilter(FilterPropertyType.Text)]
		[AllowInSettingRule("Caption")]
		public string Caption { get { return _caption.MemberValue; } set { _caption.MemberValue = value; } }

		/// <summary>
		/// Gets or sets the aggregate function to use when working with this field. When grouping is enabled, or when the field is used as part of a having clause, the mapping is used between
		/// an actual field (containing data) and this field instance. The data of the mapped field is aggregated, and this aggregated value is used as data. 
		/// </summary>
		/// <value></value>
		[AllowInFilter(FilterPropertyType.UserInputNeeded)]
		[AllowInSettingRule("Aggregate function")]
		public AggregateFunction AggregateFunctionToUse { get { return _aggregateFunction.MemberValue; } set { _aggregateFunction.MemberValue = value; } }
		
		/// <summary>
		/// Gets the textual representation of the source entity alias
		/// </summary>
		/// <value></value>
		[AllowInSettingRule("Source entity alias")]
		public string SourceEntityAliasAsString { get { return _sourceEntityAlias.TextualRepresentation; } }
		
		/// <summary>
		/// Gets the source entity alias object
		/// </summary>
		/// <value></value>
		public EntityAlias SourceEntityAlias { get { return _sourceEntityAlias; } }

		
		/// <summary>
		/// Gets the mapped field instance.
		/// </summary>
		/// <value>The mapped field instance.</value>
		public IMappableField MappedFieldInstance { get { return _mappedField.ReferredField; } }


		/// <summary>
		/// Gets the type name of the field type of the mapped field, or an empty string if the mapped field has no field type
		/// </summary>
		[AllowInFilter(FilterPropertyType.TypeName)]
		public string MappedFieldTypeAsString { get { return MappedFieldInstance.FieldType == null ? string.Empty : MappedFieldInstance.FieldType.TypeName; } }


		/// <summary>
		/// Gets the field type of the mapped field, or null if there's no mapped field or it has no field type
		/// </summary>
		[AllowInSettingRule("Mapped field type")]
		public IFieldType MappedFieldType { get { return ((MappedFieldInstance != null) && (MappedFieldInstance.FieldType != null)) ? MappedFieldInstance.FieldType: null; } }
		
		/// <summary>
		/// Gets the MappableFieldWrapper instance which holds the mapped field
		/// </summary>
		/// <value></value>
		public MappableFieldWrapper MappedFieldWrapper { get { return _mappedField; } }

		
		/// <summary>
		/// the Setter for the containing list.
		/// </summary>
		internal IList ContainingList { set { _containingList = value; } }
	

		/// <summary>
		/// the Setter for the containing typed list.
		/// </summary>
		internal TypedListDefinition ContainingTypedList { set { _containingTypedList = value; } }


		/// <summary>
		/// Setter for the validator instance to use for the field alias. 
		/// </summary>
		internal IValidator<string> FieldAliasValidatorToUse { set { _fieldAlias.ValidatorToUse = value; } }

		
		/// <summary>
		/// Gets the output setting values container.
		/// </summary>
		/// <value>The output setting values container.</value>
		public OutputSettingValuesContainer OutputSettingValues { get { return _outputSettingValues; } }


		/// <summary>
		/// Gets the target element type. 
		/// </summary>
		/// <value>The target element type.</value>
		public FrameworkSettingTargetElementType TargetElementType { get { return FrameworkSettingTargetElementType.TypedListField; } }


		/// <summary>
		/// Gets the name of the target. 
		/// </summary>
		/// <value></value>
		string IOutputSettingValuesTarget.TargetName { get { return FieldAlias; } }

		#endregion


		#region Class Method Implementations

		/// <summary>
		/// Returns a deep copy of this object.
		/// </summary>
		/// <returns></returns>
		public TypedListFieldDefinition Clone() { return new TypedListFieldDefinition(MappedFieldWrapper, SourceEntityAlias, FieldAlias, Caption, AggregateFunctionToUse); }
		

		/// <summary>
		/// Checks for equality of the mapped field and the source entity alias
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			TypedListFieldDefinition testField = obj as TypedListFieldDefinition;
			if (testField == null)
			{
				return false;
			}
			// Only the mapped field and the source entity alias count, the alias compared by
			// reference, so two fields with different aliases, captions or aggregate functions but
			// the same mapping are equal. GetHashCode combines the same two parts so equal
			// instances hash alike.
			return (MappedFieldWrapper.Equals(testField.MappedFieldWrapper) && SourceEntityAlias == testField.SourceEntityAlias);
		}


		/// <summary>
		/// Gets the hashcode for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() { return MappedFieldWrapper.GetHashCode() ^ SourceEntityAlias.GetHashCode(); }


		/// <summary>
		/// Validates the object with its current state of properties.
		/// </summary>
		/// <param name="goLocationFunc">Delegate which will be called should a correction option be selected in an error situation. May be null.</param>
		/// <param name="containingElement">The containing element instance. Used for error corrections.</param>
		/// <returns>
		/// true if validation has succeeded
		/// </returns>
		internal bool Validate(Action goLocationFunc, TypedListDefinition containingElement)
		{
			// Name used in the message, e.g. a typed list whose FullName is 'Sales' and an alias
			// 'Total' give 'Sales.Total'.
			var containingEntityName = "{0}.{1}".AsFormatted(containingElement.FullName, FieldAlias);
			// Checks the current alias with the validator set through FieldAliasValidatorToUse;
			// _loggedErrors is passed in, and its content is what the message below lists.
			var validationSucceeded = CoreUtils.Validate(_fieldAlias.MemberValue, _fieldAlias.MemberValue, _fieldAlias.ValidatorToUse, false, false, "FieldAlias", _loggedErrors, false);
			// report an error with corrections to open the related item in its associated editor, and to remove the field from the containing element instance,
			// only if goLocationFunc is set (otherwise called from mapping, e.g.)
			if(!validationSucceeded && goLocationFunc != null)
			{
				var messageManager = MessageManagerSingleton.GetInstance();
				// The first correction runs goLocationFunc so the user can open the containing
				// element in its editor.
				var toReport = new ErrorMessage(containingEntityName, true, "The typed list field '{0}' has the following errors:\n{1}", containingEntityName, _loggedErrors.ConvertToNewLineDelimitedList(true))
										.AddCorrection(string.Format("Open containing element '{0}' in its editor and manually correct the errors.", containingElement.FullName), 1, goLocationFunc);
				// The second correction, when chosen, removes this field from the containing
				// element's Fields collection.
				messageManager.DispatchMessage(toReport.AddCorrection("Remove field '{0}' from containing element '{1}'.".AsFormatted(FieldAlias, containingElement.FullName), 2, () => containingElement.Fields.Remove(this)));
			}
			return validationSucceeded;
		}

		
		/// <summary>
		/// Binds the events.
		/// </summary>
		internal void BindEvents()
		{
			// The flag makes repeated calls harmless; without it each call would add another
			// subscription and every change would be reported more than once.
			if(!_eventsBound)
			{
				// The generic handler is bound once per member type, string for alias and caption
				// and AggregateFunction for the aggregate.
				_fieldAlias.ValueChanged += _member_ValueChanged;
				_caption.ValueChanged += _member_ValueChanged;
				// The referred field must implement INotifyAsRemoved and INotifyAsChanged, since
				// the casts on the following lines throw otherwise.
				_aggregateFunction.ValueChanged += _member_ValueChanged;
				((INotifyAsRemoved)_mappedField.ReferredField).HasBeenRemoved += _mappedField_ElementRemoved;
				((INotifyAsChanged)_mappedField.ReferredField).HasBeenChanged += _mappedField_ElementChanged;
				_mappedField.PropertyChanged += _mappedField_PropertyChanged;
				// A change on the alias object refreshes the alias-dependent string properties
				// through MarkElementAsChanged.
				_sourceEntityAlias.PropertyChanged += _sourceEntityAlias_PropertyChanged;
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events.
		/// </summary>
		internal void UnbindEvents()
		{
			// Detaches exactly what BindEvents attached; while those handlers stay attached, the
			// members, referred field, wrapper and alias keep this instance reachable and keep
			// notifying it.
			if(_eventsBound)
			{
				this._fieldAlias.ValueChanged -= _member_ValueChanged;
				this._caption.ValueChanged -= _member_ValueChanged;
				this._aggregateFunction.ValueChanged -= _member_ValueChanged;
				((INotifyAsRemoved)_mappedField.ReferredField).HasBeenRemoved -= _mappedField_ElementRemoved;
				((INotifyAsChanged)_mappedField.ReferredField).HasBeenChanged -= _mappedField_ElementChanged;
				_mappedField.PropertyChanged -= _mappedField_PropertyChanged;
				_sourceEntityAlias.PropertyChanged -= _sourceEntityAlias_PropertyChanged;
				_eventsBound = false;
			}
		}
		#endregion



		/// <summary>
		/// Deserializes the output setting values.
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		internal void DeserializeOutputSettingValues(XmlReader reader)
		{
			// An empty Field element has no child nodes, so there is nothing to read.
			if(!reader.IsEmptyElement)
			{
				// The sub-reader walks the nodes below the current element and is disposed on
				// leaving the block.
				using(var settingsReader = reader.GetSubtreeReader())
				{
					while(settingsReader.ReadNext())
					{
						switch(settingsReader.LocalName)
						{
							// Only the OutputSettingValues child is handled; nodes with any other
							// name are skipped.
							case "OutputSettingValues":
								_outputSettingValues.DeserializeFromReader(settingsReader);
								break;
						}
					}
				}
			}
		}


		#region Class Event handlers

		/// <summary>
		/// Raises TypedListFieldChanged first, then HasBeenChanged, then PropertyChanged for each
		/// property whose value depends on the kind of change. A mapped-field change refreshes both
		/// mapped-field strings, and a source-alias change refreshes the combined string and the
		/// alias string. AggregateFunction has no case, so for it only the first two events fire.
		/// </summary>
		private void MarkElementAsChanged(TypedListFieldChangeType typeOfChange)
		{
			// fire typedlistfield changed, then haschanged and then derived prop changed
			TypedListFieldChanged.RaiseEvent(this, new ElementChangedEventArgs<TypedListFieldChangeType, TypedListFieldDefinition>(typeOfChange, this));
			HasBeenChanged.RaiseEvent(this);
			switch (typeOfChange)
			{
				case TypedListFieldChangeType.MappedField:
					PropertyChanged.RaiseEvent(this, "MappedFieldAsString");
					PropertyChanged.RaiseEvent(this, "MappedFieldWithSourceEntityAliasAsString");
					break;
				case TypedListFieldChangeType.SourceEntityAlias:
					PropertyChanged.RaiseEvent(this, "MappedFieldWithSourceEntityAliasAsString");
					PropertyChanged.RaiseEvent(this, "SourceEntityAliasAsString");
					break;
				case TypedListFieldChangeType.FieldAlias:
					PropertyChanged.RaiseEvent(this, "FieldAlias");
					break;
				case TypedListFieldChangeType.Caption:
					PropertyChanged.RaiseEvent(this, "Caption");
					break;
			}
		}
		#endregion


		#region IEditableObject Members

		/// <summary>
		/// Begins the edit.
		/// </summary>
		public void BeginEdit() { _editableObjectContainer.BeginEdit(); }


		/// <summary>
		/// Cancels the edit.
		/// </summary>
		public void CancelEdit() { _editableObjectContainer.CancelEdit(); }


		/// <summary>
		/// Ends the edit.
		/// </summary>
		public void EndEdit() { _editableObjectContainer.EndEdit(); }

		#endregion
		
		#region Event handlers called by event dispatchers



		/// <summary>
		/// Shared by all three members; the change type comes from the member that raised the
		/// event.
		/// </summary>
		private void _member_ValueChanged<T>(object sender, MemberChangedEventArgs<TypedListFieldChangeType, T> e) { MarkElementAsChanged(e.TypeOfChange); }

		private void _mappedField_ElementChanged(object sender, EventArgs e) { MarkElementAsChanged(TypedListFieldChangeType.MappedField); }

		/// <summary>
		/// Runs when the referred field reports its removal: the field takes itself out of its
		/// containing list and drops its subscriptions. If no containing list was set, nothing
		/// happens and the subscriptions stay.
		/// </summary>
		private void _mappedField_ElementRemoved(object sender, EventArgs e)
		{
			// this typedListField has probably been removed from the containing list
			if (_containingList != null)
			{
				_containingList.Remove(this);
				UnbindEvents();
			}
		}

		/// <summary>
		/// Any property change of the wrapper is treated as a mapped-field change, whichever
		/// property it names.
		/// </summary>
		private void _mappedField_PropertyChanged(object sender, PropertyChangedEventArgs e) { MarkElementAsChanged(TypedListFieldChangeType.MappedField); }

		private void _sourceEntityAlias_PropertyChanged(object sender, PropertyChangedEventArgs e) { MarkElementAsChanged(TypedListFieldChangeType.SourceEntityAlias); }
		#endregion


		#region IOutputSettingValuesTarget members

		/// <summary>
		/// Gets the additional interfaces the target element should implement in the output language.
		/// </summary>
		/// <param name="containingProject">The project this instance is contained in.</param>
		/// <returns></returns>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			// A new empty list on every call; this element adds no interfaces.
			return new List<string>();
		}


		/// <summary>
		/// Gets the additional namespaces the target element needs to use in the output language.
		/// </summary>
		/// <param name="containingProject">The project this instance is contained in.</param>
		/// <returns></returns>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			// Likewise no namespaces, again as a fresh empty list.
			return new List<string>();
		}
		
		
		/// <summary>
		/// Gets the additional attributes the target element should decorate it with in the output language.
		/// </summary>
		/// <param name="containingProject">The project this instance is contained in.</param>
		/// <returns></returns>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			// obtain the attributes from this field's settings. Then resolve the name macros
			// to their actual value.
			var toReturn = OutputSettingValues.GetRealAttributes(containingProject);
			// Group and typed list name come from the typed list this field belongs to; without one both
			// stay empty strings during macro resolution.
			var typedList = _containingTypedList;
			var typedListGroupName = string.Empty;
			var typedListName = string.Empty;
			if(typedList != null)
			{
				typedListGroupName = typedList.GroupName;
				typedListName = typedList.Name;
			}
			// FieldAlias is passed in two positions, so both of those name macros resolve to the
			// alias.
			toReturn = ApplicationUtils.ConvertNameMacrosToRealValues(toReturn, FieldAlias, typedListGroupName, FieldAlias, typedListName);

			// resolve other macro's 
			var maxLength = 0;
			var precision = 0;
			var scale = 0;
			// Without a mapped field instance, the length, precision and scale macros resolve to
			// 0.
			if(MappedFieldInstance != null)
			{
				maxLength = MappedFieldInstance.MaxLength;
				precision = MappedFieldInstance.Precision;
				scale = MappedFieldInstance.Scale;
			}
			return ApplicationUtils.ConvertLengthPrecisionScaleMacrosToRealValues(toReturn, maxLength, precision, scale);
		}


		/// <summary>
		/// Gets the real string setting value. Internally it takes the value of the setting requested and depending on the
		/// state of the setting, it will return a value. 
		/// Name macros are resolved using values of the containing typed list.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the real value for the setting requested
		/// </returns>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			// A null setting value becomes an empty string before macro resolution.
			var toReturn = OutputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty;
			// Name macros are filled from the typed list set through ContainingTypedList, with an
			// empty string for the last value, so that property must be set before this is called.
			return ApplicationUtils.ConvertNameMacrosToRealValuesForString(toReturn, _containingTypedList.GroupName, _containingTypedList.Name, _containingTypedList.FullName, string.Empty);
		}


		#endregion


		#region Interface members

		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		public string Error { get { return _loggedErrors.Error; } }

		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <param name="columnName">Name of the property.</param>
		public string this[string columnName] { get { return _loggedErrors[columnName]; } }
		
		
		/// <summary>
		/// Explicit forwards so observers holding the interface reach the internal methods.
		/// </summary>
		void IEventBasedObserver.BindEvents() { BindEvents(); }
		void IEventBasedObserver.UnbindEvents() { UnbindEvents(); }


		#endregion
	}
}
