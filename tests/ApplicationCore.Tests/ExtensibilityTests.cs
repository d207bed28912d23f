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
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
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

				DesignerEventController.SubscribePluginToEvent(plugin, DesignerEvent.TvfCallAfterAdd);
				var withMetaData = CallsAndViewsTests.CreateProjectWithMetaData(out var driver, out var schema);
				var function = new DBTableValuedFunction(schema, "orders_of") { Resultset = new DBStoredProcedureResultset("Resultset") };
				schema.TableValuedFunctions.Add(function);
				var raw = withMetaData.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement> { function }, true, ProjectElementType.TvfCall);
				var tvfCall = Assert.Single(withMetaData.CreateNewTvfCallDefinitionsFromRawDefinitions(raw));
				Assert.Same(tvfCall, Assert.Single(plugin.ReceivedTvfCalls));
				Assert.Equal(PluginTargetType.TvfCall, state.ConfigurationSettings.DesignerEventAspects[DesignerEvent.TvfCallAfterAdd].TargetTypes);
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
			offered.Take(2).ToList().ForEach(e => e.ImportElement = true);
			var dataToImport = importer.GetSecondLevelInfo(offered.Where(e => e.ImportElement).ToList());
			importer.Reset();
			var driverId = TestHelper.PostgreSqlDriver().DBDriverID;
			AddTablesWithAForeignKey(dataToImport, driverId);

			var project = new Project();
			project.AddNewValueType("Sales", "Address");
			project.ImportData(dataToImport, coreState.CurrentPreferences);

			Assert.Equal(new[] { "Sales.Customer", "Sales.Order" }, project.EntityModel.Vertices.Select(e => e.FullName).OrderBy(n => n));
			var customer = project.EntityModel.Vertices.Single(e => e.Name == "Customer");
			// the imported Address clashes with the project's: it is imported as Address1, and the field typed Address in the data gets it
			Assert.Equal(new[] { "Id:int", "Name:string", "HomeAddress:Sales:Address1" }, customer.Fields.Select(f => f.Name + ":" + f.FieldType?.FieldTypeForXml));
			var relationship = Assert.IsType<NormalRelationshipEdge>(Assert.Single(project.EntityModel.Edges));
			Assert.Same(customer, relationship.EntityPkSide);
			Assert.Equal("CustomerId", relationship.GetFkFieldsAsStringFromFkSide(false));
			// imported again: the tables exist now and keep their one foreign key constraint
			project.ImportData(dataToImport, coreState.CurrentPreferences);
			var orderTable = (DBTable)project.GetGroupableModelElementMapping(project.EntityModel.Vertices.Single(e => e.Name == "Order"), driverId).MappedTarget;
			Assert.Single(orderTable.ForeignKeyConstraints);
		}


		/// <summary>
		/// Adds the tables customer and order, the foreign key constraint order.customer_id - customer.id and the mappings of the entities Customer and
		/// Order onto those tables to the data specified.
		/// </summary>
		private static void AddTablesWithAForeignKey(ImportableData data, string driverId)
		{
			var dbData = new ImportableDBData { DriverID = driverId };
			var mappingData = new ImportableMappingData { DriverID = driverId };
			var tables = data.Entities.ToDictionary(e => e.Name, e => new ImportableDBTable { Name = e.Name.ToLowerInvariant(), Schema = "public", Catalog = "shop" });
			foreach(var entity in data.Entities)
			{
				var table = tables[entity.Name];
				table.Fields.Add(new ImportableDBField { FieldName = "id", Parent = table, IsPrimaryKey = true, OrdinalPosition = 1, DbTypeAsString = "integer", DbTypeAsNETType = typeof(int) });
				dbData.Tables.Add(table);
				mappingData.EntityMappings.Add(new ImportableGroupableModelElementMapping<ImportableEntity> { MappedElement = entity, MappedTarget = table });
			}
			var customerId = new ImportableDBField { FieldName = "customer_id", Parent = tables["Order"], OrdinalPosition = 2, DbTypeAsString = "integer", DbTypeAsNETType = typeof(int) };
			tables["Order"].Fields.Add(customerId);
			var constraint = new ImportableDBForeignKeyConstraint { Name = "fk_order_customer", AppliedToTable = tables["Order"] };
			constraint.FieldPairs.Add(new Pair<ImportableDBField, ImportableDBField>(tables["Customer"].Fields[0], customerId));
			dbData.ForeignKeyConstraints.Add(constraint);
			data.DBData.Add(dbData);
			data.MappingData.Add(mappingData);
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
		/// Plug-in which subscribes itself to EntityAfterAdd and keeps the entities and TVF calls it is run on.
		/// </summary>
		private class EntityAddedPlugin : PluginBase
		{
			public readonly List<EntityDefinition> Received = new List<EntityDefinition>();
			public readonly List<TvfCallDefinition> ReceivedTvfCalls = new List<TvfCallDefinition>();

			public override PluginDescription Describe()
			{
				var description = new PluginDescription { Name = "Entity added", TypeOfPlugin = PluginType.System };
				description.AutoSubscribedEvents.Add(DesignerEvent.EntityAfterAdd);
				return description;
			}

			public override void Execute()
			{
				this.Received.AddRange(this.Entities);
				this.ReceivedTvfCalls.AddRange(this.TvfCalls);
			}
		}


		/// <summary>
		/// Importer which offers three entities; its retriever runs in the importer's own app domain.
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
				return new[] { "Customer", "Order", "Product" }.Select(n => new RawImportableElementDefinition(ImportableElementType.Entity, n, "Sales")).ToList();
			}

			/// <remarks>The data brings no type shortcuts: its fields are typed with the destination's. Its Address value type and the relationship
			/// Customer 1:n Order need Customer and Order chosen.</remarks>
			public override ImportableData GetSecondLevelInfo(List<RawImportableElementDefinition> elementsToImport)
			{
				var toReturn = new ImportableData();
				var address = new ImportableValueType { Name = "Address", Group = "Sales", IsIncludedDirectly = true };
				address.Fields.Add(new ImportableField { Name = "Street", FieldType = "string" });
				toReturn.ValueTypes.Add(address);
				foreach(var element in elementsToImport)
				{
					var entity = new ImportableEntity { Name = element.SourceName, Group = element.DestinationGroupName, IsIncludedDirectly = true };
					entity.Fields.Add(new ImportableField { Name = "Id", FieldType = "int", IsPartOfIdentifyingFields = true });
					toReturn.Entities.Add(entity);
				}
				var customer = toReturn.Entities.Single(e => e.Name == "Customer");
				customer.Fields.Add(new ImportableField { Name = "Name", FieldType = "string" });
				customer.Fields.Add(new ImportableField { Name = "HomeAddress", FieldType = address.FullName });
				var order = toReturn.Entities.Single(e => e.Name == "Order");
				var customerId = new ImportableField { Name = "CustomerId", FieldType = "int" };
				order.Fields.Add(customerId);
				var relationship = new ImportableNormalRelationship { StartEntity = customer, EndEntity = order, RelationshipType = EntityRelationshipType.OneToMany,
					StartNavigator = "Orders", EndNavigator = "Customer", StartEntityIsPkSide = true };
				relationship.FieldRelationships.Add(new Pair<ImportableField, ImportableField>(customer.Fields.Single(f => f.Name == "Id"), customerId));
				toReturn.Relationships.Add(relationship);
				return toReturn;
			}
		}
	}
}
