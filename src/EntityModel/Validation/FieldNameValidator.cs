using System;
using System.Linq;
using System.Collections.Generic;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// Validates a name for a given model element based on the name of the model element. 
	/// Can check for the model element itself if another or the same element is already using this name (fields, navigators, entity name), if it is valid for codegeneration (no wrong chars), and 
	/// if it is supported by the language. Checks are done in background, names are in CLS format.
	/// </summary>
	public class FieldNameValidator : EntityModelNameValidator
	{
		#region Class Member Declarations
		private GroupableModelElement _containingElement;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">Element to check for</param>
		/// <param name="containingProject">Project which contains all elements</param>
		public FieldNameValidator(GroupableModelElement containingElement, ProjectClasses.Project containingProject) : this(containingElement, containingProject, false)
		{ }


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">Element to check for</param>
		/// <param name="containingProject">Project which contains all elements</param>
		/// <param name="allowEmptyString">if set to true, an emptystring is allowed. Otherwise
		/// if an empty string is given to validate, the validator will return false.</param>
		public FieldNameValidator(GroupableModelElement containingElement, ProjectClasses.Project containingProject, bool allowEmptyString) : base(containingProject, allowEmptyString)
		{
			ArgumentVerifier.CantBeNull(containingElement, "containingElement");
			_containingElement = containingElement;
		}


		/// <summary>
		/// Validate the name for a given model element.
		/// </summary>
		/// <param name="nameToValidate">Name of the field to validate.</param>
		/// <param name="checkForDuplicates">If true, check for duplicates, otherwise not</param>
		/// <param name="clsCompliantVersion">name which is CLS compliant</param>
		/// <returns>
		/// 	<br/>
		///		true if the name is valid, false otherwise
		/// </returns>
		public override bool Validate(string nameToValidate, bool checkForDuplicates, out string clsCompliantVersion)
		{
			if(!EntityModelNameValidator.EnableEntityModelNameValidation)
			{
				clsCompliantVersion=nameToValidate;
				return true;
			}

			clsCompliantVersion = nameToValidate;
			bool toReturn;
			try
			{
				toReturn = ValidateName(nameToValidate, true, out clsCompliantVersion);
				string clsCompliantVersionLowerCase=clsCompliantVersion.ToLowerInvariant();
				if(toReturn)
				{
					if(checkForDuplicates && !string.IsNullOrEmpty(clsCompliantVersionLowerCase))
					{
						// lets onder the name for a navigator, an entity (UDT too lateron), or a field name, given the user has opened this dialog for a 
						// field alias or a navigator alias. Lateron we have to add UDT names too
						List<string> usedNames = ContainingProject.GetAllNamesInUseByOwnedElementsInCompleteHierarchy(_containingElement);
						bool nameIsInUse = usedNames.Any(s => s.ToLowerInvariant() == clsCompliantVersionLowerCase);
						EntityDefinition containingElementAsEntity = _containingElement as EntityDefinition;
						string forUse = ".";
						if(containingElementAsEntity != null)
						{
							// containingelement is an entity. Find all names in use by all other navigators and fields for this entity
							if(!(containingElementAsEntity.InheritanceType == InheritanceHierarchyType.None))
							{
								forUse = string.Format(" (in the entity '{0}' or in a super-type or sub-type).", containingElementAsEntity.FullName);
							}
							nameIsInUse |= (ContainingProject.GetAllRelationshipsForEntity(containingElementAsEntity, true).Where(
								r => (r.StartEntityNavigator.ToLowerInvariant() == clsCompliantVersionLowerCase && r.StartVertex == containingElementAsEntity) || 
										(r.EndEntityNavigator.ToLowerInvariant() == clsCompliantVersionLowerCase && r.EndVertex == containingElementAsEntity)).Count() > 0);
							if(this.AdditionalNavigatorsToCheck != null)
							{
								nameIsInUse |= AdditionalNavigatorsToCheck.Contains(clsCompliantVersionLowerCase);
							}
							nameIsInUse |= containingElementAsEntity.FieldsMappedOntoRelatedFields.Where(f => f.Name.ToLowerInvariant() == clsCompliantVersionLowerCase).Count() > 0;
						}
						if(nameIsInUse)
						{
							toReturn = false;
							SetLastValidationError(string.Format("The name '{0}' is already in use by a field, navigator or other element{1}", clsCompliantVersion, forUse));
						}
					}
				}
			}
			catch
			{
				SetLastValidationError(string.Format("The name '{0}' is not a valid name.", nameToValidate));
				toReturn = false;
			}
			return toReturn;
		}
		#region Class Property Definitions

		/// <summary>
		/// Navigators which are added not via ContainingProject.GetAllNamesInUseByOwnedElementsInCompleteHierarchy(_contianingElement), but via specific requests by the
		/// creator of this class
		/// </summary>
		internal HashSet<string> AdditionalNavigatorsToCheck
		{
			get; 
			set; 
		}

		/// <summary>
		/// ContainingElement of the to-be-validated name.
		/// </summary>
		internal GroupableModelElement ContainingElement
		{
			get
			{
				return _containingElement;
			}
			set
			{
				ArgumentVerifier.CantBeNull(value, "value");
				SetLastValidationError(string.Empty);
				_containingElement = value;
			}
		}
		#endregion
	}
}
