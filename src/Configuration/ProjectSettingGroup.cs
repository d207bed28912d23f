using System.Collections.Generic;
using System.Windows.Forms;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Abstract base class for a project setting group. One group contains properties of the same context and has its own UI to edit it, a subclass of PageControlBase. 
	/// </summary>
	public abstract class ProjectSettingGroup
	{
		#region Class Member Declarations
		private PropertyBagProvider _propertyBagProvider;
		#endregion

		/// <summary>
		/// CTor. 
		/// </summary>
		/// <param name="groupName">Name of the group as it should appear in the settings dialog</param>
		/// <param name="currentProject">The current project instance.</param>
		/// <param name="propertiesClone">Cloned properties copy for the project.</param>
		protected ProjectSettingGroup(string groupName, Project currentProject, ProjectProperties propertiesClone)
		{
			ArgumentVerifier.CantBeNull(currentProject, "currentProject");
			ArgumentVerifier.CantBeNull(propertiesClone, "propertiesClone");
			this.GroupName = groupName;
			this.CurrentProject = currentProject;
			this.PropertiesClone = propertiesClone;
			_propertyBagProvider = new PropertyBagProvider(this.PropertiesClone);
		}

		/// <summary>
		/// Gets the edit control to be used to edit the properties. This has to be cached as the cache is used to call Finish() on on SettingsChanged. 
		/// </summary>
		public abstract Control GetEditControl();

		/// <summary>
		/// Called when the settings are saved on the project, in case the group requires the chance to save more data than simply in its own clone, by default
		/// it does nothing.
		/// </summary>
		public virtual void FinalizeSettingChanges()
		{
			// no-op
		}

		#region methods

		protected PropertyBag CreatePropertyBagOnCloneForProperties(HashSet<string> propertyNames)
		{
			return _propertyBagProvider.CreatePropertyBag(propertyNames);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the object containing all optional properties. Not necessarily the same as what has been set on the CurrentProject instance, as the dialog supports cancel. 
		/// </summary>
		protected ProjectProperties PropertiesClone
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The current project
		/// </summary>
		protected Project CurrentProject
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the name of the group. This name will appear literally in the dialog. 
		/// </summary>
		public string GroupName
		{
			get;
			private set;
		}


		/// <summary>
		/// True if the edit control provided by GetEditControl() is to be embedded in a GroupBox with GroupName as its title, false if the control will be embedded as-is.
		/// Should return false if the control already has a group box in it.
		/// </summary>
		public virtual bool EmbedEditorInGroupBox
		{
			get { return true; }
		}
		#endregion
	}
}
