using System;
using System.Runtime.Serialization;

namespace SD.EldeRia.Pro.ApplicationCore.Exceptions
{
	/// <summary>
	/// Exception raised when a type converter isn't found
	/// </summary>
	[Serializable]
	public class TypeConverterMissingException : Exception
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="missingTypeConverterName">the date type converter class which was missing</param>
		/// <param name="message">exception message</param>
		public TypeConverterMissingException(string missingTypeConverterName, string message) : base(message)
		{
			this.MissingTypeConverterName = missingTypeConverterName;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="missingTypeConverterName">the date type converter class which was missing</param>
		/// <param name="message">exception message</param>
		/// <param name="innerException">exception to wrap inside this exception</param>
		public TypeConverterMissingException(string missingTypeConverterName, string message, Exception innerException) : base(message, innerException)
		{
			this.MissingTypeConverterName = missingTypeConverterName;
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="info">serialization info</param>
		/// <param name="context">serialization context</param>
		protected TypeConverterMissingException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }


		/// <summary>
		/// The missing TypeConverter
		/// </summary>
		public string MissingTypeConverterName { get; set; }
	}
}
