using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Interfaces
{
	/// <summary>
	/// Interface which interfaces access to a set of OutputSettingValues elements grouped by a containerelement. Using
	/// this interface it's possible to setup a setting repository which caches the loaded values.
	/// </summary>
	public interface IOutputSettingValuesTarget
	{
		/// <summary>
		/// Gets any additional interfaces to the class, from any applied OutputSettingValues elements
		/// </summary>
		/// <param name="containingProject">containing project, which is used to resolve the rule expression to see if the setting is relevant</param>
		/// <returns>IEnumerable list with any additional interfaces, or empty list if there aren't any.</returns>
		IEnumerable<string> GetAdditionalInterfaces(Project containingProject);

		/// <summary>
		/// Gets any additional namespaces to the class, from any applied OutputSettingValues elements
		/// </summary>
		/// <param name="containingProject">containing project, which is used to resolve the rule expression to see if the setting is relevant</param>
		/// <returns>IEnumerable list with any additional namespaces, or empty list if there aren't any.</returns>
		IEnumerable<string> GetAdditionalNamespaces(Project containingProject);
		
		/// <summary>
		/// Gets any attributes which are applicable to the target element from any applied OutputSettingValues elements
		/// </summary>
		/// <param name="containingProject">containing project, which is used to resolve the rule expression to see if the setting is relevant</param>
		/// <returns>IEnumerable list with any attributes, or empty list if there aren't any.</returns>
		IEnumerable<string> GetAttributes(Project containingProject);

		/// <summary>
		/// Resolves the string setting with the given setting name, found in the object this OutputSettingValuesTarget instance is assigned to. 
		/// </summary>
		/// <param name="settingName">Name of the setting as specified in FrameworkSettingTargetElementType enum type.</param>
		/// <param name="currentProject">Project which is used to retrieve macro values and resolve the macro's.</param>
		/// <returns>The setting value, with all macro's which could be resolved resolved, which remains string.Empty if the value couldn't be found.</returns>
		string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject);

		/// <summary>
		/// Gets the target element type.
		/// </summary>
		FrameworkSettingTargetElementType TargetElementType { get; }

		/// <summary>
		/// Gets the OutputSettingsValues container instance
		/// </summary>
		OutputSettingValuesContainer OutputSettingValues { get; }
		
		/// <summary>
		/// The name of the element targeted
		/// </summary>
		string TargetName { get; }
	}


}
