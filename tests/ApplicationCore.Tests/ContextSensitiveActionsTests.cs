using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.ContextSensitiveActions;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The context-sensitive actions the designer offers, registered with AvailableActionsManagerSingleton.
	/// </summary>
	public class ContextSensitiveActionsTests
	{
		[Fact]
		public void AddingAnEntityOffersTheActionsOfTheEntityCreatedStateUntilTheStateIsLeft()
		{
			var project = TestHelper.CreateProject("Actions");
			var manager = AvailableActionsManagerSingleton.GetInstance();
			var addIdField = new AvailableAction("Add identifying field", "Adds an identifying field Id to the new entity",
												 () => TestHelper.AddField(project, project.EntityModel.Vertices.Single(), "Id", "int", true));
			manager.AddAvailableAction(addIdField, new List<ContextSensitiveState> { ContextSensitiveState.EntityCreated });
			manager.AddAvailableAction(new AvailableAction("Update the database", "Exports the DDL SQL of the changed meta-data", () => { }),
									   new List<ContextSensitiveState> { ContextSensitiveState.MetaDataChanged });
			manager.Reset();
			try
			{
				Assert.Empty(manager.ActiveAvailableActions);
				var customer = project.AddNewEntity(string.Empty, "Customer");

				var offered = Assert.Single(manager.ActiveAvailableActions);
				Assert.Same(addIdField, offered);
				offered.ToExecute();
				Assert.True(Assert.Single(customer.Fields, f => f.Name == "Id").IsPartOfIdentifyingFields);

				manager.LeaveCurrentContextSensitiveState(ContextSensitiveState.EntityCreated);
				Assert.Empty(manager.ActiveAvailableActions);
			}
			finally
			{
				manager.Reset();
			}
		}
	}
}
