using System;
using System.Configuration;
using System.IO;
using SD.EldeRia.Pro.ApplicationCore.Configuration;

namespace SD.EldeRia.Pro.Example
{
	/// <summary>
	/// The example host: does the designer's part of starting the core state from the application folder.
	/// </summary>
	public static class Program
	{
		#region Public methods
		/// <summary>
		/// Starts the core state. Returns 0 when it is initialized and loaded, 1 when the licence check refused to start it.
		/// </summary>
		public static int Main()
		{
			var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			var applicationFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
																  configuration.AppSettings.Settings["applicationFolder"].Value));
			var coreState = CoreStateSingleton.GetInstance();
			coreState.ConfigurationSettings = new ApplicationConfiguration(configuration, applicationFolder);
			var preferences = new UserConfiguration();
			coreState.PreferencesRetrievalFunc = () => preferences;

			Console.WriteLine("Starting the core from '{0}'.", applicationFolder);
			coreState.Initialize(applicationFolder, (m, c) => Report("Message", m, c), (m, c) => Report("Error", m, c), (m, c) => Report("No licence", m, c));
			if(!coreState.IsInitialized)
			{
				Console.Error.WriteLine("The licence check refused to start the core: stopping.");
				return 1;
			}
			coreState.LoadObjectsAndConfigData();
			coreState.RefreshCodeGenerationMetaData(preferences, null);
			coreState.LoadTasksAndPresets(preferences, null);
			Console.WriteLine("The core is started.");
			return 0;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Reports a message of the core state on the console.
		/// </summary>
		private static void Report(string kind, string message, string caption)
		{
			Console.Error.WriteLine("{0}: {1}{2}{3}", kind, caption, Environment.NewLine, message);
		}
		#endregion
	}
}
