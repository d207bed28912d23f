using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Simple list of fields which also supports serialization/deserialization into a non-GUID based xml definition.
	/// </summary>
	public class FieldReferenceList : FieldElementCoreList<IFieldElementCore>, ISerializableToXml
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="markRemovedFieldsAsRemoved">When true, the fields which are removed from the list will be marked with 'Removed' state. When false, they'll be removed while their state stays unchanged.</param>
		public FieldReferenceList(bool markRemovedFieldsAsRemoved)
			: base(markRemovedFieldsAsRemoved)
		{ }

		#region ISerializableToXml Members

		/// <summary>
		/// Serializes the node of the graph to the serializer, into the specified XmlNode. 
		/// </summary>
		/// <param name="serializer">Serializer Coordinator to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count <= 0)
			{
				// no fields: skip the list altogether to keep the Xml size smaller
				return;
			}

			serializer.Writer.WriteStartElement(GetElementNameForXml());

			// don't serialize standard attributes
			SerializeAdditionalAttributes(serializer);
			SerializeFields(serializer);

			serializer.Writer.WriteEndElement();
		}

		/// <summary>
		/// Deserializes the node of the graph from the reader. If the XML stream doesn't contain the node's information,
		/// it can throw exceptions.
		/// </summary>
		/// <param name="reader">Reader to read from</param>
		/// <param name="fieldList">HashSet of fields to read the fields from.</param>
		public void DeserializeFromReader(XmlReader reader, HashSet<IFieldElementCore> fieldList)
		{
			reader.PrepareReaderForFirstRead();
			using (XmlReader localReader = reader.GetSubtreeReader())
			{
				try
				{
					this.DeserializeAdditionalAttributes(localReader);
					DeserializeFields(localReader, fieldList);
				}
				catch(XmlReadException)
				{
					throw;
				}
				catch(Exception ex)
				{
					throw new XmlReadException(localReader.ReadOuterXml(), ex);
				}
			}
		}

		#endregion

		/// <summary>
		/// Deserializes the specified fields.
		/// </summary>
		/// <param name="localReader">dedicated subtree reader</param>
		/// <param name="fieldList">field list to choose from</param>
		protected virtual void DeserializeFields(XmlReader localReader, IEnumerable<IFieldElementCore> fieldList)
		{
			try
			{
				base.SuppressEvents = true;
				while(localReader.ReadNext())
				{
					// read all fields, use names only.
					string fieldName = localReader.GetMandatoryAttribute("Name");
					IFieldElementCore fieldToAdd = fieldList.Where(f => f.Name == fieldName).FirstOrDefault();
					if(fieldToAdd == null)
					{
						throw new XmlException(string.Format("Field '{0}' not found", fieldName));
					}

					this.Add(fieldToAdd);
				}
			}
			finally
			{
				base.SuppressEvents = false;
			}
		}


		/// <summary>
		/// Deserializes additional attributes of the node.
		/// </summary>
		/// <param name="reader">Reader to read from</param>
		protected virtual void DeserializeAdditionalAttributes(XmlReader reader)
		{ }


		/// <summary>
		/// Serializes the node's fields, using the element name 'Field' with an attribute 'Name' containing the name of the field.
		/// </summary>
		/// <param name="serializer">Serializer Coordinator to use</param>
		protected virtual void SerializeFields(ISerializer serializer)
		{
			// serialize a simple list of fields, ordered by name, using 'Field' as the element name, and add a 'Name' attribute with the field's name.
			foreach(IFieldElementCore toWriteField in this.OrderBy(f => f.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				serializer.Writer.WriteStartElement("Field");
				serializer.Writer.WriteAttributeString("Name", toWriteField.Name);
				serializer.Writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Serializes the additional attributes to write to the node.
		/// </summary>
		/// <param name="serializer">Serializer Coordinator to use</param>
		protected virtual void SerializeAdditionalAttributes(ISerializer serializer)
		{ }


		/// <summary>
		/// Gets the name of the element for xml.
		/// </summary>
		/// <returns>the name of the node in xml</returns>
		protected virtual string GetElementNameForXml()
		{
			return "FieldReferenceList";
		}
	}
}
