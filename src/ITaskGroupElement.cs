using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;

namespace SD.EldeRia.Pro.ApplicationCore
{
	public interface ITaskGroupElement : ISupportedAspectsInfo, INotifyAsChanged
	{
		/// <summary>
		/// Performs the action of this instance
		/// </summary>
		/// <param name="executingGenerator">The generator which owns this group element</param>
		/// <param name="parentNode">The parent node to log to.</param>
		/// <returns>true if everything succeeded, false otherwise</returns>
		bool Perform(IGenerator executingGenerator, LogNode parentNode);
		/// <summary>
		/// Clones the current instance. Does a deep copy
		/// </summary>
		/// <returns>A clone of the current instance</returns>
		TaskGroupElement Clone();

		/// <summary>
		/// Gets the type of task group element this instance is
		/// </summary>
		TaskGroupElementType Type { get; }
		/// <summary>
		/// Delegate instance which will contain the address of a method which accepts a log line
		/// </summary>
		LogLineInApplicationOutputCallBack LogLineHandler { get; set; }
		/// <summary>
		/// Gets or sets the name of the task or task group. Not to be used for logging.
		/// </summary>
		string Name { get; set; }
		/// <summary>
		/// Gets the dependencies of this task group element, identified by their target element GUIDs. When one of the dependencies is disabled, this
		/// element will also be disabled. This makes it easy to couple elements together.
		/// </summary>
		List<string> Dependencies { get; }
		/// <summary>
		/// Gets or sets a flag which indicates if all caches and other garbage should be removed with this call.
		/// </summary>
		bool RequiresCleanCache { get; set; }
		/// <summary>
		/// Gets or sets the description of the task or task group, which justifies the usage of that task or task group.
		/// </summary>
		string Description { get; set; }
		/// <summary>
		/// Gets or sets the element's Log node instance, which can be used to log direct messages of low importance to. Doesn't serialize.
		/// </summary>
		LogNode ElementLogNode { get; set; }
		/// <summary>
		/// Gets or sets the display name of this element.
		/// </summary>
		string DisplayName { get; set; }
		/// <summary>
		/// Gets the name to use for logging. 
		/// </summary>
		String NameToUseForLogging { get; }
		/// <summary>
		/// Gets or sets the name of the database as it's defined in the solution's source code generator project settings if any. It's that name which should be used to check with the
		/// source catalog provided to the generator.
		/// </summary>
		string ForSpecificDatabase { get; set; }
	}
}
