// Stand-in for the task performers of the Minimal framework (see README.md): emits the template a task names once per entity.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace Minimal.TaskPerformers
{
	/// <summary>
	/// Task performer which writes, for each entity of the generated project, the contents of the template named by the task's templateID parameter
	/// into a file named after the entity, in the generator's destination root folder.
	/// </summary>
	public class CodeEmitter : ITaskPerformer
	{
		#region Public methods
		/// <summary>
		/// Performs the task with the parameters of its definition.
		/// </summary>
		/// <param name="executingGenerator">The generator which is calling this taskperformer</param>
		/// <param name="taskDefinition">The definition of the task to run.</param>
		public void Perform(IGenerator executingGenerator, ITask taskDefinition)
		{
			Perform(executingGenerator, taskDefinition, new Dictionary<string, TaskParameter>());
		}


		/// <summary>
		/// Performs the task with the parameters specified, on top of the parameters of its definition.
		/// </summary>
		/// <param name="executingGenerator">The generator which is calling this taskperformer</param>
		/// <param name="taskDefinition">The definition of the task to run.</param>
		/// <param name="parameters">The parameters to add to the task definition's parameters.</param>
		public void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters)
		{
			this.ExecutingGenerator = executingGenerator;
			this.ActiveTask = taskDefinition;
			var templateParameter = parameters.GetValue("templateID") ?? taskDefinition.Parameters.GetValue("templateID");
			var project = executingGenerator.ProjectDefinition;
			// the language, platform and template bindings the host chose for this generation cycle
			var preferences = project.GetLastUsedCodeGenerationCyclePreferencesForOutput(CodeGenerationCycleOutputType.SourceCode);
			var store = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore;
			var templateFilename = templateParameter == null ? null : store.GetTemplateBindings(preferences.TemplateBindings)
									.Select(b => b.GetTemplateFileName(templateParameter.Value, preferences.PlatformName, preferences.LanguageName))
									.FirstOrDefault(f => f.Length > 0);
			this.PerformResult = File.Exists(templateFilename);
			if(!this.PerformResult)
			{
				return;
			}
			var templateContents = File.ReadAllText(templateFilename);
			var fileExtension = store.Languages.FindFirstByKey(preferences.LanguageName).FileExtension;
			Directory.CreateDirectory(executingGenerator.DestinationRootFolder);
			foreach(var entity in project.EntityModel.Vertices)
			{
				File.WriteAllText(Path.Combine(executingGenerator.DestinationRootFolder, entity.Name + fileExtension), templateContents);
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets if the last Perform call resulted in success (true) or failure (false)
		/// </summary>
		public bool PerformResult { get; private set; }

		/// <summary>
		/// Gets the generator instance which executed this task
		/// </summary>
		public IGenerator ExecutingGenerator { get; private set; }

		/// <summary>
		/// Gets the task instance which is presently executing
		/// </summary>
		public ITask ActiveTask { get; private set; }

		/// <summary>
		/// Gets/sets the handler for logging output.
		/// </summary>
		public LogLineInApplicationOutputCallBack LogLineHandlerToUse { get; set; }
		#endregion
	}
}
