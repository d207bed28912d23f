using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using SD.EldeRia.Pro.Core;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Names rebuilt by the work a project collects when its name construction settings change.
	/// </summary>
	public class NameConstructionTests
	{
		[Fact]
		public void ChangedNamingSettingsRebuildTheNamesThroughTheWorkCollectorHandedToTheProject()
		{
			var project = TestHelper.CreateProject("Names");
			project.Properties.MakeElementNamePascalCasing = false;
			project.Properties.RemoveUnderscoresFromElementName = false;
			var relationship = TestHelper.AddCustomerOrdersRelationship(project);
			var customer = relationship.EntityPkSide;
			var order = relationship.EntityFkSide;
			TestHelper.AddField(project, customer, "CreditLimit", "int", false);
			TestHelper.AddField(project, customer, "Credit_limit", "int", false);
			TestHelper.AddField(project, customer, "Zip", "int", false);
			project.Properties.GroupUsage = GroupUsageType.AsSeparateProjects;
			var lines = new[] { project.AddNewEntity("Sales", "order_line"), project.AddNewEntity("Sales", "OrderLine"), project.AddNewEntity("Stock", "order_line") };
			var collector = new WorkCollector { TaskProgressInitHandler = n => { }, TaskProgressTaskStartHandler = s => { }, TaskProgressTaskCompletedHandler = () => { } };
			project.WorkCollectorToUse = collector;

			project.Properties.ForeignKeyFieldPattern = "{$RelatedEntityName}{$RelatedFieldName}";
			project.Properties.RemoveUnderscoresFromElementName = true;
			collector.PerformWork(project);

			Assert.Equal(new[] { "Id", "CreditLimit", "Creditlimit1", "Zip" }, customer.Fields.Select(f => f.Name));
			Assert.Equal(new[] { "Sales.Orderline", "Sales.OrderLine1", "Stock.Orderline" }, lines.Select(e => e.GroupName + "." + e.Name));
			Assert.Equal(new[] { "Id", "CustomerId" }, order.Fields.Select(f => f.Name));

			// a later change is collected and performed again
			project.Properties.ForeignKeyFieldPattern = "{$RelatedFieldName}{$RelatedEntityName}";
			collector.PerformWork(project);
			Assert.Equal(new[] { "Id", "IdCustomer" }, order.Fields.Select(f => f.Name));
		}
	}
}
