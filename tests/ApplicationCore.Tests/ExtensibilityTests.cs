using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Plug-ins and importers probed from the plug-ins folder (here: this test assembly's folder), designer events and the data import.
	/// </summary>
	public class ExtensibilityTests
	{
		[Fact]
		public void AnEntityAddedToTheProjectIsHandedToTheSubscribedPlugin()
		{
			TestHelper.StartCore();
			var state = StartStateWithThisAssemblyAsPluginsFolder();
			var plugin = Assert.Single(state.LoadedPluginStore.Values.OfType<EntityAddedPlugin>());
			// the designer runs a plug-in it is handed through this func
			DesignerEventController.RunPluginFunc = (p, e) => p.Execute();
			try
			{
				var project = new Project();
				var customer = project.AddNewEntity(string.Empty, "Customer");
				Assert.Same(customer, Assert.Single(plugin.Received));
				DesignerEventController.UnsubscribePluginFromEvent(plugin, DesignerEvent.EntityAfterAdd);
				project.AddNewEntity(string.Empty, "Order");
				Assert.Single(plugin.Received);
			}
			finally
			{
				DesignerEventController.ClearSubscriptions();
			}
		}


		[Fact]
		public void TheElementsChosenFromAnImporterAreImportedIntoTheProject()
		{
			var coreState = TestHelper.StartCore();
			var state = StartStateWithThisAssemblyAsPluginsFolder();
			// the probe subscribed this assembly's plug-in as well
			DesignerEventController.ClearSubscriptions();
			var importer = Assert.Single(state.LoadedImporterStore.GetAsListWithImportersReset().OfType<CustomerImporter>());
			Action<int> init = n => { };
			Action<string> start = s => { };
			Action complete = () => { };
			importer.SetCallBacks(new Dictionary<ProgressCallBack, object> { { ProgressCallBack.TaskInit, init }, { ProgressCallBack.TaskStart, start },
				{ ProgressCallBack.TaskComplete, complete }, { ProgressCallBack.SubTaskInit, init }, { ProgressCallBack.SubTaskStart, start }, { ProgressCallBack.SubTaskComplete, complete } });
			// as the designer's import wizard: offered elements, the user's choice, the chosen elements' data into the project
			var offered = importer.GetFirstLevelInfo();
			offered[0].ImportElement = true;
			var dataToImport = importer.GetSecondLevelInfo(offered.Where(e => e.ImportElement).ToList());
			importer.Reset();

			var project = new Project();
			project.ImportData(dataToImport, coreState.CurrentPreferences);

			var customer = Assert.Single(project.EntityModel.Vertices);
			Assert.Equal("Sales.Customer", customer.FullName);
			var field = Assert.Single(customer.Fields);
			Assert.Equal("Name", field.Name);
			Assert.Equal(typeof(string), ((TypeShortcut)field.FieldType).RepresentedType);
		}


		/// <summary>
		/// Starts a core state from the application folder whose plug-ins folder is this test assembly's folder, as the designer starts its core state.
		/// </summary>
		private static CoreState StartStateWithThisAssemblyAsPluginsFolder()
		{
			var configuration = ConfigurationManager.OpenMappedExeConfiguration(
				new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(TestHelper.RepositoryFolder, "example", "App.config") }, ConfigurationUserLevel.None);
			configuration.AppSettings.Settings["pluginsRootFolder"].Value = Path.GetDirectoryName(typeof(ExtensibilityTests).Assembly.Location);
			var state = new CoreState();
			state.ConfigurationSettings = new ApplicationConfiguration(configuration, TestHelper.ApplicationFolder);
			state.Initialize(TestHelper.ApplicationFolder, (m, c) => { }, (m, c) => { }, (m, c) => { });
			state.LoadObjectsAndConfigData();
			return state;
		}


		/// <summary>
		/// Plug-in which subscribes itself to EntityAfterAdd and keeps the entities it is run on.
		/// </summary>
		private class EntityAddedPlugin : PluginBase
		{
			public readonly List<EntityDefinition> Received = new List<EntityDefinition>();

			public override PluginDescription Describe()
			{
				var description = new PluginDescription { Name = "Entity added", TypeOfPlugin = PluginType.System };
				description.AutoSubscribedEvents.Add(DesignerEvent.EntityAfterAdd);
				return description;
			}

			public override void Execute()
			{
				this.Received.AddRange(this.Entities);
			}
		}


		/// <summary>
		/// Importer which offers two entities; its retriever runs in the importer's own app domain.
		/// </summary>
		private class CustomerImporter : ImporterBase<CustomerRetriever>
		{
			public override Control CreateSourceLocatorControl()
			{
				return new Control();
			}
		}


		/// <summary>
		/// Retriever of the CustomerImporter.
		/// </summary>
		private class CustomerRetriever : ImportInformationRetrieverBase
		{
			public override List<RawImportableElementDefinition> GetFirstLevelInfo()
			{
				return new[] { "Customer", "Order" }.Select(n => new RawImportableElementDefinition(ImportableElementType.Entity, n, "Sales")).ToList();
			}

			public override ImportableData GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport)
			{
				var toReturn = new ImportableData();
				toReturn.TypeShortcuts.Add("string", new ImportableTypeShortcut(new TypeShortcut("string", typeof(string), true)));
				foreach(var element in elementsToImport)
				{
					var entity = new ImportableEntity { Name = element.SourceName, Group = element.DestinationGroupName, IsIncludedDirectly = true };
					entity.Fields.Add(new ImportableField { Name = "Name", FieldType = "string" });
					toReturn.Entities.Add(entity);
				}
				return toReturn;
			}
		}
	}
}
