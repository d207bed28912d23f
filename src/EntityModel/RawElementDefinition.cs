/*
 * Holds one candidate element built from a database target: its group name, element name, return
 * element name and add flag, for editing in a bound UI. Setting GroupName validates the group,
 * regenerates the element name unless the user typed one, then revalidates that name against the
 * new group. Setting ElementName checks it against the project's name set and against sibling
 * candidates in the shared containing list, then marks it as user-chosen. Errors go into an
 * ErrorContainer, which Error and the indexer read back, and into two flags that IsValid combines.
 * The constructor runs no validation, so a new instance reports valid until a setter runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which represents a raw element, e.g. entity or typedview : table or view definition mapped onto it + desired name after the generation.
	/// </summary>
	public class RawElementDefinition : IRawCatalogElement, IDataErrorInfo, INotifyPropertyChanged
	{
		#region Class Property Declarations
		// declared in advance, used in constructor
		private readonly bool _targetHasAlreadyElementMapped;

		/// <summary>
		/// Default name for the result set in a SP to RETURNS ElementName
		/// </summary>
		public static string DefaultReturnElementName = "(New TypedView, in same group)";


		/// <summary>
		/// List shared by all sibling candidates. Uniqueness checks scan it and skip this instance
		/// by reference.
		/// </summary>
		private readonly List<RawElementDefinition> _containingList;

		// to inject in the Group and ElementName validators.
		private readonly SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project _containingProject;
		private readonly IProjectElementMapTargetElement _target;
		/// <summary>
		/// Written without validation, events or the manual flag by the constructor,
		/// SetRawElementName and ResetElementName. Only the ElementName setter validates.
		/// </summary>
		private string _elementName;
		private string _groupName;
		private string _returnElementName;

		// boolean which is needed for FK relationships, which need to always prepend a catalog name due to file names/class names
		private readonly bool _includeCatalogName;

		// to determine if the group name is valid
		private bool _groupIsValid;

		// To determine if the ElementName is valid
		private bool _nameIsValid;

		// flag to remember if the ElementName has been changed by the user, which will mean no more auto-naming in the form 'element00' is applied.
		private bool _nameManuallyChanged;

		// to track property errors
		private readonly ErrorContainer _loggedErrors;

		// for edit handling
		private readonly EditableObjectDataContainer _editableObjectContainer;

		// a set of all names which are already in use in the project, it's used to determine the 'new' default name in the form ObjectName00
		private readonly HashSet<string> _allNamesInProject;

		// the name of the catalog element
		private readonly string _originalTargetName;

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="target">The database target element.</param>
		/// <param name="groupName">Name of the group if it's preset. Can be String.Empty</param>
		/// <param name="elementName">Name of the element if it's preset. Can be String.Empty</param>
		/// <param name="includeCatalogName">If true, the catalog name is included when the target fullname is requested, otherwise not.</param>
		/// <param name="containingList">The list containing this object.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="targetAlreadyHasElementMapped">flag to tell this object the target already has an element mapped.</param>
		/// <param name="allNamesInProject">All groups + object names present in the project, to steer the 'new' default name</param>
		/// <param name="originalTargetName">Name of the catalog target .NET object (e.g. proc.FullName), used for default name</param>
		/// <exception cref="ArgumentNullException">When one of the target, containingList, containingProject or allNamesInProject parameters is null</exception>
		public RawElementDefinition(IProjectElementMapTargetElement target, string groupName, string elementName, bool includeCatalogName, List<RawElementDefinition> containingList, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project containingProject,
									bool targetAlreadyHasElementMapped, HashSet<string> allNamesInProject, string originalTargetName)
		{
			// Only these four arguments are checked. originalTargetName must also be non-null
			// before GroupName is set, because ResetElementName lowercases it.
			ArgumentVerifier.CantBeNull(target, "target");
			ArgumentVerifier.CantBeNull(containingList, "containingList");
			ArgumentVerifier.CantBeNull(containingProject, "containingProject");
			ArgumentVerifier.CantBeNull(allNamesInProject, "allNamesInProject");

			_allNamesInProject = allNamesInProject;
			_target = target;
			_groupName = groupName;
			_elementName = elementName;
			_containingProject = containingProject;
			this.AddToProject = false;
			_containingList = containingList;
			_includeCatalogName = includeCatalogName;
			_targetHasAlreadyElementMapped = targetAlreadyHasElementMapped;
			_loggedErrors = new ErrorContainer("This RawElementDefinition has some invalid properties");
			_editableObjectContainer = new EditableObjectDataContainer(this);
			// Both flags start true, so IsValid is true until a setter runs a validation that
			// fails.
			_nameIsValid = true;
			_groupIsValid = true;
			_nameManuallyChanged = false;	// e.g. customer -> customer00
			_originalTargetName = originalTargetName;

			// set the default return ElementName
			_returnElementName = RawElementDefinition.DefaultReturnElementName;
		}


		/// <summary>
		/// Sets the name of the raw definition. Only to be used by the ApplicationCore, when a typedview/entity is added.
		/// </summary>
		/// <param name="newName">The new name.</param>
		internal void SetRawElementName(string newName)
		{
			// Bypasses validation, the PropertyChanged event and the manual-name flag.
			_elementName = newName;
		}

		/// <summary>
		/// Resets the ElementName by making it unique, which is done by checking the names in the project and the rawdefinition list.
		/// </summary>
		private void ResetElementName()
		{
			if(_nameManuallyChanged)
			{
				// we keep the name the user specified. This is because this name will also be used for the type if it's an entity.
				return;
			}
			// get the defaultname, which is still the _origintargetname
			// Add an internal counter, starting at 0. padded up to 2 chars with a 0. This is to check if the raw list to add to contains this name. if so, a different counter is used.
			int counter = 0;
			// The candidate name is the original target name plus a padded counter suffix. The
			// counter only ever increases.
			string newName = _originalTargetName;
			string groupPrefix = string.Empty;
			// The group prefix is only applied to the project lookup when groups are used as
			// separate projects and a group is set. Otherwise the project set is searched by bare
			// name.
			if((_containingProject.Properties.GroupUsage == GroupUsageType.AsSeparateProjects) && (!string.IsNullOrEmpty(this.GroupName)))
			{
				groupPrefix = this.GroupName.ToLowerInvariant() + ".";
			}
			// The project names are checked first, and then the sibling and project names starting from that
			// counter. Example: if the project holds the names for counters 0 and 1 and a sibling
			// in the same group holds counter 2, the first loop stops at 2 and the second at 3.
			while(_allNamesInProject.Contains(groupPrefix + newName.ToLowerInvariant() + counter.PaddingCounterToString()))
			{
				// already present, up counter
				counter++;
			}
			// The sibling check ignores case, only compares entries in the same group, and skips
			// this instance.
			while(CheckIfCurrentRawDefinitionsContainName(newName + counter.PaddingCounterToString()) ||
				  _allNamesInProject.Contains(groupPrefix + newName.ToLowerInvariant() + counter.PaddingCounterToString()))
			{
				// already present, up counter
				counter++;
			}

			// Writes the field directly, so _nameManuallyChanged stays false and later group
			// changes can rename again. The GroupName setter validates the result afterwards.
			_elementName = newName + counter.PaddingCounterToString();
			PropertyChanged.RaiseEvent(this, "ElementName");
		}


		/// <summary>
		/// Validates the groupName to validate. If it's empty, it's valid, if it's not empty, it's checked if it's a known element type group name. 
		/// </summary>
		/// <param name="nameToValidate">the name to validate</param>
		private void ValidateGroupName(string nameToValidate)
		{
			// When valid, an empty message is stored, which clears any earlier GroupName error.
			GroupNameValidator groupValidator = new GroupNameValidator(null, _containingProject);
			string errorMessage;
			string baseErrorMessage = string.Empty;
			_groupIsValid = groupValidator.Validate(nameToValidate, false, out errorMessage);
			if(!_groupIsValid)
			{
				baseErrorMessage = groupValidator.ValidationError;
			}
			_loggedErrors.SetPropertyError("GroupName", baseErrorMessage);
		}


		/// <summary>
		/// Validates the name supplied. If the name is valid according to the EntityModelNameValidator instance, it's valid,
		/// otherwise it's invalid. The name is also checked to be available in the current project, which is done by the _allNamesInProject GroupName_ElementName hashset
		/// plus the raw definition list supplied.
		/// </summary>
		/// <param name="nameToValidate">the name to validate</param>
		private void ValidateName(string nameToValidate)
		{
			string baseErrorMessage = string.Empty;
			_nameIsValid = true;
			// Builds the key in the same lowercased form as the project set. For example, group
			// "Sales" and name "Order" give "sales.order", and no group gives "order".
			string groupElement = nameToValidate.ToLowerInvariant();
			if(!string.IsNullOrEmpty(this.GroupName))
			{
				groupElement = string.Format("{0}.{1}", this.GroupName, nameToValidate).ToLowerInvariant();
			}
			// first check if the name is already present in the names hashset and in the current raw files.
			if((this.CheckIfCurrentRawDefinitionsContainName(nameToValidate)) || _allNamesInProject.Contains(groupElement))
			{
				baseErrorMessage = string.Format("The name '{0}' is already present in the group '{1}'.", nameToValidate, this.GroupName);
				_nameIsValid = false;
			}

			// next, if it's valid so far, check it's a valid name
			if(_nameIsValid)
			{
				EntityModelNameValidator validator = new EntityModelNameValidator(_containingProject);
				string errorMessage;
				_nameIsValid = validator.Validate(nameToValidate, true, out errorMessage);
				if(!_nameIsValid)
				{
					baseErrorMessage = validator.ValidationError;
				}
			}
			// An empty message clears a previous ElementName error.
			_loggedErrors.SetPropertyError("ElementName", baseErrorMessage);
		}


		/// <summary>
		/// Determines whether the current raw definitions already contain the name specified. Doesn't search the current element.
		/// </summary>
		/// <param name="nameToValidate">The name to validate.</param>
		/// <returns>true if the current RawDefinition list contains the name, otherwise false</returns>
		private bool CheckIfCurrentRawDefinitionsContainName(string nameToValidate)
		{
			// Compares lowercased group and element names with CompareTo. Every entry in the list,
			// this one included, needs a non-null GroupName and ElementName, or the call throws.
			return _containingList.Any(red => (red != this) && red.GroupName.ToLowerInvariant().CompareTo(this.GroupName.ToLowerInvariant())==0 && red.ElementName.ToLowerInvariant().CompareTo(nameToValidate.ToLowerInvariant())==0);
		}


		#region IDataErrorInfo Members

		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		public string Error
		{
			get
			{
				// Combined error text from the container, used for the object-level IDataErrorInfo
				// message.
				return _loggedErrors.Error;
			}
		}


		/// <summary>
		/// Gets the <see cref="System.String"/> with the specified column name.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				// Per-property message from the container. Properties that were never validated or
				// are now valid give what the container holds for them.
				return _loggedErrors[columnName];
			}
		}

		#endregion

		#region IEditableObject Members

		/// <summary>
		/// Begins editing the target object.
		/// </summary>
		public void BeginEdit()
		{
			// Edit state is kept by the container built around this instance in the constructor.
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// Cancels all changes made since BeginEdit was called.
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// Stops editing the target object, and applies any changes made.
		/// </summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}


		#endregion


		#region interface impl



		/// <summary>
		/// Routes through the public setter, so interface callers also get group validation,
		/// automatic renaming and name revalidation.
		/// </summary>
		string IRawCatalogElement.GroupName
		{
			get
			{
				return this.GroupName;
			}
			set
			{
				this.GroupName = value;
			}
		}

		#endregion

		#region Class Property Definitions

		/// <summary>
		/// Gets the name of the mapped catalog element which is the target of this raw element.
		/// </summary>
		/// <value>The name of the mapped catalog element.</value>
		public string MappedCatalogElementName
		{
			get { return this.TargetName; }
		}

		/// <summary>
		/// Flag which signals whether the target already has an element mapped.
		/// </summary>
		public bool TargetHasAlreadyElementMapped
		{
			get { return _targetHasAlreadyElementMapped; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is valid, which depends on the validity of the ElementName and the GroupName.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid
		{
			// True only when both the last group check and the last name check passed.
			get { return (_nameIsValid && _groupIsValid); }
		}

		/// <summary>
		/// The database target element.
		/// </summary>
		[Browsable(false)]
		public IProjectElementMapTargetElement Target
		{
			get { return _target; }
		}

		/// <summary>
		/// Gets the target fullname, possibly including the catalog name depending on <see cref="RawElementDefinition._includeCatalogName"/>.
		/// </summary>
		public string TargetName
		{
			get
			{
				// The constructor flag picks between the catalog-qualified name and the plain full
				// name of the target.
				if(_includeCatalogName)
				{
					return _target.FullNameWithCatalog;
				}
				else
				{
					return _target.FullName;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the group of the object 
		/// </summary>
		public string GroupName
		{
			get
			{
				return _groupName;
			}
			set
			{
				// Validation uses only the incoming value, so it can run before the assignment.
				// ResetElementName and ValidateName read this.GroupName, so they must run after
				// the field is set.
				this.ValidateGroupName(value);
				_groupName = value;
				PropertyChanged.RaiseEvent(this, "GroupName");
				// reset the ElementName, if the user didn't change it.
				this.ResetElementName();
				// make sure the _nameIsValid flag is set well.
				this.ValidateName(this.ElementName);
			}
		}

		/// <summary>
		/// Gets or sets the name of the element. 
		/// </summary>
		public string ElementName
		{
			get { return _elementName; }
			set
			{
				// An invalid value is still stored and only flagged. It is also marked manual, so
				// later group changes no longer rename it.
				this.ValidateName(value);
				_elementName = value;
				_nameManuallyChanged = true;
				PropertyChanged.RaiseEvent(this, "ElementName");
			}
		}

		/// <summary>
		/// Only for TypedViews which are actually procedures. Set to Empty string if it's not a TypedView
		/// </summary>
		public string ReturnElementName
		{
			get { return _returnElementName; }
			set
			{
				// Stored as given, with no validation.
				_returnElementName = value;
				PropertyChanged.RaiseEvent(this, "ReturnElementName");
			}
		}

		/// <summary>
		/// Flag which is set to true when the user checks the 'to add' checkbox in the UI. If the users proceeds, all raw definitions with this set to true will be added
		/// as elements to the project.
		/// </summary>
		public bool AddToProject { get; set; }

		/// <summary>
		/// The list containing this object.
		/// </summary>
		[Browsable(false)]
		public List<RawElementDefinition> ContainingList
		{
			get { return _containingList; }
		}
		#endregion

	}
}
