namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Kind of relational meta-data element.
	/// </summary>
	public enum DBElementType
	{
		/// <summary>A catalog.</summary>
		DBCatalog,
		/// <summary>A schema.</summary>
		Schema,
		/// <summary>A table.</summary>
		Table,
		/// <summary>A view.</summary>
		View,
		/// <summary>A field of a table.</summary>
		TableField,
		/// <summary>A stored procedure.</summary>
		StoredProcedure,
		/// <summary>A resultset of a stored procedure.</summary>
		StoredProcedureResultset,
		/// <summary>A table valued function.</summary>
		TableValuedFunction,
		/// <summary>A sequence.</summary>
		Sequence,
		/// <summary>A primary key constraint.</summary>
		PrimaryKeyConstraint,
		/// <summary>A foreign key constraint.</summary>
		ForeignKeyConstraint,
		/// <summary>A unique constraint.</summary>
		UniqueConstraint
	}
}
