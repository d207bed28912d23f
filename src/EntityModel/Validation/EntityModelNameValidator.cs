/*
 * Checks that a name can serve as an identifier under the project's name construction settings,
 * and produces a corrected name and an error text. ValidateName trims the input and rejects empty
 * names unless they are allowed. It then builds a CLS-compliant version using the project's pascal
 * casing and underscore removal settings, and fails when that version differs from the input other
 * than in letter case. Validate is the public entry, and a global static switch turns all checking
 * off. Derived validators call ValidateName and SetLastValidationError, and the last error text
 * stays readable through ValidationError until the next check.
 */
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// Base class for name validator instances. 
	/// </summary>
	public class EntityModelNameValidator : IValidator<string>
	{
		#region Class Member Declarations

		private readonly Project _containingProject;
		private string _lastValidationError;
		/// <summary>
		/// When true, empty or whitespace-only input skips the emptiness rejection in ValidateName.
		/// </summary>
		private readonly bool _allowEmptyString;
		
		/// <summary>
		/// Enables or disables the entity model name validation. Default: true.
		/// </summary>
		public static bool EnableEntityModelNameValidation = true;
		#endregion


		/// <summary>
		/// CTor. Will not allow empty strings for names.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		public EntityModelNameValidator(Project containingProject)
			: this(containingProject, false)
		{
		}
		

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="allowEmptyString">if set to <c>true</c> empty strings are allowed.</param>
		public EntityModelNameValidator(Project containingProject, bool allowEmptyString)
		{
			ArgumentVerifier.CantBeNull(containingProject, "containingProject");
			this._containingProject = containingProject;
			this._lastValidationError = string.Empty;
			this._allowEmptyString = allowEmptyString;
		}


		#region IValidator Members

		/// <summary>
		/// Validates the specified value.
		/// </summary>
		/// <param name="valueToValidate">value to validate.</param>
		/// <param name="checkForDuplicates">if set to <c>true</c>, it will also check for duplicity.</param>
		/// <param name="correctValue">The correct value.</param>
		/// <returns>true if the value is valid.</returns>
		public virtual bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
		{
			// With validation switched off every name passes unchanged, and the previous error
			// text is left as it was.
			if(!EntityModelNameValidator.EnableEntityModelNameValidation)
			{
				correctValue = valueToValidate;
				return true;
			}

			// The base class ignores checkForDuplicates and always permits underscore removal.
			return ValidateName(valueToValidate, true, out correctValue);
		}

		#endregion


		/// <summary>
		/// Validates a single name
		/// </summary>
		/// <param name="nameToValidate">The name to validate.</param>
		/// <param name="removeUnderscoresIfRequired">if set to <c>true</c> underscores will be removed.</param>
		/// <param name="clsCompliantVersion">The compliant version.</param>
		/// <returns></returns>
		protected bool ValidateName(string nameToValidate, bool removeUnderscoresIfRequired, out string clsCompliantVersion)
		{
			var toReturn = true;
			// Reset first so ValidationError reflects only this call.
			this._lastValidationError = string.Empty;
			clsCompliantVersion = nameToValidate;
			try
			{
				// A null name throws here; the catch below turns that into a false result with the
				// 'not a valid name' message.
				string trimmedValue = nameToValidate.Trim();
				if (!_allowEmptyString && (trimmedValue.Length <= 0))
				{
					// string is empty
					toReturn = false;
					_lastValidationError = "The name specified is of an empty length or contains just whitespace.";
				}
				else
				{
					// generate a CLS compliant name for this name, using the name construction settings of the project.
					if(trimmedValue.Length <= 0)
					{
						// Only reached when empty names are allowed: the corrected value is empty,
						// so '' passes the comparison below while '  ' fails because it differs
						// from ''.
						clsCompliantVersion = string.Empty;
					}
					else
					{
						// The untrimmed name is passed, and underscores are removed only when both
						// the project setting and the caller ask for it.
						clsCompliantVersion = CoreUtils.MakeCLSCompliantName(nameToValidate, true, _containingProject.Properties.MakeElementNamePascalCasing, _containingProject.Properties.RemoveUnderscoresFromElementName && removeUnderscoresIfRequired);
					}
					// The comparison ignores letter case, so a corrected name that differs from
					// the input only in casing still counts as valid.
					if(string.Compare(clsCompliantVersion, nameToValidate, true) != 0)
					{
						// generated name is not a valid CLS compliant name
						toReturn = false;
						_lastValidationError = string.Format("The name is not usable as an identifier and/or isn't compliant with the name construction settings of the project: Original name value:'{0}', expected value: '{1}'", nameToValidate, clsCompliantVersion);
					}
				}
			}
			catch
			{
				// Any exception from the steps above makes the name invalid.
				_lastValidationError = string.Format("The name '{0}' is not a valid name.", nameToValidate);
				toReturn = false;
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the last validation error.
		/// </summary>
		/// <param name="validationError">The validation error.</param>
		protected void SetLastValidationError(string validationError) { _lastValidationError = validationError; }


		/// <summary>
		/// Gets the validation error text.
		/// </summary>
		public string ValidationError { get { return _lastValidationError; } }


		#region Properties

		/// <summary>
		/// Gets the containing project.
		/// </summary>
		protected Project ContainingProject { get { return _containingProject; } }
		#endregion
	}
}
