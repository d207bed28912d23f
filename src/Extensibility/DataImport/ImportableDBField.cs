using System;
using System.Data;
using SD.EldeRia.Pro.Core.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds the information of one field of a DBElement object.
	/// </summary>
	[Serializable]
	public class ImportableDBField
	{
		#region Properties

		/// <summary>
		/// Gets or sets the default value.
		/// </summary>
		public string DefaultValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is part of the foreign key constraint of the target.
		/// </summary>
		public bool IsForeignKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is part of the primary key constraint of the target.
		/// </summary>
		public bool IsPrimaryKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is yes or no nullable
		/// </summary>
		public bool IsNullable { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is a timestamp field.
		/// </summary>
		public bool IsTimeStamp { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is computed
		/// </summary>
		public bool IsComputed { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is an identity field
		/// </summary>
		public bool IsIdentity { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is a rowguid field
		/// </summary>
		public bool IsRowGUID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this DBField is a resultset field for ms serverce
		/// </summary>
		public bool IsResultsetParameter { get; set; }

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		public ImportableDBTarget Parent { get; set; }

		/// <summary>
		/// Gets or sets the db type.
		/// </summary>
		public string DbTypeAsString { get; set; }

		/// <summary>
		/// Gets or sets the type of the db type as NET.
		/// </summary>
		public Type DbTypeAsNETType { get; set; }

		/// <summary>
		/// Gets or sets the length.
		/// </summary>
		public int Length { get; set; }

		/// <summary>
		/// Gets or sets the precision.
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// Gets or sets the scale.
		/// </summary>
		public int Scale { get; set; }

		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// Gets or sets the direction.
		/// </summary>
		public ParameterDirection Direction { get; set; }

		/// <summary>
		/// Gets or sets the ordinal position.
		/// </summary>
		public int OrdinalPosition { get; set; }
		
		/// <summary>
		/// Gets or sets the customproperties of this object
		/// </summary>
		public CustomProperties CustomProperties { get; set; }


		#endregion
		/// <summary>
		/// Gets or sets the default sequence for this field, if any
		/// </summary>
		public ImportableDBSequence DefaultSequence { get; set; }

		/// <summary>
		/// Flag which is true if the Net type of the DB field was set explicitly be the DBDriver based on the value of a UserDefinedType field
		/// </summary>
		public bool NetTypeSetByUserDefinedType { get; set; }

		/// <summary>
		/// The raw DBType of this field (driver specific int value)
		/// </summary>
		public int DBType { get; set; }

		/// <summary>
		/// Gets/sets the name of the user defined type used for this field, if any
		/// </summary>
		public string UserDefinedTypeName { get; set; }
		
		/// <summary>
		/// Gets/sets the catalog of the user defined type used for this field, if any
		/// </summary>
		public string UserDefinedTypeCatalog { get; set; }
		
		/// <summary>
		/// Gets/sets the owner of the user defined type used for this field, if any
		/// </summary>
		public string UserDefinedTypeOwner { get; set; }

		/// <summary>
		/// Gets/sets if this field requires an insert value e.g. set default sequence
		/// </summary>
		public bool RequiresInsertValue { get; set; }
    }
}
