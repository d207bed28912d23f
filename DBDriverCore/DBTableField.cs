using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A field of a table.
	/// </summary>
	public class DBTableField : DBFieldElement, IDBRenameableElement
	{
		#region Class Member Declarations
		private string _defaultValue;
		private bool _isRowGUID, _isTimeStamp;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="typeDefinition">The type definition.</param>
		/// <param name="description">The description.</param>
		/// <param name="isNullable">If set to true, the field is nullable.</param>
		/// <param name="isPrimaryKey">If set to true, the field is part of the primary key.</param>
		/// <param name="ordinalPosition">The ordinal position of the field in the table.</param>
		public DBTableField(string fieldName, DBTypeDefinition typeDefinition, string description, bool isNullable, bool isPrimaryKey, int ordinalPosition)
			: base(fieldName, typeDefinition, description)
		{
			this.IsNullable = isNullable;
			this.IsPrimaryKey = isPrimaryKey;
			this.OrdinalPosition = ordinalPosition;
			this.ResetChangeTracker();
		}
		#endregion

		#region Protected / internal methods
		/// <summary>Raises the change event for the rename of this field.</summary>
		protected override void OnNameChanged()
		{
			this.OnContainedElementChanged(ContainedElementType.TableField, new ElementChangedEventArgs<DBTableFieldChangeType, DBTableField>(DBTableFieldChangeType.Name, this));
		}


		/// <summary>Writes the attributes of this field type.</summary>
		internal override void WriteAdditionalAttributes(XmlWriter writer)
		{
			writer.WriteOptionalAttributeString("DefaultValue", this.DefaultValue);
			writer.WriteOptionalAttributeString("IsRowGUID", this.IsRowGUID, "true");
			writer.WriteOptionalAttributeString("IsTimeStamp", this.IsTimeStamp, "true");
		}


		/// <summary>Reads the attributes of this field type.</summary>
		internal override void ReadAdditionalAttributes(XmlReader reader)
		{
			_defaultValue = reader.GetAttribute("DefaultValue");
			_isRowGUID = reader.GetOptionalAttribute("IsRowGUID", XmlConvert.ToBoolean);
			_isTimeStamp = reader.GetOptionalAttribute("IsTimeStamp", XmlConvert.ToBoolean);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the table the field is in.</summary>
		public DBTable ParentTable { get; set; }

		/// <summary>Gets the table the field is in.</summary>
		public override IProjectElementMapTargetElement Parent
		{
			get { return this.ParentTable; }
		}

		/// <summary>Gets or sets the default value.</summary>
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { this.SetValue(ref _defaultValue, value); }
		}

		/// <summary>Gets or sets a value indicating whether the field is a row guid field.</summary>
		public bool IsRowGUID
		{
			get { return _isRowGUID; }
			set { this.SetValue(ref _isRowGUID, value); }
		}

		/// <summary>Gets or sets a value indicating whether the field is a timestamp (row version) field.</summary>
		public bool IsTimeStamp
		{
			get { return _isTimeStamp; }
			set { this.SetValue(ref _isTimeStamp, value); }
		}

		/// <summary>Gets a value indicating whether the field is a foreign key field of a constraint of its table.</summary>
		public override bool IsForeignKey
		{
			get { return (this.ParentTable != null) && this.ParentTable.ForeignKeyConstraints.Any(fk => fk.ForeignKeyFields.Contains(this)); }
		}
		#endregion
	}
}
