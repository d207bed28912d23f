/*
 * Holds one mapping between a model field, reached through a MappableFieldWrapper, and a target
 * column or parameter, with an optional sequence and type converter. The target, sequence and
 * converter each live in a CommandifiedMember, and all three share one ErrorContainer. Changes to
 * these members, or to the referred field, reach handlers bound in BindEvents and all end in
 * MarkElementAsChanged, which revalidates, raises the change events, drops a sequence or converter
 * that no longer fits and redispatches the change. Validate rebuilds the logged errors from
 * scratch, and the IDataErrorInfo members read those errors for data-bound views.
 * DeserializeFromReader sets a flag and unbinds the handlers while it resolves references, so
 * loading triggers no change handling, and it rebinds them at the end.
 */
namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Xml;

	using SD.EldeRia.Pro.Core;
	using SD.EldeRia.Pro.Core.Exceptions;
	using SD.EldeRia.Pro.Core.Xml;
	using SD.EldeRia.Pro.DBDriverCore;
	using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
	using SD.EldeRia.Pro.ApplicationCore.Exceptions;
	using SD.EldeRia.Pro.ApplicationCore.Interfaces;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using SD.Tools.Algorithmia.UtilityClasses;
	using SD.Tools.BCLExtensions.SystemRelated;

	using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
	using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel;
	using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

	/// <summary>
	/// Class which represents a mapping of a field inside an element onto a field inside a database table. It defines this relation. 
	/// It implements IDataErrorInfo, INotifyPropertyChanged and INotifyAsChanged and IEditableObject to support databinding and element validation.
	/// </summary>
	public class FieldMapping : IEditableObject, IDataErrorInfo, INotifyPropertyChanged, SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsChanged, ISerializableToXml
	{
		#region Class Member Declarations
		/// <summary>
		/// Set once by the constructor, which rejects null, so every member can reach the referred
		/// field through it.
		/// </summary>
		private readonly MappableFieldWrapper _mappedField;
		/// <summary>
		/// Each of these three members raises ValueChanged carrying its own FieldMappingChangeType,
		/// which BindEvents routes to _member_ValueChanged and from there to MarkElementAsChanged.
		/// All three are given _loggedErrors, so their errors land in the same store that Validate
		/// fills.
		/// </summary>
		private readonly CommandifiedMember<IProjectElementFieldMapTargetElement, FieldMappingChangeType> _mappedTarget;
		private readonly CommandifiedMember<DBSequence, FieldMappingChangeType> _sequenceToUse;
		private readonly CommandifiedMember<TypeConverterDefinition, FieldMappingChangeType> _typeConverterToUse;
		/// <summary>
		/// Shared error store, cleared at the start of every Validate call and refilled by it.
		/// Error and the string indexer read from it, so data-bound views show the result of the
		/// most recent validation.
		/// </summary>
		private readonly ErrorContainer _loggedErrors;
		private readonly EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// The .NET types an enum field may map onto without needing a type converter, used by
		/// CheckIfThisInstanceRequiresTypeConverter. For example, an enum field mapped onto a
		/// target whose .NET type is long needs no converter, while the same enum mapped onto a
		/// string target does.
		/// </summary>
		private static HashSet<Type> _acceptedEnumTargetTypes = new HashSet<Type>() { typeof(int), typeof(short), typeof(long), typeof(byte),   
																					 typeof(System.UInt32), typeof(System.UInt64), typeof(System.UInt16), typeof(System.SByte) };

		/// <summary>
		/// Guards BindEvents and UnbindEvents, so calling either one twice never subscribes twice
		/// or removes handlers that were never added.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// While true, MarkElementAsChanged does nothing, so properties assigned during
		/// DeserializeFromReader trigger no validation, no events and no sequence or converter
		/// resets.
		/// </summary>
		private bool _deserializing;
		/// <summary>
		/// Assigned through the ContainingList setter. It stays null until the instance is placed
		/// in a list, and while it is null ContainingMapping returns null and RemoveOurselves does
		/// nothing.
		/// </summary>
		private FieldMappingList _containingList;
		#endregion

		#region Events
		/// <summary>Event signaling a FieldMapping was changed, either by itself or by one of its sub members.</summary>
		public event EventHandler<ElementChangedEventArgs<FieldMappingChangeType, FieldMapping>> FieldMappingChanged;

		/// <summary>Occurs when a property value changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Event signaling that the status of this object has been changed.</summary>
		public event EventHandler HasBeenChanged;
		#endregion


		#region Constructors / Destructor
		/// <summary>CTor</summary>
		/// <param name="mappedFieldWrapper">mapped field. This is an instance of IMappableField, wrapped by a MappableFieldWrapper which allows the structure
		/// to either point to a field inside an entity or a field inside a struct inside an entity.</param>
		/// <param name="mappedTarget">mapped target. Should be a field inside a table or view, or a parameter into stored procedure or function.</param>
		public FieldMapping(MappableFieldWrapper mappedFieldWrapper, IProjectElementFieldMapTargetElement mappedTarget)
			: this(mappedFieldWrapper, mappedTarget, null, null)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="mappedFieldWrapper">mapped field. This is an instance of IMappableField, wrapped by a MappableFieldWrapper which allows the structure
		/// to either point to a field inside an entity or a field inside a struct inside an entity.</param>
		/// <param name="mappedTarget">mapped target. Should be a field inside a table or view, or a parameter into stored procedure or function.</param>
		/// <param name="sequenceToUse">The database sequence to use, or null if the sequencing should be left to the RDBMS</param>
		/// <param name="typeConverterToUse">The type converter to use, or null if not used.</param>
		public FieldMapping(MappableFieldWrapper mappedFieldWrapper, IProjectElementFieldMapTargetElement mappedTarget, DBSequence sequenceToUse, TypeConverterDefinition typeConverterToUse)
		{
			// Only the wrapper is required. The target, sequence and converter may all be null,
			// which the one-argument constructor relies on when it passes null for both the
			// sequence and the converter.
			ArgumentVerifier.CantBeNull(mappedFieldWrapper, "mappedField");

			// create containers 
			_loggedErrors = new ErrorContainer("This field mapping has some invalid properties.");
			// The error container has to exist before the commandified members below are built,
			// because each of them takes it as an argument.
			_editableObjectContainer = new EditableObjectDataContainer(this);

			// set mapped field
			_mappedField = mappedFieldWrapper;
			// set mapped target
			_mappedTarget = new CommandifiedMember<IProjectElementFieldMapTargetElement, FieldMappingChangeType>("MappedFieldTarget", FieldMappingChangeType.MappedTarget, 
																												_loggedErrors, mappedTarget);
			_sequenceToUse = new CommandifiedMember<DBSequence, FieldMappingChangeType>("SequenceToUse", FieldMappingChangeType.SequenceToUse,
																											_loggedErrors, sequenceToUse);
			_typeConverterToUse = new CommandifiedMember<TypeConverterDefinition, FieldMappingChangeType>("TypeConverterToUse", FieldMappingChangeType.TypeConverterToUse,
																											_loggedErrors, typeConverterToUse);
			// The flag is cleared before BindEvents so the guard in that method actually
			// subscribes. BindEvents casts the referred field to INotifyAsRemoved and
			// INotifyAsChanged, so the wrapper must refer to a field that implements both.
			_eventsBound = false;
			BindEvents();
		}
		#endregion



		#region Class Property Definitions

		/// <summary>Method to sync the field values (eg. length, precision, scale, type) of the mapped model field with the target database field, which is read-only</summary>
		/// <param name="availableTypeShortcuts">List of type shortcuts available, so the model field can select a shortcut for the mapped target field.</param>
		public void SyncModelFieldWithTargetField(IEnumerable<TypeShortcut> availableTypeShortcuts)
		{
			// Syncing needs both ends of the mapping. Without either one the model field is left
			// untouched.
			if(this.MappedTarget == null || this.MappedFieldWrapper == null)
			{
				return;
			}
			// Only FieldElement instances are synced. Any other IMappableField implementation is
			// left as it is.
			FieldElement elementField = this.MappedFieldInstance as FieldElement;
			if(elementField == null)
			{
				return;
			}

			// first look for a shortcut we can use matching the target type. 
			elementField.FieldType = availableTypeShortcuts.FirstOrDefault(tsc => tsc.RepresentedType == this.MappedTarget.TypeDefinition.DBTypeAsNETType);
			// The FieldType assignment above picks the first shortcut whose represented type
			// equals the target's .NET type, and it becomes null when none matches. Length,
			// precision and scale are copied from the target whether or not a shortcut was found.
			elementField.MaxLength = this.MappedTarget.Length;
			elementField.Precision = this.MappedTarget.Precision;
			elementField.Scale = this.MappedTarget.Scale;
		}


		/// <summary>Method to sync the target database field values (eg. length, precision, scale, type) with the mapped model field, which is read-write.
		/// If the driver instance passed in can't handle the mapped model field's type, nothing is assigned</summary>
		/// <param name="driverInstance">driver instance necessary to query for the proper database types.</param>
		public void SyncTargetFieldWithModelField(DBDriverBase driverInstance)
		{
			if(this.MappedTarget == null || this.MappedFieldWrapper == null)
			{
				return;
			}
			FieldElement elementField = this.MappedFieldInstance as FieldElement;
			if(elementField == null)
			{
				return;
			}

			// A field without a type passes a null .NET type to the driver, together with the
			// field's precision, scale and max length.
			IFieldType fieldType = elementField.FieldType;
			// The driver can return several candidate definitions, and only the first one is used.
			// For example, a string field with MaxLength 50 takes whichever compatible definition
			// the driver lists first.
			DBTypeDefinition compatibleDBTypeDefinition = driverInstance.GetCompatibleDBTypeDefinitionsForNetType(
									fieldType == null ? null : fieldType.RepresentedType,
									elementField.Precision, elementField.Scale, elementField.MaxLength).FirstOrDefault();// pick first avaiable one.
			// When the driver offers no compatible definition, the target type is left exactly as
			// it was.
			if(compatibleDBTypeDefinition == null)
			{
				return;
			}

			// Length, precision and scale come from the chosen driver definition, not directly
			// from the model field, so they can differ from the values that were passed in above.
			this.MappedTarget.TypeDefinition.SetDBType(compatibleDBTypeDefinition.DBType, driverInstance, compatibleDBTypeDefinition.Length,
												compatibleDBTypeDefinition.Precision, compatibleDBTypeDefinition.Scale);
		}


		/// <summary>Serializes the content of this object to the writer specified</summary>
		/// <param name="serializer">The serializer instance to use.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// Writes one empty FieldMapping element. FieldName is always written, while the other
			// attributes are written only when their member is set. DeserializeFromReader treats a
			// missing attribute as an empty string and leaves that member unchanged.
			serializer.Writer.WriteStartElement("FieldMapping");
			serializer.Writer.WriteAttributeString("FieldName", this.MappedFieldNameForXml);
			if(this.MappedTarget != null)
			{
				serializer.Writer.WriteAttributeString("TargetFieldName", this.MappedTarget.FieldName);
			}
			if(this.SequenceToUse != null)
			{
				// DeserializeFromReader looks this name up again through MetaData.FindSequence,
				// scoped by the containing mapping's driver id.
				serializer.Writer.WriteAttributeString("SequenceToUse", this.SequenceToUse.FullNameForXml);
			}
			if(this.TypeConverterToUse != null)
			{
				// DeserializeFromReader resolves this type name again through the project's
				// GetTypeConverterDefinition.
				serializer.Writer.WriteAttributeString("TypeConverterToUse", this.TypeConverterToUse.TypeFullName);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>Deserializes the content of this object from the specified reader.</summary>
		/// <param name="localReader">The local reader, which is positioned at the start element of this object, ready for use.</param>
		/// <param name="containingProject">The containing project, used for resolving typeconverter references.</param>
		/// <param name="containingMapping">The containing mapping object, which is deserialized already, to be able to resolve the targetname and sequencename
		/// relative to that containing mapping.</param>
		/// <exception cref="System.Xml.XmlException">Thrown when the field targetNAme or the field sequencename can't be resolved</exception>
		/// <exception cref="TypeConverterMissingException">Thrown when an typeconverter is referred to which isn't loaded.</exception>
		/// <remarks>Expects the local reader to be positioned on the start element. When done, it will have read the end element. After deserialization
		/// completes, a MappedFieldTarget is set, which is assumed to be part of the project metadata of the containing project and therefore should
		/// contain a driver id for DB field targets. This information is used to resolve sequencename pointers.</remarks>
		public void DeserializeFromReader(XmlReader localReader, Project containingProject, GroupableModelElementMapping containingMapping)
		{
			 try
			 {
				 // The flag and the unbinding together make sure the property assignments below
				 // cause no validation, no events and no resets through MarkElementAsChanged. The
				 // FieldName attribute is not read in this method.
				 _deserializing = true;
				 UnbindEvents();

				 // read target field name and resolve it within the containing mapping
				 string targetFieldName = localReader.GetOptionalAttribute<string>("TargetFieldName", s => { return s; }, string.Empty);
				 // look for the target field within the containing mapping, but only if the name isn't empty, and only if the containing mapping has a
				 // mapped target. In case of SP mappings no target is assigned, so we have to skip the targetfield find as we assume the target name is empty.
				 if(targetFieldName.Length > 0 && containingMapping.MappedTarget != null)
				 {
					 // The name is resolved only within the containing mapping's own target, not
					 // across the whole project.
					 IProjectElementFieldMapTargetElement targetField = containingMapping.MappedTarget.FindFieldByName(targetFieldName);
					 if(targetField == null)
					 {
						 // An unresolved name aborts the load with an XmlException. No partially
						 // resolved mapping is kept.
						 throw new XmlException(string.Format("The target field '{0}' wasn't found in mapped target '{1}'", targetFieldName, containingMapping.MappedTarget.FullName));
					 }

					 // succeeded, set it
					 this.MappedTarget = targetField;
				 }

				 // read sequencename, then look op the sequence object in the project. The sequence object is assumed to be located under the driver id in the metadata.
				 string sequenceNameToLookUp = localReader.GetOptionalAttribute<string>("SequenceToUse", s => { return s; }, string.Empty);
				 if(sequenceNameToLookUp.Length > 0)
				 {
					 // The lookup uses the containing mapping's driver id, so the same sequence
					 // name written under another driver would not be found.
					 DBSequence sequenceToUse = containingProject.MetaData.FindSequence(sequenceNameToLookUp, containingMapping.DriverID);
					 if(sequenceToUse == null)
					 {
						 // A sequence name that cannot be resolved aborts the load, in the same
						 // way as an unknown target field.
						 throw new XmlException(string.Format("The sequence '{0}' wasn't found in the relational model data for driver '{1}'", sequenceNameToLookUp, containingMapping.DriverID));
					 }

					 // succeeded, set it
					 this.SequenceToUse = sequenceToUse;
				 }

				 // read typeconverter fullname and resolve it regarding the project. If the typeconverter is not loaded, the UI shouldn't be 
				 // available and an exception is thrown. After all, we can't just remove a mapping at load-time and keep using the remaining data.
				 string typeConverterFullName = localReader.GetOptionalAttribute<string>("TypeConverterToUse", s => { return s; }, string.Empty);
				 if(typeConverterFullName.Length > 0)
				 {
					 TypeConverterDefinition typeConverterToUse = containingProject.GetTypeConverterDefinition(typeConverterFullName);
					 if(typeConverterToUse == null)
					 {
						 string msg = string.Format("A reference to the type converter '{0}' was found, however this typeconverter wasn't loaded / found",
													 typeConverterFullName);
						 // The message goes to the message manager under ProjectIO before the
						 // exception is thrown, so it is dispatched even if the caller catches the
						 // exception.
						 MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectIO, msg);
						 throw new TypeConverterMissingException(typeConverterFullName, msg);
					 }

					 // succeeded, set it
					 this.TypeConverterToUse = typeConverterToUse;
				 }

				 // Rebinding happens only after every attribute has been resolved. The finally
				 // block below clears the flag whether the method completes or throws.
				 this.BindEvents();
			}
			finally
			{
				_deserializing = false;
			}
		}

		#endregion

		#region Class Public Methods

		/// <summary>Validates whether the content of this object is valid.</summary>
		/// <returns>true if it's valid, false otherwise</returns>
		public bool Validate()
		{
			// ContainingMapping is null when the instance is not in a list. This overload passes
			// no location function, so it never dispatches messages and only refills
			// _loggedErrors. Only an SPCallDefinition is passed on as the mapped element; any
			// other element becomes null.
			GroupableModelElement mappedElement = this.ContainingMapping == null ? null : this.ContainingMapping.MappedElement;
			// only pass the stored procedure call mapped element to the full validator.
			return Validate(null, string.Empty, (mappedElement is SPCallDefinition) ? mappedElement : null);
		}


		/// <summary>Validates whether the content of this object is valid, and gives the user to go to the error location in the location function. Doesn't
		/// report property specific errors to the error location, only the element level errors. </summary>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <param name="dbDescription">The db description.</param>
		/// <param name="mappedElement">The mapped element.</param>
		/// <returns>true if valid, false otherwise</returns>
		public bool Validate(Action goLocationFunc, string dbDescription, GroupableModelElement mappedElement)
		{
			// Starts true, and each failed check sets it to false. Most checks still run after a
			// failure so that every error gets logged, but the foreign key check and the length,
			// precision and scale checks only run while no error has been found yet.
			bool toReturn=true;

			// clear error list 
			_loggedErrors.ClearErrors();

			// check if a mapped target is presented
			if(this.MappedTarget == null)
			{
				// Without a target, none of the later checks run, so the only logged error is this
				// one.
				toReturn = false;
				_loggedErrors.AppendPropertyError("MappedTarget", "There's no target field defined for this mapping");
			}
			else
			{
				// check if mapped target is marked for deletion.
				if(this.MappedTarget.MarkedForDeletion)
				{
					// A target that is marked for deletion and has a parent that is also marked
					// for deletion logs two separate errors under MappedTarget.
					toReturn = false;
					_loggedErrors.AppendPropertyError("MappedTarget", "The mapped target '" + this.MappedTarget.FullName + 
						"' is marked for deletion and can't be used as a mapping target for a field");
				}
				// check if the parent of the mapped target is marked for deletion.
				if(this.MappedTarget.Parent != null)
				{
					if(this.MappedTarget.Parent.MarkedForDeletion)
					{
						toReturn = false;
						_loggedErrors.AppendPropertyError("MappedTarget", "The parent '" + this.MappedTarget.Parent.FullName +
							"' of mapped target '" + this.MappedTarget.FullName + "' is marked for deletion and can't be used" +
							" as a mapping target for a field");
					}
				}
				// The sequence checks run only when a sequence is assigned.
				if(this.SequenceToUse != null)
				{
					// check if the sequence is marked for deletion.
					if(this.SequenceToUse.MarkedForDeletion)
					{
						toReturn = false;
						_loggedErrors.AppendPropertyError("SequenceToUse", "The sequence '" + this.SequenceToUse.FullName +
							"' is marked for deletion and can't be used as a sequence for a mapped field");
					}
					// This check runs only if no earlier error has been found. For example, a
					// sequence that is both marked for deletion and assigned to a foreign key
					// field logs only the deletion error.
					if(toReturn && this.MappedFieldInstance.IsForeignKeyField)
					{
						// a sequence is assigned to a foreign key field, this is invalid.
						toReturn = false;
						_loggedErrors.AppendPropertyError("SequenceToUse", "The field '" + this.MappedFieldInstance.FullName +
							"' is a foreign key field and foreign key fields can't have a sequence mapped, as they recieve their value " +
							"from the associated identifying field.");
					}
				}

				// get the represented type of the mapped field. Is done here and checked as well, because this is used in a lot of tests below
				System.Type mappedFieldType = null;
				// A missing FieldType leaves mappedFieldType null and produces the error below. A
				// represented type of ValueTypeDefinition is treated as an internal error and
				// throws.
				if(this.MappedFieldInstance.FieldType != null)
				{
					mappedFieldType = this.MappedFieldInstance.FieldType.RepresentedType;
					if(mappedFieldType.Equals(typeof(ValueTypeDefinition)))
					{
						// not possible, throw exception
						throw new InternalErrorException(MethodBase.GetCurrentMethod(), "MappedField can't be of type 'ValueTypeDefinition'");
					}
				}
				// With no .NET type, the converter, sequence, length, precision and nullability
				// checks that follow are all skipped.
				if(mappedFieldType == null)
				{
					toReturn = false;
					_loggedErrors.AppendPropertyError("MappedFieldTypeAsString", "The .NET type for the mapped field isn't set to a valid value.");
				}
				else
				{
					// we checked both instances for a valid value.
					bool typeConverterNeededBasedOnTypes = this.CheckIfThisInstanceRequiresTypeConverter();
					// CheckIfThisInstanceRequiresTypeConverter returns false whenever a converter
					// is already set, so this branch only runs without a converter and then logs
					// the missing-converter error.
					if(typeConverterNeededBasedOnTypes)
					{
						if(this.TypeConverterToUse == null)
						{
							// a typeconverter isn't set while one is needed.
							toReturn = false;
							_loggedErrors.AppendPropertyError("TypeConverterToUse", "The .NET types of the mapped element field and the target field aren't the same/compatible, so a type converter is needed. ");
						}
						else
						{
							// The converter's core type has to be exactly the mapped field's .NET
							// type. For example, a bool field with a converter whose core type is
							// bool passes this check, while an int field with that same converter
							// fails.
							if(this.TypeConverterToUse.CoreType != mappedFieldType)
							{
								_loggedErrors.AppendPropertyError("TypeConverterToUse", "The type converter '" + this.TypeConverterToUse.TypeFullName
									+ "' doesn't have the .NET type '" + mappedFieldType.FullName + "' of the mapped field '" + this.MappedFieldInstance.FullName +
									"' as its core type.");
								toReturn = false;
							}
						}
					}
					else
					{
						// no typeconverter needed, but it is possible it was set. Check if it's set for the same type that the mapped field has. 
						if(this.TypeConverterToUse != null)
						{
							// Even when no converter is needed, an assigned converter must still
							// have the mapped field's .NET type as its core type.
							if(this.TypeConverterToUse.CoreType != mappedFieldType)
							{
								// typeconverter was needed and set but the type doesn't have the same type as the mapped field, so it'll fail.
								_loggedErrors.AppendPropertyError("TypeConverterToUse", "The type converter '" + this.TypeConverterToUse.TypeFullName
									+ "' doesn't have the .NET type '" + mappedFieldType.FullName + "' of the mapped field '" + this.MappedFieldInstance.FullName +
									"' as its core type.");
								toReturn = false;
							}
						}
					}

					if(this.SequenceToUse != null)
					{
						// A sequence is allowed only on a field whose .NET type CoreUtils counts
						// as numeric. The error text names the target, not the mapped field.
						if(!CoreUtils.CheckIfTypeIsNumericType(mappedFieldType))
						{
							_loggedErrors.AppendPropertyError("SequenceToUse", "The field '" + this.MappedTarget.FullName +
															  "' has a sequence defined, however the field isn't of a numeric type.");
							toReturn = false;
						}
					}

					// Check that if on the target a max length is set, that the max length on the mapped field is less or equal to it. Skip these checks if a typeconverter is assigned, that 
					// converter will cope with lengths etc.
					if(toReturn && (this.TypeConverterToUse == null))
					{
						// The length check runs only when the target length is between 1 and 8191
						// inclusive. For example, a target of length 50 with a mapped field
						// MaxLength of 100 fails.
						if(this.MappedTarget.TypeDefinition.Length < 8192 && (this.MappedTarget.TypeDefinition.Length > 0))
						{
							// Because && binds tighter than ||, this condition reads as (MaxLength
							// is 0 and the type is string or byte[]) or MaxLength is greater than
							// the target length. So a string field with MaxLength 0 fails against
							// a target of length 50, while an int field with MaxLength 0 passes.
							if((this.MappedFieldInstance.MaxLength == 0) && ((new Type[] { typeof(string), typeof(byte[]) }).Contains(this.MappedFieldInstance.FieldType.RepresentedType)) ||
								this.MappedFieldInstance.MaxLength > this.MappedTarget.TypeDefinition.Length)
							{
								// the length of the target has a limit, and the represented type can have a length. Check if the length is enough to hold the source's value.
								toReturn = false;
								_loggedErrors.AppendPropertyError("MappedTarget", "The maximum length '" + this.MappedTarget.TypeDefinition.Length + "' of the target field '" + this.MappedTarget.FullName +
									"' is less than the maximum length '" + this.MappedFieldInstance.MaxLength + "' set for the mapped field '" + this.MappedFieldInstance.FullName + "'");
							}
						}

						// check that precision and scale are equal or bigger on the target field.
						if(this.MappedFieldInstance.FieldType.RepresentedType == typeof(decimal))
						{
							// Precision and scale are compared only for decimal fields. For
							// example, a field with precision 18 and scale 4 against a target with
							// 10 and 2 logs two errors.
							if(this.MappedFieldInstance.Precision > this.MappedTarget.TypeDefinition.Precision)
							{
								toReturn = false;
								_loggedErrors.AppendPropertyError("MappedTarget", "The precision '" + this.MappedTarget.TypeDefinition.Precision + "' of the target field '" + this.MappedTarget.FullName +
									"' is less than the precision '" + this.MappedFieldInstance.Precision + "' set for the mapped field '" + this.MappedFieldInstance.FullName + "'");
							}
							if(this.MappedFieldInstance.Scale > this.MappedTarget.TypeDefinition.Scale)
							{
								toReturn = false;
								_loggedErrors.AppendPropertyError("MappedTarget", "The scale '" + this.MappedTarget.TypeDefinition.Scale + "' of the target field '" + this.MappedTarget.FullName +
									"' is less than the scale '" + this.MappedFieldInstance.Scale + "' set for the mapped field '" + this.MappedFieldInstance.FullName + "'");
							}
						}

						// A nullability mismatch only dispatches a warning and never changes the
						// result. It needs a mapped element that is not an SPCallDefinition, a
						// containing mapping with a target, and a location function, which means
						// the parameterless Validate never triggers it.
						if(!(mappedElement is SPCallDefinition) && // skip for sp calls, as it doesn't make that much sense as the isnullable etc. field is set already by the user when making the model. 
							(this.MappedFieldInstance.IsOptional != this.MappedTarget.IsNullable) &&
							(this.ContainingMapping != null) && (this.ContainingMapping.MappedTarget != null) && (goLocationFunc != null) && (mappedElement != null))
						{
							// The correction attached to the warning calls goLocationFunc, so the
							// user can jump from the message to the editor of the mapped element.
							MessageManagerSingleton.GetInstance().DispatchMessage(new WarningMessage(
								mappedElement.FullName.AsFormatted("{0} mapping"), "DZ0009", true,
								"The mapping of sub-element '{0}' of {1} '{2}' for the target database with the driver '{3}' has the following issue:\n{4}",
								this.MappedFieldInstance.Name, mappedElement.GetElementNameForErrorReporting().ToLowerInvariant(), 
									mappedElement.FullName, dbDescription,
									"The IsNullable flag on target field '" + this.MappedTarget.FullName + "' is set to '" + this.MappedTarget.IsNullable +
									"' while the IsOptional flag of the mapped field '" + this.MappedFieldInstance.FullName + "' is set to '" +
									this.MappedFieldInstance.IsOptional + "'")
								.AddCorrection("Open containing element '" + mappedElement.FullName + "' in its editor and manually correct the errors.", 1, goLocationFunc));
						}
					}
				}
			}
			// The element-level error is dispatched only when the validation failed and the caller
			// supplied both a location function and a mapped element. The message body lists every
			// logged error, one per line.
			if(!toReturn)
			{
				if(goLocationFunc != null)
				{
					if(mappedElement != null)
					{
						// dispatch element level error message
						MessageManagerSingleton.GetInstance().DispatchMessage(new ErrorMessage(mappedElement.FullName.AsFormatted("{0} mapping"), true,
							"The mapping of sub-element '{0}' of {1} '{2}' for the target database with the driver '{3}' has the following errors:\n{4}",
							this.MappedFieldInstance.Name, mappedElement.GetElementNameForErrorReporting().ToLowerInvariant(), 
								mappedElement.FullName, dbDescription,
							_loggedErrors.ConvertToNewLineDelimitedList(true))
							.AddCorrection("Open containing element '" + mappedElement.FullName + "' in its editor and manually correct the errors.", 1, goLocationFunc));
					}
				}
			}
			// Property-level errors stay in _loggedErrors for Error and the indexer, whether or
			// not a message was dispatched above.
			return toReturn;
		}


		/// <summary>Checks if the instance requires a type converter and returns true if so.</summary>
		/// <returns>true if the instance requires a typeconverter, false otherwise.</returns>
		internal bool CheckIfThisInstanceRequiresTypeConverter()
		{
			bool toReturn = false;
			// Returns false when either side is missing or when a converter is already assigned.
			// That means a mapping with differing types reports no need for a converter once one
			// has been set.
			if(this.MappedTarget == null || this.MappedFieldWrapper == null || this.MappedFieldWrapper.ReferredField == null || this.MappedFieldWrapper.ReferredField.FieldType == null || 
				this.TypeConverterToUse != null)
			{
				// nothing to check or typeconverter already assigned, which will avoid assigning a new, useless thing.
				return false;
			}

			// Identical .NET types on both sides need no conversion, whatever the database type
			// is.
			System.Type mappedFieldType = this.MappedFieldInstance.FieldType.RepresentedType;
			// first check if both .NET types are identical. That way we avoid some nasty stuff.
			if(mappedFieldType != this.MappedTarget.TypeDefinition.DBTypeAsNETType)
			{
				// types are different, that means that a conversion is needed.
				toReturn = true;
				// check if this is an enum mapped onto an integer type, which isn't considered a typeconverter needed case
				if(mappedFieldType.IsEnum)
				{
					// An enum field needs a converter only when the target type is known and is
					// not in _acceptedEnumTargetTypes. For example, an enum onto short gives
					// false, an enum onto string gives true, and an enum onto a target with a null
					// .NET type gives false.
					Type targetType = this.MappedTarget.TypeDefinition.DBTypeAsNETType;
					toReturn = (targetType != null) && !_acceptedEnumTargetTypes.Contains(targetType);
				}
			}
			// Non-enum types that differ always give true. For example, an int field onto a long
			// target needs a converter.
			return toReturn;
		}


		/// <summary>Set the type converter which should be used for this instance. First it'll be checked if a typeconversion can be done, if not, nothing will be changed.
		/// Requires the  project.</summary>
		/// <param name="containingProject">The project.</param>
		internal void SetTypeConverterFromMatchingTypeConversionIfRequired(Project containingProject)
		{
			// Without a project there is nothing to look a conversion up in, so nothing changes.
			if(containingProject == null)
			{
				return;
			}

			// The null check keeps a field without a type from throwing here. In that case any
			// assigned converter differs from null and is cleared below.
			System.Type mappedFieldType = this.MappedFieldInstance.FieldType == null ? null : this.MappedFieldInstance.FieldType.RepresentedType;
			// if a typeconverter is set and it doesn't have the same type as the mappedfieldinstance, we should reset it.
			if(this.TypeConverterToUse != null)
			{
				// A converter whose core type no longer matches the field is removed first.
				// Clearing it also allows the next check to report that a converter is needed,
				// because that check returns false while a converter is set.
				if(this.TypeConverterToUse.CoreType != mappedFieldType)
				{
					this.TypeConverterToUse = null;
				}
			}

			// The method continues when a converter is needed or when the project auto-assigns
			// converters to every mapping. It returns when neither holds.
			if(!this.CheckIfThisInstanceRequiresTypeConverter() && !containingProject.Properties.AutoAssignTypeConverterToFieldMapping)
			{
				return;
			}

			// Finding a matching conversion needs the field's type, the target and the containing
			// mapping's driver id.
			if(this.MappedFieldInstance == null || this.MappedFieldInstance.FieldType == null ||
				this.MappedTarget == null || this.ContainingMapping == null)
			{
				return;	// nothing to assign from, or nothing to check agains
			}

			// The search uses the field's .NET type, the target's type definition and the driver
			// id. When no conversion matches, the converter is left as it is, which may be null
			// after the reset above.
			TypeConversionDefinition matchingConversion = containingProject.FindMatchingTypeConversion(this.MappedFieldInstance.FieldType.RepresentedType,
																				 this.MappedTarget.TypeDefinition, this.ContainingMapping.DriverID);
			if(matchingConversion != null)
			{
				this.TypeConverterToUse = matchingConversion.ConverterToUse;
			}
		}


		/// <summary>Binds the events owned to this object, and which are raised by the sub elements of this object. Can be called a multiple number of times</summary>
		internal void BindEvents()
		{
			// Every subscription below is paired with a removal in UnbindEvents, so the two
			// methods must be kept in step when handlers are added or removed.
			if(!_eventsBound)
			{
				// The three members share one generic handler. Each passes its own change type
				// through its event arguments.
				_mappedTarget.ValueChanged += new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, IProjectElementFieldMapTargetElement>>(this._member_ValueChanged);
				// ValueElementRemoved fires when the referred target element itself is removed,
				// and the handler then clears MappedTarget.
				_mappedTarget.ValueElementRemoved += new EventHandler(this._mappedTarget_ValueElementRemoved);
				_sequenceToUse.ValueChanged += new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, DBSequence>>(this._member_ValueChanged);
				_typeConverterToUse.ValueChanged += new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, TypeConverterDefinition>>(this._member_ValueChanged);
				((SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsRemoved)_mappedField.ReferredField).HasBeenRemoved += new EventHandler(this._mappedField_ElementRemoved);
				((SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsChanged)_mappedField.ReferredField).HasBeenChanged += new EventHandler(this._mappedField_ElementChanged);
				_mappedField.PropertyChanged += new PropertyChangedEventHandler(this._mappedField_PropertyChanged);
				// These calls make the member listen to the current target element's own change
				// and removal events.
				_mappedTarget.BindToElementChanged();
				_mappedTarget.BindToElementRemoved();
				_eventsBound = true;
			}
		}


		/// <summary>Unbinds the events owned to this object, raised by the sub elements of this object. Can be called multiple number of times</summary>
		internal void UnbindEvents()
		{
			// Undoes exactly what BindEvents subscribed, and does nothing when the events are not
			// bound.
			if(_eventsBound)
			{
				_mappedTarget.ValueChanged -= new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, IProjectElementFieldMapTargetElement>>(this._member_ValueChanged);
				_mappedTarget.ValueElementRemoved -= new EventHandler(this._mappedTarget_ValueElementRemoved);
				_sequenceToUse.ValueChanged -= new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, DBSequence>>(this._member_ValueChanged);
				_typeConverterToUse.ValueChanged -= new EventHandler<MemberChangedEventArgs<FieldMappingChangeType, TypeConverterDefinition>>(this._member_ValueChanged);
				((SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsRemoved)_mappedField.ReferredField).HasBeenRemoved -= new EventHandler(this._mappedField_ElementRemoved);
				((SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsChanged)_mappedField.ReferredField).HasBeenChanged -= new EventHandler(this._mappedField_ElementChanged);
				_mappedField.PropertyChanged -= new PropertyChangedEventHandler(this._mappedField_PropertyChanged);
				_mappedTarget.UnbindFromElementChanged();
				_mappedTarget.UnbindFromElementRemoved();
				_eventsBound = false;
			}
		}

		#endregion


		#region Class Private Methods
		/// <summary>Marks the element as changed, and if not deserializing, validates and raises the change events.</summary>
		/// <param name="typeOfChange">Type of the change.</param>
		private void MarkElementAsChanged(FieldMappingChangeType typeOfChange)
		{
			// During deserialization no validation, events or resets happen. Once loading
			// finishes, changes are handled again.
			if(!_deserializing)
			{
				// Validation runs before any event is raised, so handlers that read Error or the
				// indexer already see the errors for the new state.
				this.Validate();
				FieldMappingChanged.RaiseEvent(this, new ElementChangedEventArgs<FieldMappingChangeType, FieldMapping>(typeOfChange, this));
				this.HasBeenChanged.RaiseEvent(this);
				// After the general events, each change type refreshes its own properties for data
				// binding. A field or target change may also clear a sequence or converter that no
				// longer fits. The change is then forwarded to the event redispatcher in every
				// case.
				switch(typeOfChange)
				{
					case FieldMappingChangeType.MappedField:
						// Reset the sequence to null if the new type isn't compatible with the type of the mapped field.
						ResetSequenceToUseIfNecessary();
						OnPropertyChanged("MappedFieldName");
						OnPropertyChanged("MappedFieldTypeAsString");
						break;
					case FieldMappingChangeType.MappedTarget:
						// The converter is checked before the sequence, and both are checked
						// against the new target's .NET type.
						ResetTypeConverterToUseIfNecessary();
						ResetSequenceToUseIfNecessary();
						OnPropertyChanged("MappedTarget");
						break;
					case FieldMappingChangeType.SequenceToUse:
						OnPropertyChanged("SequenceToUse");
						break;
					case FieldMappingChangeType.TypeConverterToUse:
						OnPropertyChanged("TypeConverterToUse");
						break;
				}
				// forward event too
				EventRedispatcherSingleton.GetInstance().RedispatchFieldMappingChanged(typeOfChange, this);
			}
		}


		/// <summary>Resets the sequence to use if necessary. I.e. if a non-scalar field was mapped onto a non-scalar target when a sequence was already assigned.</summary>
		private void ResetSequenceToUseIfNecessary()
		{
			// Without a field type it is unclear whether a sequence fits, so the sequence is kept.
			if(this.MappedFieldInstance.FieldType == null)
			{
				return;
			}
			System.Type mappedFieldType = this.MappedFieldInstance.FieldType.RepresentedType;
			bool sequenceShouldBeResetted = false;
			// A non-numeric field always loses its sequence. A numeric field loses it only when
			// the target's .NET type is non-numeric. A numeric field with no target keeps it.
			if(CoreUtils.CheckIfTypeIsNumericType(mappedFieldType))
			{
				// mapped field is numeric type. Check if the target field is also numeric, if not reset
				if(this.MappedTarget != null)
				{
					System.Type mappedTargetType = this.MappedTarget.TypeDefinition.DBTypeAsNETType;
					sequenceShouldBeResetted = (!CoreUtils.CheckIfTypeIsNumericType(mappedTargetType));
				}
			}
			else
			{
				// non-numeric GV, reset
				sequenceShouldBeResetted = true;
			}
			if(sequenceShouldBeResetted)
			{
				// The member is assigned directly rather than through SequenceToUse, and the error
				// logged for the sequence is cleared along with it.
				_sequenceToUse.MemberValue = null;
				// also clear errors
				_loggedErrors.SetPropertyError("SequenceToUse", string.Empty);
			}
		}


		/// <summary>Resets the type converter to use if necessary. I.e. when the mapped field and target field match, we remove a typeconverter to have a clean mapping</summary>
		private void ResetTypeConverterToUseIfNecessary()
		{
			// Without a field type, any assigned converter is kept.
			if(this.MappedFieldInstance.FieldType == null)
			{
				return;
			}
			System.Type mappedFieldType = this.MappedFieldInstance.FieldType.RepresentedType;
			System.Type mappedTargetType = null;
			if(this.MappedTarget != null)
			{
				mappedTargetType = this.MappedTarget.TypeDefinition.DBTypeAsNETType;
			}
			bool typeConverterShouldBeResetted = false;
			if(this.TypeConverterToUse != null)
			{
				// When the converter's core type equals the field type, the converter is dropped
				// only if the target type is known and the converter's CanConvertFrom rejects it.
				// When the target type is null, the converter is kept.
				if(mappedFieldType == this.TypeConverterToUse.CoreType)
				{
					// fields have the same type. Make a typeConverter redundant, unless the connverter doesn't accept the mapped target's type, in that case
					// we keep the typeconverter. If the target type is empty/null (or valuetypedefinition) we play it safe, we keep any typeConverter set.
					if((mappedTargetType != null) && !this.TypeConverterToUse.ConverterInstance.CanConvertFrom(mappedTargetType))
					{
						// For example, an int-based converter on an int field whose target type
						// the converter cannot convert from is cleared.
						typeConverterShouldBeResetted = true;
					}
				}
				else
				{
					// the assigned typeconverter has a different coretype than the mappedfield, so it's invalid, reset.
					typeConverterShouldBeResetted = true;
				}
			}

			if(typeConverterShouldBeResetted)
			{
				// Cleared through the property, and the error logged for the converter is cleared
				// with it.
				this.TypeConverterToUse = null;
				// also clear errors, we don't need them anymore.
				_loggedErrors.SetPropertyError("TypeConverterToUse", string.Empty);
			}
		}


		/// <summary>Handles the mapped field element changed event.</summary>
		private void HandleMappedFieldElementChanged()
		{
			// The mapping removes itself when the wrapper no longer resolves a field, or when the
			// field's type kind has become a value type definition. Any other change is handled as
			// an ordinary field change.
			if((this.MappedFieldWrapper.ReferredField == null) ||
				((this.MappedFieldWrapper.ReferredField.FieldType != null) && (this.MappedFieldWrapper.ReferredField.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition)))
			{
				// remove ourselves, the MappedField element is removed while this instance is still used.
				RemoveOurselves();
			}
			else
			{
				MarkElementAsChanged(FieldMappingChangeType.MappedField);
			}
		}


		/// <summary>Removes ourselves from containing list</summary>
		private void RemoveOurselves()
		{
			// Outside a list there is nothing to leave, and the events stay bound.
			if(this._containingList != null)
			{
				// The instance is removed from the list first, and its handlers are unbound
				// afterwards so it stops reacting to the field and the target.
				this._containingList.Remove(this);
				this.UnbindEvents();
			}
		}


		/// <summary>Raises the PropertyChanged event if necessary</summary>
		/// <param name="propertyName">Name of the property.</param>
		private void OnPropertyChanged(string propertyName)
		{
			// Raised for the property names chosen in MarkElementAsChanged.
			PropertyChanged.RaiseEvent(this, propertyName);
		}
		#endregion


		#region Class Event handlers
		/// <summary>Handles the ValueChanged event of the MemberContainer object.</summary>
		/// <typeparam name="TValue">The type of the value.</typeparam>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs&lt;FieldMappingChangeType, TValue&gt;"/> instance containing the event data.</param>
		private void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<FieldMappingChangeType, TValue> e)
		{
			// Shared by the target, sequence and converter members. The change type carried in the
			// event arguments selects the follow-up work in MarkElementAsChanged.
			MarkElementAsChanged(e.TypeOfChange);
		}


		/// <summary>Handles the ValueElementRemoved event of the _mappedTarget member, which signals that the referred mappedTarget element has been removed.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _mappedTarget_ValueElementRemoved(object sender, EventArgs e)
		{
			// Clearing goes through the property, so when events are bound the change is handled
			// as a MappedTarget change and Validate then logs the missing target.
			this.MappedTarget = null;
		}


		/// <summary>Handles the PropertyChanged event of the IMappableField instance contained in the wrapper object.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void _mappedField_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on the wrapper is handled as a change of the mapped field,
			// whichever property actually changed.
			this.MarkElementAsChanged(FieldMappingChangeType.MappedField);
		}


		/// <summary>Handles the ElementRemoved event of the mapped field. See comments in code for why we do this.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _mappedField_ElementRemoved(object sender, EventArgs e)
		{
			// the element it self has been removed, which indicates that the field content is actually removed from an entity, or one of our ancestor structs has been removed.
			// since we refer to the mapped field via the MappableFieldWrapper, that wrapper will try to determine _again_ which field we're pointing at. This has the
			// advantage that, if we have structs in structs, etc... the hasbeenremoved of the ancestor structs are handled in the right order (ie. they're handled here too,
			// to set the reference to a struct or a field to null. If this wasn't done, the struct of this fields containing struct would raise an event BEFORE that struct's
			// containing struct is set to null, which will cause problems when binding (or worse, normal coding)
			// also, as we depend on that for validation, this is the better place to catch these kind of changes as validation should fail now.
			RemoveOurselves();
		}


		/// <summary>Handles the ElementChanged event of the mapped field.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _mappedField_ElementChanged(object sender, EventArgs e)
		{
			// Whether the mapping stays or removes itself is decided in
			// HandleMappedFieldElementChanged.
			HandleMappedFieldElementChanged();
		}
		#endregion


		#region Interface implementation: IDataErrorInfo
		/// <summary>Gets an error message indicating what is wrong with this object.</summary>
		public string Error
		{
			// Reflects the most recent Validate call. Validation is not triggered here.
			get { return _loggedErrors.Error; }
		}


		/// <summary>Gets the error message for the property with the given name.</summary>
		public string this[string columnName]
		{
			// Returns the error logged under the given property name, such as MappedTarget,
			// SequenceToUse or TypeConverterToUse.
			get { return _loggedErrors[columnName]; }
		}
		#endregion


		#region IEditableObject Members
		/// <summary>Start edit mode</summary>
		public void BeginEdit()
		{
			// Edit state is kept in the EditableObjectDataContainer created in the constructor.
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>Cancel edit in edit mode</summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>End edit mode</summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}


		/// <summary>Sets the editable object container to use in databinding when this object is the root of the databind.</summary>
		internal IList DatabindingContainer
		{
			// The container is handed to the EditableObjectDataContainer, which uses it when this
			// object is the root of a data binding.
			set { _editableObjectContainer.DatabindingContainer = value; }
		}
		#endregion
		

		#region Class Property Definitions
		/// <summary>Gets the mapped field wrapper.</summary>
		public MappableFieldWrapper MappedFieldWrapper
		{
			get { return _mappedField; }
		}

		/// <summary>Gets the mapped field instance.</summary>
		public IMappableField MappedFieldInstance
		{
			// Resolved through the wrapper on every read, so it follows the wrapper if the wrapper
			// resolves to another field.
			get { return _mappedField.ReferredField; }
		}


		/// <summary>Gets the mapped field type as string. This is an easy property to access, because sometimes the .NET type isn't known to
		/// the holder of this instance. When not present will return string.Empty.</summary>
		public string MappedFieldTypeAsString
		{
			get
			{
				// A field without a type gives an empty string instead of a type name.
				if(this.MappedFieldInstance.FieldType == null)
				{
					return string.Empty;
				}
				return this.MappedFieldInstance.FieldType.TypeName;
			}
		}

		
		/// <summary>Gets or sets the mapped target.</summary>
		public IProjectElementFieldMapTargetElement MappedTarget
		{
			get { return _mappedTarget.MemberValue; }
			// Assignments go through the commandified member, which raises ValueChanged and so,
			// when events are bound, leads to MarkElementAsChanged.
			set { _mappedTarget.MemberValue = value; }
		}


		/// <summary>Gets or sets the sequence to use.</summary>
		public DBSequence SequenceToUse
		{
			get { return _sequenceToUse.MemberValue; }
			set
			{
				// if the value is null, set it. Otherwise check if mappedfield is a numeric type
				if((value == null) || ((this.MappedFieldInstance.FieldType != null) && CoreUtils.CheckIfTypeIsNumericType(this.MappedFieldInstance.FieldType.RepresentedType)))
				{
					_sequenceToUse.MemberValue = value;
				}
			}
		}

		
		/// <summary>Gets or sets the type converter to use.</summary>
		public TypeConverterDefinition TypeConverterToUse
		{
			get { return _typeConverterToUse.MemberValue; }
			set { _typeConverterToUse.MemberValue = value; }
		}

		/// <summary>Gets a value indicating whether this mapping is valid.</summary>
		public bool IsValid
		{
			// Each read runs Validate, which clears and rebuilds the logged errors.
			get { return this.Validate(); }
		}

		/// <summary>Gets the name for the mapped field to use when visualizing.</summary>
		public string MappedFieldName
		{
			// Path notation from the wrapper, used for display.
			get { return this.MappedFieldWrapper.PathAsString; }
		}

		/// <summary>Gets the name for the mapped field to use when visualizing targetfield names in code</summary>
		internal string MappedFieldNameForTargetFieldName
		{
			get
			{
				// The path built with an empty separator is used when it has at most 27
				// characters. A longer path is replaced by the wrapper's
				// PathAsStringForTargetFieldName.
				string returnValue = this.MappedFieldWrapper.GetPathAsString(string.Empty);
				if(returnValue.Length > 27)
				{
					returnValue = this.MappedFieldWrapper.PathAsStringForTargetFieldName;
				}
				return returnValue;
			}
		}
		
		/// <summary>Gets the name for the mapped field in path notation to use when serializing it for XML.</summary>
		public string MappedFieldNameForXml
		{
			// Written as the FieldName attribute by SerializeToWriter.
			get { return this.MappedFieldWrapper.PathAsStringForXml; }
		}
		

		/// <summary>Gets the containing mapping, if any.</summary>
		public GroupableModelElementMapping ContainingMapping
		{
			get
			{
				// Known only through the containing list. Null outside a list.
				if(_containingList != null)
				{
					return _containingList.ContainingMapping;
				}
				return null;
			}
		}
		
		/// <summary>Sets the containing list</summary>
		internal FieldMappingList ContainingList
		{
			// Also controls whether RemoveOurselves has a list to leave.
			set { _containingList = value; }
		}
		
		/// <summary>Gets the field index of the mapped field, if the mapped field is an instance of ModelElementField.</summary>
		public int MappedFieldFieldIndex
		{
			get
			{
				// Returns -1 without a wrapper. Otherwise the wrapper supplies the index used for
				// visualization.
				if(_mappedField == null)
				{
					return -1;
				}
				return _mappedField.FieldIndexForVisualization;
			}
		}
		#endregion
	}
}
