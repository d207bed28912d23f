using System;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception class used when a template processor has to be aborted.
	/// </summary>
	public class TemplateAbortException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		public TemplateAbortException()
		{
		}
	}
}
