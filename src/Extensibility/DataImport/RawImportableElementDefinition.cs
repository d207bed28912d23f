/*
 * Describes one element offered for import: its source name and group, an optional super type, an
 * import flag, and a destination group name. An injected validator checks the destination group
 * name each time it is set. Validation results are stored per property in an error container,
 * which backs the IDataErrorInfo members, and IsValid reflects only the last destination group
 * check. Every constructor runs InitCore first, so the error and edit containers exist before any
 * property is touched. SetGroupNameValidator must be called before DestinationGroupName is
 * assigned, because the setter throws without a validator.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.Core;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.Core.Exceptions;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Class which serves as raw importable element representation within an import set.
	/// </summary>
	[Serializable]
	public class RawImportableElementDefinition : IDataErrorInfo, INotifyPropertyChanged, ISerializable
	{
		#region Events declaration
		/// <summary>
		/// Implementation of the PropertyChanged event
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Class Member Declarations
		/// <summary>
		/// Backing field for DestinationGroupName. The constructors write it directly, so no
		/// validation runs at construction, and it starts equal to the source group name.
		/// </summary>
		private string _destinationGroupName;
		/// <summary>
		/// Holds per-property validation messages. It is rebuilt by InitCore and never serialized,
		/// so errors do not survive a serialization round trip.
		/// </summary>
		private ErrorContainer _loggedErrors;
		/// <summary>
		/// Wraps this instance to support BeginEdit, CancelEdit and EndEdit.
		/// </summary>
		private EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// Holds the result of the last ValidateGroupName call. It is true until the first
		/// validation and is not serialized, so a deserialized instance reports valid again.
		/// </summary>
		private bool _destinationGroupNameIsValid;
		/// <summary>
		/// Not serialized, so it has to be supplied again through SetGroupNameValidator after
		/// deserialization before DestinationGroupName can be set.
		/// </summary>
		private IValidator<string> _groupNameValidator;
		/// <summary>
		/// Created once per new instance and written out by GetObjectData, so a deserialized copy
		/// keeps the same ObjectID.
		/// </summary>
		private Guid _objectID;
		#endregion

		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="elementType">Type of the element.</param>
		/// <param name="sourceName">Name of the source.</param>
		/// <param name="groupName">Name of the grouip.</param>
		public RawImportableElementDefinition(ImportableElementType elementType, string sourceName, string groupName)
			: this(elementType, sourceName, groupName, string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="elementType">Type of the element.</param>
		/// <param name="sourceName">Name of the source.</param>
		/// <param name="groupName">Name of the grouip.</param>
		/// <param name="superTypeName">Name of the super type.</param>
		/// <param name="superTypeGroupName">Name of the super type group.</param>
		public RawImportableElementDefinition(ImportableElementType elementType, string sourceName, string groupName, string superTypeName, string superTypeGroupName)
		{
			// Nulls are rejected but empty strings are accepted. The three-argument constructor
			// passes empty super type names, which SuperTypeFullName then turns into an empty
			// string.
			ArgumentVerifier.CantBeNull(sourceName, "sourceName");
			ArgumentVerifier.CantBeNull(groupName, "groupName");
			ArgumentVerifier.CantBeNull(superTypeName, "superTypeName");
			ArgumentVerifier.CantBeNull(superTypeGroupName, "superTypeGroupName");
			InitCore();
			this.ElementType = elementType;
			this.SourceGroupName = groupName;
			this.SourceName = sourceName;
			// Assigning the field instead of the property skips validation, which would throw here
			// because no validator can have been set yet.
			this._destinationGroupName = groupName;
			this.SuperTypeName = superTypeName;
			this.SuperTypeGroupName = superTypeGroupName;
			// New elements start neither marked for import nor directly included.
			this.ImportElement = false;
			this.IsIncludedDirectly = false;
			_objectID = Guid.NewGuid();
		}
		#endregion

		#region Class Deserialization CTor
		/// <summary>CTor for deserialization</summary>
		/// <param name="info">Serialization info object</param>
		/// <param name="context">Streaming context object</param>
		protected RawImportableElementDefinition(SerializationInfo info, StreamingContext context)
		{
			// Deserialization does not run the normal constructor, so the containers and the valid
			// flag have to be created here too.
			InitCore();
			this.ElementType = (ImportableElementType)info.GetValue("ElementType", typeof(ImportableElementType));
			this.SourceName = info.GetString("SourceName");
			this.SourceGroupName = info.GetString("SourceGroupName");
			// Restored into the field, bypassing validation just as the normal constructor does.
			this._destinationGroupName = info.GetString("_destinationGroupName");
			this.SuperTypeName = info.GetString("SuperTypeName");
			this.SuperTypeGroupName = info.GetString("SuperTypeGroupName");
			this.ImportElement = info.GetBoolean("ImportElement");
			this.IsIncludedDirectly = info.GetBoolean("IsIncludedDirectly");
			// ObjectID is read back rather than regenerated, keeping the identity stable across
			// serialization.
			_objectID = (Guid)info.GetValue("_objectID", typeof(Guid));
		}
		#endregion

		#region Class ISerializable Member(s)
		/// <summary>
		/// Required by ISerializable interface
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names must match those read in the deserialization constructor. The
			// validator, the error container and the valid flag are not written.
			info.AddValue("ElementType", this.ElementType);
			info.AddValue("SourceName", this.SourceName);
			info.AddValue("SourceGroupName", this.SourceGroupName);
			info.AddValue("_destinationGroupName", this._destinationGroupName);
			info.AddValue("SuperTypeName", this.SuperTypeName);
			info.AddValue("SuperTypeGroupName", this.SuperTypeGroupName);
			info.AddValue("ImportElement", this.ImportElement);
			info.AddValue ("_objectID", _objectID);
			info.AddValue("IsIncludedDirectly", this.IsIncludedDirectly);
		}
		#endregion

		#region Class Member Definitions
		/// <summary>
		/// Sets the group name validator.
		/// </summary>
		/// <param name="validatorToUse">The validator to use.</param>
		internal void SetGroupNameValidator(IValidator<string> validatorToUse)
		{
			ArgumentVerifier.CantBeNull(validatorToUse, "validatorToUse");
			_groupNameValidator = validatorToUse;
		}


		/// <summary>
		/// Validates the name of the group.
		/// </summary>
		/// <param name="nameToValidate">The name to validate.</param>
		private void ValidateGroupName(string nameToValidate)
		{
			// Reports the call-order mistake as an InternalErrorException instead of failing later
			// with a null reference.
			if(_groupNameValidator == null)
			{
				throw new InternalErrorException(System.Reflection.MethodBase.GetCurrentMethod(), "_groupNameValidator is null while the name has to be validated");
			}
			string dummy;
			string errorToSet = string.Empty;
			// The out string is discarded; only the boolean result and the validator's
			// ValidationError are used.
			_destinationGroupNameIsValid = _groupNameValidator.Validate(nameToValidate, false, out dummy);
			if(!_destinationGroupNameIsValid)
			{
				errorToSet = _groupNameValidator.ValidationError;
			}
			// On success an empty string is written, which clears any earlier DestinationGroupName
			// error so the indexer stops reporting it.
			_loggedErrors.SetPropertyError("DestinationGroupName", errorToSet);
		}


		/// <summary>
		/// Inits core part of the instance.
		/// </summary>
		private void InitCore()
		{
			_loggedErrors = new ErrorContainer("This RawImportableElementDefinition has some invalid properties");
			_editableObjectContainer = new EditableObjectDataContainer(this);
			// Starts as valid, because the destination name assigned by the constructors has not
			// been checked.
			_destinationGroupNameIsValid = true;
		}
		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Gets the error string if there's an error on this object, otherwise empty
		/// </summary>
		public string Error
		{
			get { return _loggedErrors.Error; }
		}


		/// <summary>
		/// Gets the error string is the property with the name passed in has an error, otherwise empty
		/// </summary>
		public string this[string columnName]
		{
			// Only "DestinationGroupName" ever gets an entry from this class, so other property
			// names get whatever the container returns for an unset property.
			get { return _loggedErrors[columnName]; }
		}


		/// <summary>
		/// Initiates an editing operation.		
		/// </summary>
		public void BeginEdit()
		{
			// The edit calls are delegated to the container created in InitCore. The class list
			// does not declare IEditableObject, so callers must call these methods directly.
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// Cancels an edit operation before editing is committed to the field.		
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// Commits an editing operation to the field.		
		/// </summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}

		/// <summary>
		/// Gets the object ID.
		/// </summary>
		/// <value>The object ID.</value>
		public Guid ObjectID
		{
			get { return _objectID; }
		}


		/// <summary>
		/// Gets or sets the type of the element this instance holds for import
		/// </summary>
		/// <value>The type of the element.</value>
		public ImportableElementType ElementType { get; set; }


		/// <summary>
		/// Gets or sets the name of element to which this proxy refers. This is the source name, not the Destination name.
		/// </summary>
		/// <value>The name of the source.</value>
		public string SourceName { get; private set; }
		
		/// <summary>
		/// Gets or sets the name of the group in which SourceName exists or has to exist.
		/// </summary>
		/// <value>The Name of the source group.</value>
		public string SourceGroupName { get; private set; }
	
		/// <summary>
		/// Gets the full name of the source, which is group name and source name appended if not empty
		/// </summary>
		/// <value>The full name of the source.</value>
		public string SourceFullName
		{
			get 
			{
				// Example: SourceName "Customer" with SourceGroupName "Sales" gives
				// "Sales.Customer". An empty group gives "Customer". An empty SourceName gives ""
				// even when a group is set.
				string toReturn = string.Empty;
				if(!string.IsNullOrEmpty(this.SourceName))
				{
					toReturn = string.Format("{0}{1}", string.IsNullOrEmpty(this.SourceGroupName) ? string.Empty : this.SourceGroupName+".", 
						this.SourceName);
				}
				return toReturn;
			}
		}

		/// <summary>
		/// Gets or sets the name of the destination group. Validation on the property has GroupName rules. This is the name refering to 
		/// the group in which the destination element will be created.
		/// </summary>
		/// <value>The name of the destination group.</value>
		public string DestinationGroupName
		{
			get { return _destinationGroupName; }
			set
			{
				// Validation runs before the value is stored, and the value is stored even when
				// invalid; an invalid name is recorded in the error container and IsValid rather
				// than rejected.
				this.ValidateGroupName(value);
				_destinationGroupName = value;
				// Only this setter raises PropertyChanged; the other setters in this class do not
				// notify.
				PropertyChanged.RaiseEvent(this, "DestinationGroupName");
			}
		}

		/// <summary>
		/// Gets or sets the super type name.
		/// </summary>
		/// <value>The name of the super type.</value>
		public string SuperTypeName { get; private set; }

		/// <summary>
		/// Gets or sets the name of the super type group.
		/// </summary>
		/// <value>The name of the super type group.</value>
		public string SuperTypeGroupName { get; private set; }
		
		/// <summary>
		/// Gets the full name of the super type, which is group name and super type name appended if not empty
		/// </summary>
		/// <value>The full name of the super type.</value>
		public string SuperTypeFullName
		{
			get 
			{
				string toReturn = string.Empty;
				// Follows the same rule as SourceFullName. An empty super type name, which the
				// three-argument constructor produces, yields "" regardless of the group.
				if(!string.IsNullOrEmpty(this.SuperTypeName))
				{
					toReturn = string.Format("{0}{1}", string.IsNullOrEmpty(this.SuperTypeGroupName) ? string.Empty : this.SuperTypeGroupName+".", 
						this.SuperTypeName);
				}
				return toReturn;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether [import element].
		/// </summary>
		/// <value><c>true</c> if [import element]; otherwise, <c>false</c>.</value>
		public bool ImportElement { get; set; }


		/// <summary>
		/// Gets if this instance's values are valid, and can be used or savely committed.
		/// </summary>
		public bool IsValid
		{
			// Reflects only the destination group name check; other properties are never
			// validated.
			get { return _destinationGroupNameIsValid;}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance is included directly, or is a lower validion element.
		/// </summary>
		/// <value><c>true</c> if this instance is included directly; otherwise, <c>false</c>.</value>
		public bool IsIncludedDirectly { get; set;}
		#endregion
	}
}
