// Replaces SD.Tools.Algorithmia (UtilityClasses): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.UtilityClasses
{
	/// <summary>
	/// Verifies arguments passed to methods.
	/// </summary>
	public static class ArgumentVerifier
	{
		#region Public methods
		/// <summary>
		/// Throws an ArgumentNullException if the argument passed in is null.
		/// </summary>
		/// <param name="argument">The argument to check.</param>
		/// <param name="argumentName">The name of the argument.</param>
		public static void CantBeNull(this object argument, string argumentName)
		{
			if(argument == null)
			{
				throw new ArgumentNullException(argumentName);
			}
		}


		/// <summary>
		/// Throws an ArgumentException with the message passed in if the check function returns false for the argument passed in.
		/// </summary>
		/// <typeparam name="T">The type of the argument.</typeparam>
		/// <param name="checkFunc">The function which checks the argument.</param>
		/// <param name="argument">The argument to check.</param>
		/// <param name="message">The message of the exception thrown.</param>
		public static void ShouldBeTrue<T>(Func<T, bool> checkFunc, T argument, string message)
		{
			if(!checkFunc(argument))
			{
				throw new ArgumentException(message);
			}
		}
		#endregion
	}
}
