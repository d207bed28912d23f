namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// PluginExecutionType enumeration
	/// </summary>
	public enum PluginExecutionType
	{
		/// <summary>
		/// Normal kind of execution
		/// </summary>
		Normal = 0, 

		/// <summary>
		/// special kind of execution: the plugin will be executed before an action takes place on the list of objects it will select.
		/// </summary>
		BeforeAction = 1
	};
}
