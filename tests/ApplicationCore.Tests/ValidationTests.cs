using System;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// A project validated with Project.ValidateAndOptionallyAdjustMetaData: model errors become correctable messages in the message manager.
	/// </summary>
	public class ValidationTests
	{
		[Fact]
		public void AnEntityWithoutFieldsIsReportedAndItsRemoveCorrectionClearsTheError()
		{
			var project = CreateProjectWithEmptyEntity();
			var messages = MessageManagerSingleton.GetInstance().CorrectableMessages;

			Assert.False(project.ValidateAndOptionallyAdjustMetaData(true));
			var error = Assert.IsType<ErrorMessage>(messages.Single(m => m.MessageText.Contains("'Customer' has no fields")));
			Assert.True(error.CorrectionsAreChoices);
			Assert.Equal(new[] { "1:GoLocation", "2:Execute" }, error.Corrections.OrderBy(c => c.SortOrder).Select(c => c.SortOrder + ":" + c.ActionType));
			Assert.Contains("Choice 2: Remove 'Customer' from the project", error.GetFullMessageText());

			error.PerformCorrection(error.Corrections.Single(c => c.ActionType == CorrectionActionType.Execute));

			Assert.DoesNotContain(error, messages);
			Assert.Equal(0, project.EntityModel.VertexCount);
			Assert.True(project.ValidateAndOptionallyAdjustMetaData(true));
			Assert.Empty(messages);
		}


		[Fact]
		public void TheGoLocationCorrectionRequestsTheEntitysLocationAndKeepsTheMessage()
		{
			var project = CreateProjectWithEmptyEntity();
			var manager = MessageManagerSingleton.GetInstance();
			SourceLocationData requested = null;
			EventHandler<ContainerEventArgs<SourceLocationData>> handler = (s, e) => requested = e.Value;
			project.ValidateAndOptionallyAdjustMetaData(true);
			var error = manager.CorrectableMessages.Single(m => m.MessageText.Contains("'Customer' has no fields"));

			manager.GoLocationRequested += handler;
			error.PerformCorrection(error.Corrections.Single(c => c.ActionType == CorrectionActionType.GoLocation));
			manager.GoLocationRequested -= handler;

			Assert.Same(project.EntityModel.Vertices.Single(), Assert.IsType<EntityDefinitionSourceLocationData>(requested).Source);
			Assert.Contains(error, manager.CorrectableMessages);
		}


		/// <summary>
		/// Creates a project targeting the Minimal framework with one entity, Customer, which has no fields.
		/// </summary>
		private static Project CreateProjectWithEmptyEntity()
		{
			var coreState = TestHelper.StartCore();
			var project = new Project();
			project.Properties.ProjectName = "Validation";
			project.SetTargetFramework(coreState.LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey("Minimal"));
			project.AddNewEntity(string.Empty, "Customer");
			return project;
		}
	}
}
