using System;

namespace SD.EldeRia.Pro.Core.Exceptions
{
	/// <summary>
	/// Exception thrown when XML couldn't be read. Its message holds the XML of the element which failed.
	/// </summary>
	[Serializable]
	public class XmlReadException : Exception
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="xmlRead">The XML of the element which couldn't be read.</param>
		/// <param name="innerException">The exception which made reading fail.</param>
		public XmlReadException(string xmlRead, Exception innerException)
			: base(string.Format("Reading XML failed: {0}{1}{2}", innerException == null ? string.Empty : innerException.Message,
								 string.IsNullOrEmpty(xmlRead) ? string.Empty : " XML: ", xmlRead), innerException)
		{
		}
		#endregion
	}
}
