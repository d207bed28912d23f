using System.Collections.Generic;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.ApplicationCore
{
	public interface ITaskGroup : ITaskGroupElement, ISupportedAspectsInfo, INotifyAsChanged, System.Collections.IEnumerable
	{
		/// <summary>
		/// Gets the number of tasks in this group, discarding any subgroups
		/// </summary>
		/// <returns></returns>
		int GetNumberOfTasks();
		/// <summary>
		/// Calls LoadTaskPerformerAssemblies for each task. The assemblies are loaded once, subsequent calls for the same assembly will not reload that assembly.
		/// </summary>
		/// <param name="executingGenerator"></param>
		void LoadTaskPerformerAssemblies(IGenerator executingGenerator);
		/// <summary>
		/// Returns the number of steps to perform. Used to approximate a progress for a primary task.
		/// </summary>
		/// <param name="executingGenerator"></param>
		/// <returns></returns>
		int GetNumberOfStepsToPerform(IGenerator executingGenerator);
		/// <summary>
		/// Gets the task group element instance on the specified index.
		/// </summary>
		ITaskGroupElement this[int index] { get; }
		/// <summary>
		/// Gets the number of task group elements.
		/// </summary>
		int Count { get; }
	}
}
