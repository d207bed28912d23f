/*
 * Validates a typed list field alias. It first applies the project-wide identifier rules of the
 * base validator and then, if requested, rejects an alias whose corrected form is already used by
 * a field of the same typed list. The global switch on the base class turns both checks off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Validator class for typed list field names (aliases)
	/// </summary>
	public class TypedListFieldAliasValidator : EntityModelNameValidator
	{
		#region Class Member Declarations

		private readonly TypedListDefinition _containingTypedList;

		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingTypedList">The containing typed list.</param>
		/// <param name="containingProject">The containing project.</param>
		public TypedListFieldAliasValidator(TypedListDefinition containingTypedList, Project containingProject)
			: base(containingProject)
		{
			ArgumentVerifier.CantBeNull(containingTypedList, "containingTypedList");
			this._containingTypedList = containingTypedList;
		}


		/// <summary>
		/// Validates the specified alias to be unique and valid
		/// </summary>
		/// <param name="nameToValidate">The name to validate.</param>
		/// <param name="checkForDuplicates">if set to <c>true</c> checks whether the alias isn't duplicate.</param>
		/// <param name="clsCompliantVersion">The CLS compliant version.</param>
		/// <returns></returns>
		public override bool Validate(string nameToValidate, bool checkForDuplicates, out string clsCompliantVersion)
		{
			// Same global switch as in the base Validate; the duplicate check is skipped as well.
			if (!EntityModelNameValidator.EnableEntityModelNameValidation)
			{
				clsCompliantVersion = nameToValidate;
				return true;
			}

			var toReturn = true;
			clsCompliantVersion = nameToValidate;
			try
			{
				// first validate the name as if it were any other name in the project 
				toReturn = ValidateName(nameToValidate, true, out clsCompliantVersion);

				// now check whether the generated name is unique within the typed list. GeneratedName is now a CLS compliant version of nameToValidate
				string clsCompliantVersionLowerCase = clsCompliantVersion.ToLowerInvariant();
				// The duplicate check only runs when the name itself passed, so an invalid name
				// keeps the base class's error text.
				if(toReturn)
				{
					// The corrected name is compared case-insensitively with the alias of every
					// field in Fields; for example 'total' is rejected when a field is already
					// called 'Total'.
					if(checkForDuplicates)
					{
						// check whether the value isn't yet in use
						bool isDuplicate = _containingTypedList.Fields.Any(f => (f.FieldAlias.ToLowerInvariant() == clsCompliantVersionLowerCase));
						if(isDuplicate)
						{
							toReturn = false;
							// The message quotes the name as given, not its corrected form.
							SetLastValidationError(string.Format("The alias string '{0}' is already in use by another Typed List Field", nameToValidate));
						}
					}
				}
			}
			catch
			{
				// A null name ends here: the corrected version stays null, lowering it throws, and
				// this text replaces the base class's message.
				SetLastValidationError(string.Format("The alias string '{0}' is not a valid alias string.", nameToValidate));
				toReturn = false;
			}
			return toReturn;
		}

	}
}
