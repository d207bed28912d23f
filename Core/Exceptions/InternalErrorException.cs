using System;
using System.Reflection;

namespace SD.EldeRia.Pro.Core.Exceptions
{
	/// <summary>
	/// Exception thrown when the code reaches a state it should never be in.
	/// </summary>
	[Serializable]
	public class InternalErrorException : Exception
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="method">The method in which the error occurred.</param>
		/// <param name="message">The message.</param>
		public InternalErrorException(MethodBase method, string message)
			: this(method == null ? string.Empty : method.Name, (method == null || method.DeclaringType == null) ? string.Empty : method.DeclaringType.FullName, message)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="methodName">The name of the method in which the error occurred.</param>
		/// <param name="className">The name of the class of that method.</param>
		/// <param name="message">The message.</param>
		public InternalErrorException(string methodName, string className, string message)
			: base(string.Format("Internal error in {0}.{1}: {2}", className, methodName, message))
		{
		}
		#endregion
	}
}
