using System;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception which is thrown by the TaskGroup upon loading a file if it finds non-compliant TaskElements in the project metadata. The ViolatingElement contains the task element instance which was the 
	/// cause of the break.
	/// </summary>
	public class TaskGroupFilterException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">exception message</param>
		/// <param name="violatingElement">The violating element instance found</param>
		public TaskGroupFilterException(string message, TaskGroupElement violatingElement) : base(message)
		{
			this.ViolatingElement = violatingElement;
		}


		/// <summary>
		/// The violating element instance found
		/// </summary>
		public TaskGroupElement ViolatingElement { get; set; }
	}
}
