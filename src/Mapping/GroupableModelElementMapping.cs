using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// Abstract baseclass for all mapping classes of elements having members and which can be grouped, e.g. entities and foreign keys.
	/// </summary>
	public abstract class GroupableModelElementMapping : IDataErrorInfo, IDetailedNotifyElementChanged<GroupableModelElementMappingChangeType, GroupableModelElementMapping>, ISerializableToXml, INotifyAsRemoved
	{
		#region Class Member Declarations
		private readonly CommandifiedMember<IProjectElementMapTargetElement, GroupableModelElementMappingChangeType> _mappedTarget;
		private readonly GroupableModelElement _mappedElement;
		private readonly FieldMappingList _fieldMappings;
		private readonly ErrorContainer _loggedErrors;
		private readonly MappingType _typeOfMapping;
		private bool _eventsBound, _deserializing;
		private readonly CommandifiedMember<bool, GroupableModelElementMappingChangeType> _suppressEvents;
		private readonly string _driverID;
		private CommandifiedMember<ActionCombinationType, GroupableModelElementMappingChangeType> _actionCombination;
		#endregion
		#region Custom event definitions
		/// <summary>
		/// Event which is raised when a property of the actual instance of this class has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>> DetailedElementChanged;
		/// <summary>
		/// Event which will be raised when this instance has been removed. The handler of this event will be given this instance as the sender parameter.
		/// </summary>
		public event EventHandler HasBeenRemoved;
		#endregion
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">DriverID for this target</param>
		/// <param name="mappedElement">Entity to map</param>
		/// <param name="typeOfMapping">The type of mapping</param>
		/// <remarks>The mapping target should be set afterwards.</remarks>
		protected GroupableModelElementMapping(GroupableModelElement mappedElement, string driverID, MappingType typeOfMapping)
			: this(mappedElement, null, driverID, true, typeOfMapping, ActionCombinationType.CreateRetrieveUpdateDelete)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="driverID">DriverID for this target</param>
		/// <param name="mappedTarget">The mapping target, a view or table to which the entity is mapped</param>
		/// <param name="typeOfMapping">The type of mapping the object deserializing from reader represents</param>
		/// <param name="mappedElement">Entity to map</param>
		/// <param name="initFieldMappings">Flag to indicate if field mappings should be created for all fields of the entity</param>
		/// <param name="defaultActionCombination">The action combination to start with</param>
		protected GroupableModelElementMapping(GroupableModelElement mappedElement, IProjectElementMapTargetElement mappedTarget, string driverID, bool initFieldMappings, MappingType typeOfMapping, ActionCombinationType defaultActionCombination)
		{
			ArgumentVerifier.CantBeNull(mappedElement, "mappedElement");
			_driverID = driverID;
			_loggedErrors = new ErrorContainer("The element mapping has one or more errors");
			_mappedElement = mappedElement;
			_typeOfMapping = typeOfMapping;
			_mappedTarget = new CommandifiedMember<IProjectElementMapTargetElement, GroupableModelElementMappingChangeType>("MappedTarget", GroupableModelElementMappingChangeType.MappedTarget, _loggedErrors, mappedTarget);
			_actionCombination = new CommandifiedMember<ActionCombinationType, GroupableModelElementMappingChangeType>("ActionCombination", GroupableModelElementMappingChangeType.ActionCombination, defaultActionCombination);
			_fieldMappings = new FieldMappingList(this);
			_suppressEvents = new CommandifiedMember<bool, GroupableModelElementMappingChangeType>("SuppressEvents", GroupableModelElementMappingChangeType.None, false);
			this.SuppressValidation = false;
			this.IsAutoCreated = false;
			if(initFieldMappings)
			{
				CreateFieldMappingsForMappedElement();
			}
			BindEvents();
		}
		#endregion
		
		#region Class Property Definitions
		/// <summary>
		/// Gets the entire error description of this instance, for <see cref="IDataErrorInfo"/> Interface
		/// </summary>
		public string Error
		{
			get
			{
				return _loggedErrors.Error;
			}
		}


		/// <summary>
		/// Gets the specific error for the property indicated by columnName.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				return _loggedErrors[columnName];
			}
		}


		/// <summary>
		/// The internal list of errors, used by subclasses
		/// </summary>
		protected ErrorContainer LoggedErrors
		{
			get
			{
				return _loggedErrors;
			}
		}


		/// <summary>
		/// The grouping element this instance refers to.
		/// </summary>
		public GroupableModelElement MappedElement
		{
			get
			{
				return _mappedElement;
			}
		}


		/// <summary>
		/// A list of field mappings 
		/// </summary>
		public FieldMappingList FieldMappings
		{
			get
			{
				return _fieldMappings;
			}
		}


		/// <summary>
		/// Gets or sets the mapped target
		/// </summary>
		public IProjectElementMapTargetElement MappedTarget
		{
			get
			{
				return _mappedTarget.MemberValue;
			}
			set
			{
				SetNewMappedTarget(value, true);
			}
		}


		/// <summary>
		/// Returns if this instance is valid. This checks if the instance is in a valid
		/// state so persistence again storage is possible. 
		/// </summary>
		public bool IsValid
		{
			get
			{
				return Validate();
			}
		}

		
		/// <summary>
		/// Gets the driver ID used for this mapping
		/// </summary>
		public string DriverID
		{
			get { return _driverID; }
		}


		/// <summary>
		/// gets / sets if events should be suppressed
		/// </summary>
		internal bool SuppressEvents
		{
			get { return _suppressEvents.MemberValue; }
			set { _suppressEvents.MemberValue = value; }
		}


		/// <summary>
		/// Gets / sets if validation of the element mapping should be skipped
		/// </summary>
		internal bool SuppressValidation {get; set;}


		/// <summary>
		/// the type of mapping this object is an instance of, GroupableModelElementMapping or levelN thereof.
		/// </summary>
		public MappingType TypeOfMapping
		{
			get { return _typeOfMapping; }
		}


		/// <summary>
		/// gets / sets if the recent to target mapping was automatically created
		/// </summary>
		public bool IsAutoCreated {get; set;}

		/// <summary>
		/// gets / sets the action combination to use by the runtime framework for this IGroupableModelElement.
		/// </summary>
		public ActionCombinationType ActionCombination
		{
			get { return _actionCombination.MemberValue; }
			set { _actionCombination.MemberValue = value; }
		}
		/// <summary>
		/// Gets the target element types which are usable as a target for this mapping.
		/// </summary>
		public abstract List<ProjectElementMapTargetElementType> UsableTargetTypes { get; }
		#endregion

		#region Class Public Methods
		/// <summary>
		/// Serializes this instance to the XmlWriter object passed in using the XmlSerializer passed in
		/// </summary>
		/// <param name="serializer">Serializer to use to serialize this instance to XML.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// serializes its members to a child tag indicated by GetElementNameForXml() and written to 
			// _writer, using the _serializer serializer object passed in. 
			serializer.Writer.WriteStartElement(GetElementNameForXml());
			serializer.Writer.WriteAttributeString(GetMappedElementAttributeNameForXml(), this.MappedElement.FullNameForXml);
			serializer.Writer.WriteAttributeString("TargetName", this.MappedTarget.FullNameForXmlWithCatalog);
			serializer.Writer.WriteOptionalAttributeString("IsAutoCreated", this.IsAutoCreated, XmlConvert.ToString(this.IsAutoCreated), false);
			SerializeAdditionalAttributes(serializer);
			// now the field mappings
			_fieldMappings.SerializeToWriter(serializer);
			// additional data
			SerializeAdditionalData(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes from the XmlReader object passed in. 
		/// </summary>
		/// <param name="reader">XmlReader to deserialize from</param>
		/// <param name="containingProject">Project containing this serialized element, which will act as the holder of the newly read element.</param>
		/// <exception cref="XmlException">Hurled when a map target isn't found.</exception>
		public void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			_deserializing = true;
			try
			{
				UnbindEvents();
				using(XmlReader localReader = reader.GetSubtreeReader())
				{
					// expected is the current element in the reader is the element containing this object. We read attributes to initialize
					// this instance, read the element tags inside this element to load all the children of this instance into
					// memory and when the element tag is closed, we return.
					string tableName = localReader.GetAttribute("TargetName");
					this.IsAutoCreated = localReader.GetOptionalAttribute("IsAutoCreated", s => XmlConvert.ToBoolean(s), false);
					IProjectElementMapTargetElement mappedTargetElement = containingProject.MetaData.FindMapTargetElement(tableName, _driverID);
					if(mappedTargetElement == null)
					{
						throw new XmlException("The target '" + tableName + "' for the mapping of element '" + this.MappedElement.FullName + "' wasn't found in the relational model data for driver '" + _driverID + "'");
					}
					this.MappedTarget = mappedTargetElement;
					DeserializeAdditionalAttributes(localReader);

					// mappings, if any
					while(localReader.ReadNext())
					{
						switch(localReader.LocalName)
						{
							case "FieldMappings":
								// there shouldn't be more than one! 
								_fieldMappings.DeserializeFromReader(localReader, containingProject, this);
								break;
							default:
								DeserializeAdditionalData(localReader, containingProject);
								break;
						}
					}
				}
				BindEvents();
			}
			finally
			{
				_deserializing = false;
			}
		}
		

		/// <summary>
		/// Check if it's necessary to update this mapping with new field mappings which could map onto newly created target fields.
		/// </summary>
		/// <returns>true if this instance has an • active table mapping with 1 or more • field mappings with unmapped targets, otherwise false.</returns>
		public bool CheckIfAutoMapToNewFieldsIsNecessary()
		{
			if((this.MappedTarget == null) || (this.FieldMappings.Count <= 0))
			{
				return false;
			}
			
			if(this.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table)
			{
				return this.FieldMappings.Where(efm => efm.MappedTarget == null).Count() > 0;
			}
			else
			{
				return false;
			}
		}
		
		
		/// <summary>
		/// Returns the mapped fields (wrapped) of the field mappings of this mapping which are mapped onto one of the given targets. 
		/// </summary>
		/// <param name="targets">Set of target fields to return the mapped fields for.</param>
		/// <returns>The mapped fields (wrapped) of the field mappings which are mapped onto one of the given targets.</returns>
		public IEnumerable<MappableFieldWrapper> GetAllMappedFieldsForGivenTargets(IEnumerable<IProjectElementFieldMapTargetElement> targets)
		{
			HashSet<IProjectElementFieldMapTargetElement> targetFields = new HashSet<IProjectElementFieldMapTargetElement>(targets);
			var mappings = from efm in this.FieldMappings 
						   where efm.MappedTarget != null && targetFields.Contains(efm.MappedTarget)
						   select efm;
			return mappings.Select(fieldMapping => fieldMapping.MappedFieldWrapper);
		}


		/// <summary>
		/// Returns a collection of all field mappings of fields of this element mapping's mapped element which have IsPartOfIdentifyingFields (so are 'pk' fields).
		/// </summary>
		/// <param name="includeNullTargets">if true, will include identifying field mappings with no target mapped as well.</param>
		/// <returns>The identifying field mappings</returns>
		public IEnumerable<FieldMapping> GetAllIdentifyingFieldMappings(bool includeNullTargets)
		{
			return from efm in _fieldMappings where (includeNullTargets || (efm.MappedTarget != null)) && (efm.MappedFieldInstance.IsPartOfIdentifyingFields) select efm;
		}


		/// <summary>
		/// Gets the field mapping of the passed in field. If no match is found, null is returned.
		/// </summary>
		/// <param name="field">Field of which the field mapping has to be retrieved</param>
		/// <returns>Field mapping of the field passed in or null if no match was found.</returns>
		public FieldMapping GetFieldMappingOfField(IFieldElementCore field)
		{
			IMappableField mappableField = field as IMappableField;
			if(mappableField == null)
			{
				return null;
			}
			return this.GetFieldMappingOfMappableField(new MappableFieldWrapper(mappableField));
		}
		
		
		/// <summary>
		/// Returns an enumerable of field map targets, which are mapped onto one or more fields in the inner list of field mappings.
		/// </summary>
		/// <returns>IEnumerable with 0 or more IProjectElementFieldMapTargetElements mapped onto fields in this element mapping.</returns>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllMappedFieldTargets()
		{
			if(this.MappedTarget == null)
			{
				// no results: return empty enumerable
				yield break;
			}
			// all targets which are mapped in the field mappings will be returned.
			foreach(FieldMapping fieldMapping in this.FieldMappings)
			{
				if(fieldMapping.MappedTarget != null)
				{
					yield return fieldMapping.MappedTarget;
				}
			}
		}
		
		
		/// <summary>
		/// Returns an enumerable of every field map target of the mapped target which isn't marked for deletion. 
		/// </summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllFieldMapTargetElements()
		{
			if(this.MappedTarget == null)
			{
				// no results: return empty enumerable
				yield break;
			}
			foreach(IProjectElementFieldMapTargetElement field in this.MappedTarget.Fields)
			{
				if(!field.MarkedForDeletion)
				{
					yield return field;
				}
			}
		}
		

		/// <summary>
		/// Returns all unmapped target elements of this mapping, which are the fields of the MappedTarget which aren't mapped yet in this mapping. 
		/// </summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> GetAllUnmappedTargetElements()
		{
			if(this.MappedTarget == null)
			{
				// no results: return empty enumerable
				yield break;
			}

			foreach(IProjectElementFieldMapTargetElement targetElement in this.MappedTarget.Fields.Cast<IProjectElementFieldMapTargetElement>().Except(this.FieldMappings.Select(fm => fm.MappedTarget)))
			{
				yield return targetElement;
			}
		}


		/// <summary>
		/// Will validate this instance and will return true if the instance is valid. Otherwise false is returned.
		/// </summary>
		/// <returns>True if valid, otherwise false</returns>
		public bool Validate()
		{
			return Validate(null, string.Empty);
		}


		/// <summary>
		/// Will validate this instance and will return true if the instance is valid. Otherwise false is returned. The actual validations will
		/// be performed by the mapping classes derived from this class. The results will be logged
		/// in the internal error collection. The instance will be validated. goLocationFunc is the function to execute when the
		/// user clicks a link in the UI embedded in the JLF captions / descriptions. dbDescription is the friendly name of the
		/// underlying RDBMS EntityDefinition for use in the JLF caption / description generation.
		/// </summary>
		/// <param name="goLocationFunc">Func to go to the location, if applicable.</param>
		/// <param name="dbDescription">The description of the parent element of the mapped target element.</param>
		/// <returns>True if validation succeeded without issues, otherwise false</returns>
		public virtual bool Validate(Action goLocationFunc, string dbDescription)
		{
			bool toReturn = true;
			if(this.SuppressValidation)
			{
				return true;
			}
			foreach(FieldMapping fieldMapping in this.FieldMappings)
			{
				toReturn &= fieldMapping.Validate(goLocationFunc, dbDescription, this.MappedElement);
			}

			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(_driverID, false);
			List<DBSequence> systemSequences = new List<DBSequence>();
			if(driver != null)
			{
				systemSequences.AddRange(driver.GetAllSystemSequences());
			}

			// Check: not more than one sequence which is a system sequence. 
			List<FieldMapping> fieldMappingsWithSystemSequence = this.FieldMappings.Where(fm => fm.SequenceToUse != null && systemSequences.Contains(fm.SequenceToUse)).ToList();
			if(fieldMappingsWithSystemSequence.Count > 1)
			{
				toReturn = false;
				var fieldNames = string.Join(", ", (from fm in fieldMappingsWithSystemSequence select fm.MappedFieldName).ToArray());

				LoggedErrors.AppendPropertyError("SequenceToUse", "The fields '{0}' have a system sequence assigned to it however there can be only one field with a system sequence assigned to it".AsFormatted(fieldNames));
			}

			// the mapped target of this instance can't be null
			if(this.MappedTarget == null)
			{
				toReturn = false;
				LoggedErrors.AppendPropertyError("MappedTarget", "No mapping target has been specified");
			}
			else
			{
				// the mapped target can't be marked for deletion
				if(this.MappedTarget.MarkedForDeletion)
				{
					toReturn = false;
					LoggedErrors.AppendPropertyError("MappedTarget", "The target '" + this.MappedTarget.FullName + "' is marked for deletion and can't be used as a mapping target");
				}
			
				// Make sure all identifier fields are mapped on the same table, otherwise it's an error.
				int targetsForPrimaryKeyFieldMappings = (from efm in this.FieldMappings where efm.MappedFieldInstance.IsPartOfIdentifyingFields && efm.MappedTarget != null select efm.MappedTarget.Parent).Distinct().Count();
				if (targetsForPrimaryKeyFieldMappings > 1)
				{
					toReturn = false;
					LoggedErrors.AppendPropertyError("FieldMappings", "The identifying fields are mapped onto more than one table");
				}

				toReturn &= AdditionalValidations(goLocationFunc, dbDescription);
			}

			// present message, optional flag on overload
			if(!toReturn && goLocationFunc!=null && LoggedErrors.GetAllPropertyNamesWithErrors().Count() > 0)
			{
				MessageManager mm = MessageManagerSingleton.GetInstance();
				mm.DispatchMessage(new ErrorMessage("{0} mapping".AsFormatted(MappedElement.FullName), true, "The mapping of {0} '{1}' for the target database with the driver '{2}' has the following errors:\n{3}",
					MappedElement.GetElementNameForErrorReporting().ToLowerInvariant(), MappedElement.FullName, dbDescription, LoggedErrors.ConvertToNewLineDelimitedList(true))
					.AddCorrection("Open containing element '{0}' in its editor and manually correct the errors.".AsFormatted(MappedElement.FullName), 1, goLocationFunc));
			}
			return toReturn;
		}


		/// <summary>
		/// Base implemenation for performing additional serialization
		/// </summary>
		/// <param name="serializer"></param>
		protected virtual void SerializeAdditionalData(ISerializer serializer)
		{
		}


		/// <summary>
		/// Base implementation for performing additional serialization
		/// </summary>
		/// <param name="serializer"></param>
		protected virtual void SerializeAdditionalAttributes(ISerializer serializer)
		{
		}


		/// <summary>
		/// Base implemenation for performing additional deserialization
		/// </summary>
		/// <param name="localReader"></param>
		/// <param name="containingProject"></param>
		protected virtual void DeserializeAdditionalData(XmlReader localReader, Project containingProject)
		{
		}


		/// <summary>
		/// Base implementation for performing additional deserialization
		/// </summary>
		/// <param name="localReader"></param>
		protected virtual void DeserializeAdditionalAttributes(XmlReader localReader)
		{
		}


		/// <summary>
		/// Method which can be overridden in derived classes to provide additional validation support. 
		/// </summary>
		/// <param name="goLocationFunc">Func to go to the location, if applicable.</param>
		/// <param name="dbDescription">The description of the parent element of the mapped target element.</param>
		/// <returns>True if additional validations were executed without issues, otherwise false.</returns>
		protected virtual bool AdditionalValidations(Action goLocationFunc, string dbDescription)
		{
			return true;
		}
		#endregion

		#region Class Protected Methods and internal methods.
		/// <summary>
		/// Returns a strip pattern to use to generate names for the mappedFields whose names might need shortening. This pattern is only
		/// deducted for the mapped element of this mapping, not the target.
		/// </summary>
		/// <param name="properties">The project properties object of the current project which contains the project-specific patterns which one could use.</param>
		/// <returns>A regular expression pattern to use for generation a name. If not proper pattern was found, string.empty is returned.</returns>
		protected internal virtual string GetFieldStripPatternForMappedElement(ProjectProperties properties)
		{
			return string.Empty;
		}


		/// <summary>
		/// Returns the IProjectElementFieldMapTargetElement of a FieldMapping which has as MappedField the field instance passed in. If no 
		/// match is found, null is returned.
		/// </summary>
		/// <param name="field"></param>
		/// <returns>The first IProjectElementFieldMapTargetElement of a found FieldMapping instance which uses field as</returns>
		internal IProjectElementFieldMapTargetElement GetMappedTargetOfField(IFieldElementCore field)
		{
			return this.FieldMappings.Where(efm => efm.MappedFieldInstance == field).Select(efm => efm.MappedTarget).FirstOrDefault();
		}

		
		/// <summary>
		/// Returns the IProjectElementFieldMapTargetElement of a FieldMapping which has as MappedField the field instance passed in. If no 
		/// match is found, null is returned.
		/// </summary>
		/// <param name="mappableField"></param>
		/// <returns>The first IProjectElementFieldMapTargetElement of a found FieldMapping instance which uses field as</returns>
		internal IProjectElementFieldMapTargetElement GetMappedTargetOfMappableField(MappableFieldWrapper mappableField)
		{
			return this.FieldMappings.Where(efm => efm.MappedFieldWrapper.Equals(mappableField)).Select(efm => efm.MappedTarget).FirstOrDefault();
		}
		
		
		/// <summary>
		/// Gets the FieldMapping object linked with the mapped field wrapper passed in.
		/// </summary>
		/// <param name="mappableField">The field to find the IProjectElementFieldMapTargetElement object for</param>
		/// <returns>FieldMapping objecr for mappableField if found, otherwise null</returns>
		internal FieldMapping GetFieldMappingOfMappableField(MappableFieldWrapper mappableField)
		{
			return this.FieldMappings.Where(efm => efm.MappedFieldWrapper.Equals(mappableField)).FirstOrDefault();
		}


		/// <summary>
		/// Returns a dictionary of key-value pairs with the source field as key and the matching table field as value for all the fields passed in.
		/// </summary>
		/// <param name="fields">Source fields to get the table fields for</param>
		/// <returns>a dictionary of key-value pairs</returns>
		internal Dictionary<IFieldElementCore, IProjectElementFieldMapTargetElement> GetFieldTargetMappingPairs(IEnumerable<IFieldElementCore> fields)
		{
			Dictionary<IFieldElementCore, IProjectElementFieldMapTargetElement> toReturn = new Dictionary<IFieldElementCore, IProjectElementFieldMapTargetElement>();
			foreach(IFieldElementCore field in fields)
			{
				if(field != null)
				{
					toReturn.Add(field, this.GetMappedTargetOfField(field));
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Returns a dictionary of key-value pairs with the source field as key and the matching mapped target field as value for all the fields passed in.
		/// </summary>
		/// <param name="mappableFields">Source fields to get the table fields for</param>
		/// <returns>a dictionary of key-value pairs</returns>
		internal Dictionary<MappableFieldWrapper, IProjectElementFieldMapTargetElement> GetMappableFieldTargetMappingPairs(IEnumerable<MappableFieldWrapper> mappableFields)
		{
			Dictionary<MappableFieldWrapper, IProjectElementFieldMapTargetElement> toReturn = new Dictionary<MappableFieldWrapper, IProjectElementFieldMapTargetElement>();
			foreach (MappableFieldWrapper fieldWrapper in mappableFields)
			{
				if (fieldWrapper != null)
				{
					toReturn.Add(fieldWrapper, this.GetMappedTargetOfMappableField(fieldWrapper));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Sets new target for mappable field
		/// </summary>
		/// <param name="field"></param>
		/// <param name="target"></param>
		internal void SetNewTargetFieldForMappableField(IMappableField field, IProjectElementFieldMapTargetElement target)
		{
			FieldMapping fm = this.FieldMappings.Where(efm => efm.MappedFieldInstance == field).FirstOrDefault();
			if(fm != null)
			{
				fm.MappedTarget = target;
			}
		}


		/// <summary>
		/// Used by the UI to update the field mappings
		/// </summary>
		/// <param name="wrappedField"></param>
		/// <param name="target"></param>
		/// <returns>The FieldMapping instance which was updated.</returns>
		internal FieldMapping SetNewTargetFieldForWrappedField(MappableFieldWrapper wrappedField, IProjectElementFieldMapTargetElement target)
		{
			FieldMapping fm = this.FieldMappings.Where(efm => efm.MappedFieldWrapper == wrappedField).FirstOrDefault();
			if(fm != null)
			{
				fm.MappedTarget = target;
			}
			return fm;
		}


		/// <summary>
		/// Used by the UI to add a new field mapping
		/// </summary>
		internal FieldMapping AddNewFieldMapping(MappableFieldWrapper wrappedField, IProjectElementFieldMapTargetElement target, DBSequence sequenceToUse, TypeConverterDefinition typeConverterToUse)
		{
			FieldMapping fm = SetNewTargetFieldForWrappedField(wrappedField, target);
			if(fm == null)
			{
				fm = new FieldMapping(wrappedField, target);
				this.FieldMappings.Add(fm);
			}
			fm.SequenceToUse = sequenceToUse;
			fm.TypeConverterToUse = typeConverterToUse;
			return fm;
		}


		/// <summary>
		/// Sets a new mapped target. Will also remove field targets from the field mappings of this mapping which do
		/// no longer exist in the new mapped target.
		/// </summary>
		internal void SetNewMappedTarget(IProjectElementMapTargetElement value, bool performCleanup)
		{
			_mappedTarget.MemberValue = value;
			// remove field mapping payload targets which are not in the new table anymore:
			if(performCleanup)
			{
				RemoveFieldTargetsNotInMappedTarget();
			}
		}

		
		/// <summary>
		/// Binds the event handlers
		/// </summary>
		protected internal virtual void BindEvents()
		{
			if(!_eventsBound)
			{
				_mappedElement.GroupableModelElementChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(MappedElement_GroupableModelElementChanged);
				_mappedElement.HasBeenRemoved += new EventHandler(_mappedElement_HasBeenRemoved);
				_mappedTarget.ValueChanged += new EventHandler<MemberChangedEventArgs<GroupableModelElementMappingChangeType, IProjectElementMapTargetElement>>(_mappedTarget_ValueChanged);
				_mappedTarget.ValueElementRemoved += new EventHandler(_mappedTarget_ValueElementRemoved);
				_fieldMappings.FieldMappingInListChanged += new EventHandler<ElementInListChangedEventArgs<FieldMappingChangeType, FieldMapping>>(_fieldMappings_FieldMappingInListChanged);
				_fieldMappings.ListChanged += new ListChangedEventHandler(_fieldMappings_ListChanged);
				_fieldMappings.BindEvents();
				_actionCombination.ValueChanged += new EventHandler<MemberChangedEventArgs<GroupableModelElementMappingChangeType, ActionCombinationType>>(_actionCombination_ValueChanged);
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the event handlers
		/// </summary>
		protected internal virtual void UnbindEvents()
		{
			if(_eventsBound)
			{
				_mappedElement.GroupableModelElementChanged -= new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(MappedElement_GroupableModelElementChanged);
				_mappedElement.HasBeenRemoved -= new EventHandler(_mappedElement_HasBeenRemoved);
				_mappedTarget.ValueChanged -= new EventHandler<MemberChangedEventArgs<GroupableModelElementMappingChangeType, IProjectElementMapTargetElement>>(_mappedTarget_ValueChanged);
				_mappedTarget.ValueElementRemoved -= new EventHandler(_mappedTarget_ValueElementRemoved);
				_fieldMappings.FieldMappingInListChanged -= new EventHandler<ElementInListChangedEventArgs<FieldMappingChangeType, FieldMapping>>(_fieldMappings_FieldMappingInListChanged);
				_fieldMappings.ListChanged -= new ListChangedEventHandler(_fieldMappings_ListChanged);
				_fieldMappings.UnbindEvents();
				_actionCombination.ValueChanged -= new EventHandler<MemberChangedEventArgs<GroupableModelElementMappingChangeType, ActionCombinationType>>(_actionCombination_ValueChanged);
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Clears all logged errors, called after validation by project loading by user forms code
		/// </summary>
		internal void ClearLoggedErrors()
		{
			_loggedErrors.ClearErrors();
		}


		/// <summary>
		/// Removes the invalid system type converters from this instance. System type converters are non user specific, the user can't change
		/// the entries, therefore updates from a new version/install could render the type converters invalid. This method removes the
		/// system type converters which aren't present in the passed in collection.
		/// </summary>
		/// <param name="systemTypeConverters"></param>
		internal void RemoveInvalidSystemTypeConverters(Dictionary<TypeConverterDefinition, string> systemTypeConverters)
		{
			List<FieldMapping> designOnlyTypeConvertersToRemove = this.FieldMappings.Where(fm => fm.TypeConverterToUse != null && fm.TypeConverterToUse.DesignOnly).ToList();
			foreach(FieldMapping fm in designOnlyTypeConvertersToRemove)
			{
				if(!systemTypeConverters.ContainsKey(fm.TypeConverterToUse))
				{
					// remove it from the field mapping.
					fm.TypeConverterToUse = null;
				}
			}
		}
		#endregion

		#region Class Private Methods
		/// <summary>
		/// Creates a new field mapping for the IMappableField and IProjectElementFieldMapTargetElement passed in object between the passed in field and target. 
		/// This method only creates the mapping and doesn't update the target's PayloadField, to which the calling method is responsible. 
		/// 
		/// If field or targetField is null, an exception is thrown. 
		/// 
		/// If a field mapping for field exists already, it will be updated instead of replaced by a new instance.
		/// 
		/// converterToUse is set as the type converter on the field mapping instance.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="targetField"></param>
		/// <param name="containingProject">The project in which the element mapping is stored which will contain the field mapping which will contain the info of this method call.</param>
		/// <param name="converterToUse">The type converter definition to use for the new field mapping. Can be null.</param>
		/// <returns>The created or updated field mapping</returns>
		protected internal virtual FieldMapping CreateNewFieldMapping(IMappableField field, IProjectElementFieldMapTargetElement targetField, Project containingProject, TypeConverterDefinition converterToUse)
		{
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(targetField, "targetField");

			FieldMapping toReturn = GetFieldMappingOfMappableField(new MappableFieldWrapper(field));
			if(toReturn == null)
			{
				// not yet existent, create new fieldmapping
				toReturn = new FieldMapping(new MappableFieldWrapper(field), targetField, null, converterToUse);
				_fieldMappings.Add(toReturn);
			}
			else
			{
				// exists already: update the mapping target and the type converter
				SetNewTargetFieldForMappableField(field, targetField);
				toReturn.TypeConverterToUse = converterToUse;
			}
			return toReturn;
		}


		/// <summary>
		/// Creates field mappings for all mapped element fields, against no mapping targets.  
		/// </summary>
		private void CreateFieldMappingsForMappedElement()
		{
			IEnumerable<MappableFieldWrapper> priFields = _mappedElement.GetAllMappableFields();
			foreach(MappableFieldWrapper field in priFields)
			{
				this._fieldMappings.Add(new FieldMapping(field, null));
			}
		}


		/// <summary>
		/// Will use the typeOfChange parameter to determine what was changed in the element passed in. Because the properties
        /// must be mapped as well, all is done through this single method. 
		/// </summary>
		/// <param name="typeOfChange">What was changed</param>
		protected virtual void HandleGroupableModelElementChanged(GroupableModelElementChangeType typeOfChange)
		{
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.Fields:
					CheckAndCorrectFieldMappings();
					break;
                case GroupableModelElementChangeType.FieldIndexes:
					_fieldMappings.RaiseReset();
					break;
			}
		}


		/// <summary>
		/// Gets the name of the element to write as starttag of the fieldmapping part in XML
		/// </summary>
		/// <returns></returns>
		protected virtual string GetElementNameForXml()
		{
			return "ElementMapping";
		}


		/// <summary>
        /// Gets the name of attribute 1. The value of this attribute will be the FullNameForXml of the MappedElement instance inside this instance
		/// </summary>
		/// <returns></returns>
		protected virtual string GetMappedElementAttributeNameForXml()
		{
			return "ElementName";
		}


		/// <summary>
		/// Will raise the DetailedElementChange event if it's not null and if _deserializing is false.
		/// </summary>
		/// <param name="typeOfChange"></param>
		protected void MarkGroupableModelElementMappingAsChanged(GroupableModelElementMappingChangeType typeOfChange)
		{
			if(!_deserializing && !this.SuppressEvents)
			{
				DetailedElementChanged.RaiseEvent(this, new ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>(typeOfChange, this));
			}
		}


		/// <summary>
		/// Checks and corrects the field mappings. This function is called when a GroupableModelElementChanged event is raised.
		/// We want to check if the mapped element's fields and the mapped fields are in sync, if they aren't, the correct them.
		/// We want to achieve: no_of_field_mappings == no_of_fields_in_mapped_element.
		/// </summary>
		protected void CheckAndCorrectFieldMappings()
		{
            // Create a fields-collection from our mapped element:
            IEnumerable<MappableFieldWrapper> elementFields = _mappedElement.GetAllMappableFields();
       
            // transform the the FieldMappings into a Dictionary with the key-value pairs being retrieved from the field mappings. 
            Dictionary<MappableFieldWrapper, FieldMapping> mappedFields = _fieldMappings.ToDictionary(efm => efm.MappedFieldWrapper);
            
            // create a hash set out of the fields collection to prepare for fast searching and remove the fields in the mappings dictionary
            // which no longer exist.
            HashSet<MappableFieldWrapper> elementFieldsAsHashSet = new HashSet<MappableFieldWrapper>(elementFields);

               // create an enumerable with the keys of the mappings which are not mapping to an existing mappable field for this mapping:
               var fieldMappingsToCheck = from pair in mappedFields where (!elementFieldsAsHashSet.Contains(pair.Key)) select pair.Key;

               // materialize the enumerable above into a list, as the field mappings are altered in the foreach loop
               List<MappableFieldWrapper> fieldMappingsToCheckList = fieldMappingsToCheck.ToList();
               // Now iterate over it and remove the field mapping of every field which is no longer in the mapped element
               foreach(MappableFieldWrapper fieldMappingToCheck in fieldMappingsToCheckList)
               {
                    FieldMapping toDelete = mappedFields.GetValue(fieldMappingToCheck);
                    if (toDelete != null)
                    {
                        this._fieldMappings.Remove(toDelete);
                    }
               }

			// Next: look if there are any fields in the element which don't have a field mapping yet.
			// Because we've already removed them above, we never get target fields linked with fields which no longer exist in the mapped element
			IEnumerable<MappableFieldWrapper> elementFieldsWithoutMapping = elementFields.Except(_fieldMappings.Select(efm => efm.MappedFieldWrapper));

			foreach(MappableFieldWrapper field in elementFieldsWithoutMapping)
			{
				this._fieldMappings.Add(new FieldMapping(field, null));
			}
			
			// We have the invariant:
			// --------------------------
			// A. no number of field mappings in excess of number of mapped fields.
			//        1. every existing field has a mapping. 
			//        2. field mappings are deleted if they refer to non-existing fields. 
			// --------------------------
			// From A.1 and A.2 follows: no_of_field_mappings == no_of_fields_in_mapped_element

			// perform a new search and update: check unmapped mapfields with unmapped targets: searches for identifying mapping ties, namely if an entity field is 
			// part of the identifying fields / primary key and the target field is part of the identifying field/primary key.
			MapperCore.AutoMapUnmappedFieldsToExistingFieldsInMapping(this);
		}


		/// <summary>
		/// Removes all field targets from the field mapping objects which aren't present in the current MapTarget
		/// </summary>
		private void RemoveFieldTargetsNotInMappedTarget()
		{
			// target set of fields to check
			HashSet<IProjectElementFieldMapTargetElement> validTargets = new HashSet<IProjectElementFieldMapTargetElement>();
			if(this.MappedTarget != null)
			{
				// valid targets are only the ones from the target we've just set
				validTargets.AddRange(this.MappedTarget.Fields as IEnumerable<IProjectElementFieldMapTargetElement>);
			}
			foreach(FieldMapping fieldMapping in this.FieldMappings)
			{
				if(!validTargets.Contains(fieldMapping.MappedTarget))
				{
					fieldMapping.MappedTarget = null;
				}
			}
		}
		#endregion

		#region Class EventHandling Methods
		/// <summary>
		/// Event handler for handling changes to the ActionCombination member. Will raise the DetailedElementChanged event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _actionCombination_ValueChanged(object sender, MemberChangedEventArgs<GroupableModelElementMappingChangeType, ActionCombinationType> e)
		{
			MarkGroupableModelElementMappingAsChanged(GroupableModelElementMappingChangeType.ActionCombination);
		}


		/// <summary>
		/// Eventhandler for when the _mappedElement object has been changed. 
		/// </summary>
		private void MappedElement_GroupableModelElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this.HandleGroupableModelElementChanged(e.TypeOfChange);
		}


		/// <summary>
		/// Eventhandler for when the MappedTarget is changed. Will validate this instance and raise the DetailedElementChanged event.
		/// </summary>
		private void _mappedTarget_ValueChanged(object sender, MemberChangedEventArgs<GroupableModelElementMappingChangeType, IProjectElementMapTargetElement> e)
		{
			if(!_deserializing)
			{
				Validate();
				MarkGroupableModelElementMappingAsChanged(GroupableModelElementMappingChangeType.MappedTarget);
			}
		}


		/// <summary>
		/// Catches the situation where the mapped target is removed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _mappedTarget_ValueElementRemoved(object sender, EventArgs e)
		{
			this.MappedTarget = null;
		}


		/// <summary>
		/// Eventhandler for handling changes to FieldMappingList member of this instance. Will raise the DetailedElementChanged event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _fieldMappings_FieldMappingInListChanged(object sender, ElementInListChangedEventArgs<FieldMappingChangeType, FieldMapping> e)
		{
			MarkGroupableModelElementMappingAsChanged(GroupableModelElementMappingChangeType.FieldMappings);
			if(_deserializing || this.MappedTarget == null || this.MappedElement == null || this.MappedElement.ContainingProject == null)
			{
				return;
			}

			switch(e.TypeOfChange)
			{
				case FieldMappingChangeType.MappedField:
				case FieldMappingChangeType.MappedTarget:
					e.InvolvedElement.SetTypeConverterFromMatchingTypeConversionIfRequired(this.MappedElement.ContainingProject);
					break;
			}
		}


		/// <summary>
		/// Eventhandler for handling changes to FieldMappingList member of this instance. Will raise the DetailedElementChanged event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _fieldMappings_ListChanged(object sender, ListChangedEventArgs e)
		{
			if(_deserializing || this.MappedTarget == null || this.MappedElement == null || this.MappedElement.ContainingProject == null)
			{
				return;
			}

			MarkGroupableModelElementMappingAsChanged(GroupableModelElementMappingChangeType.FieldMappings);
		}
		#endregion

		/// <summary>
		/// Eventhandler for handling the event that the underlying mapped element has been removed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _mappedElement_HasBeenRemoved(object sender, EventArgs e)
		{
			this.HasBeenRemoved.RaiseEvent(this);
		}
	}
}
