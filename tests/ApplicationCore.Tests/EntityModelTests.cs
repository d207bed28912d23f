using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Inheritance hierarchies, typed lists and model views built on a project's entity model.
	/// </summary>
	public class EntityModelTests
	{
		[Fact]
		public void ASubtypeInheritsTheFieldsOfItsSupertypeInATargetPerEntityHierarchy()
		{
			var project = TestHelper.CreateProject("EntityModel");
			var employee = project.AddNewEntity(string.Empty, "Employee");
			TestHelper.AddField(project, employee, "Id", "int", true);
			TestHelper.AddField(project, employee, "Name", "string", false);
			var manager = project.AddNewEntity(string.Empty, "Manager");
			TestHelper.AddField(project, manager, "Id", "int", true);
			TestHelper.AddField(project, manager, "Budget", "int", false);

			project.SetSuperTypeForEntity(manager, employee, InheritanceHierarchyType.TargetPerEntityHierarchy);

			Assert.Equal(new[] { manager }, project.GetAllSubtypesForEntity(employee));
			Assert.Same(employee, manager.GetSuperType());
			Assert.True(manager.IsSubType);
			Assert.True(employee.IsHierarchyRoot);
			Assert.Equal(InheritanceHierarchyType.TargetPerEntityHierarchy, manager.InheritanceType);
			Assert.Same(employee, project.GetSubHierarchyRootForEntity(manager));
			Assert.Equal(new[] { "Budget" }, manager.Fields.Select(f => f.Name));
			Assert.Equal(new[] { "Id", "Name", "Budget" }, manager.GetAllFieldsInElement(true).Select(f => f.Name));
			foreach(var name in new[] { "Zed", "BoardMember", "Alpha" })
			{
				project.SetSuperTypeForEntity(project.AddNewEntity(string.Empty, name), employee, InheritanceHierarchyType.TargetPerEntityHierarchy);
			}
			Assert.Equal(new[] { "Alpha", "BoardMember", "Manager", "Zed" }, project.GetSubtypesForEntity(employee).Select(e => e.Name));
		}


		[Fact]
		public void AOneToOneRelationshipOverThePrimaryKeyBecomesATargetPerEntityHierarchy()
		{
			var project = TestHelper.CreateProject("EntityModel");
			var person = project.AddNewEntity(string.Empty, "Person");
			var personId = TestHelper.AddField(project, person, "Id", "int", true);
			var customer = project.AddNewEntity(string.Empty, "Customer");
			var customerId = TestHelper.AddField(project, customer, "Id", "int", true);
			var relationship = new NormalRelationshipEdge(customer, person, EntityRelationshipType.OneToOne, "Person", "Customer", false);
			project.AddRelationship(relationship);
			relationship.AssignFkFieldToPkField(personId, customerId);
			// a second candidate for the same subtype: the first one is used
			var contact = project.AddNewEntity(string.Empty, "Contact");
			var contactId = TestHelper.AddField(project, contact, "Id", "int", true);
			var secondRelationship = new NormalRelationshipEdge(customer, contact, EntityRelationshipType.OneToOne, "Contact", "Customer", false);
			project.AddRelationship(secondRelationship);
			secondRelationship.AssignFkFieldToPkField(contactId, customerId);

			project.ConstructTargetPerEntityHierarchiesForEntities(new[] { person, customer, contact });

			Assert.Same(person, customer.GetSuperType());
			Assert.Equal(InheritanceHierarchyType.TargetPerEntity, customer.InheritanceType);
			Assert.Equal(InheritanceHierarchyType.TargetPerEntity, person.InheritanceType);
			Assert.Same(secondRelationship, Assert.Single(project.EntityModel.Edges));
		}


		[Fact]
		public void ASavedTypedListJoinsItsEntitiesAndKeepsItsFieldsWhenLoaded()
		{
			var project = TestHelper.CreateProject("EntityModel");
			var relationship = TestHelper.AddCustomerOrdersRelationship(project);
			var customer = relationship.EntityPkSide;
			var order = relationship.EntityFkSide;
			TestHelper.AddField(project, customer, "Name", "string", false);
			var typedList = project.AddNewTypedList("Sales", "CustomerOrders");
			typedList.AddEntity(customer, string.Empty);
			typedList.AddEntity(order, string.Empty);
			var potentialFields = typedList.GetAllPotentialTypedListFields().ToList();
			typedList.AddField(potentialFields.Single(f => f.MappedFieldWithSourceEntityAliasAsString == "Customer.Name"));
			typedList.AddField(potentialFields.Single(f => f.MappedFieldWithSourceEntityAliasAsString == "Order.Id"));
			typedList.Fields[0].OutputSettingValues.SetAttributesWithRules(new List<Pair<string, SettingRule>>
				{
					new Pair<string, SettingRule>("Col(\"{$GroupName}/{$ContainingElementName}/{$Name}\")", null)
				});
			var edge = Assert.Single(typedList.Edges);
			Assert.Same(relationship, edge.RepresentedRelationship);
			// each alias joins on its own entity's fields
			Assert.Same(edge.StartVertex.AliassedEntity, Assert.Single(edge.GetRelationshipFieldsFromStartEntityAlias()).ContainingElement);
			Assert.Same(edge.EndVertex.AliassedEntity, Assert.Single(edge.GetRelationshipFieldsFromEndEntityAlias()).ContainingElement);
			var filename = Path.Combine(Path.GetTempPath(), "TypedList" + Guid.NewGuid().ToString("N") + ".xml");
			project.Properties.ProjectLocationPathFilename = filename;

			Assert.True(project.Save());
			var loaded = Project.Load(filename);
			// a relationship the project doesn't hold is left out of the loaded list
			File.WriteAllText(filename, File.ReadAllText(filename).Replace("<Relationship Name=\"", "<Relationship Name=\"Gone"));
			Assert.Empty(Assert.Single(Project.Load(filename).TypedLists).Edges);
			File.Delete(filename);

			var loadedList = Assert.Single(loaded.TypedLists);
			Assert.Equal("CustomerOrders", loadedList.Name);
			Assert.Equal(new[] { "Customer", "Order" }, loadedList.GetAllContainedEntityDefinitions().Select(e => e.Name).OrderBy(n => n));
			var loadedEdge = Assert.Single(loadedList.Edges);
			Assert.Same(Assert.Single(loaded.EntityModel.Edges), loadedEdge.RepresentedRelationship);
			Assert.Equal(new[] { "Name:Customer.Name", "Id:Order.Id" }, loadedList.Fields.Select(f => f.FieldAlias + ":" + f.MappedFieldWithSourceEntityAliasAsString));
			Assert.Equal(new[] { "Col(\"Sales/CustomerOrders/Name\")" }, loadedList.Fields[0].GetAttributes(loaded));
			// an alias already in use is made unique; the wait is bounded, as a wrong base name makes the search for a unique name endless
			var adding = Task.Run(() => loadedList.AddEntityAlias(new EntityAlias(loaded.EntityModel.Vertices.Single(e => e.Name == "Customer"), "Customer")));
			Assert.True(adding.Wait(TimeSpan.FromSeconds(30)));
			Assert.Equal(new[] { "Customer", "Customer1", "Order" }, loadedList.Vertices.Select(a => a.TextualRepresentation).OrderBy(n => n));
			// a bad group name is reported under GroupName, in a new and in a loaded list
			foreach(var list in new[] { typedList, loadedList })
			{
				list.GroupName = "Bad Group";
				Assert.NotEmpty(list["GroupName"]);
				Assert.Empty(list["Name"]);
			}
		}


		[Fact]
		public void AModelViewLosesAnEntityAndItsRelationshipRemovedFromTheModel()
		{
			var project = TestHelper.CreateProject("EntityModel");
			var relationship = TestHelper.AddCustomerOrdersRelationship(project);
			var customer = relationship.EntityPkSide;
			var order = relationship.EntityFkSide;
			project.AddEntitiesToModelView("Sales", new[] { customer, order });
			var view = Assert.Single(project.ModelViews);
			Assert.Same(relationship, Assert.Single(view.Edges));

			project.RemoveEntityDefinition(order);

			Assert.Equal(new[] { customer }, view.Vertices);
			Assert.Empty(view.Edges);
		}
	}
}
