namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for meta-data elements which can be renamed in the designer: a rename has to be exported as DDL SQL.
	/// </summary>
	public interface IDBRenameableElement
	{
		/// <summary>Gets a value indicating whether the element was renamed.</summary>
		bool IsRenamed { get; }
		/// <summary>Gets the name the element has in the database.</summary>
		string OriginalName { get; }
	}
}
