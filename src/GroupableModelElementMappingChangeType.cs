namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a groupable model element mapping.
	/// </summary>
	public enum GroupableModelElementMappingChangeType
	{
		/// <summary>none</summary>
		None = 0,
		/// <summary>mapped target</summary>
		MappedTarget,
		/// <summary>field mappings</summary>
		FieldMappings,
		/// <summary>action combination</summary>
		ActionCombination
	}
}
