using System.Collections.Generic;
using System.IO;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Starting the core from the application folder: the licence check, the driver, the code generation meta-data, tasks and presets.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void InitializeWithoutLicenseFileLeavesTheCoreUninitializedAndReportsNoLicense()
		{
			var coreState = new CoreState();
			TestHelper.Configure(coreState);
			var noLicenseReports = new List<string>();
			var otherReports = new List<string>();

			coreState.Initialize(TestHelper.ApplicationFolder, (m, c) => otherReports.Add(m), (m, c) => otherReports.Add(m), (m, c) => noLicenseReports.Add(c));

			Assert.False(coreState.IsInitialized);
			Assert.Null(coreState.LoadedLicenseInfo);
			Assert.Equal(new[] { "No license file found" }, noLicenseReports);
			Assert.Empty(otherReports);
		}


		[Fact]
		public void LoadObjectsAndConfigDataLoadsTheDriverFromItsDriverConfig()
		{
			var coreState = TestHelper.StartCore();

			var driverConfiguration = Assert.Single(coreState.LoadedDriverStore.DatabaseDriverDefinitions.Values);
			Assert.Equal("SD.EldeRia.Pro.DBDrivers.PostgreSql.dll", driverConfiguration.AssemblyFilename);
			Assert.True(coreState.GetDriverInstanceFromCache(driverConfiguration.DriverID, false) != null, string.Join("\n", TestHelper.StartMessages));
		}


		[Fact]
		public void RefreshCodeGenerationMetaDataAndLoadTasksAndPresetsLoadTheApplicationFoldersDefinitions()
		{
			var metaData = TestHelper.StartCore().LoadedCodeGenerationMetaDataStore;

			var framework = Assert.Single(metaData.Frameworks);
			Assert.Equal("Minimal", framework.Name);
			Assert.Equal(new[] { ".NET 4.8" }, framework.SupportedPlatforms);
			Assert.Contains(framework.SettingDefinitions, s => s.Name == "SupportedActionCombinations");
			Assert.Equal(".NET 4.8", Assert.Single(metaData.Platforms).Name);
			Assert.Equal("C#", Assert.Single(metaData.Languages).Name);
			Assert.Equal("Minimal", Assert.Single(metaData.TemplateGroups).Key);
			var bindings = Assert.Single(metaData.LoadedTemplateBindingsManager.KnownTemplateBindings.Values);
			Assert.Equal("Minimal", bindings.Name);
			Assert.Equal(new[] { "C#" }, bindings.SupportedLanguages);
			Assert.True(File.Exists(bindings.GetTemplateFileName("Minimal_EntityClass", ".NET 4.8", "C#")));
			Assert.Contains("Minimal.Tasks.EntityClasses", metaData.LoadedTaskManager.KnownElements.Keys);
			var preset = Assert.Single(metaData.LoadedPresetManager.KnownPresets.Values);
			Assert.Equal("Minimal.Presets.Default", preset.Name);
			Assert.True(preset.MatchesFilter(".NET 4.8", "Minimal", "Minimal"));
		}
	}
}
