/*
 * Models one field of a designer element as a set of undoable member wrappers whose ValueChanged
 * events all lead to MarkElementAsChanged. That method sets IsChanged and raises
 * FieldElementChanged, HasBeenChanged, IFieldElementCoreChanged and PropertyChanged, in that
 * order. Every constructor goes through InitClass, and DeserializeFromReader rebuilds the same
 * members from project XML, so handlers are unbound before members are replaced and bound again
 * afterwards. SerializeToWriter writes the matching XML and clears IsChanged, while Validate
 * checks name, sizes, flags and type into one error container that also answers IDataErrorInfo. A
 * relationship reference counter drives IsForeignKeyField, the " (FK)" suffix in FullName and the
 * self-removal of auto-created FK fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which is used to represent a single entity field
	/// </summary>
	[FilterPropertiesAttribute]
	public class FieldElement : IIdentifyingField, IFieldElementCore, IOutputSettingValuesTarget, IMappableField, INotifyPropertyChanged,
								INotifyAsChanged, INotifyAsRemoved, ISerializableToXml, IDataErrorInfo, IEditableObject
	{
		#region Class Member Declarations
		/// <summary>
		/// Raised when the field element has been changed as a whole
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<FieldElementChangeType, FieldElement>> FieldElementChanged;
		/// <summary>
		/// Raised when the field element has been changed as an IFieldElementCore instance.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>> IFieldElementCoreChanged;
		/// <summary>
		/// Required by INotifyPropertyChanged, raised when a single property has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised when the field element has been changed as a whole
		/// </summary>
		public event EventHandler HasBeenChanged;
		/// <summary>
		/// Required by INotifyAsRemoved, raised when the field has been set to removed
		/// </summary>
		public event EventHandler HasBeenRemoved;
		
		/// <summary>
		/// Backs SuppressEvents. While it is true, MarkElementAsChanged returns before setting
		/// IsChanged or raising any event. SetFieldIndexSilently relies on this to change
		/// FieldIndex without notifications.
		/// </summary>
		private CommandifiedMember<bool, GeneralPurposeChangeType> _suppressEvents;
		/// <summary>
		/// Wrapped like the other members so that changes raise ValueChanged. Unlike most members,
		/// it is created without the error container, both in InitClass and when read from XML.
		/// </summary>
		private CommandifiedMember<string, FieldElementChangeType> _description;
		/// <summary>
		/// Can be null, for example after loading a type name the project doesn't know. Validate
		/// then reports "FieldType is empty", and SerializeToWriter writes an empty Type attribute.
		/// </summary>
		private CommandifiedMember<IFieldType, FieldElementChangeType> _fieldType;
		private CommandifiedMember<bool, FieldElementChangeType> _isReadOnly;		// backing field for FieldReadOnly property
		private CommandifiedMember<bool, FieldElementChangeType> _isOptional;		// backing field for IsOptional property
		private CommandifiedMember<bool, FieldElementChangeType> _isPartOfIdentifyingFields;	// backing field for IsPartOfIdentifyingFields property
		private CommandifiedMember<bool, FieldElementChangeType> _isDiscriminator;	// backing field for IsDiscriminator property
		private CommandifiedMember<ParameterDirection, FieldElementChangeType> _direction;	// backing field for Direction property
		/// <summary>
		/// Name, MaxLength, Precision and Scale are the ValidatableMembers. Their ValidatorToUse is
		/// set through NameValidatorToUse and NumericValidatorToUse and is run by Validate through
		/// CoreUtils.Validate.
		/// </summary>
		private ValidatableMember<string, FieldElementChangeType> _name;
		private ValidatableMember<int, FieldElementChangeType> _maxLength;
		private ValidatableMember<int, FieldElementChangeType> _precision;
		private ValidatableMember<int, FieldElementChangeType> _scale;
		/// <summary>
		/// True only inside DeserializeFromReader, or while set through the Deserializing property.
		/// While it is set, OnPropertyChanged and MarkElementAsChanged do nothing, so replacing
		/// members doesn't mark the field as changed or notify editors.
		/// </summary>
		private bool _deserializing;
		/// <summary>
		/// Guards BindEvents and UnbindEvents so that handlers are attached at most once and
		/// detached only when attached. A second BindEvents call without an UnbindEvents in between
		/// is a no-op.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// Set by CreateCloneAsFkField, the internal IsAutoCreatedFkField setter or the
		/// IsAutoCreated XML attribute. It is a plain bool, so changing it raises no event.
		/// Together with the reference counter it decides whether
		/// MarkAsDereferencedFromFieldFieldRelationship removes the field.
		/// </summary>
		private bool _isAutoCreatedFkField;			// True for autocreated FK fields, false otherwise
		/// <summary>
		/// InitClass rejects a null owner and SetNewContainingElement ignores one, so through those
		/// paths it never becomes null.
		/// </summary>
		private CommandifiedMember<GroupableModelElement, GeneralPurposeChangeType> _containingElement;
		/// <summary>
		/// One container shared by the members created with it, by Validate's extra checks and by
		/// the IDataErrorInfo members, so Error and the indexer show whatever was last logged here.
		/// </summary>
		private ErrorContainer _loggedErrors;
		/// <summary>
		/// Receives BeginEdit, CancelEdit, EndEdit and the DatabindingContainer list. It is created
		/// with a reference to this instance.
		/// </summary>
		private EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// Holds the output settings for TargetElementType. It is written as a child element by
		/// SerializeToWriter, read back from the "OutputSettingValues" element, and used by
		/// GetAttributes and GetRealStringSettingValueWithMacrosResolved.
		/// </summary>
		private OutputSettingValuesContainer _outputSettingValues;
		// the following field is an integer to record how many times a field is used in field-field relationship objects when managed in one entity.
		// this results in an automatic FK field for TargetFields which are marked as read-only and for SourceFields which aren't part of the PK. 
		// This integer is updated from EntityRelationship.
		private CommandifiedMember<int, GeneralPurposeChangeType> _fieldFieldRelationshipRefCounter;
		// In the Editor, we have to edit both FieldElements for entities and caller-qualified entities. This means we need to have a back
		// reference from the FieldElement to the containing list it's in. When adding it to a field elements collection, the collection can
		// assign itself as the owning list. 
		private IList _containingList;

		// a value defined by the runtime framework code gen. It is used in the runtime framework to generate an optimized reader, which takes
		// an array of fields and will read the resultset using this array as read index. The fields have to be in resultset order, hence we need
		// to know for each field what their resultset order index is. This resultset order for each entity is defined during parsing by the data
		// access adapter. 
		private CommandifiedMember<int, FieldElementChangeType> _fieldIndex;
		#endregion
		

		#region Constructor and property defining methods
		/// <summary>
		/// CTor, will recommend nothing, but will take the size for each field
		/// </summary>
		/// <param name="containingElement">entity which is containing this field</param>
		/// <param name="targetElementType">Defines which type of target element this FieldElement object will be related to.</param>
		public FieldElement(GroupableModelElement containingElement, FrameworkSettingTargetElementType targetElementType)
		{
			// do the initing in a method so this can be re-run. 
			InitClass(containingElement, string.Empty, 0, 0, 0, string.Empty, false, false, null, false, ParameterDirection.Input, targetElementType);
		}


		/// <summary>
		/// CTor, taking the name of the field and the database catalog field instance. Will get the field type by passing fieldName to the 
		/// project using the FieldTypeProvider provided by the project.
		/// </summary>
		/// <param name="containingElement">Entity which is containing this field</param>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="target">Target for the field from which the char type as well as the max length is taken.</param>
		/// <param name="fieldType">Field type to use for the field</param>
		/// <param name="targetElementType">Defines which type of target element this FieldElement object will be related to.</param>
		/// <remarks>If you're using this cTor directly, use a <see cref="ValueTypeDefinition"/> as the type for <i>fieldType</i>.</remarks>
		internal FieldElement(GroupableModelElement containingElement, string fieldName, IProjectElementFieldMapTargetElement target, IFieldType fieldType, FrameworkSettingTargetElementType targetElementType)
		{
			// do the initing in a method so this can be re-run. 
			InitClass(containingElement, fieldName, target.TypeDefinition.Length, target.TypeDefinition.Precision, target.TypeDefinition.Scale, string.Empty,
					  target.IsNullable, (!target.TypeDefinition.RequiresInsertValue || target.IsIdentity || target.IsComputed), fieldType, target.IsPrimaryKey, target.Direction, targetElementType);
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">entity which is containing this field</param>
		/// <param name="name">Name of the Field</param>
		/// <param name="maxLength">Maxlength of the field</param>
		/// <param name="precision">the precision setting, used to display maxlength</param>
		/// <param name="scale">the scale setting, used to display maxlength</param>
		/// <param name="description">description of the field</param>
		/// <param name="isOptional">if true, indicates the field value is optional</param>
		/// <param name="isReadOnly">If true, indicates the field is read-only and the generator and codegenerator won't fill it.</param>
		/// <param name="fieldType">Type of the field</param>
		/// <param name="isPartOfIdentifyingFields">If true indicates this field is part of the identifying field(s) of the containing element</param>
		/// <param name="direction">The direction of this field.</param>
		/// <param name="targetElementType">Defines which type of target element this FieldElement object will be related to.</param>
		/// <remarks>If you're using this cTor directly, use a <see cref="ValueTypeDefinition"/> as the type for <i>fieldType</i>.</remarks>
		internal FieldElement(GroupableModelElement containingElement, string name, int maxLength, int precision, int scale, string description,
							  bool isOptional, bool isReadOnly, IFieldType fieldType, bool isPartOfIdentifyingFields, ParameterDirection direction,
							  FrameworkSettingTargetElementType targetElementType)
		{
			// do the initing in a method so this can be re-run. 
			InitClass(containingElement, name, maxLength, precision, scale, description, isOptional, isReadOnly, fieldType, isPartOfIdentifyingFields,
					  direction, targetElementType);
		}
		#endregion


		#region Public & overriden methods
		/// <summary>
		/// Overridden: Convert to a string.
		/// </summary>
		/// <returns>The full name of this FieldElement.</returns>
		public override string ToString()
		{
			// FullName appends " (FK)" while the relationship counter is above zero, so a field
			// named "Id" that one relationship uses shows as "Id (FK)".
			return this.FullName;
		}


		#region ISerializableToXml methods
		/// <summary>
		/// Serializes this object to the XML writer specified.
		/// </summary>
		/// <param name="serializer">Serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// write the element's name
			serializer.Writer.WriteStartElement(this.GetElementNameForXml());

			// write the attribute setting values
			serializer.Writer.WriteAttributeString("Name", this.Name);

			// Determine the correct read-write XML string based on the type of FieldType plus its value
			// write type value
			string typeValueToWrite = string.Empty;
			// A null field type writes Type="" rather than leaving out the attribute, because
			// DeserializeFromReader reads Type as mandatory. On reload, an empty or unknown name
			// that the project can't resolve gives warning DZ0013 and a null FieldType.
			if(this._fieldType.MemberValue != null)
			{
				typeValueToWrite = this._fieldType.MemberValue.FieldTypeForXml;
			}
			serializer.Writer.WriteAttributeString("Type", typeValueToWrite);

			// optional field attributes
			serializer.Writer.WriteOptionalAttributeString("IsReadOnly", this.IsReadOnly, XmlConvert.ToString(this.IsReadOnly));
			// Each flag and size goes through WriteOptionalAttributeString with its value and its
			// XmlConvert string. DeserializeFromReader reads the same attribute names with
			// GetOptionalAttribute, so a renamed attribute needs the same change there.
			serializer.Writer.WriteOptionalAttributeString("IsOptional", this.IsOptional, XmlConvert.ToString(this.IsOptional));
			serializer.Writer.WriteOptionalAttributeString("MaxLength", this.MaxLength, XmlConvert.ToString(this.MaxLength));
			serializer.Writer.WriteOptionalAttributeString("Precision", this.Precision, XmlConvert.ToString(this.Precision));
			serializer.Writer.WriteOptionalAttributeString("Scale", this.Scale, XmlConvert.ToString(this.Scale));
			// Stored under "IsPrimaryKey" although the property is IsPartOfIdentifyingFields. The
			// reader uses the same attribute name to fill _isPartOfIdentifyingFields.
			serializer.Writer.WriteOptionalAttributeString("IsPrimaryKey", this.IsPartOfIdentifyingFields, XmlConvert.ToString(this.IsPartOfIdentifyingFields));
			serializer.Writer.WriteOptionalAttributeString("IsDiscriminator", this.IsDiscriminator, XmlConvert.ToString(this.IsDiscriminator));
			// Written from the plain backing bool, because an auto-created FK field is otherwise
			// indistinguishable after a reload.
			serializer.Writer.WriteOptionalAttributeString("IsAutoCreated", this._isAutoCreatedFkField, XmlConvert.ToString(this._isAutoCreatedFkField));
			// The extra -1 matches the -1 that InitClass assigns and the -1 fallback the reader
			// uses when the FieldIndex attribute is missing.
			serializer.Writer.WriteOptionalAttributeString("FieldIndex", this.FieldIndex, XmlConvert.ToString(this.FieldIndex), -1);
			// Stored as its integer value and read back with XmlConvert.ToInt32 and a cast, so
			// ParameterDirection.Output is written as "2". A missing attribute reads back as
			// Input.
			if(this.Direction != ParameterDirection.Input)
			{
				// Input is the default, no need to write it
				serializer.Writer.WriteOptionalAttributeString("Direction", (int)this.Direction, XmlConvert.ToString((int)this.Direction));
			}
			// Tests the raw member value, so a null or empty description writes no element. When
			// reading, a missing Description element leaves the description as it was before
			// deserializing.
			if(!string.IsNullOrEmpty(this._description.MemberValue))
			{
				// The description goes into CDATA so newlines and markup characters survive, and
				// the reader uses ReadCDataElement to match. After the output settings and end
				// element are written, IsChanged is reset to false.
				serializer.Writer.WriteCDataElement("Description", this.Description);
			}
			
			// element values
			this._outputSettingValues.SerializeToWriter(serializer);
			
			// end element
			serializer.Writer.WriteEndElement();
			
			// mark ourselves as not changed anymore
			this.IsChanged = false;
		}
		
		
		/// <summary>
		/// Fills itself with data read from the reader specified. 
		/// </summary>
		/// <param name="reader">XmlReader to use as the data source</param>
		/// <param name="containingProject">The project which is the root of all data. This project can be asked for singleton classes instances needed.</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			// Any failure while reading, such as a missing mandatory attribute or an unparsable
			// boolean or number, is wrapped in an XmlReadException together with the reader's
			// outer XML. The finally block clears _deserializing in every case.
			try
			{
				// Set first so that no PropertyChanged or change events fire while members are
				// swapped for freshly read ones.
				this._deserializing = true;
				// The members below are replaced by new instances, so the handlers on the old ones
				// are detached first, and BindEvents at the end attaches them to the new ones. If
				// an exception escapes, BindEvents is skipped and _eventsBound stays false.
				this.UnbindEvents();
				
				// attributes
				this._name = new ValidatableMember<string, FieldElementChangeType>("Name", FieldElementChangeType.Name, this._loggedErrors, reader.GetMandatoryAttribute("Name"));
				
				// decide which field type it is
				string typeAttributeValue = reader.GetMandatoryAttribute("Type");
				// Looks up the stored type name in the project's catalog. A null result is not
				// fatal: the field still loads and Validate reports the empty type later.
				IFieldType fieldType = containingProject.GetFieldTypeInstance(typeAttributeValue);
				// The warning built for an unknown type uses the name already read above. Its
				// single correction, with priority 1, asks the message manager to navigate to the
				// containing element's editor.
				if(fieldType == null)
				{
					// warning: fieldtype couldn't be found in the project's catalog of field types. Log it as such
					var warning = new WarningMessage(this.FullNameWithContainer, "DZ0013", true, "Type '{0}' specified as FieldType for field '{1}' in element '{2}' couldn't be found: no ValueTypeDefinition nor TypeShortcut are known under this name.",
											typeAttributeValue, this.Name, this.ContainingElement.FullName );
					var correction = warning.AddCorrection(string.Format("Open containing element '{0}' in its editor and manually correct the field type of this field.",
																  this.ContainingElement.FullName),
														1,
														() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.ContainingElement.CreateSourceLocationDataObject()));
					MessageManagerSingleton.GetInstance().DispatchMessage(correction);
				}

				// Even a null type is wrapped, so every member exists when BindEvents runs at the
				// end of reading.
				this._fieldType = new CommandifiedMember<IFieldType, FieldElementChangeType>("FieldType", FieldElementChangeType.FieldType, _loggedErrors, fieldType);
				this._isReadOnly = new  CommandifiedMember<bool, FieldElementChangeType>("IsReadOnly", FieldElementChangeType.IsReadOnly, _loggedErrors, reader.GetOptionalAttribute<bool>("IsReadOnly", s => XmlConvert.ToBoolean(s)));
				this._isOptional = new  CommandifiedMember<bool, FieldElementChangeType>("IsOptional", FieldElementChangeType.IsOptional, _loggedErrors, reader.GetOptionalAttribute<bool>("IsOptional", s => XmlConvert.ToBoolean(s)));
				this._maxLength = new  ValidatableMember<int, FieldElementChangeType>("MaxLength", FieldElementChangeType.MaxLength, _loggedErrors, reader.GetOptionalAttribute<int>("MaxLength", s => XmlConvert.ToInt32(s)));
				this._precision = new  ValidatableMember<int, FieldElementChangeType>("Precision", FieldElementChangeType.Precision, _loggedErrors, reader.GetOptionalAttribute<int>("Precision", s => XmlConvert.ToInt32(s)));
				this._scale = new  ValidatableMember<int, FieldElementChangeType>("Scale", FieldElementChangeType.Scale, _loggedErrors, reader.GetOptionalAttribute<int>("Scale", s => XmlConvert.ToInt32(s)));
				this._isPartOfIdentifyingFields = new CommandifiedMember<bool, FieldElementChangeType>("IsPartOfIdentifyingFields", FieldElementChangeType.IsPartOfIdentifyingFields, this._loggedErrors, reader.GetOptionalAttribute<bool>("IsPrimaryKey", s => XmlConvert.ToBoolean(s)));
				this._isDiscriminator = new CommandifiedMember<bool, FieldElementChangeType>("IsDiscriminator", FieldElementChangeType.IsDiscriminator, this._loggedErrors, reader.GetOptionalAttribute<bool>("IsDiscriminator", s => XmlConvert.ToBoolean(s)));
				// Falls back to Input when absent, mirroring SerializeToWriter, which omits Input.
				// Like the description, Direction is created without the error container.
				this._direction = new CommandifiedMember<ParameterDirection, FieldElementChangeType>("Direction", FieldElementChangeType.Direction, reader.GetOptionalAttribute<ParameterDirection>("Direction", s => (ParameterDirection)XmlConvert.ToInt32(s), ParameterDirection.Input));
				// The plain flag is read straight into the field, without a wrapper or event.
				this._isAutoCreatedFkField = reader.GetOptionalAttribute<bool>("IsAutoCreated", s => XmlConvert.ToBoolean(s));
				// Falls back to -1 when absent. The reference counter, containing element and
				// output settings container are not replaced here, so BindEvents later reattaches
				// the counter's handler to the existing instance.
				this._fieldIndex = new CommandifiedMember<int, FieldElementChangeType>("FieldIndex", FieldElementChangeType.FieldIndex, this._loggedErrors, reader.GetOptionalAttribute<int>("FieldIndex", s => XmlConvert.ToInt32(s), -1));
				
				// elements, only if not an empty element
				if(!reader.IsEmptyElement)
				{
					// The subtree reader keeps the loop inside this field's element. Element names
					// the switch doesn't know are skipped.
					using(XmlReader subtreeReader = reader.GetSubtreeReader())
					{
						while(subtreeReader.ReadNext())
						{
							// read all elements until we're out of scope into other elements
							switch(subtreeReader.LocalName)
							{
								case "Description":
									// Replaces the description member entirely. BindEvents later
									// hooks up this new instance.
									this._description = new CommandifiedMember<string, FieldElementChangeType>("Description", FieldElementChangeType.Description, subtreeReader.ReadCDataElement());
									break;
								case "OutputSettingValues":
									// The existing container fills itself from the same subtree
									// reader rather than being replaced.
									this._outputSettingValues.DeserializeFromReader(subtreeReader);
									break;
							}	// end switch
						}	// end while 
					}	// end using
				}		// end if

				// Runs only on success and attaches handlers to all the members created above.
				this.BindEvents();
			}
			catch(Exception ex)
			{
				// ReadOuterXml is taken from the reader at its current position, so the exception
				// carries the XML being read when the failure happened.
				throw new XmlReadException(reader.ReadOuterXml(), ex);
			}
			finally
			{
				this._deserializing = false;
			}
		}
		#endregion


		/// <summary>
		/// Clones the current FieldElement instance with the name specified. The clone created will have no relation with this instance
		/// and can freely be put around. A clone will not have AutoCreatedFK on as that can only be set with the internal method CreateCloneAsFKField.
		/// </summary>
		/// <returns>a clone of the current instance, as a new instance</returns>
		public FieldElement Clone(GroupableModelElement containingElement, string name)
		{
			// Copies name, sizes, description, flags, type, direction and target type through the
			// full constructor. IsDiscriminator starts at false, FieldIndex at -1 and the
			// relationship counter at 0. Output settings come from a new container for the same
			// TargetElementType, not from this one's values.
			return new FieldElement(containingElement, name, this.MaxLength, this.Precision, this.Scale, this.Description, 
									this.IsOptional, this.IsReadOnly, this.FieldType, this.IsPartOfIdentifyingFields, this.Direction, this.TargetElementType);
		}


		/// <summary>
		///  Marks this element as 'removed'
		/// </summary>
		public void MarkAsRemoved()
		{
			// Only raises HasBeenRemoved. Removal from a list or owner is left to the handlers or,
			// for auto-created FK fields, to MarkAsDereferencedFromFieldFieldRelationship.
			this.HasBeenRemoved.RaiseEvent(this);
		}
		#endregion


		#region Internal methods
		/// <summary>
		/// Set a new Containing element. Used by the FieldElements collections to set a new owner for that element without unassigning it first.
		/// This method is not meant to be directly used.
		/// </summary>
		/// <param name="newContainingElement">New containing element.</param>
		internal void SetNewContainingElement(GroupableModelElement newContainingElement)
		{
			// A null owner is ignored and the current one is kept.
			if(newContainingElement == null)
			{
				return;
			}
			// BindEvents attaches no handler to _containingElement, so a change of owner raises no
			// FieldElement change event and doesn't set IsChanged.
			this._containingElement.MemberValue = newContainingElement;
		}


		/// <summary>
		/// Creates a clone of this instance as an auto-created field element for a FK field. 
		/// </summary>
		/// <param name="containingElement">The element this field element is part of.</param>
		/// <param name="name">Name of the clone.</param>
		/// <returns>ready to use foreign field element.</returns>
		internal FieldElement CreateCloneAsFkField(GroupableModelElement containingElement, string name)
		{
			// Uses Clone, so discriminator, field index and counter start from their defaults.
			FieldElement toReturn = this.Clone(containingElement, name);
			// Set directly before the property setters below. The clone's handlers are already
			// bound by its constructor, so those setters raise change events on the clone.
			toReturn._isAutoCreatedFkField = true;
			// autocreated FK fields are never part of the PK. 
			toReturn.IsPartOfIdentifyingFields = false;
			// autocreated FK fields are never read-only.
			toReturn.IsReadOnly = false;
			// For example, cloning a read-only PK field "Id" gives a field that is neither
			// read-only nor part of the PK and is flagged as auto-created.
			return toReturn;
		}


		/// <summary>
		/// Binds all the eventhandlers required
		/// </summary>
		internal void BindEvents()
		{
			// Every FieldElementChangeType member routes to the generic _member_ValueChanged. The
			// counter gets its own handler because its change type is GeneralPurposeChangeType and
			// has to be translated into an IsForeignKeyField change.
			if(!this._eventsBound)
			{
				this._name.ValueChanged += this._member_ValueChanged;
				this._description.ValueChanged += this._member_ValueChanged;
				this._fieldType.ValueChanged += this._member_ValueChanged;
				this._isOptional.ValueChanged += this._member_ValueChanged;
				this._isReadOnly.ValueChanged += this._member_ValueChanged;
				this._maxLength.ValueChanged += this._member_ValueChanged;
				this._precision.ValueChanged += this._member_ValueChanged;
				this._scale.ValueChanged += this._member_ValueChanged;
				this._isPartOfIdentifyingFields.ValueChanged += this._member_ValueChanged;
				this._isDiscriminator.ValueChanged += this._member_ValueChanged;
				this._direction.ValueChanged += this._member_ValueChanged;
				this._fieldIndex.ValueChanged += this._member_ValueChanged;
				this._fieldFieldRelationshipRefCounter.ValueChanged += this._fieldFieldRelationshipRefCounter_ValueChanged;
				this._eventsBound = true;
			}
		}
		
		
		/// <summary>
		/// Unbinds all the eventhandlers previously bound by BindEvents
		/// </summary>
		internal void UnbindEvents()
		{
			// Mirrors BindEvents member for member and also calls UnbindFromElementChanged and
			// UnbindFromElementRemoved on the field-type member.
			if(this._eventsBound)
			{
				this._name.ValueChanged -= this._member_ValueChanged;
				this._description.ValueChanged -= this._member_ValueChanged;
				this._fieldType.ValueChanged -= this._member_ValueChanged;
				this._isOptional.ValueChanged -= this._member_ValueChanged;
				this._isReadOnly.ValueChanged -= this._member_ValueChanged;
				this._maxLength.ValueChanged -= this._member_ValueChanged;
				this._precision.ValueChanged -= this._member_ValueChanged;
				this._scale.ValueChanged -= this._member_ValueChanged;
				this._isPartOfIdentifyingFields.ValueChanged -= this._member_ValueChanged;
				this._isDiscriminator.ValueChanged -= this._member_ValueChanged;
				this._direction.ValueChanged -= this._member_ValueChanged;
				this._fieldIndex.ValueChanged -= this._member_ValueChanged;
				this._fieldFieldRelationshipRefCounter.ValueChanged -= this._fieldFieldRelationshipRefCounter_ValueChanged;
				this._fieldType.UnbindFromElementChanged();
				this._fieldType.UnbindFromElementRemoved();
				this._eventsBound = false;
			}
		}
		

		/// <summary>
		/// Marks this field element as assigned to a fieldField relationship
		/// </summary>
		internal void MarkAsAssignedToFieldFieldRelationship()
		{
			// Each relationship use adds one. Going from 0 to 1 makes IsForeignKeyField true, and
			// through the counter's handler raises IsForeignKeyField and Name notifications unless
			// events are suppressed.
			this._fieldFieldRelationshipRefCounter.MemberValue ++;
		}


		/// <summary>
		/// Marks this field element as dereferenced to a fieldField relationship
		/// </summary>
		internal void MarkAsDereferencedFromFieldFieldRelationship()
		{
			// A decrement at zero would give -1 and is clamped back to 0 by the next check, so the
			// counter never stays negative.
			this._fieldFieldRelationshipRefCounter.MemberValue--;
			if(this._fieldFieldRelationshipRefCounter.MemberValue < 0)
			{
				this._fieldFieldRelationshipRefCounter.MemberValue = 0;
			}
			// For example, an auto-created FK field used by one relationship goes from 1 to 0, and
			// if it isn't part of the PK, HasBeenRemoved is raised and the field leaves its list.
			// PK fields and fields that weren't auto-created stay, even at 0.
			if((this._fieldFieldRelationshipRefCounter.MemberValue == 0) && this._isAutoCreatedFkField && !this.IsPartOfIdentifyingFields)
			{
				// this field is no longer required in this entity, and shouldn't be part of the entity definition anymore. 
				// So make this field be removed, and remove it ourselves from the collection it's in. 
				this.MarkAsRemoved();
				// Without a ContainingList, only the event is raised and the field stays wherever
				// it is held.
				if(this._containingList!=null)
				{
					this._containingList.Remove(this);
				}
			}
		}


		/// <summary>
		/// Silently sets the fieldindex, so there's no notification and markelementaschanged won't be called. 
		/// Called by the code gen. 
		/// </summary>
		/// <param name="newFieldIndex">The new field index.</param>
		internal void SetFieldIndexSilently(int newFieldIndex)
		{
			// Saves the current flag and restores it afterwards, so a caller that has already
			// suppressed events keeps suppression after this returns. The FieldIndex setter still
			// clamps values below -1.
			bool oldSuppressEventsValue = this.SuppressEvents;
			this.SuppressEvents = true;
			this.FieldIndex = newFieldIndex;
			this.SuppressEvents = oldSuppressEventsValue;
		}
		#endregion


		#region Protected methods
		/// <summary>
		/// Validates this instance.
		/// </summary>
		protected bool Validate()
		{
			// Passing null means no message is dispatched. It also means the discriminator
			// read-only check below is applied.
			return Validate(null);
		}


		/// <summary>
		/// Validates this instance, and if the validate fails and goLocationFunc isn't null, a message is send to the MessageManager to show this error
		/// to the user.
		/// </summary>
		/// <param name="goLocationFunc">The go location func.</param>
		protected internal virtual bool Validate(Action goLocationFunc)
		{
			// Combined with &= so that every check runs and logs its error even after an earlier
			// one failed. For example, an invalid name and a PK field marked optional both end up
			// in _loggedErrors.
			bool toReturn = true;

			// Check all validatablemembers individually
			toReturn &= CoreUtils.Validate<string>(this._name.MemberValue, this._name.MemberValue, this._name.ValidatorToUse, false, false, "Name", this._loggedErrors, false);
			toReturn &= CoreUtils.Validate<int>(this._maxLength.MemberValue, this._maxLength.MemberValue, this._maxLength.ValidatorToUse, false, false, "MaxLength", this._loggedErrors, false);
			toReturn &= CoreUtils.Validate<int>(this._precision.MemberValue, this._precision.MemberValue, this._precision.ValidatorToUse, false, false, "Precision", this._loggedErrors, false);
			toReturn &= CoreUtils.Validate<int>(this._scale.MemberValue, this._scale.MemberValue, this._scale.ValidatorToUse, false, false, "Scale", this._loggedErrors, false);

			// The checks below set their errors themselves, so the ones an earlier validation logged are removed first.
			foreach(string propertyName in new[] { "IsOptional", "FieldType", "IsDiscriminator", "IsReadOnly" })
			{
				this._loggedErrors.SetPropertyError(propertyName, string.Empty);
			}

			// Check on the two bool flags.
			if(this.IsPartOfIdentifyingFields && this.IsOptional)
			{
				toReturn = false;
				this._loggedErrors.SetPropertyError("IsOptional", "A field which is part of the identifying fields can't be optional");
			}
			
			if(this._fieldType.MemberValue == null)
			{
				this._loggedErrors.SetPropertyError("FieldType", "FieldType is empty");
				toReturn = false;
			}
			else
			{
				// Only ValueTypeDefinition types get the nested optional check, and other
				// IFieldType implementations pass it. A value type whose fields are A (optional)
				// and B (required) makes an optional field invalid. If all fields are optional, or
				// there are none, since All is true on an empty set, optional is allowed.
				ValueTypeDefinition vtd = this._fieldType.MemberValue as ValueTypeDefinition;
				if(vtd != null)
				{
					// check whether all fields of the ValueTypeDefinition instance are optional. If so, this (i.e. optional) is allowed. If they're not,
					// the IsOptional flag for this field must be false. 
					if(!vtd.Fields.All(f => f.IsOptional) && this.IsOptional)
					{
						this._loggedErrors.SetPropertyError("IsOptional", "IsOptional is true, however at least one of the fields in the ValueTypeDefinition set as FieldType isn't optional, so this field can't be optional either");
						toReturn = false;
					}
				}
			}


			// A discriminator field is valid only inside an EntityDefinition and only when the
			// entity lists it among its potential discriminator fields.
			if(this._isDiscriminator.MemberValue)
			{
				// only entity definitions can have a discriminator field
				EntityDefinition containingEntity = this._containingElement.MemberValue as EntityDefinition;
				if(containingEntity == null)
				{
					toReturn = false;
					this._loggedErrors.SetPropertyError("IsDiscriminator", "A field can only be marked as a discriminator field if it's part of an entity definition");
				}
				else
				{
					// field should not be an auto-generated FK field, and it should not be an optional field. These conditions are evaluated in
					// GetPotentialDiscriminatorFields
					List<IFieldElementCore> potentialFields = containingEntity.GetPotentialDiscriminatorFields();
					// The entity's GetPotentialDiscriminatorFields decides membership, so the
					// rules for type, optionality and auto-created fields live there, not here.
					if(!potentialFields.Contains(this))
					{
						toReturn = false;
						this._loggedErrors.SetPropertyError("IsDiscriminator", "The field is marked as a discriminator field for its containing entity however it's type or other properties (IsOptional, IsReadOnly) conflict with this.");
					}
				}

				// field should be read-only
				if(!this._isReadOnly.MemberValue && goLocationFunc == null)
				{
					toReturn = false;
					this._loggedErrors.SetPropertyError("IsReadOnly", "A field which is a discriminator field has to be marked as read-only");
				}
			}

			// On failure with a navigation action, one error message lists all logged errors, one
			// per line. It offers two corrections: priority 1 runs goLocationFunc, priority 2
			// removes this field from the containing element's Fields.
			if(!toReturn && goLocationFunc != null)
			{
				// send a message
				MessageManagerSingleton.GetInstance().DispatchMessage(new ErrorMessage(this.FullNameWithContainer, true, 
																					   "The {0} '{1}' has the following errors:\n{2}", 
																					   this.GetElementNameForXml().ToLowerInvariant(), this.FullNameWithContainer,
																					   this._loggedErrors.ConvertToNewLineDelimitedList(true)).
																	AddCorrection("Open containing element '{0}' in its editor and manually correct the errors.".AsFormatted(this.ContainingElement.FullName), 1, goLocationFunc).
																	AddCorrection("Remove {0} '{1}' from containing element '{2}'.".AsFormatted(this.GetElementNameForXml().ToLowerInvariant(), this.FullName, this.ContainingElement.FullName), 2, () => this.ContainingElement.Fields.Remove(this)));
			}
			// True only if every check above passed.
			return toReturn;
		}


		/// <summary>
		/// Gets the name of the element in Xml.
		/// </summary>
		/// <returns>
		/// Name of the element, used for serialization and is also a xml verification method.
		/// </returns>
		protected internal virtual string GetElementNameForXml()
		{
			// Used both as the XML element name in SerializeToWriter and, lowercased, in
			// Validate's error text, so an override changes both.
			return "Field";
		}

		
		/// <summary>
		/// Fires the needed events after setting the propertyName's value
		/// </summary>
		/// <param name="propertyName">changed property name, without Changed</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Only deserialization silences this. SuppressEvents is checked earlier, in
			// MarkElementAsChanged.
			if(!this._deserializing)
			{
				this.PropertyChanged.RaiseEvent(this, propertyName);
			}
		}

		
		/// <summary>
		/// Sets the IsChanged flag of this object to true and raises the HasBeenChanged event, as well as the property change events for the member changed.
		/// </summary>
		/// <param name="eventArgs">the event args containing the old value and new value of the property, as well as which property it was.</param>
		private void MarkElementAsChanged<TValue>(MemberChangedEventArgs<FieldElementChangeType, TValue> eventArgs)
		{
			// Either flag stops the whole chain: IsChanged keeps its value and none of the events
			// fire.
			if(this._deserializing || this.SuppressEvents)
			{
				return;
			}

			// mark ourselves as changed
			this.IsChanged = true;
			// Raised for every change type before the type-specific notifications below.
			this.FieldElementChanged.RaiseEvent(this, new ElementChangedEventArgs<FieldElementChangeType, FieldElement>(eventArgs.TypeOfChange, this));
			this.HasBeenChanged.RaiseEvent(this);

			// Description, IsOptional and Direction changes raise only PropertyChanged. All other
			// cases also raise IFieldElementCoreChanged first.
			switch(eventArgs.TypeOfChange)
			{
				case FieldElementChangeType.Description:
					this.OnPropertyChanged("Description");
					break;
				case FieldElementChangeType.FieldType:
					// Raised whether or not the type instance actually changed, before the
					// same-instance test below.
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.FieldType);
					IFieldType originalFieldType = eventArgs.OriginalValue as IFieldType;
					// When the original and new values are equal, the field type object itself
					// reported a change. Only a changed Name or Fields leads to a FieldType
					// PropertyChanged, and any other same-instance change stops after
					// IFieldElementCoreChanged.
					if(GeneralUtils.ValuesAreEqual(eventArgs.OriginalValue, eventArgs.NewValue) && (originalFieldType != null))
					{
						// it's the same. the most logical event is that it changed. Find out what property it is by checking
						switch(originalFieldType.LastChangedProperty)
						{
							case "Name":
							case "Fields":
								// it's the fields collection of a ValueTypeDefinition, which has changed. Notify our parent about that change through OnPropertyChanged
								this.OnPropertyChanged("FieldType");
								break;
						}
						break;
					}
					// Reached when the field now refers to a different type, so listeners always
					// hear about it.
					this.OnPropertyChanged("FieldType");
					break;
				case FieldElementChangeType.IsForeignKeyField:
					// Reached through the counter's handler. It fires on every count change, such
					// as 1 to 2, not only when IsForeignKeyField flips.
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.IsForeignKeyField);
					// Both IsForeignKeyField and partly Name are affected, so we trigger both events for one change.
					this.OnPropertyChanged("IsForeignKeyField");
					// Name is raised as well because FullName gains or loses the " (FK)" suffix
					// when the counter crosses zero.
					this.OnPropertyChanged("Name");
					break;
				case FieldElementChangeType.IsOptional:
					this.OnPropertyChanged("IsOptional");
					break;
				case FieldElementChangeType.IsReadOnly:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.IsReadOnly);
					this.OnPropertyChanged("IsReadOnly");
					break;
				case FieldElementChangeType.Name:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.Name);
					this.OnPropertyChanged("Name");
					break;
				case FieldElementChangeType.MaxLength:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.MaxLength);
					this.OnPropertyChanged("MaxLength");
					break;
				case FieldElementChangeType.Precision:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.Precision);
					this.OnPropertyChanged("Precision");
					break;
				case FieldElementChangeType.Scale:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.Scale);
					this.OnPropertyChanged("Scale");
					break;
				case FieldElementChangeType.IsDiscriminator:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.IsDiscriminator);
					this.OnPropertyChanged("IsDiscriminator");
					break;
				case FieldElementChangeType.Direction:
					this.OnPropertyChanged("Direction");
					break;
				case FieldElementChangeType.IsPartOfIdentifyingFields:
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.IsPartOfIdentifyingFields);
					// Setting the PK flag to true also assigns IsOptional = false, which goes
					// through the optional member's own ValueChanged route. Clearing the PK flag
					// leaves IsOptional as it was.
					this.OnPropertyChanged("IsPartOfIdentifyingFields");
					// Aside from setting itself, this method also mutates IsOptional. So we have to trigger its PropertyChanged
					// event handlers by hand:
					if(this.IsPartOfIdentifyingFields)
						this.IsOptional = false;
					break;
				case FieldElementChangeType.FieldIndex:
					// Raised only when events aren't suppressed, so SetFieldIndexSilently produces
					// neither of these.
					this.MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType.FieldIndex);
					this.OnPropertyChanged("FieldIndex");
					break;
			}
		}

		
		/// <summary>
		/// Raises the IFieldElementCoreChanged event for the type of change specified.
		/// </summary>
		private void MarkElementAsChangedForIFieldElementCore(IFieldElementCoreChangeType typeOfChange)
		{
			// Carries only the change type and this instance, not the old or new values.
			this.IFieldElementCoreChanged.RaiseEvent(this, new ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>(typeOfChange, this));
		}
		#endregion


		#region Private methods


		/// <summary>
		/// Inits the class.
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="name">Name of the Field</param>
		/// <param name="maxLength">Maxlength of the field</param>
		/// <param name="precision">the precision setting, used to display maxlength</param>
		/// <param name="scale">the scale setting, used to display maxlength</param>
		/// <param name="description">the description.</param>
		/// <param name="isOptional">if set to <c>true</c> [is optional].</param>
		/// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
		/// <param name="fieldType">Type of the field.</param>
		/// <param name="isPartOfIdentifyingFields">if set to <c>true</c> [is part of identifying fields].</param>
		/// <param name="direction">The direction.</param>
		/// <param name="targetElementType">Type of the target element.</param>
		private void InitClass(GroupableModelElement containingElement, string name, int maxLength, int precision, int scale, string description,
							  bool isOptional, bool isReadOnly, IFieldType fieldType, bool isPartOfIdentifyingFields, ParameterDirection direction,
							  FrameworkSettingTargetElementType targetElementType)
		{
			// A null owner throws before any member is created. _loggedErrors is created before
			// every member that takes it, and BindEvents needs all members to exist.
			ArgumentVerifier.CantBeNull(containingElement, "containingElement");
			this._containingElement = new CommandifiedMember<GroupableModelElement, GeneralPurposeChangeType>("ContainingElement", GeneralPurposeChangeType.Undefined, containingElement);
			this._loggedErrors = new ErrorContainer("This field has some invalid properties");
			// The container gets this instance so it can act on it during editing.
			this._editableObjectContainer = new EditableObjectDataContainer(this);
			this._name = new ValidatableMember<string, FieldElementChangeType>("Name", FieldElementChangeType.Name, this._loggedErrors, name);
			this._maxLength = new ValidatableMember<int, FieldElementChangeType>("MaxLength", FieldElementChangeType.MaxLength, this._loggedErrors, maxLength);
			this._precision = new ValidatableMember<int, FieldElementChangeType>("Precision", FieldElementChangeType.Precision, this._loggedErrors, precision);
			this._scale = new ValidatableMember<int, FieldElementChangeType>("Scale", FieldElementChangeType.Scale, this._loggedErrors, scale);
			// Description and Direction are created without the error container, unlike the other
			// members.
			this._description = new CommandifiedMember<string, FieldElementChangeType>("Description", FieldElementChangeType.Description, description);
			this._isOptional = new CommandifiedMember<bool, FieldElementChangeType>("IsOptional", FieldElementChangeType.IsOptional, this._loggedErrors, isOptional);
			this._isReadOnly = new CommandifiedMember<bool, FieldElementChangeType>("IsReadOnly", FieldElementChangeType.IsReadOnly, this._loggedErrors, isReadOnly);
			this._fieldType = new CommandifiedMember<IFieldType, FieldElementChangeType>("FieldType", FieldElementChangeType.FieldType, this._loggedErrors, fieldType);
			this._isPartOfIdentifyingFields = new CommandifiedMember<bool, FieldElementChangeType>("IsPartOfIdentifyingFields", FieldElementChangeType.IsPartOfIdentifyingFields, this._loggedErrors, isPartOfIdentifyingFields);
			// Discriminator always starts false, because no constructor takes it. It can only come
			// from the property or from XML.
			this._isDiscriminator = new CommandifiedMember<bool, FieldElementChangeType>("IsDiscriminator", FieldElementChangeType.IsDiscriminator, this._loggedErrors, false);
			this._direction = new CommandifiedMember<ParameterDirection,FieldElementChangeType>("Direction", FieldElementChangeType.Direction, direction);
			// The output settings are tied to the target element type, which TargetElementType
			// reports back, and their ContainingElement is this field.
			this._outputSettingValues = new OutputSettingValuesContainer(targetElementType) {ContainingElement = this};
			// Starts at 0, so a new field is not an FK field and FullName has no suffix.
			this._fieldFieldRelationshipRefCounter = new CommandifiedMember<int, GeneralPurposeChangeType>("FieldFieldrelationshipRefCounter", GeneralPurposeChangeType.Undefined, 0);
			// -1 is the "not assigned" value, the same value the FieldIndex setter clamps to and
			// that SerializeToWriter treats specially.
			this._fieldIndex = new CommandifiedMember<int, FieldElementChangeType>("FieldIndex", FieldElementChangeType.FieldIndex, this._loggedErrors, -1);
			this._suppressEvents = new CommandifiedMember<bool, GeneralPurposeChangeType>("SuppressEvents", GeneralPurposeChangeType.Undefined, false);
			this._isAutoCreatedFkField = false;

			// Called last because BindEvents subscribes to every member created above.
			this.BindEvents();
		}

		
		/// <summary>
		/// Handles the ValueChanged event of the _fieldFieldRelationshipRefCounter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs{GeneralPurposeChangeType,System.Int32}"/> instance containing the event data.</param>
		private void _fieldFieldRelationshipRefCounter_ValueChanged(object sender, MemberChangedEventArgs<GeneralPurposeChangeType, int> e)
		{
			// Turns the counter change into an IsForeignKeyField change carrying the old and new
			// counts, for example 0 and 1, so MarkElementAsChanged can handle it like any member
			// change.
			this.MarkElementAsChanged(new MemberChangedEventArgs<FieldElementChangeType, int>(FieldElementChangeType.IsForeignKeyField,
																	e.OriginalValue, e.NewValue));
		}
		

		/// <summary>
		/// Handles the ValueChanged event of the _member control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs{FieldElementChangeType,TValue}"/> instance containing the event data.</param>
		private void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<FieldElementChangeType, TValue> e)
		{
			// TValue is inferred per member at subscription, so this one method serves string,
			// int, bool, IFieldType and ParameterDirection members.
			this.MarkElementAsChanged(e);
		}
		#endregion


		#region IOutputSettingValuesTarget Members

		/// <summary>
		/// Gets the additional interfaces sepcifically requested for this target element. These interfaces, displayed as their fully qualified name, will be 
		/// added after the interfaces field element always have. They can be added using the OutputSettingValues container of the target element. 
		/// </summary>
		/// <param name="containingProject">The containing project. Is used to load singleton classes like fieldtypes etc. from the project.</param>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			// Always a new empty list, so field elements add no interfaces of their own.
			return new List<string>();
		}
		

		/// <summary>
		/// Gets the additional namespaces sepcifically requested for this target element. These namespaces will be added to the list of namespaces which are
		/// used in the file(s) containing this target element. 
		/// </summary>
		/// <param name="containingProject">The containing project. Is used to load singleton classes like fieldtypes etc. from the project.</param>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			// Always a new empty list, so field elements add no namespaces.
			return new List<string>();
		}


		/// <summary>
		/// Gets the attributes for this target element. Is used during generation if an output generator wants to know the attributes generated for an element by the
		/// template engine. Implementors should simply return their OutputSettingValues as List of strings. 
		/// </summary>
		/// <param name="containingProject">The containing project. Is used to load singleton classes like fieldtypes etc. from the project.</param>
		/// <returns>
		/// A collection of strings, containing all attributes for this target element.
		/// </returns>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			// Attributes from the output settings go through two passes: name macros, then length,
			// precision and scale macros filled with the current MaxLength, Precision and Scale.
			IEnumerable<string> toReturn = this._outputSettingValues.GetRealAttributes(containingProject);
			// convert macros
			// get group name. If containingelement == null, we have to return empty string. 
			string groupName = this.ContainingElement == null ? string.Empty : this.ContainingElement.GroupName;
			string containerName = this.ContainingElement == null ? string.Empty : this.ContainingElement.Name;
			toReturn = ApplicationUtils.ConvertNameMacrosToRealValues(toReturn,this.Name, groupName, this.FullName, containerName);
			// now the length,precision,scale
			return ApplicationUtils.ConvertLengthPrecisionScaleMacrosToRealValues(toReturn, this.MaxLength, this.Precision, this.Scale);
		}


		/// <summary>
		/// Gets the real setting value with any occurrence of macro's replaced with their corresponding value. 
		/// Similar to OutputSettingValuesContainer.GetRealStringSettingValue and OutputSettingValuesContainer.GetRealStringSettingValueWithMacroResolved. 
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>
		/// The value or empty if the value is empty.
		/// </returns>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			// A missing setting becomes an empty string before macro conversion.
			string value = this._outputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty;
			// The container-name macro gets an empty string here, while GetAttributes passes the
			// containing element's Name.
			return ApplicationUtils.ConvertNameMacrosToRealValuesForString(value, this.ContainingElement.GroupName, this.Name, this.FullName, string.Empty);
		}
		#endregion


		#region IDataErrorInfo members
		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		/// <returns>An error message indicating what is wrong with this object. The default is an empty string ("")."/>.</returns>
		public string Error
		{
			get
			{
				// Reflects whatever the validatable members and the last Validate run logged into
				// the shared container.
				return this._loggedErrors.Error;
			}
		}


		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <returns>The error message for the property. The default is an empty string ("")."/>.</returns>
		/// <param name="columnName">The name of the property whose error message to get. </param>
		public string this[string columnName]
		{
			get
			{
				// Per-property text by name. After a PK field is marked optional, for example,
				// "IsOptional" returns that message.
				return this._loggedErrors[columnName];
			}
		}
		#endregion


		#region IEditableObject members
		/// <summary>
		/// Begins an edit on an object.
		/// </summary>
		public void BeginEdit()
		{
			// All three IEditableObject calls are passed straight to the container created in
			// InitClass.
			this._editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// Discards changes since the last <see cref="M:System.ComponentModel.IEditableObject.BeginEdit"/> call.
		/// </summary>
		public void CancelEdit()
		{
			this._editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// Pushes changes since the last <see cref="M:System.ComponentModel.IEditableObject.BeginEdit"/> or <see cref="M:System.ComponentModel.IBindingList.AddNew"/> call into the underlying object.
		/// </summary>
		public void EndEdit()
		{
			this._editableObjectContainer.EndEdit();
		}
		#endregion


		#region IMappableField members
		/// <summary>
		/// Sets the new field type.
		/// </summary>
		/// <param name="newFieldType">New type of the field.</param>
		void IMappableField.SetNewFieldType(IFieldType newFieldType)
		{
			// Goes through the FieldType setter, so positive defaults of the new type overwrite
			// MaxLength, Precision and Scale.
			this.FieldType = newFieldType;
		}


		/// <summary>
		/// Sets the length, precision and scale of the field type.
		/// </summary>
		/// <param name="length">The new length.</param>
		/// <param name="precision">The new precision.</param>
		/// <param name="scale">The new scale.</param>
		void IMappableField.SetNewFieldTypeProperties(int length, int precision, int scale)
		{
			// Three separate assignments, each with its own change notification. Called after
			// SetNewFieldType, they replace the type's defaults.
			this.MaxLength = length;
			this.Precision = precision;
			this.Scale = scale;
		}


		/// <summary>
		/// Marks the Field as removed.
		/// </summary>
		void IMappableField.MarkAsRemoved()
		{
			// Raises HasBeenRemoved only, like the public method.
			this.MarkAsRemoved();
		}


		/// <summary>
		/// Gets the containing element of this field and which is a GroupableModelElement
		/// </summary>
		GroupableModelElement IMappableField.ContainingElement
		{
			get
			{
				return this.ContainingElement;
			}
		}


		/// <summary>
		/// Gets or sets the name of the MemberDef
		/// </summary>
		string IMappableField.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}


		/// <summary>
		/// Gets the full name of the field, including FK indications
		/// </summary>
		string IMappableField.FullName
		{
			get
			{
				return this.FullName;
			}
		}


		/// <summary>
		/// Gets the description of the field.
		/// </summary>
		string IMappableField.Description
		{
			get
			{
				return this.Description;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the fieldvalue is read-only.
		/// </summary>
		bool IMappableField.IsReadOnly
		{
			get
			{
				return this.IsReadOnly;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether the field has an optional value.
		/// </summary>
		bool IMappableField.IsOptional
		{
			get
			{
				return this.IsOptional;
			}
			set
			{
				this.IsOptional = value;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether the field is part of PK.
		/// </summary>
		bool IMappableField.IsPartOfIdentifyingFields
		{
			get
			{
				return this.IsPartOfIdentifyingFields;
			}
			set
			{
				this.IsPartOfIdentifyingFields = value;
			}
		}


		/// <summary>
		/// Gets a value indicating whether this field.
		/// Use, because the logic required is different.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is discriminator; otherwise, <c>false</c>.
		/// </value>
		bool IMappableField.IsDiscriminator
		{
			get
			{
				return this.IsDiscriminator;
			}
		}


		/// <summary>
		/// Gets the maximum length of the field.
		/// </summary>
		int IMappableField.MaxLength
		{
			get
			{
				return this.MaxLength;
			}
		}


		/// <summary>
		/// Gets the precision of the field.
		/// </summary>
		int IMappableField.Precision
		{
			get
			{
				return this.Precision;
			}
		}


		/// <summary>
		/// Gets the scale of the field.
		/// </summary>
		int IMappableField.Scale
		{
			get
			{
				return this.Scale;
			}
		}


		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		IFieldType IMappableField.FieldType
		{
			get
			{
				return this.FieldType;
			}
		}

		/// <summary>
		/// Gets type of the mappable field.
		/// </summary>
		/// <value>The type of the mappable field.</value>
		MappableFieldType IMappableField.TypeOfMappableField
		{
			get
			{
				// Constant that identifies this implementation as a FieldElement to IMappableField
				// users.
				return MappableFieldType.FieldElement;
			}
		}


		/// <summary>
		/// Gets a value indicating whether this field can be set a new field type.
		/// </summary>
		bool IMappableField.CanSetNewFieldType
		{
			get
			{
				// Always true, so mappers may always call SetNewFieldType on a FieldElement.
				return true;
			}
		}

		/// <summary>
		/// Gets the output setting values of this mappablefield instance
		/// </summary>
		OutputSettingValuesContainer IMappableField.OutputSettingValues
		{
			get
			{
				return this.OutputSettingValues;
			}
		}

		/// <summary>
		/// Gets the index of this field inside it's containing element's resultset.
		/// </summary>
		int IMappableField.FieldIndex
		{
			get
			{
				return this.FieldIndex;
			}
		}
		#endregion


		#region IFieldElementCore members
		/// <summary>
		/// Clone for this instance which doesn't correct for fk fields instantiated
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="name">Name used for the clone.</param>
		/// <returns>a cloned fieldelement as an IFieldElementCore instance.</returns>
		IFieldElementCore IFieldElementCore.Clone(GroupableModelElement containingElement, string name)
		{
			// Uses the public Clone, so the result is never flagged as an auto-created FK field.
			return this.Clone(containingElement, name);
		}


		/// <summary>
		/// Gets the containing element of this field and which is a GroupableModelElement
		/// </summary>
		GroupableModelElement IFieldElementCore.ContainingElement
		{
			get { return this.ContainingElement; }
		}


		/// <summary>
		/// Gets or sets the name of the MemberDef
		/// </summary>
		string IFieldElementCore.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}


		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		IFieldType IFieldElementCore.FieldType
		{
			get
			{
				return this.FieldType;
			}
		}

		
		/// <summary>
		/// Gets or sets a value indicating whether the field is part of the containing entity's PK.
		/// </summary>
		/// <value><c>true</c> if this instance is part of identifying fields; otherwise, <c>false</c>.</value>
		bool IFieldElementCore.IsPartOfIdentifyingFields
		{
			get { return this.IsPartOfIdentifyingFields; }
			set { this.IsPartOfIdentifyingFields = value; }
		}

		/// <summary>
		/// Gets the full name of this field
		/// </summary>
		string IFieldElementCore.FullName
		{
			get { return this.FullName; }
		}

		/// <summary>
		/// Gets the maximum length of the field.
		/// </summary>
		int IFieldElementCore.MaxLength
		{
			get { return this.MaxLength; }
		}

		/// <summary>
		/// Gets the precision of the field.
		/// </summary>
		int IFieldElementCore.Precision
		{
			get { return this.Precision; }
		}

		/// <summary>
		/// Gets the scale of the field.
		/// </summary>
		int IFieldElementCore.Scale
		{
			get { return this.Scale; }
		}

		/// <summary>
		/// Gets a value indicating whether this field.
		/// Use, because the logic required is different.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is discriminator; otherwise, <c>false</c>.
		/// </value>
		bool IFieldElementCore.IsDiscriminator
		{
			get
			{
				return this.IsDiscriminator;
			}
			set
			{
				this.IsDiscriminator = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the fieldvalue is read-only
		/// </summary>
		bool IFieldElementCore.IsReadOnly
		{
			get { return this.IsReadOnly; }
			set { this.IsReadOnly = value; }
		}


		/// <summary>
		/// Gets a value indicating whether the field has an optional value
		/// </summary>
		bool IFieldElementCore.IsOptional
		{
			// Read-only through this interface, whereas IMappableField also exposes a setter.
			get { return this.IsOptional; }
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets a bool indicating whether a fk field is auto-generated or not
		/// </summary>
		public bool IsAutoCreatedFkField
		{
			get { return this._isAutoCreatedFkField; }
			// The internal setter writes the plain flag, so no event is raised and IsChanged is
			// not set.
			internal set { this._isAutoCreatedFkField = value; }
		}


		/// <summary>
		/// Gets or sets an index value which is used by the entity field code to generate the entity fields instance.
		/// It's used as an index in an array of entity field instances, generated in the proper resultset order. 
		/// </summary>
		[AllowInFilterAttribute(12)]
		public int FieldIndex
		{
			get
			{
				return this._fieldIndex.MemberValue;
			}

			set
			{
				// Values below -1 are clamped. -5 becomes -1, while -1, 0 and 3 are stored as
				// given.
				int toSet = value;
				if(toSet < -1)
				{
					toSet = -1;
				}
				this._fieldIndex.MemberValue = toSet;
			}
		}
		

		/// <summary>
		/// Gets the containing element of this field
		/// </summary>
		public GroupableModelElement ContainingElement
		{
			get
			{
				return this._containingElement.MemberValue;
			}
		}


		/// <summary>
		/// Gets/sets the field name
		/// </summary>
		[AllowInSettingRuleAttribute("Field name")]
		public string Name
		{
			get
			{
				return this._name.MemberValue;
			}
			set
			{
				this._name.MemberValue = value;
			}
		}

		/// <summary>
		/// Gets the full name of the field, including FK indications
		/// </summary>
		[AllowInFilterAttribute(0)]
		public string FullName
		{
			get
			{
				// Based on the reference counter, not on the auto-created flag, so a hand-made
				// field used by a relationship also shows " (FK)".
				return this.IsForeignKeyField ? (this.Name + " (FK)"):this.Name;
			}
		}


		/// <summary>
		/// Gets the full name of the element containing this element
		/// </summary>
		[AllowInFilterAttribute(1)]
		public string ContainingElementFullName
		{
			get
			{
				// Guarded against a missing owner, whereas FullNameWithContainer uses the owner
				// directly.
				if(this.ContainingElement != null)
				{
					// nested in other elements
					return this.ContainingElement.FullName;
				}
				// no containing element
				return string.Empty;
			}
		}


		/// <summary>
		/// Gets the full name of this element with its containing element fullname
		/// </summary>
		public string FullNameWithContainer
		{
			get
			{
				// The container's FullName, a dot, then this field's FullName including any "
				// (FK)" suffix.
				return string.Format("{0}.{1}", this.ContainingElement.FullName, this.FullName);
			}
		}
		

		/// <summary>
		/// Gets the full name of this element with its containing element fullname and typename
		/// </summary>
		public string FullNameWithContainerAndTypeName
		{
			get
			{
				// "<null>" stands in for the type name when no field type is set.
				string typeNameString = "<null>";
				if(this.FieldType != null)
				{
					typeNameString = this.FieldType.ToString();
				}
				return string.Format("{0} ({1})", this.FullNameWithContainer, typeNameString);
			}
		}


		/// <summary>
		/// Gets/sets the field description
		/// </summary>
		[AllowInFilterAttribute(11)]
		public string Description
		{
			get
			{
				return this._description.MemberValue;
			}
			set
			{
				this._description.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets a value indicating whether the fieldvalue is read-only
		/// </summary>
		[AllowInFilterAttribute(4)]
		[AllowInSettingRuleAttribute("Is read-only")]
		public bool IsReadOnly
		{
			get
			{
				return this._isReadOnly.MemberValue;
			}
			set
			{
				this._isReadOnly.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets a value indicating whether the field has an optional value
		/// </summary>
		[AllowInFilterAttribute(3)]
		[AllowInSettingRuleAttribute("Is optional")]
		public bool IsOptional
		{
			get
			{
				return this._isOptional.MemberValue;
			}
			set
			{
				this._isOptional.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets a value indicating whether the field is part of PK
		/// </summary>
		[AllowInFilterAttribute(8)]
		[AllowInSettingRuleAttribute("Is part of PK")]
		public bool IsPartOfIdentifyingFields
		{
			get
			{
				return this._isPartOfIdentifyingFields.MemberValue;
			}
			set
			{
				this._isPartOfIdentifyingFields.MemberValue = value;
			}
		}

		/// <summary>
		/// Gets/Sets a value indicating whether this field is discriminator.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is discriminator; otherwise, <c>false</c>.
		/// </value>
		[AllowInSettingRuleAttribute("Is discriminator"), AllowInFilterAttribute(9)]
		public bool IsDiscriminator
		{
			get
			{
				return this._isDiscriminator.MemberValue;
			}
			set
			{
				this._isDiscriminator.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets the maximum length of the field.
		/// </summary>
		[AllowInSettingRuleAttribute("Length")]
		[AllowInFilterAttribute(5)]
		public int MaxLength
		{
			get
			{
				return this._maxLength.MemberValue;
			}
			set
			{
				this._maxLength.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets the precision of the field.
		/// </summary>
		[AllowInSettingRuleAttribute("Precision")]
		[AllowInFilterAttribute(6)]
		public int Precision
		{
			get
			{
				return this._precision.MemberValue;
			}
			set
			{
				this._precision.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets the scale of the field.
		/// </summary>
		[AllowInSettingRuleAttribute("Scale")]
		[AllowInFilterAttribute(7)]
		public int Scale
		{
			get
			{
				return this._scale.MemberValue;
			}
			set
			{
				this._scale.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/Sets the type of the field.
		/// </summary>
		[AllowInSettingRuleAttribute("Field type")]
		[AllowInFilterAttribute(2)]
		public IFieldType FieldType
		{
			get { return this._fieldType.MemberValue; }
			set
			{
				// The type is stored first. Only positive defaults then overwrite the sizes, and
				// each overwrite raises its own change. A type with DefaultLength 50 and zero
				// precision and scale sets MaxLength to 50 and leaves Precision and Scale
				// unchanged.
				this._fieldType.MemberValue = value;
				// if the fieldtype has default size information, assign this to the length, precision and scale properties. 
				if(value != null)
				{
					if(value.DefaultLength > 0)
					{
						this.MaxLength = value.DefaultLength;
					}
					if(value.DefaultPrecision > 0)
					{
						this.Precision = value.DefaultPrecision;
					}
					if(value.DefaultScale > 0)
					{
						this.Scale = value.DefaultScale;
					}
				}
			}
		}

		
		/// <summary>
		/// Gets or sets a flag which can be used to check if the object is changed without event handling
		/// </summary>
		public bool IsChanged
		{
			// Set to true by MarkElementAsChanged and back to false at the end of
			// SerializeToWriter.
			get;
			set;
		}


		/// <summary>
		/// Sets the IValidator instance to use for the Name property.
		/// </summary>
		/// <value>The name validator to use.</value>
		public IValidator<string> NameValidatorToUse
		{
			set
			{
				// Only stores the validator, which runs later in Validate.
				this._name.ValidatorToUse = value;
			}
		}


		/// <summary>
		/// Sets the IValidator instance to use for the MaxLength, Precision and Scale properties.
		/// </summary>
		/// <value>The numeric validator to use.</value>
		public IValidator<int> NumericValidatorToUse
		{
			set
			{
				// One validator instance is shared by all three numeric members.
				this._precision.ValidatorToUse = value;
				this._maxLength.ValidatorToUse = value;
				this._scale.ValidatorToUse = value;
			}
		}


		/// <summary>
		/// Gets if this instance is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Runs Validate(null) on every read. That logs errors into the shared container,
				// dispatches no message and includes the discriminator read-only check.
				return this.Validate();
			}
		}


		/// <summary>
		/// Sets the databinding container object. Used by the custom code generator. 
		/// </summary>
		/// <value>The custom code generator object.</value>
		internal IList DatabindingContainer
		{
			set
			{
				// Stored in the editable-object container, which works with the list during
				// editing.
				this._editableObjectContainer.DatabindingContainer = value;
			}
		}
		

		/// <summary>
		/// Gets/Sets the direction of this field.
		/// </summary>
		[AllowInFilterAttribute(10)]
		[TypeConverter(typeof(EnumConverter))]
		public ParameterDirection Direction
		{
			get
			{
				return this._direction.MemberValue;
			}
			set
			{
				this._direction.MemberValue = value;
			}
		}


		/// <summary>
		/// Gets/sets OutputSettingValues. Is used by the deserializer to restore the container instance. Do not use!
		/// </summary>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get { return this._outputSettingValues; }
			// Replacing the container also changes what TargetElementType, GetAttributes and
			// serialization use.
			internal set { this._outputSettingValues = value; }
		}


		/// <summary>
		/// Gets the target element type the output setting values container is bound to.
		/// </summary>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get
			{
				// Read from the output settings container, so it follows whichever container is
				// currently assigned.
				return this._outputSettingValues.ForTargetElementType;
			}
		}


		/// <summary>
		/// Gets the name of the element, so it can be used in string based output setting management (and error reporting).
		/// </summary>
		string IOutputSettingValuesTarget.TargetName
		{
			get
			{
				return this.Name;
			}
		}


		/// <summary>
		/// Gets a value indicating whether this entity field is part of a fieldfield relationship, i.e. it's a fk field.
		/// </summary>
		/// <value><c>true</c> if this instance is a fk field; otherwise, <c>false</c>.</value>
		[AllowInSettingRuleAttribute("Is FK field")]
		[SD.EldeRia.Pro.Core.Attributes.AllowInFilter(12)]
		public bool IsForeignKeyField
		{
			// True while at least one relationship use is counted.
			get { return this._fieldFieldRelationshipRefCounter.MemberValue > 0;}
		}

		
		/// <summary>
		/// Sets containing list. required for collection maintenance in editor
		/// </summary>
		internal IList ContainingList
		{
			// Write-only. MarkAsDereferencedFromFieldFieldRelationship uses it to remove an unused
			// auto-created FK field from its list.
			set { this._containingList = value; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance is deserializing and should ignore property changes
		/// </summary>
		/// <value><c>true</c> if this instance is deserializing; otherwise, <c>false</c>.</value>
		internal bool Deserializing
		{
			get { return this._deserializing; }
			// Setting it from outside silences notifications just as DeserializeFromReader does,
			// until it is set back to false.
			set { this._deserializing = value; }
		}
		

		/// <summary>
		/// Gets or sets the suppress events.
		/// </summary>
		/// <value>The suppress events.</value>
		internal bool SuppressEvents
		{
			get { return this._suppressEvents.MemberValue; }
			// Stored in a CommandifiedMember whose change type is Undefined and that has no
			// handler bound, so toggling it raises no field notification.
			set { this._suppressEvents.MemberValue = value; }
		}
		#endregion
	}
}
