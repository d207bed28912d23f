using System;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception thrown when a deprecated statement is found
	/// </summary>
	public class DeprecatedStatementException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">exception message</param>
		public DeprecatedStatementException(string message)
			: base(message)
		{
		}
	}
}
