using System;
using System.Runtime.Serialization;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception class used when a catalog importer has to be aborted due to some problem.</summary>
	[Serializable]
	public class ImporterAbortException : Exception
	{
		#region Class Constructors
		internal ImporterAbortException()
			: base()
		{
		}

		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">exception message</param>
		public ImporterAbortException(string message)
			:base(message)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="message">exception message</param>
		/// <param name="innerException">exception to wrap inside this exception</param>
		public ImporterAbortException(string message, Exception innerException)
			: base(message, innerException)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="info">serialization info</param>
		/// <param name="context">serialization context</param>
		protected ImporterAbortException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion	
	}
}
