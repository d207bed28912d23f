using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A unique constraint on one or more fields of a table.
	/// </summary>
	public class DBUniqueConstraint : DBElementBase
	{
		#region Class Member Declarations
		private string _constraintName;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="constraintName">Name of the constraint.</param>
		public DBUniqueConstraint(string constraintName)
		{
			_constraintName = constraintName;
			this.Fields = new List<DBTableField>();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Checks whether this constraint is valid: it has fields and they're all fields of the table it applies to.
		/// </summary>
		public bool CheckIfIsValid()
		{
			return (this.Fields.Count > 0) && this.Fields.All(f => (f != null) && (f.ParentTable == this.AppliesToTable));
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Writes this constraint as a UniqueConstraint element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			XmlWriter writer = serializer.Writer;
			writer.WriteStartElement("UniqueConstraint");
			writer.WriteAttributeString("Name", this.ConstraintName);
			this.WriteStateAttributes(writer);
			foreach(DBTableField field in this.Fields)
			{
				writer.WriteElementWithAttribute("Field", "Name", field.FieldName);
			}
			this.CustomProperties.SerializeToWriter(serializer);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this constraint from the UniqueConstraint element the reader is on. The fields are looked up in the table specified.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader, DBTable appliesToTable)
		{
			this.AppliesToTable = appliesToTable;
			this.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Field":
							DBTableField field = appliesToTable.FindFieldByName(subReader.GetMandatoryAttribute("Name"));
							if(field != null)
							{
								this.Fields.Add(field);
							}
							break;
					}
				});
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name of the constraint.</summary>
		public string ConstraintName
		{
			get { return _constraintName; }
			set { this.SetValue(ref _constraintName, value); }
		}

		/// <summary>Gets or sets the table this constraint is defined on.</summary>
		public DBTable AppliesToTable { get; set; }
		/// <summary>Gets the fields.</summary>
		public List<DBTableField> Fields { get; private set; }

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.ConstraintName; }
		}
		#endregion
	}
}
