using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The project controller the designer attaches to a project: the events it raises and the relational model it keeps in step.
	/// </summary>
	public class ProjectControllerTests
	{
		[Fact]
		public void AnAttachedControllerReportsAddedAndRemovedElementsAndRenamesTheColumnOfARenamedValueTypeField()
		{
			var project = TestHelper.CreateProject("Controller");
			var driver = TestHelper.PostgreSqlDriver();
			var controller = new ProjectController(project, new UserConfiguration { SyncRelationalModelDataElementNameAfterRename = true });
			var events = new List<string>();
			controller.EntityDefinitionAdded += (s, e) => events.Add("EntityDefinitionAdded " + e.InvolvedElement.Name + " " + e.Addition);
			controller.ModelViewAdded += (s, e) => events.Add("ModelViewAdded " + e.InvolvedElement.Name + " " + e.Addition);
			controller.ModelViewRemoved += (s, e) => events.Add("ModelViewRemoved " + e.InvolvedElement.Name + " " + e.Addition);
			try
			{
				var address = project.AddNewValueType(string.Empty, "Address");
				var street = new FieldElement(address, FrameworkSettingTargetElementType.NormalField) { Name = "Street", FieldType = project.TypeShortcuts.Single(t => t.Shortcut == "string") };
				address.Fields.Add(street);
				var customer = project.AddNewEntity(string.Empty, "Customer");
				TestHelper.AddField(project, customer, "Id", "int", true);
				customer.Fields.Add(new FieldElement(customer, FrameworkSettingTargetElementType.NormalField) { Name = "Home", FieldType = address });
				project.AddEmptyMetaAndMappingDataStore(driver);
				project.AutoMapUnmappedEntitiesToTargets(null);
				project.AddEntitiesToModelView("SalesView", new[] { customer });
				// moving a placed entity, or collapsing it, marks the project as changed
				var view = project.ModelViews.Single();
				view.UpdateStoredEntityGlyphState(customer, 10, 20, false);
				foreach(var collapsed in new[] { false, true })
				{
					project.IsChanged = false;
					view.UpdateStoredEntityGlyphState(customer, 30, 40, collapsed);
					Assert.True(project.IsChanged);
				}
				project.RemoveModelView(project.ModelViews.Single());
				var table = (DBTable)project.GetGroupableModelElementMapping(customer, driver.DBDriverID).MappedTarget;
				Assert.Equal(new[] { "HomeStreet", "Id" }, table.Fields.Select(f => f.FieldName).OrderBy(n => n));

				street.Name = "Road";

				Assert.Equal(new[] { "EntityDefinitionAdded Customer True", "ModelViewAdded SalesView True", "ModelViewRemoved SalesView False" }, events);
				Assert.Equal(new[] { "HomeRoad", "Id" }, table.Fields.Select(f => f.FieldName).OrderBy(n => n));
			}
			finally
			{
				controller.Reset();
			}
		}
	}
}
