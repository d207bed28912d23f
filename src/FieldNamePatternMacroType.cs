namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Macro used in a field name pattern.
	/// </summary>
	public enum FieldNamePatternMacroType
	{
		/// <summary>start entity name</summary>
		StartEntityName = 0,
		/// <summary>start entity name singular</summary>
		StartEntityNameSingular,
		/// <summary>start entity name plural</summary>
		StartEntityNamePlural,
		/// <summary>end entity name</summary>
		EndEntityName,
		/// <summary>end entity name singular</summary>
		EndEntityNameSingular,
		/// <summary>end entity name plural</summary>
		EndEntityNamePlural,
		/// <summary>intermediate entity name</summary>
		IntermediateEntityName,
		/// <summary>intermediate entity name singular</summary>
		IntermediateEntityNameSingular,
		/// <summary>intermediate entity name plural</summary>
		IntermediateEntityNamePlural
	}
}
