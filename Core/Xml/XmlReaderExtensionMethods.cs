using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Extension methods for XmlReader used to read the XML files of the product element by element.
	/// </summary>
	public static class XmlReaderExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Prepares the reader for reading: a reader which hasn't read anything yet is moved onto the root element; a reader on
		/// whitespace or a declaration is moved onto the next content node.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>true if the reader is on a content node, false if there's nothing (more) to read</returns>
		public static bool PrepareReaderForFirstRead(this XmlReader reader)
		{
			if(reader.ReadState == ReadState.Initial)
			{
				reader.Read();
			}
			return reader.MoveToContent() != XmlNodeType.None;
		}


		/// <summary>
		/// Gets a reader over the element the reader is positioned on and its content, positioned on that element. When the returned
		/// reader is closed, the reader is positioned on the end of the element (or on the element if it's empty).
		/// </summary>
		/// <param name="reader">The reader, positioned on an element.</param>
		public static XmlReader GetSubtreeReader(this XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			XmlReader toReturn = reader.ReadSubtree();
			toReturn.Read();
			return toReturn;
		}


		/// <summary>
		/// Moves a subtree reader to the start of the next element inside its root element. A child element the caller hasn't read
		/// into is skipped as a whole, so the elements returned are the root's children, in document order, each of which the caller
		/// reads (e.g. with its own subtree reader) before calling this method again.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>true if the reader is positioned on the next element, false if the end of the subtree was reached</returns>
		public static bool ReadNext(this XmlReader reader)
		{
			bool notAtEnd;
			if((reader.NodeType == XmlNodeType.Element) && (reader.Depth > 0))
			{
				reader.Skip();
				notAtEnd = reader.ReadState == ReadState.Interactive;
			}
			else
			{
				notAtEnd = reader.Read();
			}
			while(notAtEnd)
			{
				if((reader.NodeType == XmlNodeType.Element) && (reader.Depth > 0))
				{
					return true;
				}
				notAtEnd = reader.Read();
			}
			return false;
		}


		/// <summary>
		/// Gets the value of the attribute specified of the current element. Throws an XmlException if the attribute isn't there.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		public static string GetMandatoryAttribute(this XmlReader reader, string attributeName)
		{
			string toReturn = reader.GetAttribute(attributeName);
			if(toReturn == null)
			{
				var lineInfo = reader as IXmlLineInfo;
				throw new XmlException(string.Format("The mandatory attribute '{0}' is missing on element '{1}'.", attributeName, reader.LocalName), null,
									   lineInfo == null ? 0 : lineInfo.LineNumber, lineInfo == null ? 0 : lineInfo.LinePosition);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the attribute specified of the current element converted with the converter specified, or the default of T
		/// if the attribute is absent or empty.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="converter">The converter from the attribute text to the value.</param>
		public static T GetOptionalAttribute<T>(this XmlReader reader, string attributeName, Func<string, T> converter)
		{
			return reader.GetOptionalAttribute(attributeName, converter, default(T));
		}


		/// <summary>
		/// Gets the value of the attribute specified of the current element converted with the converter specified, or the default value
		/// specified if the attribute is absent or empty.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="converter">The converter from the attribute text to the value.</param>
		/// <param name="defaultValue">The value to return if the attribute is absent or empty.</param>
		public static T GetOptionalAttribute<T>(this XmlReader reader, string attributeName, Func<string, T> converter, T defaultValue)
		{
			string value = reader.GetAttribute(attributeName);
			return string.IsNullOrEmpty(value) ? defaultValue : converter(value);
		}


		/// <summary>
		/// Reads the text (CDATA) content of the current element, as written by WriteCDataElement. The reader ends on the end of the
		/// element (or stays on the element if it's empty).
		/// </summary>
		/// <param name="reader">The reader, positioned on the element.</param>
		public static string ReadCDataElement(this XmlReader reader)
		{
			var toReturn = new StringBuilder();
			if(!reader.IsEmptyElement)
			{
				while(reader.Read() && (reader.NodeType != XmlNodeType.EndElement))
				{
					switch(reader.NodeType)
					{
						case XmlNodeType.CDATA:
						case XmlNodeType.Text:
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							toReturn.Append(reader.Value);
							break;
					}
				}
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Reads the child elements of the element the reader is positioned on: an element with a deserialization definition for its name
		/// passes its data to that definition's setters, every other element is passed to the handler specified.
		/// </summary>
		/// <param name="reader">The reader, positioned on the element containing the data.</param>
		/// <param name="definitions">The deserialization definitions per element name.</param>
		/// <param name="otherElementHandler">The handler for elements without a definition. Can be null.</param>
		public static void DeserializeXmlToData(this XmlReader reader, Dictionary<string, DeserializationDefinition> definitions, Action<XmlReader> otherElementHandler)
		{
			while(reader.ReadNext())
			{
				DeserializationDefinition definition;
				if(!definitions.TryGetValue(reader.LocalName, out definition))
				{
					if(otherElementHandler != null)
					{
						otherElementHandler(reader);
					}
					continue;
				}
				Action<string> setter;
				if(definition.MemberSetFuncPerNameValue.TryGetValue(reader.GetMandatoryAttribute("Name"), out setter))
				{
					setter(reader.GetAttribute("Value"));
				}
			}
		}
		#endregion
	}
}
