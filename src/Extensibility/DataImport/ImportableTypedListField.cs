using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a field in a typed list model 
	/// </summary>
	[Serializable]
	public class ImportableTypedListField
	{
		/// <summary>
		/// Gets or sets the represented field.
		/// </summary>
		public ImportableMappableFieldWrapper RepresentedField { get; set; }

		/// <summary>
		/// Gets or sets the source entity alias.
		/// </summary>
		public ImportableTypedListEntityAlias SourceEntityAlias { get; set; }

		/// <summary>
		/// Gets or sets the field alias.
		/// </summary>
		public string FieldAlias { get; set; }

		/// <summary>
		/// Gets or sets the caption.
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// Gets or sets the aggregate function to use.
		/// </summary>
		public AggregateFunction AggregateFunctionToUse { get; set; }
	}
}
