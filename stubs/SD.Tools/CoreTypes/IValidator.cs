// Part of SD.Tools (replacement of SD.Tools.Algorithmia): the product's validator interface, in the namespace its callers use.
// It lives in this assembly because ValidatableMember, which the product's types use, needs it.
namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for a validator of values of type TValue.
	/// </summary>
	/// <typeparam name="TValue">The type of the value to validate.</typeparam>
	public interface IValidator<TValue>
	{
		/// <summary>
		/// Validates the value passed in.
		/// </summary>
		/// <param name="valueToValidate">The value to validate.</param>
		/// <param name="checkForDuplicates">If true, the value is also checked to be unique.</param>
		/// <param name="correctValue">The corrected value: the value itself if it's valid.</param>
		/// <returns>true if the value is valid, false otherwise</returns>
		bool Validate(TValue valueToValidate, bool checkForDuplicates, out TValue correctValue);

		/// <summary>
		/// Gets the error of the last validation which failed.
		/// </summary>
		string ValidationError { get; }
	}
}
