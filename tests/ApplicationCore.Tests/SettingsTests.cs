using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// User preferences, the project defaults they give a new project, output settings and a user's own preset.
	/// </summary>
	public class SettingsTests
	{
		[Fact]
		public void SavedPreferencesAreReadBackAndNameTheEntitiesOfANewProject()
		{
			var preferences = new UserConfiguration { EntityNameStripPattern = "{app_}{}", SingularizeElementNames = false, AutoAddManyToManyRelationships = true, CreateBackupBeforeImport = false };
			var filename = Path.Combine(Path.GetTempPath(), "Preferences" + Guid.NewGuid().ToString("N") + ".xml");
			using(var writer = XmlUtils.CreateXmlWriter(filename, CoreUtils.EncodingTypeToTextEncoding(preferences.EncodingToUse)))
			{
				preferences.SerializeToWriter(new ProjectSerializer(writer));
			}
			var loaded = new UserConfiguration();
			using(var reader = XmlUtils.CreateXmlReader(filename))
			{
				loaded.DeserializeFromReader(reader);
			}
			File.Delete(filename);

			var project = CreateProject(loaded);
			var driver = TestHelper.PostgreSqlDriver();
			var catalog = driver.GetDefaultEmptyCatalog();
			catalog.GetOrCreateSchema("public").GetOrCreateTable("app_order_lines").CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			project.AddMetaData(driver, new[] { catalog });
			var targets = project.MetaData.GetMetaDataForDriverID(driver.DBDriverID).GetAllMappableTargets().ToList();

			var rawDefinition = Assert.Single(project.CreateRawElementDefinitionsFromTargets(targets, true, ProjectElementType.Entity));

			Assert.Equal("OrderLines", rawDefinition.ElementName);
			Assert.True(project.Properties.AutoAddManyToManyRelationships);
			// the designer edits a clone of the preferences
			Assert.False(loaded.Clone().CreateBackupBeforeImport);
		}


		[Fact]
		public void AProjectOutputSettingFallsBackOnTheFrameworkDefaultAndItsValueIsSavedWithTheProject()
		{
			var project = CreateProject(null);
			Assert.Equal(new[] { ActionCombinationType.CreateRetrieveUpdateDelete, ActionCombinationType.Retrieve, ActionCombinationType.CreateRetrieve },
						 project.GetSupportedActionCombinationsOfTargetFramework().ToArray());
			// the framework's only visible setting is of an enum type: the designer's property grid sets it through the property bag
			var bag = project.OutputSettingValues.GetPropertyBagForEditing(project);
			Assert.Equal("WeekStart", Assert.Single(bag.PropertySpecifications).Name);
			bag.GetProperties()["WeekStart"].SetValue(bag, DayOfWeek.Monday);

			project.OutputSettingValues.SetSettingValue("SupportedActionCombinations", "1");
			var filename = Path.Combine(Path.GetTempPath(), "Settings" + Guid.NewGuid().ToString("N") + ".xml");
			project.Properties.ProjectLocationPathFilename = filename;
			Assert.True(project.Save());
			var loaded = Project.Load(filename);
			File.Delete(filename);

			Assert.Equal(new[] { ActionCombinationType.Retrieve }, loaded.GetSupportedActionCombinationsOfTargetFramework().ToArray());
			var loadedBag = loaded.OutputSettingValues.GetPropertyBagForEditing(loaded);
			Assert.Equal(DayOfWeek.Monday, loadedBag.GetProperties()["WeekStart"].GetValue(loadedBag));
		}


		[Fact]
		public void AnEntitysAttributesJoinTheProjectsDefaultsForEntitiesAndBothAreSavedWithTheProject()
		{
			var project = CreateProject(null);
			var defaults = project.GetDefaultsPerTargetElementTypeClone(false);
			defaults[FrameworkSettingTargetElementType.Entity].SetAttributesWithRules(new List<Pair<string, SettingRule>>
				{
					new Pair<string, SettingRule>("Serializable", null), new Pair<string, SettingRule>("DebuggerDisplay(\"{$Name}\")", null)
				});
			project.SetDefaultsPerTargetElementType(defaults);
			var customer = project.AddNewEntity(string.Empty, "Customer");
			customer.OutputSettingValues.SetAttributesWithRules(new List<Pair<string, SettingRule>> { new Pair<string, SettingRule>("Table(\"customer\")", null) });
			customer.OutputSettingValues.IgnoredDefaultAttributes.Add("Serializable");
			var filename = Path.Combine(Path.GetTempPath(), "Defaults" + Guid.NewGuid().ToString("N") + ".xml");
			project.Properties.ProjectLocationPathFilename = filename;
			Assert.True(project.Save());
			var loaded = Project.Load(filename);
			File.Delete(filename);

			var loadedCustomer = loaded.EntityModel.Vertices.Single(e => e.Name == "Customer");
			Assert.Equal(new[] { "DebuggerDisplay(\"{$Name}\")", "Table(\"customer\")" }, loadedCustomer.OutputSettingValues.GetRealAttributes(loaded).ToArray());
		}


		[Fact]
		public void APresetSavedInThePreferencesTasksFolderIsLoadedAndGivesTheRunQueueOfItsTasks()
		{
			var coreState = TestHelper.StartCore();
			var tasks = coreState.LoadedCodeGenerationMetaDataStore.LoadedTaskManager;
			var queue = tasks.CreateRunQueueFromPreset(coreState.LoadedCodeGenerationMetaDataStore.LoadedPresetManager.KnownPresets["Minimal.Presets.Default"],
													   ".NET 4.8", "Minimal", "Minimal");
			var rule = ((Task)queue.Single()).ElementSelectionRuleToUse;
			rule.IsEnabled = true;
			rule.SettingName = "EntitySuffix";
			rule.OperatorToUse = PerformRuleOperator.Equal;
			rule.Operand = "Entity";
			// no supported platforms, template groups or frameworks: the preset is for any of them
			var userPreset = new Preset { Name = "User.Presets.Mine", CreatedBy = "T8", LastModifiedOn = DateTime.Now };
			userPreset.UpdateTaskPresets(queue, tasks);
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Tasks" + Guid.NewGuid().ToString("N"))).FullName;
			userPreset.Save(Path.Combine(folder, "Mine.preset"), EncodingType.UTF8);
			// a parameter without isOptional, and a file that holds no task
			File.WriteAllText(Path.Combine(folder, "Mine.tasks"), "<task name=\"User.Tasks.Entities\" assemblyFilename=\"Minimal.TaskPerformers.dll\" " +
							  "taskPerformerClass=\"Minimal.TaskPerformers.CodeEmitter\" xmlns=\"http://sd/elderia/pro/taskGroupElementDefinitions.xsd\">" +
							  "<parameters><parameter name=\"templateID\" defaultValue=\"Minimal_EntityClass\"/></parameters></task>");
			File.WriteAllText(Path.Combine(folder, "Other.tasks"), "<other/>");
			try
			{
				coreState.LoadTasksAndPresets(new UserConfiguration { AdditionalTasksFolder = folder }, null);

				var presets = coreState.LoadedCodeGenerationMetaDataStore.LoadedPresetManager;
				Assert.Equal(new[] { "Minimal.Presets.Default", "User.Presets.Mine" }, presets.KnownPresets.Keys.OrderBy(k => k));
				Assert.Equal(new[] { "Minimal.Presets.Default", "User.Presets.Mine" }, presets.GetPresetsWithFilter(".NET 4.8", "Minimal", "Minimal").Select(p => p.Name));
				var userQueue = coreState.LoadedCodeGenerationMetaDataStore.LoadedTaskManager.CreateRunQueueFromPreset(presets.KnownPresets["User.Presets.Mine"],
																														 ".NET 4.8", "Minimal", "Minimal");
				var task = Assert.IsType<Task>(Assert.Single(userQueue));
				Assert.Equal("Minimal.Tasks.EntityClasses", task.Name);
				Assert.Equal("Minimal_EntityClass", task.Parameters["templateID"].Value);
				Assert.True(task.ElementSelectionRuleToUse.IsEnabled);
				Assert.Equal("EntitySuffix", task.ElementSelectionRuleToUse.SettingName);
				var userTask = (Task)coreState.LoadedCodeGenerationMetaDataStore.LoadedTaskManager.GetClonedElementsBasedOnFilter(".NET 4.8", "Minimal", "Minimal")
																						 .Single(e => e.Name == "User.Tasks.Entities");
				Assert.True(userTask.Parameters["templateID"].IsOptional);
			}
			finally
			{
				coreState.LoadTasksAndPresets(new UserConfiguration(), null);
				Directory.Delete(folder, true);
			}
		}


		/// <summary>
		/// Creates a new project for the Minimal framework, with the project defaults of the preferences specified, as the designer does.
		/// </summary>
		private static Project CreateProject(UserConfiguration preferences)
		{
			var coreState = TestHelper.StartCore();
			var project = new Project();
			project.Properties.ProjectName = "Settings";
			project.Properties.InheritFromPreferences(preferences ?? new UserConfiguration());
			project.SetTargetFramework(coreState.LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey("Minimal"));
			return project;
		}
	}
}
