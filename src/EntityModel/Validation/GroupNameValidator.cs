/*
 * Validates a proposed name for a groupable model element in two stages. First, the inherited name
 * check produces a CLS-compliant variant. If that passes and duplicate checking is requested, the
 * project is asked whether the lowercased variant is already used in the element's group. When
 * validation is switched off globally, every name passes unchanged, and any exception during the
 * checks becomes a logged error and a false result rather than propagating.
 */
using System;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// Validates the name of a groupable entity model element. 
	/// </summary>
	public class GroupNameValidator : EntityModelNameValidator
	{
		/// <summary>
		/// Element whose name is being validated; when null the duplicate check is skipped and only
		/// name validity decides the result.
		/// </summary>
		private readonly IGroupableElement _element;
        
		/// <summary>CTor</summary>
		/// <param name="element">Element to use.</param>
        /// <param name="containingProject">Project to use</param>
        public GroupNameValidator(IGroupableElement element, Project containingProject) : base(containingProject, true)
        {
			_element = element;
		}
        
		/// <summary>
		/// Validates the name specified. The name will not be changed by the validation. If the name is 
		/// invalid, the reason is stored in a log. If the name cannot be used as a valid class name, the
		/// cls compliant version of the name is returned in the out variable clsCompliantVersion (which uses the 
		/// underscore to prefix the name for example). It will also be checked for duplicates in the project.
		/// </summary>
		/// <param name="nameToValidate">The name to validate</param>
		/// <param name="checkForDuplicates">true if the name is also to be checked for duplicates, false otherwise. If false, checking the
        /// name is limited to verifying the name validity.</param>
		/// <param name="clsCompliantVersion">The cls compliant version of the name specified</param>
		/// <returns>
		/// true if the name is valid, false otherwise
		/// </returns>
		/// <remarks>The name is validated for use of invalid characters, use of keywords and if the name
		/// is already in use in the current project. It also doesn't change the name specified.</remarks>
		public override bool Validate(string nameToValidate, bool checkForDuplicates, out string clsCompliantVersion)
		{
			// With the global switch off, the duplicate check is skipped as well and the input
			// comes back as its own compliant version.
			if(!EntityModelNameValidator.EnableEntityModelNameValidation)
			{
				// always ok.
				clsCompliantVersion = nameToValidate;
				return true;
			}

			// start by setting the clsCompliantVersion to the value of the nameToValidate
			clsCompliantVersion = nameToValidate;
			// clsCompliantVersion was assigned just above so the out parameter already holds a
			// value if the checks below throw.
			bool validName;
			try
			{
				// The project's RemoveUnderscoresFromElementName setting is handed to the
				// inherited check, so the compliant variant can depend on project settings.
				validName = this.ValidateName(nameToValidate, this.ContainingProject.Properties.RemoveUnderscoresFromElementName, out clsCompliantVersion);
				// The duplicate lookup uses the compliant variant lowercased with the invariant
				// culture, not the raw input, so 'Customer' and 'customer' give the same key
				// 'customer'.
				string clsCompliantLowerCase = clsCompliantVersion.ToLowerInvariant();
				// Duplicates are looked for only when the name already passed the validity check.
				if(validName && checkForDuplicates)
				{
					// check for duplicated names. We have to check the element too, since otherwise renames are impossible because the original 
					// name is in use. We skip the name check of the element itself.
					if(_element != null)
					{
						string errorMessage;
						bool entityExists = this.ContainingProject.IsNameInUseInGroup(_element.Name, clsCompliantLowerCase, out errorMessage);
						if(entityExists)
						{
							// not a valid name because it's already in use
							validName = false;
							// The message supplied by the project is stored as the reason for the
							// failure.
							this.SetLastValidationError(errorMessage);
						}
					}
				}
			}
			catch
			{
				// Any exception from the checks, for example from the project lookup, is reported
				// as a generic invalid-name message and the name is rejected; clsCompliantVersion
				// keeps whatever value it last held.
				this.SetLastValidationError(string.Format("The name '{0}' is not a valid name.", nameToValidate));
				validName = false;
			}
			return validName;
		}
	}
}
