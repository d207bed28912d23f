namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of an entity alias in a typed list.
	/// </summary>
	public enum EntityAliasChangeType
	{
		/// <summary>alias</summary>
		Alias = 0,
		/// <summary>aliassed entity</summary>
		AliassedEntity
	}
}
