using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Extension methods for XmlWriter used to write the XML files of the product.
	/// </summary>
	public static class XmlWriterExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Writes the attribute specified, unless the value is null or empty.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value.</param>
		public static void WriteOptionalAttributeString(this XmlWriter writer, string attributeName, string value)
		{
			if(!string.IsNullOrEmpty(value))
			{
				writer.WriteAttributeString(attributeName, value);
			}
		}


		/// <summary>
		/// Writes the attribute specified, unless the value is 0.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value.</param>
		public static void WriteOptionalAttributeString(this XmlWriter writer, string attributeName, int value)
		{
			writer.WriteOptionalAttributeString(attributeName, value, XmlConvert.ToString(value), 0);
		}


		/// <summary>
		/// Writes the attribute specified with the value in its XML form, unless the value is null or an empty string.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value.</param>
		public static void WriteOptionalAttributeString(this XmlWriter writer, string attributeName, object value)
		{
			if(value is bool)
			{
				value = XmlConvert.ToString((bool)value);
			}
			writer.WriteOptionalAttributeString(attributeName, Convert.ToString(value, CultureInfo.InvariantCulture));
		}


		/// <summary>
		/// Writes the attribute specified with the text specified, unless the value is the default value of T.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value.</param>
		/// <param name="valueAsString">The value as it is written.</param>
		public static void WriteOptionalAttributeString<T>(this XmlWriter writer, string attributeName, T value, string valueAsString)
		{
			writer.WriteOptionalAttributeString(attributeName, value, valueAsString, default(T));
		}


		/// <summary>
		/// Writes the attribute specified with the text specified, unless the value equals the default value specified.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value.</param>
		/// <param name="valueAsString">The value as it is written.</param>
		/// <param name="defaultValue">The value which is not written.</param>
		public static void WriteOptionalAttributeString<T>(this XmlWriter writer, string attributeName, T value, string valueAsString, T defaultValue)
		{
			if(!EqualityComparer<T>.Default.Equals(value, defaultValue))
			{
				writer.WriteAttributeString(attributeName, valueAsString);
			}
		}


		/// <summary>
		/// Writes an element with the name specified which contains the value specified as CDATA, so any text survives.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="value">The value.</param>
		public static void WriteCDataElement(this XmlWriter writer, string elementName, string value)
		{
			writer.WriteStartElement(elementName);
			writer.WriteCData(value ?? string.Empty);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Writes an element with the name specified which has one attribute, with the name and value specified.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		public static void WriteElementWithAttribute(this XmlWriter writer, string elementName, string attributeName, string value)
		{
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString(attributeName, value);
			writer.WriteEndElement();
		}
		#endregion
	}
}
