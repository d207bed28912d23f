namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Element of the connection string of a database.
	/// </summary>
	public enum ConnectionElement
	{
		/// <summary>The server (host).</summary>
		ServerName,
		/// <summary>The port number.</summary>
		PortNumber,
		/// <summary>The user name.</summary>
		UserID,
		/// <summary>The password.</summary>
		Password,
		/// <summary>The catalog (database) to connect to.</summary>
		InitialCatalog,
		/// <summary>The name of the catalog the meta-data is of.</summary>
		CatalogName,
		/// <summary>If set, integrated security is used instead of user name and password. Never persisted.</summary>
		UseWindowsIntegratedSecurity
	}
}
