/*
 * Checks a proposed unique constraint name. Unless entity-model name validation is switched off,
 * it applies the base identifier rules and, when asked, rejects a name already used by a unique
 * constraint of the containing element, ignoring case. Any exception turns into a false result
 * with a generic error text.
 */
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
    /// <summary>
    /// Validator class for UniqueConstraint object names.
    /// </summary>
    public class UniqueConstraintNameValidator : EntityModelNameValidator
    {
        #region Class Member Declarations
        /// <summary>
        /// The element whose UniqueConstraints list is searched for duplicate names; it is
        /// required, and null is rejected in the constructor.
        /// </summary>
        private readonly EntityBaseElement _containingElement;
        #endregion


        #region Class Constructor
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="containingElement">The containing element.</param>
		/// <param name="containingProject">The containing project.</param>
        public UniqueConstraintNameValidator(EntityBaseElement containingElement, Project containingProject) : base(containingProject)
        {
            ArgumentVerifier.CantBeNull(containingElement, "containingElement");
            _containingElement = containingElement;
        }
        #endregion


        #region  IValidator<string> Members
        /// <summary>
        /// Validates the name specified as whether or not the name is valid. The validation is done against the vb.net and c# 
        /// rules for identifiers and not doing this will result in problems with the generated code as it would be created
        /// by the framework. When checkForDuplicates is true, more specific checks are done, for example to make sure
        /// a unique constraint with the same name isn't already present in the parent element.
        /// </summary>
        /// <param name="nameToValidate">Name to validate.</param>
        /// <param name="checkForDuplicates">if set to true more validation is done as to check for possible duplicates</param>
        /// <param name="clsCompliantVersion">If true is returned, this string contains the CLS Compliant version of the name 
        /// specified in nameToValidate. If false is returned, it contains a valid version of nameToValidate made by the validator. </param>
        /// <returns>
        /// true if the validation is successfull and the name is a valid name
        /// false if the validation is not successful, the valid version of the name is returned as out parameter clsCompliantVersion
        /// </returns>
        public override bool Validate(string nameToValidate, bool checkForDuplicates, out string clsCompliantVersion)
        {
            // With validation switched off globally, every name passes unchanged.
            if (!EntityModelNameValidator.EnableEntityModelNameValidation)
            {
                clsCompliantVersion = nameToValidate;
                return true;
            }

            clsCompliantVersion = nameToValidate;
            bool toReturn;
            try
            {
                // The base is called without its own duplicate check; duplicates are checked below
                // against this element's unique constraints only.
                toReturn = base.ValidateName(nameToValidate, false, out clsCompliantVersion);
                // Duplicates are compared on the corrected name in lowercase, so with an existing
                // constraint UC_Order the input uc_order is rejected.
                string clsCompliantVersionLowerCase = clsCompliantVersion.ToLowerInvariant();
                if (toReturn && checkForDuplicates)
                {
                    // finally make sure there is no other unique constraint with the same name in the containing element.
                    bool foundDuplicate = _containingElement.UniqueConstraints.Where(uc => uc.Name.ToLowerInvariant() == clsCompliantVersionLowerCase).Count() > 0;
                    if (foundDuplicate)
                    {
                        toReturn = false;
                        // The message shows the corrected name, which may differ from the name
                        // that was passed in.
                        base.SetLastValidationError(string.Format("There is already a unique constraint with the name '{0}' present.", clsCompliantVersion));
                    }
                }
            }
            catch
            {
                // Any exception from the checks above is reported as an invalid name using the
                // original input, and false is returned.
                base.SetLastValidationError(string.Format("The name '{0}' is not a valid name.", nameToValidate));
                toReturn = false;
            }

            return toReturn;
        }

        #endregion
    }
}
