namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Kind of output a code generation cycle produces.
	/// </summary>
	public enum CodeGenerationCycleOutputType
	{
		/// <summary>source code</summary>
		SourceCode = 0,
		/// <summary>create DDL SQL script</summary>
		CreateDDLSQL,
		/// <summary>update DDL SQL script</summary>
		UpdateDDLSQL
	}
}
