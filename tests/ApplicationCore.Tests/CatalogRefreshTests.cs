using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The relational meta-data of a database-first project refreshed with Project.RefreshMetaData: the entity mappings follow the new catalog.
	/// </summary>
	public class CatalogRefreshTests
	{
		[Fact]
		public void AfterEachRefreshTheEntityIsMappedOntoTheNewTableOfItsCatalogWithTheNewFieldsAndCustomPropertiesAndADroppedFunctionsCallIsUnmapped()
		{
			var driver = TestHelper.PostgreSqlDriver();
			var project = CreateProjectWithEntityMappedOnto(driver, "customer", "id", "name", "fax");
			var entity = project.EntityModel.Vertices.Single();
			var schema = project.MetaData.GetMetaDataForDriverID(driver.DBDriverID).PopulatedCatalogs[0].FindSchemaByName("public");
			schema.FindTableByName("customer").FindFieldByName("name").CustomProperties["Caption"] = "Name";
			var function = new DBTableValuedFunction(schema, "top_customers") { Resultset = new DBStoredProcedureResultset("Resultset") };
			function.Resultset.Fields.Add(new DBViewField("id", driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(int), 0, 0, 0)[0], string.Empty));
			schema.TableValuedFunctions.Add(function);
			project.CreateNewTvfCallDefinitionsFromRawDefinitions(
					project.CreateRawElementDefinitionsFromTargets(new List<IProjectElementMapTargetElement> { function }, true, ProjectElementType.TvfCall));
			// the call's typed view has no mapping of its own
			project.MappingData.MappingDataPerDriverID.FindFirstByKey(driver.DBDriverID).RemoveTypedViewMapping(project.TypedViews.Single(), true);
			var newCatalog = CreateCatalog(driver, "customer", "id", "name", "email");
			newCatalog.FindSchemaByName("public").FindTableByName("customer").FindFieldByName("name").CustomProperties["Caption"] = "Full name";
			var preferences = new UserConfiguration { UpdateCustomPropertiesAfterRefresh = true };

			var log = project.RefreshMetaData(driver.DBDriverID, new List<DBCatalog> { newCatalog }, preferences);

			var mapping = project.GetGroupableModelElementMapping(entity, driver.DBDriverID);
			Assert.Same(newCatalog.FindSchemaByName("public").FindTableByName("customer"), mapping.MappedTarget);
			Assert.Equal(new[] { "Email:email", "Fax:", "Id:id", "Name:name" }, Describe(mapping));
			Assert.Contains(Descriptions(log), d => d.Contains("'Fax' has been unmapped"));
			Assert.True(entity.Fields.Single(f => f.Name == "Id").IsPartOfIdentifyingFields);
			Assert.Equal("Full name", entity.Fields.Single(f => f.Name == "Name").OutputSettingValues.CustomProperties.GetValue("Caption"));
			Assert.Null(project.GetAllTvfCallsWithTheirMappingsForDatabase(driver.DBDriverID).Single().Value.Value1.MappedTarget);

			// refreshed again with a catalog added before its namesake: the entity stays in its catalog
			var reports = CreateCatalog(driver, "report", "id", "name", "email");
			reports.CatalogName = "reports";
			var newerCatalog = CreateCatalog(driver, "customer", "id", "name", "email");

			project.RefreshMetaData(driver.DBDriverID, new List<DBCatalog> { reports, newerCatalog }, preferences);

			Assert.Same(newerCatalog.FindSchemaByName("public").FindTableByName("customer"), project.GetGroupableModelElementMapping(entity, driver.DBDriverID).MappedTarget);
		}


		[Fact]
		public void AnEntityOfARenamedTableOfTheSameLayoutInARenamedCatalogIsMappedOntoItFieldByPosition()
		{
			var driver = TestHelper.PostgreSqlDriver();
			var project = CreateProjectWithEntityMappedOnto(driver, "customer", "id", "name");
			var entity = project.EntityModel.Vertices.Single();
			var newCatalog = CreateCatalog(driver, "client", "id", "full_name");
			newCatalog.CatalogName = "shop_v2";

			project.RefreshMetaData(driver.DBDriverID, new List<DBCatalog> { newCatalog }, new UserConfiguration());

			var mapping = project.GetGroupableModelElementMapping(entity, driver.DBDriverID);
			Assert.Same(newCatalog.FindSchemaByName("public").FindTableByName("client"), mapping.MappedTarget);
			Assert.Equal(new[] { "Id:id", "Name:full_name" }, Describe(mapping));
			Assert.Equal("Customer", entity.Name);
		}


		/// <summary>
		/// Creates a project with the meta-data of a catalog with the table specified and an entity reverse engineered from it.
		/// </summary>
		private static Project CreateProjectWithEntityMappedOnto(DBDriverBase driver, string tableName, params string[] fieldNames)
		{
			var project = new Project();
			project.Properties.ProjectName = "Refresh";
			project.SetTargetFramework(TestHelper.StartCore().LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey("Minimal"));
			project.AddMetaData(driver, new[] { CreateCatalog(driver, tableName, fieldNames) });
			var targets = project.MetaData.GetMetaDataForDriverID(driver.DBDriverID).GetAllMappableTargets().ToList();
			project.CreateNewEntityDefinitionsFromRawDefinitions(project.CreateRawElementDefinitionsFromTargets(targets, true, ProjectElementType.Entity));
			return project;
		}


		/// <summary>
		/// Creates a catalog, as a driver would have read it, with one table in the schema 'public': an int primary key field followed by string fields.
		/// </summary>
		private static DBCatalog CreateCatalog(DBDriverBase driver, string tableName, params string[] fieldNames)
		{
			var catalog = driver.GetDefaultEmptyCatalog();
			var table = catalog.GetOrCreateSchema("public").GetOrCreateTable(tableName);
			table.CreateNewField(driver, fieldNames[0], typeof(int), 0, 0, 0, false, true);
			foreach(var fieldName in fieldNames.Skip(1))
			{
				table.CreateNewField(driver, fieldName, typeof(string), 100, 0, 0, true, false);
			}
			return catalog;
		}


		private static IEnumerable<string> Describe(Mapping.GroupableModelElementMapping mapping)
		{
			return mapping.FieldMappings.Select(m => m.MappedFieldInstance.Name + ":" + (m.MappedTarget == null ? string.Empty : m.MappedTarget.FieldName)).OrderBy(s => s);
		}


		private static IEnumerable<string> Descriptions(LogNode node)
		{
			return new[] { node.Description }.Concat(node.Nodes.Values.Cast<LogNode>().SelectMany(Descriptions));
		}
	}
}
