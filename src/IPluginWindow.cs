namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Form a plug-in opens in a dockable window.
	/// </summary>
	public interface IPluginWindow
	{
	}
}
