using System.Xml;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A field of a view or of a resultset.
	/// </summary>
	public class DBViewField : DBFieldElement
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="typeDefinition">The type definition.</param>
		/// <param name="description">The description.</param>
		public DBViewField(string fieldName, DBTypeDefinition typeDefinition, string description)
			: base(fieldName, typeDefinition, description)
		{
		}
		#endregion

		#region Internal methods
		/// <summary>Writes the attributes of this field type.</summary>
		internal override void WriteAdditionalAttributes(XmlWriter writer)
		{
			writer.WriteOptionalAttributeString("IsTimeStamp", this.IsTimeStamp, "true");
		}


		/// <summary>Reads the attributes of this field type.</summary>
		internal override void ReadAdditionalAttributes(XmlReader reader)
		{
			this.IsTimeStamp = reader.GetOptionalAttribute("IsTimeStamp", XmlConvert.ToBoolean);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets a value indicating whether the field is a timestamp (row version) field.</summary>
		public bool IsTimeStamp { get; set; }
		#endregion
	}
}
