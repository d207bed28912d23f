namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// PluginType enumeration.
	/// </summary>
	public enum PluginType
	{
		/// <summary>SingleAndMultiElement plugin.</summary>
		SingleAndMultiElementPlugin=0,
		/// <summary>A plugin which runs directly when loaded</summary>
		DirectRun,
		/// <summary>System plugin, running directly after a refresh.</summary>
		System
	};
}
