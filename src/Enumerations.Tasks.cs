namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of an element of a taskgroup.
	/// </summary>
	public enum TaskGroupElementType
	{
		Task = 0,
		TaskGroup
	}

	/// <summary>
	/// Enumerates over the possible type of parameters in a task
	/// </summary>
	public enum TaskParameterValueType
	{
		String = 0,
		Boolean,
		TemplateID,
		EmitType
	}
}
