using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using FieldPair = SD.Tools.Algorithmia.GeneralDataStructures.Pair<SD.EldeRia.Pro.DBDriverCore.IProjectElementFieldMapTargetElement, SD.EldeRia.Pro.DBDriverCore.IProjectElementFieldMapTargetElement>;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The relational meta-data and the mappings between entities and tables: database-first and model-first.
	/// </summary>
	public class MappingTests
	{
		[Fact]
		public void TablesWithAnFkAreReverseEngineeredIntoMappedEntitiesAndARelationship()
		{
			var project = TestHelper.CreateProject("Mapping");
			var driver = TestHelper.PostgreSqlDriver();
			var targets = AddCatalogWithTwoTablesAndAnFk(project, driver);
			var customer = (DBTable)targets.Single(t => t.Name == "customer");
			var rawDefinitions = project.CreateRawElementDefinitionsFromTargets(targets, true, ProjectElementType.Entity);
			var entities = project.CreateNewEntityDefinitionsFromRawDefinitions(rawDefinitions);

			Assert.Equal(new[] { "Customer", "Order" }, entities.Select(e => e.Name).OrderBy(n => n));
			var customerEntity = project.EntityModel.Vertices.Single(e => e.Name == "Customer");
			var orderEntity = project.EntityModel.Vertices.Single(e => e.Name == "Order");
			var customerMapping = project.GetGroupableModelElementMapping(customerEntity, driver.DBDriverID);
			Assert.Same(customer, customerMapping.MappedTarget);
			Assert.Equal(new[] { "Id:id:True", "Name:name:False" },
						 customerMapping.FieldMappings.Select(m => m.MappedFieldInstance.Name + ":" + ((DBTableField)m.MappedTarget).FieldName + ":" +
																   ((FieldElement)m.MappedFieldInstance).IsPartOfIdentifyingFields).OrderBy(s => s));
			var relationship = Assert.Single(project.EntityModel.Edges.OfType<NormalRelationshipEdge>());
			Assert.Same(orderEntity, relationship.StartVertex);
			Assert.Same(customerEntity, relationship.EndVertex);
			Assert.Equal(EntityRelationshipType.ManyToOne, relationship.RelationshipType);
			Assert.Equal("Customer|Order", relationship.StartEntityNavigator + "|" + relationship.EndEntityNavigator);
			var fieldRelationship = Assert.Single(relationship.FieldRelationships);
			Assert.Same(customerEntity.Fields.Single(f => f.Name == "Id"), fieldRelationship.PkField);
			Assert.Same(orderEntity.Fields.Single(f => f.Name == "CustomerId"), fieldRelationship.FkField);
		}


		[Fact]
		public void TargetsMappedByEntitiesAreFlaggedAndGetNewNamesWhenReverseEngineeredAgain()
		{
			var project = TestHelper.CreateProject("Mapping");
			var driver = TestHelper.PostgreSqlDriver();
			var targets = AddCatalogWithTwoTablesAndAnFk(project, driver);
			project.CreateNewEntityDefinitionsFromRawDefinitions(project.CreateRawElementDefinitionsFromTargets(targets.Take(1).ToList(), true, ProjectElementType.Entity));

			var again = project.CreateRawElementDefinitionsFromTargets(targets, true, ProjectElementType.Entity);

			Assert.Equal(new[] { "Customer1:True", "Order:False" }, again.Select(r => r.ElementName + ":" + r.TargetHasAlreadyElementMapped));
		}


		[Fact]
		public void EntitiesWithARelationshipAreMappedOntoNewTablesWithPkAndFkConstraints()
		{
			var project = TestHelper.CreateProject("Mapping");
			var driver = TestHelper.PostgreSqlDriver();
			var relationship = TestHelper.AddCustomerOrdersRelationship(project);
			var customer = relationship.EntityPkSide;
			var order = relationship.EntityFkSide;
			TestHelper.AddField(project, customer, "Name", "string", false);
			var vip = project.AddNewEntity(string.Empty, "Vip");
			project.SetSuperTypeForEntity(vip, customer, InheritanceHierarchyType.TargetPerEntity);
			project.Properties.DefaultRelationshipUpdateRuleAction = ForeignKeyRuleAction.Cascade;

			project.AddEmptyMetaAndMappingDataStore(driver);
			project.AutoMapUnmappedEntitiesToTargets(null);
			Assert.True(project.ValidateAndOptionallyAdjustMetaData(false));

			var customerTable = (DBTable)project.GetGroupableModelElementMapping(customer, driver.DBDriverID).MappedTarget;
			var orderTable = (DBTable)project.GetGroupableModelElementMapping(order, driver.DBDriverID).MappedTarget;
			Assert.Equal(new[] { "Id", "Name" }, customerTable.Fields.Select(f => f.FieldName).OrderBy(n => n));
			Assert.Equal(new[] { "Id" }, customerTable.PrimaryKeyFields.Select(f => f.FieldName));
			Assert.Equal(new[] { "Id" }, orderTable.PrimaryKeyFields.Select(f => f.FieldName));
			Assert.Equal("integer", orderTable.FindFieldByName("CustomerId").TypeDefinition.DBTypeAsString);
			var fk = Assert.Single(orderTable.ForeignKeyConstraints);
			Assert.Same(orderTable.FindFieldByName("CustomerId"), fk.ForeignKeyFields.Single());
			Assert.Same(customerTable.FindFieldByName("Id"), fk.PrimaryKeyFields.Single());
			// the inheritance fk gets the project's rule actions when it's created; set otherwise afterwards, they're kept
			var vipFk = Assert.Single(((DBTable)project.GetGroupableModelElementMapping(vip, driver.DBDriverID).MappedTarget).ForeignKeyConstraints);
			Assert.Equal("Cascade|Cascade", vipFk.UpdateRuleAction + "|" + vipFk.DeleteRuleAction);
			vipFk.DeleteRuleAction = ForeignKeyRuleAction.SetDefault;
			Assert.True(project.ValidateAndOptionallyAdjustMetaData(false));
			Assert.Equal(ForeignKeyRuleAction.SetDefault, vipFk.DeleteRuleAction);
		}


		/// <summary>
		/// Adds the meta-data of a catalog with the tables customer and order, order.customer_id referring to customer.id, as a driver would have read it.
		/// </summary>
		private static List<IProjectElementMapTargetElement> AddCatalogWithTwoTablesAndAnFk(Project project, DBDriverBase driver)
		{
			var catalog = driver.GetDefaultEmptyCatalog();
			var schema = catalog.GetOrCreateSchema("public");
			var customer = schema.GetOrCreateTable("customer");
			customer.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			customer.CreateNewField(driver, "name", typeof(string), 100, 0, 0, true, false);
			var order = schema.GetOrCreateTable("order");
			order.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			order.CreateNewField(driver, "customer_id", typeof(int), 0, 0, 0, false, false);
			bool alreadyPresent;
			order.CreateNewFkConstraintIfNecessary(new List<FieldPair> { new FieldPair(order.FindFieldByName("customer_id"), customer.FindFieldByName("id")) },
											 "fk_order_customer", null, false, out alreadyPresent);

			project.AddMetaData(driver, new[] { catalog });
			return project.MetaData.GetMetaDataForDriverID(driver.DBDriverID).GetAllMappableTargets().ToList();
		}
	}
}
