using System;
using System.Collections.Generic;
using System.Linq;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace SD.EldeRia.Pro.ApplicationCore
{
	public interface ITask : ITaskGroupElement, ISupportedAspectsInfo, INotifyAsChanged
	{
		void LoadTaskPerformerAssembly(string fullTaskPerformersPath, string additionalTaskPerformersPath);

		/// <summary>
		/// Gets / Sets the assembly filename to be used to execute the task
		/// </summary>
		string AssemblyFilename { get; set; }

		/// <summary>
		/// Gets / Sets the task performer class of the ITaskPerformer interface
		/// </summary>
		String TaskPerformerClass { get; set; }
		
		/// <summary>
		/// Gets the dictionary with parameters. Each key represents a parameter key in the form '[name]:[probably type]'. The value
		/// is the value of the parameter, as loaded from the generator project.
		/// </summary>
		Dictionary<string, TaskParameter> Parameters { get; }
		/// <summary>
		/// Gets / Sets the taskperformer instance for this task. You can't set this instance yourself, use LoadTaskPerformerAssembly instead.
		/// </summary>
		ITaskPerformer Performer { get; set; }
	}
}
