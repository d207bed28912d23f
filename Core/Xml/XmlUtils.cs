using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// General XML helper methods: creating readers and writers, reading and building XmlDocument nodes and name/value pairs.
	/// </summary>
	public static class XmlUtils
	{
		#region Public methods
		/// <summary>
		/// Creates an XmlReader on the file specified, which skips whitespace and comments and closes the file when closed.
		/// </summary>
		/// <param name="filename">The file to read.</param>
		public static XmlReader CreateXmlReader(string filename)
		{
			return XmlReader.Create(filename, CreateReaderSettings(true));
		}


		/// <summary>
		/// Creates an XmlReader on the stream specified, which skips whitespace and comments and leaves the stream open.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		public static XmlReader CreateXmlReader(Stream stream)
		{
			return XmlReader.Create(stream, CreateReaderSettings(false));
		}


		/// <summary>
		/// Creates an indenting XmlWriter which writes to the file specified with the encoding specified and closes the file when closed.
		/// </summary>
		/// <param name="filename">The file to write.</param>
		/// <param name="encodingToUse">The encoding to use.</param>
		public static XmlWriter CreateXmlWriter(string filename, Encoding encodingToUse)
		{
			return XmlWriter.Create(filename, CreateWriterSettings(encodingToUse, true));
		}


		/// <summary>
		/// Creates an indenting XmlWriter which writes to the stream specified with the encoding specified and leaves the stream open.
		/// </summary>
		/// <param name="stream">The stream to write.</param>
		/// <param name="encodingToUse">The encoding to use.</param>
		public static XmlWriter CreateXmlWriter(Stream stream, Encoding encodingToUse)
		{
			return XmlWriter.Create(stream, CreateWriterSettings(encodingToUse, false));
		}


		/// <summary>
		/// Creates a namespace manager for the document specified which binds the prefix 'sd' to the namespace of the document's root element.
		/// </summary>
		/// <param name="document">The document.</param>
		public static XmlNamespaceManager GetNamespaceManager(XmlDocument document)
		{
			var toReturn = new XmlNamespaceManager(document.NameTable);
			toReturn.AddNamespace("sd", document.DocumentElement == null ? string.Empty : document.DocumentElement.NamespaceURI);
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the attribute with the name specified of the node specified, or an empty string if the attribute isn't there.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		public static string GetAttributeValue(XmlNode node, string attributeName)
		{
			var attribute = node.Attributes == null ? null : node.Attributes[attributeName];
			return attribute == null ? string.Empty : attribute.Value;
		}


		/// <summary>
		/// Creates a new element with the name specified in the namespace of the parent specified and appends it to the parent.
		/// </summary>
		/// <param name="parent">The parent node.</param>
		/// <param name="name">The name of the new element.</param>
		/// <returns>the new element</returns>
		public static XmlNode XmlAddNode(XmlNode parent, string name)
		{
			var document = (parent as XmlDocument) ?? parent.OwnerDocument;
			XmlNode toReturn = document.CreateElement(name, parent.NamespaceURI);
			parent.AppendChild(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Creates a new element with the name specified for the document specified, without adding it to the document.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="name">The name of the new element.</param>
		public static XmlNode XmlCreateNewNode(XmlDocument document, string name)
		{
			return document.CreateElement(name);
		}


		/// <summary>
		/// Adds an attribute with the name and value specified to the node specified.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		public static void XmlAddAttribute(XmlNode node, string name, string value)
		{
			XmlAttribute attribute = node.OwnerDocument.CreateAttribute(name);
			attribute.Value = value;
			node.Attributes.Append(attribute);
		}


		/// <summary>
		/// Writes the name/value pairs specified as elements with the name specified, each with a Name and a Value attribute.
		/// </summary>
		/// <param name="writer">The writer to write to.</param>
		/// <param name="pairs">The name/value pairs.</param>
		/// <param name="sortOnName">if set to true, the pairs are written in the order of their names.</param>
		/// <param name="writeEmptyValues">if set to false, pairs with an empty value are skipped.</param>
		/// <param name="elementName">The name of the element of each pair.</param>
		public static void SerializeNameValuePairs(XmlWriter writer, IDictionary<string, string> pairs, bool sortOnName, bool writeEmptyValues, string elementName)
		{
			IEnumerable<KeyValuePair<string, string>> toWrite = sortOnName ? pairs.OrderBy(p => p.Key, System.StringComparer.Ordinal) : (IEnumerable<KeyValuePair<string, string>>)pairs;
			foreach(var pair in toWrite.Where(p => writeEmptyValues || !string.IsNullOrEmpty(p.Value)))
			{
				writer.WriteStartElement(elementName);
				writer.WriteAttributeString("Name", pair.Key);
				writer.WriteAttributeString("Value", pair.Value ?? string.Empty);
				writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Reads the name/value pairs written by SerializeNameValuePairs from the children of the element the reader is positioned on.
		/// </summary>
		/// <param name="reader">The reader, positioned on the element containing the pairs.</param>
		/// <param name="pairs">The dictionary to add the pairs to.</param>
		/// <param name="overwriteExisting">if set to true, a pair replaces the value of a name already present, otherwise that value is kept.</param>
		public static void DeserializeNameValuePairs(XmlReader reader, IDictionary<string, string> pairs, bool overwriteExisting)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					string name = subReader.GetMandatoryAttribute("Name");
					if(overwriteExisting || !pairs.ContainsKey(name))
					{
						pairs[name] = subReader.GetAttribute("Value") ?? string.Empty;
					}
				}
			}
		}
		#endregion


		#region Private methods
		/// <summary>
		/// Creates the settings for a reader.
		/// </summary>
		private static XmlReaderSettings CreateReaderSettings(bool closeInput)
		{
			return new XmlReaderSettings() { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true, CloseInput = closeInput };
		}


		/// <summary>
		/// Creates the settings for a writer.
		/// </summary>
		private static XmlWriterSettings CreateWriterSettings(Encoding encodingToUse, bool closeOutput)
		{
			return new XmlWriterSettings() { Encoding = encodingToUse, Indent = true, IndentChars = "\t", CloseOutput = closeOutput };
		}
		#endregion
	}
}
