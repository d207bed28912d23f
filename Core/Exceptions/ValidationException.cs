using System;

namespace SD.EldeRia.Pro.Core.Exceptions
{
	/// <summary>
	/// Exception thrown when a value set on a property isn't valid.
	/// </summary>
	[Serializable]
	public class ValidationException : Exception
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">The validation error.</param>
		/// <param name="propertyName">The name of the property the invalid value was set on.</param>
		public ValidationException(string message, string propertyName) : base(message)
		{
		}
		#endregion
	}
}
