using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Code generator which executes task groups and tasks.
	/// </summary>
	public interface IGenerator
	{
		/// <summary>Pushes the current element sets onto the stack.</summary>
		void PushElementSets();
		/// <summary>Pops the element sets from the stack.</summary>
		void PopElementSets();
		/// <summary>Narrows the element sets by the rule specified.</summary>
		void ApplyElementSelectionRule(ElementSelectionRule rule);
		/// <summary>Pushes a new destination root folder.</summary>
		void PushNewDestinationRootFolder(string folder);
		/// <summary>Pops the destination root folder.</summary>
		void PopDestinationRootFolder();
		/// <summary>Pushes a new root namespace.</summary>
		void PushNewRootNamespaceToUse(string rootNamespace);
		/// <summary>Pops the root namespace.</summary>
		void PopRootNamespaceToUse();
		/// <summary>Gets the short name of the driver with DriverID.</summary>
		string GetDriverShortNameForDriverID();
		/// <summary>Gets the short name of the database of the driver with DriverID.</summary>
		string GetDatabaseShortNameForDriverID();

		/// <summary>Gets or sets the ID of the driver generated for.</summary>
		string DriverID { get; set; }
		/// <summary>Gets the project generated.</summary>
		Project ProjectDefinition { get; }
		/// <summary>Gets the application configuration.</summary>
		ApplicationConfiguration ConfigurationSettings { get; }
		/// <summary>Gets the current destination root folder.</summary>
		string DestinationRootFolder { get; }
		/// <summary>Gets the current root namespace.</summary>
		string RootNamespaceToUse { get; }
		/// <summary>Gets the cache shared by the tasks.</summary>
		Dictionary<string, object> TaskCache { get; }
		/// <summary>Gets the handler to initialize sub-task progress with a number of steps.</summary>
		Action<int> SubTaskProgressInitHandler { get; }
		/// <summary>Gets the handler to signal a sub-task start.</summary>
		Action<string> SubTaskProgressTaskStartHandler { get; }
		/// <summary>Gets the handler to signal a sub-task completion.</summary>
		Action SubTaskProgressTaskCompletedHandler { get; }
		/// <summary>Gets the handler to signal a task completion.</summary>
		Action TaskProgressTaskCompletedHandler { get; }
	}
}
