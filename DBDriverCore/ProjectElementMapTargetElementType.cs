namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Kind of element a project element can be mapped onto.
	/// </summary>
	public enum ProjectElementMapTargetElementType
	{
		/// <summary>A table.</summary>
		Table,
		/// <summary>A view.</summary>
		View,
		/// <summary>A stored procedure.</summary>
		StoredProcedure,
		/// <summary>A resultset of a stored procedure.</summary>
		StoredProcedureResultset,
		/// <summary>A table valued function.</summary>
		TableValuedFunction,
		/// <summary>The resultset of a table valued function.</summary>
		TableValuedFunctionResultset
	}
}
