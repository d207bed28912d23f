namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a field mapped onto a related field.
	/// </summary>
	public enum ForfChangeType
	{
		/// <summary>name</summary>
		Name = 0,
		/// <summary>field type</summary>
		FieldType,
		/// <summary>is read only</summary>
		IsReadOnly,
		/// <summary>mapped field</summary>
		MappedField
	}
}
