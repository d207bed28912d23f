using System.Collections.Generic;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Extension methods for ISerializer.
	/// </summary>
	public static class SerializerExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Writes each serialization definition specified as an element with the name specified, with a Name and a Value attribute,
		/// to be read back with XmlReader.DeserializeXmlToData.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="definitions">The serialization definitions.</param>
		/// <param name="elementName">The name of the element of each definition.</param>
		public static void SerializeDataToXml(this ISerializer serializer, IEnumerable<SerializationDefinition> definitions, string elementName)
		{
			foreach(SerializationDefinition definition in definitions)
			{
				serializer.Writer.WriteStartElement(elementName);
				serializer.Writer.WriteAttributeString("Name", definition.Name);
				serializer.Writer.WriteAttributeString("Value", definition.ValueProducerFunc() ?? string.Empty);
				serializer.Writer.WriteEndElement();
			}
		}
		#endregion
	}
}
