using System;
using System.Runtime.Serialization;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception thrown by the generator in case of non-fatal errors during generation, like code gen statement parse error.
	/// </summary>
	[Serializable]
	public class GeneratorAbortException : Exception
	{
		private readonly ITask _abortingTask;

		/// <summary> CTor.</summary>
		public GeneratorAbortException(string message, ITask abortingTask) : base(message)
		{
			_abortingTask = abortingTask;
		}


		/// <summary> CTor.</summary>
		protected GeneratorAbortException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Task which initiated the abort. 
		/// </summary>
		public ITask AbortingTask { get { return _abortingTask; } }
	}
}
