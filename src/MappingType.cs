namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// MappingType enumeration
	/// </summary>
	public enum MappingType
	{
		/// <summary>
		/// Mapping is of type EntityMapping
		/// </summary>
		EntityMapping = 0,
		/// <summary>
		/// Mapping is of type TypedViewMapping
		/// </summary>
		TypedViewMaping,
		/// <summary>
		/// Mapping is of type SPCallMapping (StoredProcedureCall)
		/// </summary>
		SPCallMapping,
		/// <summary>
		/// Mapping is of type TvfCallMapping (TableValuedFunctionCall)
		/// </summary>
		TvfCallMapping
	};
}
