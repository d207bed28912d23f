namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a field mapping.
	/// </summary>
	public enum FieldMappingChangeType
	{
		/// <summary>mapped field</summary>
		MappedField = 0,
		/// <summary>mapped target</summary>
		MappedTarget,
		/// <summary>sequence to use</summary>
		SequenceToUse,
		/// <summary>type converter to use</summary>
		TypeConverterToUse
	}
}
