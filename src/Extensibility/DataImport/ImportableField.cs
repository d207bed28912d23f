using System;
using System.Linq;
using System.Data;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about entity fields, valuetype fields, typed view fields, typed list fields and parameters for stored procedure calls. 
	/// </summary>
	[Serializable]
	public class ImportableField
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the type of the field. Can be any valid field type shortcut. 
		/// </summary>
		public string FieldType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is part identifying field (PK part of an entity).
		/// </summary>
		public bool IsPartOfIdentifyingFields { get; set; }

		/// <summary>
		/// Gets or sets the maximum length of this field.
		/// </summary>
		public int MaxLength { get; set; }

		/// <summary>
		/// Gets or sets the precision of this field, i.e. the number of digits in a decimal type. 
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// Gets or sets the scale of this field, i.e. the number of digits after the decimal point.
		/// </summary>
		public int Scale { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is optional.
		/// </summary>
		public bool IsOptional { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is a discriminator field for inheritance purposes.
		/// </summary>
		public bool IsDiscriminator { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the direction. Used in stored procedure calls.
		/// </summary>
		public ParameterDirection Direction { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is an auto created fk field.
		/// </summary>
		public bool IsAutoCreatedFkField { get; set; }

		/// <summary>
		/// Gets or sets the index of the field. This is used when an item is exported, assigned to a field it's owning model element and persisted. On import
		/// the stored index is used to reference this field when the item to import is de-serialized from the project.
		/// </summary>
		public int FieldIndex { get; set; }
	}
}
