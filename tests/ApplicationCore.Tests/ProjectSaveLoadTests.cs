using System;
using System.IO;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.Commands;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// A new project saved with Project.Save and loaded again with Project.Load.
	/// </summary>
	public class ProjectSaveLoadTests
	{
		[Fact]
		public void ALoadedProjectHoldsTheSavedEntitiesFieldsAndRelationship()
		{
			var project = TestHelper.CreateProject("SaveLoad");
			TestHelper.AddField(project, TestHelper.AddCustomerOrdersRelationship(project).EntityPkSide, "Name", "string", false);
			var filename = Path.Combine(Path.GetTempPath(), "SaveLoad" + Guid.NewGuid().ToString("N") + ".xml");
			project.Properties.ProjectLocationPathFilename = filename;

			Assert.True(project.Save());
			var loaded = Project.Load(filename);
			File.Delete(filename);

			Assert.Equal("Minimal", loaded.TargetFrameworkName);
			Assert.Equal(new[] { "Customer", "Order" }, loaded.EntityModel.Vertices.Select(e => e.Name).OrderBy(n => n));
			var loadedCustomer = loaded.EntityModel.Vertices.Single(e => e.Name == "Customer");
			var loadedOrder = loaded.EntityModel.Vertices.Single(e => e.Name == "Order");
			Assert.Equal(new[] { "Id:int:True", "Name:string:False" }, Describe(loadedCustomer));
			Assert.Equal(new[] { "CustomerId:int:False", "Id:int:True" }, Describe(loadedOrder));
			var loadedRelationship = Assert.Single(loaded.EntityModel.Edges.OfType<NormalRelationshipEdge>());
			Assert.Same(loadedCustomer, loadedRelationship.StartVertex);
			Assert.Same(loadedOrder, loadedRelationship.EndVertex);
			Assert.Equal(EntityRelationshipType.OneToMany, loadedRelationship.RelationshipType);
			Assert.Equal("Orders", loadedRelationship.StartEntityNavigator);
			Assert.Equal("Customer", loadedRelationship.EndEntityNavigator);
			var fieldRelationship = Assert.Single(loadedRelationship.FieldRelationships);
			Assert.Same(loadedCustomer.Fields.Single(f => f.Name == "Id"), fieldRelationship.PkField);
			Assert.Same(loadedOrder.Fields.Single(f => f.Name == "CustomerId"), fieldRelationship.FkField);

			// a file that can't be read leaves the command queue raising events again
			File.WriteAllText(filename, "<Project");
			Assert.ThrowsAny<XmlException>(() => Project.Load(filename));
			File.Delete(filename);
			Assert.True(CommandQueueManagerSingleton.GetInstance().RaiseEvents);
		}




		/// <summary>
		/// Describes the fields of the entity as name:type:isPartOfIdentifyingFields, ordered by name.
		/// </summary>
		private static string[] Describe(EntityDefinition entity)
		{
			return entity.Fields.OrderBy(f => f.Name).Select(f => f.Name + ":" + f.FieldType.FieldTypeForXml + ":" + f.IsPartOfIdentifyingFields).ToArray();
		}
	}
}
