// Replaces SD.Tools.BCLExtensions (SystemRelated): stand-in written from its callers.
using System;

namespace SD.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for strings and for building strings.
	/// </summary>
	public static class StringExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Formats the string passed in with the arguments passed in, like string.Format.
		/// </summary>
		/// <param name="format">The format string.</param>
		/// <param name="args">The arguments.</param>
		public static string AsFormatted(this string format, params object[] args)
		{
			return string.Format(format, args);
		}


		/// <summary>
		/// Gets the counter as a suffix to make a name unique: an empty string for 0, otherwise the number.
		/// </summary>
		/// <param name="counter">The counter.</param>
		public static string PaddingCounterToString(this int counter)
		{
			return counter == 0 ? string.Empty : counter.ToString();
		}
		#endregion
	}
}
