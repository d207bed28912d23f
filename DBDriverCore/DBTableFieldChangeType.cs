namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Kind of change of a table field.
	/// </summary>
	public enum DBTableFieldChangeType
	{
		/// <summary>The name changed.</summary>
		Name
	}
}
