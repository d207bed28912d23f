/*
 * Wraps a predicate as a validator. Validate calls the function; on failure it replaces the
 * corrected value with the default of TValue and records a generic error text, which
 * ValidationError returns until the next call.
 */
using System;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Validation
{
    /// <summary>
    /// Validation logic class which performs validation on a value of type TValue. Uses Func to validate the input passed in.
    /// </summary>
    /// <typeparam name="TValue">The type of the value to validate</typeparam>
    public class FuncBasedValidator<TValue> : IValidator<TValue>
    {
        #region Class Member Declarations
        /// <summary>
        /// The predicate alone decides validity; a null function is rejected in the constructor.
        /// </summary>
        private readonly Func<TValue, bool> _validationFunc;
        private string _lastValidationError;
        #endregion


        #region Class Constructor
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="validationFunc">Func which will be used for the validation.</param>
        public FuncBasedValidator(Func<TValue, bool> validationFunc)
        {
            ArgumentVerifier.CantBeNull(validationFunc, "validationFunc");
            _validationFunc = validationFunc;
            _lastValidationError = string.Empty;
        }
        #endregion


        #region Interface Implementations
        #region  IValidator<TValue> Members
        /// <summary>
        /// Validates the value specified as whether or not the value is valid. When checkForDuplicates is true, more specific 
        /// checks are done to make sure the outcome of the validation is unique
        /// </summary>
        /// <param name="valueToValidate">Value to validate.</param>
        /// <param name="checkForDuplicates">if set to true more validation is done as to check for possible duplicates</param>
        /// <param name="correctValue">The corrected value for valueToValidate. If true is returned, this value merely is a copy
        /// of valueToValidate. If false is returned, it is the default value of TValue</param>
        /// <returns>
        /// true if the validation is successfull and the value is valid
        /// false if the validation is not successful
        /// </returns>
        public bool Validate(TValue valueToValidate, bool checkForDuplicates, out TValue correctValue)
        {
            // Example with x => x > 0 for int: Validate(-5, ...) returns false, sets correctValue
            // to the default int value and records "The value '-5' is invalid". Validate(3, ...)
            // returns true with correctValue 3.
            correctValue = valueToValidate;
            bool toReturn = _validationFunc(valueToValidate);
            if (!toReturn)
            {
                correctValue = (TValue)typeof(TValue).GetDefaultValue(true);
            }
            // Cleared on success, so the text always refers to the most recent call only.
            _lastValidationError = toReturn ? string.Empty : string.Format("The value '{0}' is invalid", valueToValidate);
            return toReturn;
        }

        /// <summary>
        /// Gets the validation error string filled by the last validation session, which wasn't succesfull (so Validate() returned false)
        /// </summary>
        public string ValidationError
        {
            get
            {
                return _lastValidationError;
            }
        }
        #endregion
        #endregion
    }
}
