namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for meta-data elements which can be renamed in the designer: a rename has to be exported as DDL SQL.
	/// </summary>
	public interface IDBRenameableElement
	{
	}
}
