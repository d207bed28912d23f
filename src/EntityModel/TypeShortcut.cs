/*
 * Models one named data-type shortcut: a shortcut string, the .NET type it stands for, default
 * length, precision and scale, and a map of default values keyed by driver ID. Edits to the
 * shortcut or the type come in through the wrapped members' ValueChanged events and reach
 * MarkElementAsChanged, which raises PropertyChanged and HasBeenChanged. Edits to the numeric
 * defaults only set an internal flag, which GetChangePropagatorWorkItem reads and resets.
 * DeserializeFromReader turns all change reporting off while it runs and then puts in fresh member
 * objects. Validate writes its results into one shared error container, which the IDataErrorInfo
 * members read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using System.Xml;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Represents a TypeShortcut which represents a type used in fields of entity definitions. A Type can be encapsulated in a TypeShortcut, various built-in and custom user defined types are possible.
	/// </summary>
	[Browsable(false)]
	public class TypeShortcut : IFieldType, INotifyPropertyChanged, INotifyAsChanged, IComparable, ISerializableToXml, IDataErrorInfo, IEditableObject
	{
		#region Class Member Declarations
		/// <summary>
		/// Holds the shortcut string together with its validator; it logs into _loggedErrors, which
		/// _representedType shares.
		/// </summary>
		private ValidatableMember<string, TypeShortcutChangeType> _shortcut;
		/// <summary>
		/// Holds the represented type. DeserializeFromReader replaces this instance and the
		/// _shortcut instance, so handlers must be bound again after that.
		/// </summary>
		private CommandifiedMember<Type, TypeShortcutChangeType> _representedType;
		/// <summary>
		/// Shared error store. Validate writes to it, and the indexer and Error read from it.
		/// </summary>
		private readonly ErrorContainer _loggedErrors;
		private readonly EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// _eventsBound stops handlers from being added twice. _deserializing turns off change
		/// events and the changed flag. _isChanged is set by the numeric setters and cleared by
		/// GetChangePropagatorWorkItem.
		/// </summary>
		private bool _eventsBound, _deserializing, _isChanged;
		/// <summary>
		/// Only the constructor assigns this, to an empty string.
		/// </summary>
		private readonly string _lastChangedProperty;
		private int _defaultLength, _defaultPrecision, _defaultScale;
		/// <summary>
		/// Keyed by driver ID. The instance can be replaced by SetDefaultsPerDriver and Clone, so
		/// code outside should not hold on to it.
		/// </summary>
		private Dictionary<string, TypeShortcutDefaultValue> _defaultValuesPerDriverID;

		/// <summary>
		/// Occurs when [property changed].
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Occurs when the property Changed is set to true
		/// </summary>
		public event EventHandler HasBeenChanged;

		#endregion

		#region Class Property Declarations

		/// <summary> Implementation of property Shortcut. </summary>
		public string Shortcut
		{
			get { return _shortcut.MemberValue; }
			set { _shortcut.MemberValue = value; }
		}

		/// <summary> Implementation of property RepresentedType. </summary>
		public Type RepresentedType
		{
			get { return _representedType.MemberValue; }
			set { _representedType.MemberValue = value; }
		}

		/// <summary>
		/// Gets the full name of the represented type.
		/// </summary>
		public string RepresentedTypeFullName
		{
			get
			{
				// Uses the GetFullTypeName extension, and "<None>" when there is no type. TypeName
				// uses Type.FullName and "<null>" instead.
				var toReturn = "<None>";
				if(this.RepresentedType != null)
				{
					toReturn = RepresentedType.GetFullTypeName();
				}
				return toReturn;
			}
		}

		/// <summary> Implementation of property IsSystemTypeShortcut. </summary>
		public bool IsSystemTypeShortcut { get; private set; }
		
		/// <summary>Implementation of property ID. </summary>
		public Guid ID { get; internal set; }

		/// <summary>
		/// Sets the databinding container this instance is a part off. Required for synchronizing the cached editobject data.
		/// </summary>
		internal IList DatabindingContainer
		{
			set
			{
				// The edit container uses this list to keep its cached edit data in step with the
				// bound list.
				_editableObjectContainer.DatabindingContainer = value as IList;
			}
		}

		/// <summary>
		/// Set Validator for the Shortcut value 
		/// </summary>
		/// <value>The validator.</value>
		public IValidator<string> ShortcutValidator
		{
			// Validate uses this validator for the shortcut check.
			set { _shortcut.ValidatorToUse = value; }
		}

		/// <summary> Implementation of property IsValid. </summary>
		public bool IsValid { get { return Validate(); } }

		/// <summary> Implementation of property LastChangedProperty.</summary>
		public string LastChangedProperty
		{
			get { return _lastChangedProperty; }
		}

		/// <summary> Implementation of property DefaultLength. </summary>
		public int DefaultLength
		{
			get { return _defaultLength; }
			set
			{
				// A negative value is ignored without notice. For example, setting -1 keeps the
				// old length. Only reading XML can put a negative value in the field, because it
				// sets the field directly.
				if(value >= 0)
				{
					int oldValue = _defaultLength;
					_defaultLength = value;
					// Setting the same value again does not mark a change. Because SetIsChanged
					// combines with OR, a later setter call never clears a change that is already
					// marked.
					this.SetIsChanged(oldValue != value);
				}
			}
		}

		/// <summary> Implementation of property DefaultPrecision. </summary>
		public int DefaultPrecision
		{
			get { return _defaultPrecision; }
			set
			{
				// Same rule as DefaultLength: a negative value is dropped, and only a real
				// difference marks a change.
				if(value >= 0)
				{
					int oldValue = _defaultPrecision;
					_defaultPrecision = value;
					this.SetIsChanged(oldValue != value);
				}
			}
		}

		/// <summary> Implementation of property DefaultScale. </summary>
		public int DefaultScale
		{
			get { return _defaultScale; }
			set
			{
				// Same rule as DefaultLength. Validate checks separately that precision is not
				// smaller than scale.
				if(value >= 0)
				{
					int oldValue = _defaultScale;
					_defaultScale = value;
					this.SetIsChanged(oldValue != value);
				}
			}
		}

		/// <summary> Implementation of property DefaultValuesPerDriverID. </summary>
		public Dictionary<string, TypeShortcutDefaultValue> DefaultValuesPerDriverID
		{
			get { return _defaultValuesPerDriverID; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Default ctor. Creates an empty, non-system TypeShortcut without a represented type.
		/// </summary>
		public TypeShortcut()
			: this(string.Empty, null, false)
		{
		}

		/// <summary>
		/// Creates a new instance of 'TypeShortcut', with the values supplied.
		/// </summary>
		/// <param name="shortcut">Shortcut value</param>
		/// <param name="representedType">Type which the Shortcut represents</param>
		/// <param name="isSystemTypeShortcut">Is the type a system defined type </param>
		public TypeShortcut(string shortcut, Type representedType, bool isSystemTypeShortcut)
		{
			// The error container must exist first, because both member objects are given it.
			_loggedErrors = new ErrorContainer("This TypeShortcut has some invalid properties");
			_shortcut = new ValidatableMember<string, TypeShortcutChangeType>("Shortcut", TypeShortcutChangeType.Shortcut, _loggedErrors, shortcut);
			_representedType = new CommandifiedMember<Type, TypeShortcutChangeType>("RepresentedType", TypeShortcutChangeType.RepresentedType, _loggedErrors, representedType);
			_editableObjectContainer = new EditableObjectDataContainer(this);
			_lastChangedProperty = string.Empty;

			this.IsSystemTypeShortcut = isSystemTypeShortcut;
			this.ID = Guid.NewGuid();
			_defaultLength = 0;
			_defaultScale = 0;
			_defaultPrecision = 0;
			_isChanged = false;
			_defaultValuesPerDriverID = new Dictionary<string, TypeShortcutDefaultValue>();
			// Handlers are bound last, so the start values given to the member objects raise no
			// change events.
			BindEvents();
		}
		#endregion

		#region Class Methods


		/// <summary>
		/// Serializes this instance to the writer specified.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{

			serializer.Writer.WriteStartElement("TypeShortcut");
			serializer.Writer.WriteAttributeString("Shortcut", this.Shortcut);
			// The type is written with GetFullTypeName, and DeserializeFromReader resolves that
			// text with Type.GetType or the converter-type map.
			serializer.Writer.WriteAttributeString("Type", this.RepresentedType.GetFullTypeName());
			serializer.Writer.WriteOptionalAttributeString("DefaultLength", _defaultLength);
			serializer.Writer.WriteOptionalAttributeString("DefaultPrecision", _defaultPrecision);
			serializer.Writer.WriteOptionalAttributeString("DefaultScale", _defaultScale);
			// The Defaults element is written only when there are entries. When it is absent,
			// reading leaves the dictionary empty.
			if(_defaultValuesPerDriverID.Count > 0)
			{
				// write defaults as separate element
				serializer.Writer.WriteStartElement("Defaults");
				// don't sort by key using linq, but use ordering comparer to get array index filenames sorted right.
				foreach(var cursor in _defaultValuesPerDriverID.OrderBy(x => x.Key, ApplicationUtils.GetNameOrderingComparer()).ThenBy(x => x.Value.Value, ApplicationUtils.GetNameOrderingComparer()))
				{
					// The output order depends only on the name-ordering comparer, not on the
					// order entries were added, so saving the same data always gives the same XML.
					// ThenBy on the value only breaks ties between keys that the comparer ranks as
					// equal.
					serializer.Writer.WriteStartElement("Default");
					serializer.Writer.WriteAttributeString("DriverID", cursor.Key);
					serializer.Writer.WriteAttributeString("Value", cursor.Value.Value);
					// When the attribute is absent, DeserializeDefaults reads AlsoOnPkFields as
					// false.
					serializer.Writer.WriteOptionalAttributeString("AlsoOnPkFields", cursor.Value.AlsoOnPkFields, XmlConvert.ToString(cursor.Value.AlsoOnPkFields), false);
					serializer.Writer.WriteEndElement();	// Default
				}
				serializer.Writer.WriteEndElement();	// Defaults
			}
			serializer.Writer.WriteEndElement();	// TypeShortcut
		}


		/// <summary>
		/// Deserializes the content of this object from the XmlReader specified
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="typeConverterCoreTypes">The core type converter types.</param>
		public void DeserializeFromReader(XmlReader reader, Dictionary<string, Type> typeConverterCoreTypes)
		{
			try
			{
				// While this flag is set, MarkElementAsChanged and SetIsChanged return at once, so
				// loading raises no events and marks nothing as changed.
				_deserializing = true;
				// Handlers are unbound so that _eventsBound becomes false. Otherwise BindEvents
				// would skip the new member objects made further down.
				UnbindEvents();
				string shortcut = reader.GetMandatoryAttribute("Shortcut");
				string typeName = reader.GetMandatoryAttribute("Type");
				Type foundType;
				try
				{
					// First the type name is tried as a loadable .NET type. Then it is looked up
					// in the caller's converter-type map. If both give null, a TypeLoadException
					// is thrown so that the catch below handles it like a load failure from
					// Type.GetType.
					foundType = Type.GetType(typeName);
					if(foundType == null)
					{
						foundType = typeConverterCoreTypes.GetValue(typeName);
						if(foundType == null)
						{
							// raise exception so it will handled below.
							throw new TypeLoadException(string.Format("Type specification '{0}' could not be loaded", typeName));
						}
					}
				}
				catch(TypeLoadException)
				{
					// An unresolved type becomes string and a warning is sent, so the project
					// still loads. The original type name survives only in the warning text, so
					// saving now would write System.String.
					foundType = typeof(string);
					var msg = new WarningMessage(MessageSourceConstants.ProjectIO,
												"DZ0005", true,
												"The type shortcut '{0}' has been reverted to System.String, because its original type '{1}' wasn't found among the loadable TypeConverters nor the imported enum types. Are you missing a type converter / .typeimports file?", shortcut, typeName);
					msg.AddCorrection("If the error is type converter related: don't save the project, close the EldeRia Pro designer, and place the correct type converter into a reachable TypeConverter folder, then re-load the project.", 1);
					msg.AddCorrection("If the error is enum/typeimports file related: don't save the project, close the EldeRia Pro designer, and place the correct .typeimports file into a reachable TypeConverter folder, then re-load the project.", 2);
					msg.AddCorrection("If the TypeConverters folder isn't defined yet in the project properties: define the AdditionalTypeConverters property in the project properties, save the project, close the EldeRia Pro designer, and place the correct .typeimports file or type converter dll into the AdditionalTypeConverter folder specified, re-load the project and correct the TypeShortcut with the correctly loaded type.", 3);
					MessageManagerSingleton.GetInstance().DispatchMessage(msg);
				}
				// A missing attribute gives 0. Values are stored directly, not through the
				// property setters, so they skip the negative check and the changed flag.
				_defaultLength = reader.GetOptionalAttribute("DefaultLength", s => System.Xml.XmlConvert.ToInt32(s), 0);
				_defaultPrecision = reader.GetOptionalAttribute("DefaultPrecision", s => System.Xml.XmlConvert.ToInt32(s), 0);
				_defaultScale = reader.GetOptionalAttribute("DefaultScale", s => System.Xml.XmlConvert.ToInt32(s), 0);
				// An empty TypeShortcut element has no child nodes, so the subtree is read only
				// when there may be a Defaults element. Other child elements are ignored.
				if(!reader.IsEmptyElement)
				{
					using(var subTreeReader = reader.GetSubtreeReader())
					{
						while(subTreeReader.ReadNext())
						{
							switch(subTreeReader.LocalName)
							{
								case "Defaults":
									DeserializeDefaults(subTreeReader);
									break;
							}
						}
					}
				}

				// New member objects are made with the values just read, instead of setting the
				// values on the old ones. This way the load raises no ValueChanged events.
				// BindEvents then attaches handlers to the new instances.
				_shortcut = new ValidatableMember<string, TypeShortcutChangeType>("Shortcut", TypeShortcutChangeType.Shortcut, _loggedErrors, shortcut);
				_representedType = new CommandifiedMember<Type, TypeShortcutChangeType>("RepresentedType", TypeShortcutChangeType.RepresentedType, _loggedErrors, foundType);
				BindEvents();
			}
			finally
			{
				_deserializing = false;
			}
		}

		/// <summary>
		/// Returns the TypeShortcutDefaultValue instance for the driver id specified. If no instance is specified, a different instance with default values is returned.
		/// </summary>
		/// <param name="driverID">The driver ID for which the default value is retrieved.</param>
		/// <returns></returns>
		public TypeShortcutDefaultValue GetDefaultValueForDriverID(string driverID)
		{
			// When the driver ID has no entry, a fresh instance is returned and is not stored.
			// Changing it has no effect unless the caller stores it, as SetDefaultValueForDriverId
			// does.
			return _defaultValuesPerDriverID.GetValue(driverID) ?? new TypeShortcutDefaultValue();
		}
		#endregion

		#region interface implementation for IFieldType

		/// <summary> Implementation of property KindOfType. </summary>
		public FieldTypeKind KindOfType
		{
			// Always DotNetType, whatever type is represented.
			get { return FieldTypeKind.DotNetType; }
		}

		/// <summary> Implementation of property TypeName. </summary>
		public string TypeName
		{
			get
			{
				// Example: shortcut "int" for System.Int32 gives "int (System.Int32)". ToString
				// and CompareTo use this text.
				string type = "<null>";
				if(this.RepresentedType != null)
				{
					type = this.RepresentedType.FullName;
				}
				return string.Format("{0} ({1})", this.Shortcut, type);
			}
		}

		/// <summary> Implementation of property FieldTypeForXml. </summary>
		public string FieldTypeForXml
		{
			// In XML, fields point to this shortcut by its shortcut string, not by its ID or its
			// type.
			get { return this.Shortcut; }
		}

		#endregion

		/// <summary> Returns the string this object represents when converted to a string.</summary>
		public override string ToString()
		{
			return this.TypeName;
		}


		/// <summary>
		/// Clones this instance. It will create a new instance which will not be a part of any project
		/// </summary>
		/// <returns></returns>
		internal TypeShortcut Clone()
		{
			// The copy keeps the same ID, and its default values are copied one by one through
			// TypeShortcutDefaultValue.Clone. The lengths are set through the property setters, so
			// a non-system copy with a nonzero length, precision or scale starts with its changed
			// flag set.
			return new TypeShortcut(this.Shortcut, this.RepresentedType, this.IsSystemTypeShortcut)
						{
							ID = this.ID,
							DefaultLength = this.DefaultLength,
							DefaultScale = this.DefaultScale,
							DefaultPrecision = this.DefaultPrecision,
							_defaultValuesPerDriverID = this.CloneDefaultValues()
						};
		}


		/// <summary>
		/// Sets the new default value into the collection for the driver id specified. If the default value specified is empty (null or empty string), the item is removed from the collection.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="alsoOnPkFields">If set to true, the default value will also be assigned to PK fields.</param>
		internal void SetDefaultValueForDriverId(string driverID, string defaultValue, bool alsoOnPkFields)
		{
			// Null or empty removes the entry. Removing a driver ID that has no entry does
			// nothing.
			if(string.IsNullOrEmpty(defaultValue))
			{
				_defaultValuesPerDriverID.Remove(driverID);
			}
			else
			{
				// An existing entry is changed in place, and the dictionary slot is then set so
				// that a new instance is stored too.
				TypeShortcutDefaultValue toStore = this.GetDefaultValueForDriverID(driverID);
				toStore.Value = defaultValue;
				toStore.AlsoOnPkFields = alsoOnPkFields;
				_defaultValuesPerDriverID[driverID] = toStore;
			}
			// The DefaultValues change type matches neither case in MarkElementAsChanged, so only
			// TypeName and HasBeenChanged are raised. The _isChanged flag is not touched.
			this.MarkElementAsChanged(TypeShortcutChangeType.DefaultValues);
		}


		/// <summary>
		/// Gets the change propagator work item if this element has changed.
		/// </summary>
		/// <returns></returns>
		internal WorkItemBase GetChangePropagatorWorkItem()
		{
			// The flag is reset before the work item is returned, so a second call with no new
			// edit returns null.
			if(_isChanged)
			{
				_isChanged = false;
				return new TypeShortcutChangePropagator(this);
			}
			return null;
		}


		/// <summary>
		/// Sets the defaults per driver. No field is set for the database -> value mapping if the value is null or empty string.
		/// </summary>
		/// <param name="newValues">The new values.</param>
		internal void SetDefaultsPerDriver(Dictionary<string, TypeShortcutDefaultValue> newValues)
		{
			if(newValues == null)
			{
				// Null empties the current dictionary in place. Any other value makes a new
				// dictionary that holds the same value instances, so later changes to those
				// instances show up in both maps. No change events are raised either way.
				_defaultValuesPerDriverID.Clear();
			}
			else
			{
				_defaultValuesPerDriverID = new Dictionary<string, TypeShortcutDefaultValue>(newValues);
			}
		}


		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged.RaiseEvent(this, propertyName);
		}
		

		/// <summary>
		/// Binds the events.
		/// </summary>
		private void BindEvents()
		{
			// The guard stops a handler from being added twice, which would report every member
			// change twice.
			if(!_eventsBound)
			{
				_shortcut.ValueChanged += _member_ValueChanged;
				_representedType.ValueChanged += _member_ValueChanged;
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events.
		/// </summary>
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				_shortcut.ValueChanged -= _member_ValueChanged;
				_representedType.ValueChanged -= _member_ValueChanged;
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Marks the element as changed.
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		private void MarkElementAsChanged(TypeShortcutChangeType typeOfChange)
		{
			// Returns during deserialization, so loading raises no PropertyChanged or
			// HasBeenChanged events.
			if(_deserializing)
			{
				return;
			}
			switch(typeOfChange)
			{
				case TypeShortcutChangeType.RepresentedType:
					this.OnPropertyChanged("RepresentedType");
					break;
				case TypeShortcutChangeType.Shortcut:
					this.OnPropertyChanged("Shortcut");
					break;
			}
			// TypeName is built from both Shortcut and RepresentedType, so it is always reported
			// as changed as well.
			this.OnPropertyChanged("TypeName");
			this.HasBeenChanged.RaiseEvent(this);
		}


		/// <summary>
		/// Internal version of the validate method. Doesn't need the arguments in the interface
		/// </summary>
		private bool Validate()
		{
			// The checks are combined with AND and none stops early, so one call logs every
			// problem it finds.
			bool toReturn = true;
			// validate represented type, mustn't be null
			if(this.RepresentedType == null)
			{
				toReturn = false;
				_loggedErrors.SetPropertyError("RepresentedType", "RepresentedType can't be null");
			}
			else
			{
				_loggedErrors.SetPropertyError("RepresentedType", string.Empty);
			}
			toReturn &= CoreUtils.Validate(_shortcut.MemberValue, _shortcut.MemberValue, _shortcut.ValidatorToUse, true, false, "Shortcut", _loggedErrors, false);
			// These three checks add no error text. They only matter for negative values that came
			// from XML.
			toReturn &= _defaultLength >= 0;
			toReturn &= _defaultPrecision >= 0;
			toReturn &= _defaultScale >= 0;
			// Example: precision 5 with scale 8 fails and logs an error on DefaultPrecision.
			// Precision 0 with scale 0 passes.
			if(_defaultPrecision < _defaultScale)
			{
				toReturn = false;
				_loggedErrors.SetPropertyError("DefaultPrecision", "Precision can't be smaller than scale");
			}
			else
			{
				_loggedErrors.SetPropertyError("DefaultPrecision", string.Empty);
			}
			return toReturn;
		}


		/// <summary>
		/// Deserializes the defaults per driver from the reader specified.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void DeserializeDefaults(System.Xml.XmlReader reader)
		{
			using(var subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					// Entries are added to whatever the dictionary already holds. A DriverID that
					// appears twice makes Dictionary.Add throw an ArgumentException.
					_defaultValuesPerDriverID.Add(subTreeReader.GetMandatoryAttribute("DriverID"),
												  new TypeShortcutDefaultValue()
													  {
														  Value = subTreeReader.GetMandatoryAttribute("Value"),
														  AlsoOnPkFields = subTreeReader.GetOptionalAttribute("AlsoOnPkFields", s => XmlConvert.ToBoolean(s), false)
													  });
				}
			}
		}


		/// <summary>
		/// Handles the ValueChanged event of the members below
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs{TypeShortcutChangeType, T}"/> instance containing the event data.</param>
		private void _member_ValueChanged<T>(object sender, MemberChangedEventArgs<TypeShortcutChangeType, T> e)
		{
			// One generic handler serves both the string member and the Type member. The change
			// type in the event args tells them apart.
			MarkElementAsChanged(e.TypeOfChange);
		}


		/// <summary>
		/// Sets the internal changed flag
		/// </summary>
		/// <param name="newValue"></param>
		void SetIsChanged(bool newValue)
		{
			// System shortcuts are never marked as changed, so they never produce a change
			// propagator work item.
			if(_deserializing || this.IsSystemTypeShortcut)
			{
				return;
			}
			_isChanged |= newValue;
		}


		/// <summary>
		/// Clones the default values.
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, TypeShortcutDefaultValue> CloneDefaultValues()
		{
			Dictionary<string, TypeShortcutDefaultValue> toReturn = new Dictionary<string, TypeShortcutDefaultValue>();
			foreach(KeyValuePair<string, TypeShortcutDefaultValue> pair in _defaultValuesPerDriverID)
			{
				// Each value is cloned, so changing the copy's default values leaves this
				// instance's values untouched.
				toReturn.Add(pair.Key, pair.Value.Clone());
			}
			return toReturn;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets a specific error for a designated column/property 
		/// </summary>
		public string this[string columnName]
		{
			// Returns what Validate last logged for the property, so errors show only after
			// IsValid has been read.
			get { return _loggedErrors[columnName]; }
		}


		/// <summary>
		/// Gets a message that describes any validation errors for this object.
		/// </summary>
		public string Error
		{
			get { return _loggedErrors.Error; }
		}


		/// <summary>
		/// begins an edit
		/// </summary>
		public void BeginEdit()
		{
			// These edit calls hand off to the container, which was built around this instance. It
			// needs DatabindingContainer to be set to keep bound lists in step.
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// cancels an edit
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// ends an edit
		/// </summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}
		#endregion

		#region implementation of IComparable
		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <returns>
		/// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj"/>. Zero This instance is equal to <paramref name="obj"/>. Greater than zero This instance is greater than <paramref name="obj"/>. 
		/// </returns>
		/// <param name="obj">An object to compare with this instance.</param>
		public int CompareTo(object obj)
		{
			IFieldType toCompare = obj as IFieldType;
			if(toCompare == null)
			{
				// Null and anything that is not an IFieldType sort before this instance.
				return -1;
			}
			// Compares the TypeName texts with culture-aware string comparison. For example, "int
			// (System.Int32)" sorts before "string (System.String)".
			return this.ToString().CompareTo(toCompare.ToString());
		}
		#endregion
	}
}
