using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData.Validation
{
	/// <summary>
	/// Class which is capable of validating a catalog name suggestion.
	/// </summary>
	public class CatalogNameValidator : MetaDataNameValidator
	{
		private readonly DBCatalog _containingCatalog;

		/// <summary> CTor. The passed in containingCatalog is used to avoid detecting duplicates when the name set to
		/// a catalog validated is the same. </summary>
		public CatalogNameValidator(DBCatalog containingCatalog, DatabaseMetaData metaData) : base(metaData)
		{
			_containingCatalog = containingCatalog;
		}


		/// <summary>Performs a validation of the input valueToValidate. When the validation is done correctly the correct value for valueToValidate
		/// is set into correctValue, or if the validation was not done correctly (e.g. failed) then correctValue isn't altered.</summary>
		/// <param name="valueToValidate">Value to validate.</param>
		/// <param name="checkForDuplicates">True if validation should check for duplicates of the valueToValidate in a given scope.</param>
		/// <param name="correctValue">Returned correct value (if the valid value differs from the passed in value.</param>
		/// <returns>True if validation succeeded, otherwise false.</returns>
		public override bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
		{
			correctValue = valueToValidate;
			bool validationSucceeded;
			try
			{
				// check if the string has the correct format so it's valid with respect to our project's settings				
				validationSucceeded = base.ValidateName(valueToValidate, out correctValue);

				// params for out params are now no longer needed, use local params
				string resultedCorrectValue = correctValue;

				// check for duplicates, include original casing. 
				if(validationSucceeded)
				{
					if(checkForDuplicates)
					{
						string errorMessage = string.Empty;
						// look up a catalog with the same name in the metadata
						DBCatalog containingCatalog = base.MetaData.FindCatalogByName(resultedCorrectValue, true);
						// if the name was found and the catalog found isn't the catalog validated,
						// the name already exists as a duplicate
						bool duplicateFound = ((containingCatalog != null) && (containingCatalog != _containingCatalog));

						if(duplicateFound)
						{
							errorMessage = string.Format("The name '{0}' is already in use by a different catalog (e.g. with different casing).", resultedCorrectValue);
						}

						// if any error was found, return this error as a failure
						if(duplicateFound)
						{
							validationSucceeded = false;
							SetLastValidationError(errorMessage);
						}
					}
				}
			}
			catch
			{
				SetLastValidationError(string.Format("The name '{0}' is not a valid name.", valueToValidate));
				validationSucceeded = false;
			}
			return validationSucceeded;
		}
	}
}
