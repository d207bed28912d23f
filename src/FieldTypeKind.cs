namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Kind of type a field type (IFieldType) is.
	/// </summary>
	public enum FieldTypeKind
	{
		/// <summary>.NET type, through a type shortcut</summary>
		DotNetType = 0,
		/// <summary>value type defined in the project</summary>
		ValueTypeDefinition
	}
}
