using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Class holding a single stored search query
	/// </summary>
	public class SavedElementSearchQuery : ISerializableToXml
	{
		/// <summary>
		/// Gets or sets the name of the search query
		/// </summary>
		public string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the language for which to perform the search query
		/// </summary>
		public string Language
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the element type to search
		/// </summary>
		public SearchableElementType ElementType
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the query text.
		/// </summary>
		public string QueryText
		{
			get;
			set;
		}

		/// <summary>
		/// Determines whether the specified name is match.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="language">The language.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns>True if a match, otherwise false</returns>
		public bool IsMatch(string name, string language, SearchableElementType elementType)
		{
			// empty name means any name
			return (string.IsNullOrEmpty(name) || (name == this.Name)) && (this.Language == language) && (elementType == this.ElementType);
		}


		/// <summary>
		/// Serializes to the specified serializer.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("SavedQuery");
			serializer.Writer.WriteAttributeString("ElementType", ((int)this.ElementType).ToString());
			serializer.Writer.WriteAttributeString("Language", this.Language);
			serializer.Writer.WriteAttributeString("Name", this.Name);
			serializer.Writer.WriteCData(this.QueryText);
			serializer.Writer.WriteEndElement();
		}
		

		/// <summary>
		/// Deserializes from the specified reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			using(reader.GetSubtreeReader())
			{
				this.ElementType = (SearchableElementType)XmlConvert.ToInt32(reader.GetAttribute("ElementType"));
				this.Name = reader.GetAttribute("Name");
				this.Language = reader.GetAttribute("Language");
				this.QueryText = reader.ReadCDataElement();
			}
		}


		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			return this.Name ?? string.Empty;
		}
	}
}
