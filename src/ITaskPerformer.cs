using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace SD.EldeRia.Pro.ApplicationCore
{
	public interface ITaskPerformer
	{
		/// <summary>
		/// Perform the task using the task definition
		/// </summary>
		/// <param name="executingGenerator">The generator which is calling this taskperformer</param>
		/// <param name="taskDefinition">The definition of the task to run.</param>
		void Perform(IGenerator executingGenerator, ITask taskDefinition);

		/// <summary>
		/// Perform the task using the task definition with the given parameters, extended on top of parameters from the definition.
		/// </summary>
		/// <param name="executingGenerator">The generator which is calling this taskperformer</param>
		/// <param name="taskDefinition">The definition of the task to run.</param>
		/// <param name="parameters">The parameters to add to the task definition's parameters.</param>
		void Perform(IGenerator executingGenerator, ITask taskDefinition, Dictionary<string, TaskParameter> parameters);
		
		/// <summary>
		/// Gets if the last Perform call resulted in success (true) or failure (false)
		/// </summary>
		bool PerformResult { get; }
		/// <summary>
		/// Gets the generator instance which executed this task
		/// </summary>
		IGenerator ExecutingGenerator { get; }
		/// <summary>
		/// Gets the task instance which is presently executing
		/// </summary>
		ITask ActiveTask { get; }
		/// <summary>
		/// Gets/sets the handler for logging output. By default this handler is created by the framework, but it can be replaced by a task's task performer.
		/// </summary>
		LogLineInApplicationOutputCallBack LogLineHandlerToUse { get; set; }
	}
}
