using System;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// Validates whether a name is valid for a groupable element, that is, a name is valid and no element with this name is present within the group of the target element
	/// </summary>
	public class GroupableElementNameValidator : EntityModelNameValidator
	{
		#region Class Member Declarations
		private readonly IGroupableElement _target;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="target">The target element which name has to be validated</param>
		/// <param name="containingProject">The project containing the element</param>
		public GroupableElementNameValidator(IGroupableElement target, ProjectClasses.Project containingProject)
			: base(containingProject)
		{
			ArgumentVerifier.CantBeNull(target, "target");
			_target = target;
		}


		/// <summary>
		/// Validate the name of a groupable element.
		/// </summary>
		/// <param name="nameToValidate">Name of the element to validate.</param>
		/// <param name="checkForDuplicates">Check whether the name is unique within the group of the element</param>
		/// <param name="clsCompliantVersion">name which is CLS compliant</param>
		/// <returns>
		///    true if the name is valid, false otherwise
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
					if(checkForDuplicates)
					{
						string usedBy;
						bool nameIsInUseByAnotherElementOfSameGroup = ContainingProject.IsNameInUseInGroup(clsCompliantVersionLowerCase, _target.GroupName, out usedBy);
						if(nameIsInUseByAnotherElementOfSameGroup)
						{
							toReturn = false;
							SetLastValidationError(usedBy);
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
	}
}
