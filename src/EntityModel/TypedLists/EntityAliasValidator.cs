using System;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Class used for verifying if alias names are correct and don't contain duplicate references
	/// </summary>
	public class EntityAliasValidator : EntityModelNameValidator
	{
		private readonly TypedListDefinition _containingTypedList;
		private readonly EntityAlias _containingAlias;

		/// <summary>CTor</summary>
		/// <param name="containingAlias">Alias instance which contains the alias to validate this validator</param>
		/// <param name="containingTypedList">TypedList instance which contains this alias</param>
		/// <param name="containingProject">the project with settings to use for this validator</param>
		public EntityAliasValidator(EntityAlias containingAlias, TypedListDefinition containingTypedList, Project containingProject)
			: base(containingProject, true)		// alias can't contain underscore as first char
		{
			ArgumentVerifier.CantBeNull(containingTypedList, "containingTypedList");
			_containingTypedList = containingTypedList;
			_containingAlias = containingAlias;
		}

		#region Class overridden method

		/// <summary>
		/// Validates the string passed in: it has to adhere to .net CLS (Common Language Specification) compliance and name restrictions.
		/// This validation function is a specialization which also checks if the alias is already used and which will result in an error if so.
		/// </summary>
		/// <param name="nameToValidate">String to validate. The validator has to indicate whether the ValidatedString is Cls compliant.</param>
		/// <param name="checkForDuplicates">Flag to indicate the string is checked for duplicates too.</param>
		/// <param name="clsCompliantVersion">will contain a CLS compliant version of the nameToValidate if a proper clscompliant version can be constructed</param>
		/// <returns>true if validationstring has a CLS compliant version.</returns>
		public override bool Validate(string nameToValidate, bool checkForDuplicates, out string clsCompliantVersion)
		{
			if(!EnableEntityModelNameValidation)
			{
				clsCompliantVersion = nameToValidate;
				return true;
			}

			// default, returns nameToValidate only if it's cls compliant (and unique)
			clsCompliantVersion = nameToValidate;
			bool toReturn;
			try
			{
				// first perform basic validation by calling the base.
				toReturn = base.ValidateName(nameToValidate, true, out clsCompliantVersion);

				string clsCompliantVersionLowercased = clsCompliantVersion.ToLowerInvariant();
				// alias name is valid, now check for duplicates if checkForDuplicates is true
				if(toReturn)
				{
					if(checkForDuplicates)
					{
						// an allaliased entity definition alias which is equal to the entity name is not duplicate, but equal to the entityname.
						// a validation against this can't happen here.
						string toCompareWith = clsCompliantVersionLowercased;
						if(clsCompliantVersionLowercased.Length <= 0)
						{
							toCompareWith = _containingAlias.EntityName.ToLowerInvariant();
						}
						bool duplicate = _containingTypedList.Vertices.Any(el => el.TextualRepresentation.ToLowerInvariant() == toCompareWith);
						if(duplicate)
						{
							toReturn = false;
							SetLastValidationError(string.Format("The alias string '{0}' is already in use by another EntityAlias, or can't be used because it would result in duplicate unaliased entity definitions", nameToValidate));
						}
					}
				}
			}
			catch
			{
				SetLastValidationError(string.Format("The alias string '{0}' is not a valid alias string.", nameToValidate));
				return false;
			}
			return toReturn;
		}
		#endregion
	}
}
