using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Performing the run queue of a preset: the tasks' performers are loaded from the application folder and run by a generator.
	/// </summary>
	public class TaskPerformingTests
	{
		[Fact]
		public void TheRunQueueOfTheShippedPresetEmitsTheEntityClassTemplateOnceForEachEntityOfTheProject()
		{
			var coreState = TestHelper.StartCore();
			var project = TestHelper.CreateProject("Tasks");
			project.AddNewEntity(string.Empty, "Customer");
			project.AddNewEntity(string.Empty, "Order");
			var driver = TestHelper.PostgreSqlDriver();
			project.AddMetaData(driver, new[] { driver.GetDefaultEmptyCatalog() });
			// what the designer's generation dialog sets: the language and the template bindings to use
			var preferences = project.GetLastUsedCodeGenerationCyclePreferencesForOutput(CodeGenerationCycleOutputType.SourceCode);
			preferences.LanguageName = "C#";
			preferences.TemplateBindings.Add("Minimal");
			var store = coreState.LoadedCodeGenerationMetaDataStore;
			var queue = store.LoadedTaskManager.CreateRunQueueFromPreset(store.LoadedPresetManager.KnownPresets["Minimal.Presets.Default"],
																		 preferences.PlatformName, "Minimal", "Minimal");
			var generator = new Generator(project, coreState.ConfigurationSettings,
										  Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Output" + Guid.NewGuid().ToString("N"))).FullName);
			try
			{
				queue.LoadTaskPerformerAssemblies(generator);
				Assert.True(queue.Perform(generator, new LogNode("Generation", LogNodeType.GroupNode)));

				var template = File.ReadAllText(Path.Combine(TestHelper.ApplicationFolder, "Frameworks", "Minimal", "Templates", "EntityClass.template"));
				var emitted = Directory.GetFiles(generator.DestinationRootFolder).OrderBy(f => f).ToList();
				Assert.Equal(new[] { "Customer.cs", "Order.cs" }, emitted.Select(Path.GetFileName));
				Assert.All(emitted, f => Assert.Equal(template, File.ReadAllText(f)));
			}
			finally
			{
				Directory.Delete(generator.DestinationRootFolder, true);
			}
		}


		/// <summary>
		/// The code generator's part, as far as the tasks call it: the project, the configuration, the destination folder and the driver generated for.
		/// </summary>
		private class Generator : IGenerator
		{
			public Generator(Project project, ApplicationConfiguration configurationSettings, string destinationRootFolder)
			{
				this.ProjectDefinition = project;
				this.ConfigurationSettings = configurationSettings;
				this.DestinationRootFolder = destinationRootFolder;
				this.TaskCache = new Dictionary<string, object>();
			}

			public void PushElementSets() { }
			public void PopElementSets() { }
			public void ApplyElementSelectionRule(ElementSelectionRule rule) { }
			public void PushNewDestinationRootFolder(string folder) { }
			public void PopDestinationRootFolder() { }
			public void PushNewRootNamespaceToUse(string rootNamespace) { }
			public void PopRootNamespaceToUse() { }
			public string GetDriverShortNameForDriverID() { return CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(this.DriverID).ShortName; }
			public string GetDatabaseShortNameForDriverID() { return CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(this.DriverID).DatabaseShortName; }

			public string DriverID { get; set; }
			public Project ProjectDefinition { get; private set; }
			public ApplicationConfiguration ConfigurationSettings { get; private set; }
			public string DestinationRootFolder { get; private set; }
			public string RootNamespaceToUse { get { return this.ProjectDefinition.Properties.ProjectName; } }
			public Dictionary<string, object> TaskCache { get; private set; }
			public Action<int> SubTaskProgressInitHandler { get { return n => { }; } }
			public Action<string> SubTaskProgressTaskStartHandler { get { return s => { }; } }
			public Action SubTaskProgressTaskCompletedHandler { get { return () => { }; } }
			public Action TaskProgressTaskCompletedHandler { get { return () => { }; } }
		}
	}
}
