namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Kind of change of a catalog.
	/// </summary>
	public enum DBCatalogChangeType
	{
		/// <summary>The name changed.</summary>
		CatalogName
	}
}
