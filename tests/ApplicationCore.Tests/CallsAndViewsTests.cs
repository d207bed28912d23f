using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Stored procedure calls, table valued function calls and typed views added from a project's meta-data, and value types, saved and loaded.
	/// </summary>
	public class CallsAndViewsTests
	{
		[Fact]
		public void AnSPCallAddedFromAProcedureKeepsItsParameterMappingWhenLoaded()
		{
			var project = CreateProjectWithMetaData(out var driver, out var schema);
			var procedure = new DBStoredProcedure(schema, "get_orders");
			procedure.Parameters.AddRange(new[] { new DBStoredProcedureParameter("customer_id", TypeOf(driver, typeof(int)), string.Empty),
												  new DBStoredProcedureParameter("total", TypeOf(driver, typeof(decimal)), string.Empty) });
			schema.StoredProcedures.Add(procedure);

			var raw = project.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement> { procedure }, true, ProjectElementType.SPCall);
			Assert.Single(project.CreateNewSPCallDefinitionsFromRawDefinitions(raw));

			var loaded = SaveAndLoad(project);
			var mapping = Assert.Single(loaded.GetAllSPCallsWithTheirMappingsForDatabase(driver.DBDriverID));
			Assert.Equal("GetOrders", mapping.Key.Name);
			Assert.Equal(new[] { "CustomerId:int", "Total:decimal" }, mapping.Key.Fields.Select(f => f.Name + ":" + f.FieldType.FieldTypeForXml));
			var loadedProcedure = Assert.IsType<DBStoredProcedure>(mapping.Value.MappedTarget);
			Assert.Equal(new[] { "CustomerId", "Total" }, mapping.Value.FieldMappings.Select(m => m.MappedFieldInstance.Name));
			Assert.Equal(loadedProcedure.Parameters.Cast<object>(), mapping.Value.FieldMappings.Select(m => m.MappedTarget));
		}


		[Fact]
		public void TypedViewsAddedFromAViewAndAProcedureResultsetKeepTheirFieldMappingsWhenLoaded()
		{
			var project = CreateProjectWithMetaData(out var driver, out var schema);
			var view = new DBView(schema, "active_customers");
			view.Fields.AddRange(new[] { new DBViewField("id", TypeOf(driver, typeof(int)), string.Empty), new DBViewField("name", TypeOf(driver, typeof(string)), string.Empty) });
			schema.Views.Add(view);
			var procedure = new DBStoredProcedure(schema, "get_orders");
			procedure.Resultsets.AddRange(new[] { new DBStoredProcedureResultset("Orders"), new DBStoredProcedureResultset("Totals") });
			procedure.Resultsets[1].Fields.Add(new DBViewField("total", TypeOf(driver, typeof(decimal)), string.Empty));
			schema.StoredProcedures.Add(procedure);

			var raw = project.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement> { view, procedure.Resultsets[1] }, true, ProjectElementType.TypedView);
			Assert.Equal(2, project.CreateNewTypedViewDefinitionsFromRawDefinitions(raw).Count);

			var loaded = SaveAndLoad(project);
			var mappings = loaded.GetAllTypedViewsWithTheirMappingsForDatabase(driver.DBDriverID).OrderBy(m => m.Key.Name).ToList();
			Assert.Equal(new[] { "ActiveCustomers", "GetOrdersTotalsResult" }, mappings.Select(m => m.Key.Name));
			Assert.Equal(new[] { "Id:int", "Name:string" }, mappings[0].Key.Fields.Select(f => f.Name + ":" + f.FieldType.FieldTypeForXml));
			var loadedView = Assert.IsType<DBView>(mappings[0].Value.MappedTarget);
			Assert.Equal(loadedView.Fields.Cast<object>(), mappings[0].Value.FieldMappings.Select(m => m.MappedTarget));
			var loadedResultset = Assert.IsType<DBStoredProcedureResultset>(mappings[1].Value.MappedTarget);
			Assert.Same(loadedResultset.Fields[0], Assert.Single(mappings[1].Value.FieldMappings).MappedTarget);
		}


		[Fact]
		public void ATvfCallAddedFromAFunctionReturnsATypedViewMappedOnItsResultsetWhenLoaded()
		{
			var project = CreateProjectWithMetaData(out var driver, out var schema);
			var function = new DBTableValuedFunction(schema, "orders_of");
			function.Parameters.Add(new DBStoredProcedureParameter("customer_id", TypeOf(driver, typeof(int)), string.Empty));
			function.Resultset = new DBStoredProcedureResultset("Resultset");
			function.Resultset.Fields.Add(new DBViewField("order_id", TypeOf(driver, typeof(int)), string.Empty));
			schema.TableValuedFunctions.Add(function);

			var raw = project.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement> { function }, true, ProjectElementType.TvfCall);
			var tvfCall = Assert.Single(project.CreateNewTvfCallDefinitionsFromRawDefinitions(raw));
			// the call moves with its typed view when their group is renamed
			project.RenameGroup(tvfCall.GroupName, "Sales");

			var loaded = SaveAndLoad(project);
			Assert.Equal(new[] { "Sales" }, loaded.GetAllGroupNames());
			var mappings = Assert.Single(loaded.GetAllTvfCallsWithTheirMappingsForDatabase(driver.DBDriverID));
			var typedView = Assert.Single(loaded.TypedViews);
			Assert.Equal("OrdersOfResult", typedView.Name);
			Assert.Same(typedView, mappings.Key.ReturnElement);
			var loadedFunction = Assert.IsType<DBTableValuedFunction>(mappings.Value.Value1.MappedTarget);
			Assert.Same(loadedFunction.Parameters[0], Assert.Single(mappings.Value.Value1.FieldMappings).MappedTarget);
			Assert.Same(loadedFunction.Resultset, mappings.Value.Value2.MappedTarget);
			Assert.Same(loadedFunction.Resultset.Fields[0], Assert.Single(mappings.Value.Value2.FieldMappings).MappedTarget);
		}


		[Fact]
		public void AValueTypedEntityFieldMapsEachFieldOfItsValueTypeOntoANewColumnAndIsLoadedWithIt()
		{
			var project = CreateProjectWithMetaData(out var driver, out var schema);
			var address = project.AddNewValueType(string.Empty, "Address");
			var stringType = project.TypeShortcuts.Single(t => t.Shortcut == "string");
			address.Fields.Add(new FieldElement(address, FrameworkSettingTargetElementType.NormalField) { Name = "Street", FieldType = stringType });
			address.Fields.Add(new FieldElement(address, FrameworkSettingTargetElementType.NormalField) { Name = "City", FieldType = stringType });
			var customer = project.AddNewEntity(string.Empty, "Customer");
			customer.Fields.Add(new FieldElement(customer, FrameworkSettingTargetElementType.NormalField) { Name = "HomeAddress", FieldType = address });
			var mapping = project.GetOrCreateGroupableModelElementMapping(customer, driver.DBDriverID, false);

			MapperCore.SetExistingTargetOnGroupableModelElementMapping(mapping, schema.GetOrCreateTable("customer"), project, driver);

			var loaded = SaveAndLoad(project);
			var loadedAddress = Assert.Single(loaded.ValueTypes);
			Assert.Equal(new[] { "City:string", "Street:string" }, loadedAddress.Fields.Select(f => f.Name + ":" + f.FieldType.FieldTypeForXml));
			Assert.Same(loadedAddress, Assert.Single(Assert.Single(loaded.EntityModel.Vertices).Fields).FieldType);
			var loadedMapping = Assert.Single(loaded.MappingData.GetAllEntitiesWithTheirMappingsForDatabase(driver.DBDriverID)).Value;
			Assert.Equal(new[] { "HomeAddress.City:HomeAddressCity", "HomeAddress.Street:HomeAddressStreet" },
						 loadedMapping.FieldMappings.Select(m => m.MappedFieldWrapper.PathAsString + ":" + m.MappedTarget.FieldName).OrderBy(n => n));
			Assert.All(loadedMapping.FieldMappings, m => Assert.Same(loadedMapping.MappedTarget, m.MappedTarget.Parent));
		}


		/// <summary>Creates a project with the meta-data of an empty catalog of the PostgreSQL driver loaded by the core.</summary>
		internal static Project CreateProjectWithMetaData(out DBDriverBase driver, out DBSchema schema)
		{
			var project = TestHelper.CreateProject("CallsAndViews");
			driver = TestHelper.PostgreSqlDriver();
			var catalog = driver.GetDefaultEmptyCatalog();
			schema = catalog.Schemas[0];
			project.AddMetaData(driver, new[] { catalog });
			return project;
		}


		private static DBTypeDefinition TypeOf(DBDriverBase driver, Type netType)
		{
			return driver.GetCompatibleDBTypeDefinitionsForNetType(netType, 0, 0, 0)[0];
		}


		private static Project SaveAndLoad(Project project)
		{
			var filename = Path.Combine(Path.GetTempPath(), "CallsAndViews" + Guid.NewGuid().ToString("N") + ".xml");
			project.Properties.ProjectLocationPathFilename = filename;
			Assert.True(project.Save());
			var loaded = Project.Load(filename);
			File.Delete(filename);
			return loaded;
		}
	}
}
