namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Defines the context in which the Log ViewerWindow is running.
	/// </summary>
	public enum LogViewerContext
	{
		/// <summary>The LogViewerWindow is running in RefreshLog context</summary>
		RefreshLog = 0,
		/// <summary>The LogViewerWindow is running in GeneratorLog context</summary>
		GeneratorLog,
		/// <summary>The LogViewerWindow is running in TypeConverterMappingLog context</summary>
        TypeConverterMappingLog,
		/// <summary>The LogViewerWindow is running in CatalogSchemaRemoval</summary>
		CatalogSchemaRemoval,
		/// <summary>The LogViewerWindow is running in Custom context, not changes enabled</summary>
		Custom,
		/// <summary>The LogViewerWindow is running in Custom context, changes enabled</summary>
		CustomWithChanges,
		/// <summary>The LogViewerWindow is running in AutoMap</summary>
		AutoMap,
		/// <summary>The LogViewerWindow is running in ImportLog context</summary>
		ImportLog
	};
}
