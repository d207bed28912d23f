namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of change of a field seen as IFieldElementCore.
	/// </summary>
	public enum IFieldElementCoreChangeType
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
		/// <summary>is read only</summary>
		IsReadOnly,
		/// <summary>is discriminator</summary>
		IsDiscriminator,
		/// <summary>is part of identifying fields</summary>
		IsPartOfIdentifyingFields,
		/// <summary>is foreign key field</summary>
		IsForeignKeyField,
		/// <summary>field index</summary>
		FieldIndex
	}
}
