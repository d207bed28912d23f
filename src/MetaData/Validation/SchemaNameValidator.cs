using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData.Validation
{
	/// <summary>
	/// Validator for a schema name
	/// </summary>
	public class SchemaNameValidator : MetaDataNameValidator
	{
		private readonly string _catalogName;
		private readonly DBSchema _containingSchema;
		
		/// <summary> CTor. The passed in containingSchema is used to avoid detecting duplicates when the name set to
		/// a schema validated is the same. </summary>
		public SchemaNameValidator(string catalogName, DBSchema containingSchema, DatabaseMetaData metaData) : base(metaData)
		{
			_catalogName = catalogName;
			_containingSchema = containingSchema;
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
				// Check if the string has the correct format so it's valid with respect to our project's settings				
				validationSucceeded = base.ValidateName(valueToValidate, out correctValue);

				// Params for out params are now no longer needed, use local params
				string resultedCorrectValue = correctValue;

				// Check for duplicates, include original casing. 
				if(validationSucceeded)
				{
					if(checkForDuplicates)
					{
						string errorMessage = string.Empty;
						// Get searchscope. If there's no schema validated, the catalog is looked up by name, otherwise
						// the parent catalog of the schema is used.
						DBCatalog containingCatalog = (_containingSchema == null) ? base.MetaData.FindCatalogByName(_catalogName) : _containingSchema.ParentCatalog;

						bool duplicateFound = false;
						
						if(containingCatalog != null)
						{
							DBSchema containingSchema = containingCatalog.FindSchemaByName(resultedCorrectValue, true);
							// if the name was found at the scope and the found element isn't the input element
							// and the name already exists as a duplicate
							duplicateFound = ((containingSchema != null) && (containingSchema != _containingSchema));

							if(duplicateFound)
							{
								errorMessage = string.Format("The name '{0}' is already in use by a different schema (e.g. with different casing).", resultedCorrectValue);
							}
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
