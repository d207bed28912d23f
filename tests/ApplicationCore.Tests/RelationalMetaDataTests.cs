using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.DBDriverCore;
using FieldPair = SD.Tools.Algorithmia.GeneralDataStructures.Pair<SD.EldeRia.Pro.DBDriverCore.IProjectElementFieldMapTargetElement, SD.EldeRia.Pro.DBDriverCore.IProjectElementFieldMapTargetElement>;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The relational meta-data of a project as the designer changes it: renames, the change sets for the DDL export, connection strings.
	/// </summary>
	public class RelationalMetaDataTests
	{
		[Fact]
		public void RenamesAndModelChangesMakeUpTheChangeSetsOfTheDDLExportUntilItHasRun()
		{
			var driver = TestHelper.PostgreSqlDriver();
			var driverID = driver.DBDriverID;
			var project = TestHelper.CreateProject("Changes");
			project.Properties.PrimaryKeyConstraintPattern = "pk_{$TableName}";
			project.Properties.ForeignKeyConstraintPattern = "fk_{$TableName}_{$PkTableName}";
			project.Properties.UniqueConstraintPattern = "uc_{$TableName}_{$FieldNames}";
			project.Properties.ExcludableOrphanedElementDetectedAction = ExcludableOrphanedElementDetectedActionType.MarkForDeletion;
			project.Properties.NonExcludableOrphanedElementDetectedAction = NonExcludableOrphanedElementDetectedActionType.MarkForDeletion;
			var catalog = driver.GetDefaultEmptyCatalog();
			var schema = catalog.GetOrCreateSchema("public");
			var customer = schema.GetOrCreateTable("customer");
			var customerId = customer.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			var name = customer.CreateNewField(driver, "name", typeof(string), 100, 0, 0, true, false);
			var email = customer.CreateNewField(driver, "email", typeof(string), 100, 0, 0, false, false);
			customer.PkConstraintName = "pk_customer";
			var uc = customer.CreateNewUcConstraintIfNecessary(new List<IProjectElementFieldMapTargetElement> { email }, "uc_customer_email", null, false);
			var order = schema.GetOrCreateTable("order");
			order.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			bool alreadyPresent;
			var fk = order.CreateNewFkConstraintIfNecessary(new List<FieldPair> { new FieldPair(order.CreateNewField(driver, "customer_id", typeof(int), 0, 0, 0, false, false), customerId) },
															"fk_order_customer", null, false, out alreadyPresent);
			var note = schema.GetOrCreateTable("note");
			note.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			schema.GetOrCreateSequence("order_id_seq");
			// as read from the database: nothing in it is new
			catalog.PerformPostDDLSQLExportActions();
			project.AddMetaData(driver, new[] { catalog });
			project.CreateNewEntityDefinitionsFromRawDefinitions(project.CreateRawElementDefinitionsFromTargets(catalog.GetAllMappableTargets().ToList(), true, ProjectElementType.Entity));
			var controller = new ProjectController(project, TestHelper.StartCore().CurrentPreferences);
			try
			{
				project.RenameTable(customer, "client");
				project.RenameTableField(email, "email_address");
				Assert.Throws<ValidationException>(() => project.RenameTable(order, "Client"));
				var invoice = project.AddNewEntity(string.Empty, "Invoice");
				TestHelper.AddField(project, invoice, "Id", "int", true);
				project.RemoveEntityDefinition(project.EntityModel.Vertices.Single(e => e.Name == "Note"));
				var customerEntity = project.EntityModel.Vertices.Single(e => e.Name == "Customer");
				customerEntity.Fields.Remove(customerEntity.Fields.Single(f => f.Name == "Name"));
				project.AutoMapUnmappedEntitiesToTargets(null);
				Assert.True(project.ValidateAndOptionallyAdjustMetaData(false));

				Assert.Equal("order|pk_client|fk_order_client|uc_client_email_address", order.Name + "|" + customer.PkConstraintName + "|" + fk.ConstraintName + "|" + uc.ConstraintName);
				var invoiceTable = (DBTable)project.GetGroupableModelElementMapping(invoice, driverID).MappedTarget;
				Assert.Same(invoiceTable, Assert.Single(project.GetAllNewElementsFromMetaData(DBElementType.Table, driverID, string.Empty, string.Empty)));
				Assert.Same(invoiceTable.Fields.Single(), Assert.Single(project.GetAllNewElementsFromMetaData(DBElementType.TableField, driverID, string.Empty, string.Empty)));
				Assert.Same(customer, Assert.Single(project.GetAllRenamedElementsFromMetaData(DBElementType.Table, driverID, string.Empty, string.Empty)));
				Assert.Same(email, Assert.Single(project.GetAllRenamedElementsFromMetaData(DBElementType.TableField, driverID, string.Empty, string.Empty)));
				Assert.Same(note, Assert.Single(project.GetAllElementsMarkedForDeletionFromMetaData(DBElementType.Table, driverID, string.Empty, string.Empty)));
				Assert.Same(name, Assert.Single(project.GetAllElementsMarkedForDeletionFromMetaData(DBElementType.TableField, driverID, string.Empty, string.Empty)));
				Assert.Same(fk, Assert.Single(project.GetAllChangedElementsFromMetaData(DBElementType.ForeignKeyConstraint, driverID, string.Empty, string.Empty)));

				project.PerformPostDDLSQLExportActions(driverID);

				foreach(DBElementType typeOfElement in Enum.GetValues(typeof(DBElementType)))
				{
					Assert.Empty(project.GetAllNewElementsFromMetaData(typeOfElement, driverID, string.Empty, string.Empty));
					Assert.Empty(project.GetAllRenamedElementsFromMetaData(typeOfElement, driverID, string.Empty, string.Empty));
					Assert.Empty(project.GetAllElementsMarkedForDeletionFromMetaData(typeOfElement, driverID, string.Empty, string.Empty));
					Assert.Empty(project.GetAllChangedElementsFromMetaData(typeOfElement, driverID, string.Empty, string.Empty));
				}
				Assert.Equal(new[] { "client", "order", invoiceTable.Name }, schema.Tables.Select(t => t.Name));
			}
			finally
			{
				controller.Reset();
			}
		}


		[Fact]
		public void TheDriverBuildsTheConnectionStringFromTheConnectionElementValuesOfTheProjectLeavingOutEmptyOnes()
		{
			var driver = TestHelper.PostgreSqlDriver();
			var project = TestHelper.CreateProject("Connection");
			project.AddMetaData(driver, new[] { new DBCatalog(driver.DBDriverID, "shop") });
			var connectionElements = project.GetConnectionElements(driver.DBDriverID);
			connectionElements[ConnectionElement.ServerName] = "db.example";
			connectionElements[ConnectionElement.PortNumber] = "5433";
			connectionElements[ConnectionElement.UserID] = "designer";

			var connectionString = project.CreateConnectionStringForDatabase(driver.DBDriverID);

			Assert.Equal("Host=db.example;Port=5433;Database=shop;Username=designer", connectionString);
			Assert.Equal(string.Empty, connectionElements[ConnectionElement.InitialCatalog]);
		}
	}
}
