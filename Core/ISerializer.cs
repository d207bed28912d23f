using System.Xml;

namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for a serializer, which offers the XmlWriter the objects write themselves to.
	/// </summary>
	public interface ISerializer
	{
		/// <summary>
		/// Gets the writer to write the XML to.
		/// </summary>
		XmlWriter Writer { get; }
	}
}
