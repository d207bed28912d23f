using System;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData.Validation
{
	/// <summary>
	/// Specialized IValidator implementation for validating a metadata name - construction name or element name used in the
	/// runtime model. 
	/// </summary>
	public class MetaDataNameValidator : IValidator<string>
	{
		private readonly DatabaseMetaData _metaData;
		private string _lastValidationError;
		private readonly bool _allowEmptyString;
		private readonly bool _performCLSComplianceTest;

		public MetaDataNameValidator(DatabaseMetaData metaData) : this(metaData, false, false)
		{ }

		/// <summary> CTor.</summary>
		/// <param name="metaData">The metadata instance, to validate the metadata names in relation to the DBObject names.</param>
		/// <param name="allowEmptyString"> If true, the empty string "" is handled as valid by this validator, and so will return true
		/// if ValidateName is called with an empty string.</param>
		/// <param name="performCLSComplianceTest">If true, the ValidateName method will check whether the input metadata name is CLS compliant,
		/// if not the method will generate a CLS compliant variant of it. If false, it will check if the metadata name contains any of a
		/// set of invalid characters. This should be false for catalog names, schema names, entity names, entity
		/// field names and type names.</param>
		/// <remarks>Metadata instance can't be null</remarks>
		public MetaDataNameValidator(DatabaseMetaData metaData, bool allowEmptyString, bool performCLSComplianceTest)
		{
			ArgumentVerifier.CantBeNull(metaData, "metaData");
			_metaData = metaData;
			_lastValidationError = string.Empty;
			_allowEmptyString = allowEmptyString;
			_performCLSComplianceTest = performCLSComplianceTest;
		}


		/// <summary>Performs a validation of the input valueToValidate. This is a wrapper call for ValidateName, which can be directly called.
		/// When the validation is done correctly the correct value for valueToValidate is set into correctValue, or if the validation was
		/// not done correctly (e.g. failed) then correctValue isn't altered. </summary>
		/// <param name="valueToValidate">Value to validate</param>
		/// <param name="checkForDuplicates">True if validation should check for duplicates of the valueToValidate in a given scope</param>
		/// <param name="correctValue">Returned correct value (if the valid value differs from the passed in value</param>
		/// <returns>True if validation succeeded, otherwise false</returns>
		public virtual bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
		{
			return ValidateName(valueToValidate, out correctValue);
		}


		/// <summary>Validation routine. This one doesn't check for the existence of an object with the same name so there won't
		/// be duplicates (for this either the overloaded Validate method with the checkForDuplicates bool has to be used).
		/// When the validation is done correctly the correct value is set in clsCompliantVersion if the name is reported
		/// as invalid and a variant can be suggested, or if it's valid but not CLS compliant (if set to check for CLS compliancy). 
		/// If the validation failed for other reasons, and the reason is stored in _lastValidationError, the correctValue param
		/// will be a duplicate of the input string.</summary>
		/// <param name="nameToValidate">name to validate</param>
		/// <param name="clsCompliantVersion">if validation was successful, this one contains the valid name otherwise it contains the name
		/// passed in</param>
		/// <returns>true if validation succeeded, false otherwise</returns>
		protected bool ValidateName(string nameToValidate, out string clsCompliantVersion)
		{
			bool validationSucceeded = true;
			_lastValidationError = string.Empty;
			clsCompliantVersion = nameToValidate;
			try
			{
				string trimmedName = nameToValidate.Trim();
				if(!_allowEmptyString && (trimmedName.Length <= 0))
				{
					validationSucceeded = false;
					_lastValidationError = "The name specified is of an empty length or contains just whitespace.";
				}
				else if(_performCLSComplianceTest)
				{
					if(trimmedName.Length <= 0)
					{
						// _allowEmptyString is true in this case
						clsCompliantVersion = string.Empty;
					}
					else
					{
						clsCompliantVersion = CoreUtils.MakeCLSCompliantName(nameToValidate, false, false, false);
					}
				
					if(string.Compare(clsCompliantVersion, nameToValidate, true)!=0)
					{
						validationSucceeded=false;
						_lastValidationError = string.Format("The name is not usable as a relational model data element name and/or not compliant with the name construction settings in the project: Original name value:'{0}', expected value: '{1}'", 
										nameToValidate, clsCompliantVersion);
					}
				}
				else
				{
					string invalidCharacters = "!@#$%^&*(){}+=|{}]\"'[<>?;:`~";
					if(nameToValidate.ToCharArray().Any(c => invalidCharacters.ToCharArray().Contains(c)))
					{
						validationSucceeded = false;
						_lastValidationError = string.Format("The name '{0}' is not usable as a relational model data element name, as it contains one or more of the invalid characters '{1}'",
							nameToValidate, invalidCharacters);
					}
				}
			}
			catch
			{
				_lastValidationError = string.Format("The name '{0}' is not a valid name.", nameToValidate);
				validationSucceeded = false;
			}
			return validationSucceeded;
		}


		/// <summary>Sets the validation error string</summary>
		/// <param name="validationError">Validation error string</param>
		protected void SetLastValidationError(string validationError)
		{
			_lastValidationError = validationError;
		}


		/// <summary>Returns the validation error (if any) for the last performed validation. If the last validation succeeded and there
		/// was no cleanup operation, String.Empty is returned and if there was a cleanup operation (e.g. assigned word) this property
		/// also returns String.Empty because the actually used value is correctValue. If the valueToValidate isn't allowed because
		/// of a duplicate issue this is also stored in this property.</summary>
		public string ValidationError
		{
			get { return _lastValidationError; }
		}


		/// <summary>Returns the metadata instance used by this validator</summary>
		protected DatabaseMetaData MetaData { get { return _metaData; } }
	}
}
