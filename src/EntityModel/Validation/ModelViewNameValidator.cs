using System;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// Validator for ModelView name.
	/// </summary>
	public class ModelViewNameValidator : IValidator<string>
	{
		private readonly Project _containingProject;
		private string _lastValidationError;
		private ModelView _target;
		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">Project to which the ModelView instance we'll validate belongs to</param>
		/// <param name="target">The model view we're validating a new name to assign to</param>
		public ModelViewNameValidator(Project containingProject, ModelView target)
		{
			ArgumentVerifier.CantBeNull(containingProject, "containingProject");
			_containingProject = containingProject;
			_lastValidationError = string.Empty;
			_target = target;
		}


		/// <summary>
		/// Validates the specified value to validate. 
		/// </summary>
		/// <param name="valueToValidate">string with value to validate.</param>
		/// <param name="checkForDuplicates">Not used, duplicates are always checked</param>
		/// <param name="correctValue">The correct value, otherwise set to string.Empty</param>
		/// <returns>true if 'valueToValidate' is valid, false otherwise.</returns>
		public virtual bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
		{
			return ValidateName(valueToValidate, true, out correctValue);
		}
		
		
		/// <summary>
		/// Validates the specified parameter to validate as a ModelView name. Sets the underscore removing setting when the model is .NET, the RemoveNameUnderscores setting is true and
		/// removeUnderscoresIfRequired is true and CS compliant naming is found.
		/// </summary>
		/// <param name="nameToValidate">The name to validate.</param>
		/// <param name="removeUnderscoresIfRequired">When a name is found to be CS Compliant, then should the ModelView be rid of underscores</param>
		/// <param name="clsCompliantVersion">The correct version of the name specified, otherwise set to string.Empty</param>
		/// <returns>true if valid</returns>
		protected bool ValidateName(string nameToValidate, bool removeUnderscoresIfRequired, out string clsCompliantVersion)
		{
			bool toReturn = true;
			_lastValidationError = string.Empty;
			clsCompliantVersion = nameToValidate;
			try
			{
				string nameTrimmed = nameToValidate.Trim();
				if(nameTrimmed.Length <= 0)
				{
					toReturn = false;
					_lastValidationError = "The name specified is of an empty length or contains just whitespace.";
				}
				else
				{
					if(nameTrimmed.Length <= 0)
					{
						clsCompliantVersion = string.Empty;
					}
					else
					{
						clsCompliantVersion = CoreUtils.MakeCLSCompliantName(nameToValidate, true, _containingProject.Properties.MakeElementNamePascalCasing,
																			 _containingProject.Properties.RemoveUnderscoresFromElementName && removeUnderscoresIfRequired);
					}
					if(string.Compare(clsCompliantVersion, nameToValidate, true) != 0)
					{
						toReturn = false;
						_lastValidationError = string.Format("The name is not usable as an identifier and/or isn't compliant with the name construction settings of the project: Original name value:'{0}', expected value: '{1}'", nameToValidate, clsCompliantVersion);
					}
					
					// check for duplicates, as another modelview might already use the name
					ModelViewList modelViews = _containingProject.ModelViews;
					if(modelViews.Where(m => m != _target).Select(m => m.Name.ToLowerInvariant()).Contains(clsCompliantVersion.ToLowerInvariant()))
					{
						toReturn = false;
						_lastValidationError = string.Format("The name '{0}' is already in use by a ModelView (case insensitive check).", nameToValidate);
					}
				}
			}
			catch
			{
				_lastValidationError = string.Format("The name '{0}' is not a valid name.", nameToValidate);
				toReturn = false;
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the last validation error, for derived classes if they want to set a custom error message
		/// </summary>
		/// <param name="validationError">The validation error.</param>
		protected void SetLastValidationError(string validationError)
		{
			_lastValidationError = validationError;
		}


		/// <summary>
		/// Return the most recent validation error.
		/// </summary>
		public string ValidationError
		{
			get
			{
				return _lastValidationError;
			}
		}


		/// <summary>
		/// The project being tested contained within this object
		/// </summary>
		protected Project ContainingProject
		{
			get
			{
				return _containingProject;
			}
		}
	}
}
