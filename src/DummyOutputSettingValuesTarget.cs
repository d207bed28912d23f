using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Class which functions as an IOutputSettingValuesTarget, target
	/// </summary>
	public class DummyOutputSettingValuesTarget : IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private readonly string _description;
		private readonly OutputSettingValuesContainer _outputSettingValues;
		#endregion


		/// <summary>CTor</summary>
		/// <param name="description">The target name.</param>
		/// <param name="outputSettingValues">The output setting values.</param>
		public DummyOutputSettingValuesTarget(string description, OutputSettingValuesContainer outputSettingValues)
		{
			ArgumentVerifier.CantBeNull(outputSettingValues, "outputSettingValues");
			_outputSettingValues = outputSettingValues;
			_description = description ?? string.Empty;
		}


		/// <summary>
		/// Gets the additional interfaces attribute the target wants to have
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>ienumerable with additional interfaces values. If output is empty, the attibute 'name' isn't generated. If
		/// the attibute value contains a comma ',' the value is split on the comma.</returns>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			return new List<string>();
		}


		/// <summary>
		/// Gets the additional namespaces attribute the target wants to have.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>ienumerable with additional namespaces values. If output is empty, the attibute 'name' isn't generated. If
		/// the attibute value contains a comma ',' the value is split on the comma.</returns>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			return new List<string>();
		}


		/// <summary>
		/// Gets the attributes the target wants to have.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>ienumerable with attribute values. If output is empty, the attibute 'name' isn't generated. If
		/// the attibute value contains a comma ',' the value is split on the comma.</returns>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			return new List<string>();
		}


		/// <summary>Get the resolved real value for a string setting with macros resolved, if present. Make sure the value is resolved for macros too.
		/// This method always returns empty string.</summary>
		/// <param name="settingName">Name of the setting to get the real string value for.</param>
		/// <param name="currentProject">The current project, used for project dependent macro's.</param>
		/// <returns>Empty string.</returns>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			return string.Empty;
		}


		/// <summary>
		/// Gets the type of the target element to determine the scope of possible settings needed by a framework
		/// </summary>
		/// <value>The type of the target element.</value>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get { return _outputSettingValues.ForTargetElementType; }
		}


		/// <summary>
		/// Gets the output setting values so these can be saved.
		/// </summary>
		/// <value>The output setting values.</value>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get { return _outputSettingValues; }
		}


		/// <summary>
		/// Gets a descriptive name of the target, e.g. "Type SD.EldeRiaPro.Entity.CustomerEntity".
		/// The name is used in report messages and can be set by the caller.
		/// </summary>
		/// <value>The name of the target.</value>
		public string TargetName
		{
			get { return _description; }
		}
	}
}
