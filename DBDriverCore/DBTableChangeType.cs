namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Kind of change of a table.
	/// </summary>
	public enum DBTableChangeType
	{
		/// <summary>The name changed.</summary>
		Name
	}
}
