namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// The kinds of elements an added, changed or removed event reports on.
	/// </summary>
	public enum ContainedElementType
	{
		/// <summary>A catalog</summary>
		Catalog,
		/// <summary>A schema</summary>
		Schema,
		/// <summary>A table</summary>
		Table,
		/// <summary>A field of a table</summary>
		TableField,
		/// <summary>A view</summary>
		View,
		/// <summary>A stored procedure</summary>
		StoredProcedure,
		/// <summary>A table valued function</summary>
		TableValuedFunction,
		/// <summary>A sequence</summary>
		Sequence,
		/// <summary>A value type</summary>
		ValueType
	}
}
