namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a field element.
	/// </summary>
	public enum FieldElementChangeType
	{
		/// <summary>name</summary>
		Name = 0,
		/// <summary>field type</summary>
		FieldType,
		/// <summary>max length</summary>
		MaxLength,
		/// <summary>precision</summary>
		Precision,
		/// <summary>scale</summary>
		Scale,
		/// <summary>is optional</summary>
		IsOptional,
		/// <summary>is read only</summary>
		IsReadOnly,
		/// <summary>is discriminator</summary>
		IsDiscriminator,
		/// <summary>is part of identifying fields</summary>
		IsPartOfIdentifyingFields,
		/// <summary>is foreign key field</summary>
		IsForeignKeyField,
		/// <summary>field index</summary>
		FieldIndex,
		/// <summary>description</summary>
		Description,
		/// <summary>direction</summary>
		Direction
	}
}
