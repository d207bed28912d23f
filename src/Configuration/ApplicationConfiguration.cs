using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using System.IO;

using SD.EldeRia.Pro.ApplicationCore.Extensibility;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Wrapper for all configuration used in the application. Contains all configuration read from the app.config (or .exe.config, isn't that 
	/// the same file?) file. This wrapper is needed as configuration settings can be read-only, which makes it impossible to change these later 
	/// on. This object encapsulates all the settings which can change during the lifetime of the program and this object can be changed. Use 
	/// Clone to get a safe copy of the object to work with and when ready calling Save, call IApplicationConfigurationController.SaveConfiguration 
	/// to actually persist the values in this object. The IApplicationConfigurationController can be obtained via CoreController.Instance.
	/// </summary>
	[Serializable()]
	public class ApplicationConfiguration
	{
		#region Class Member Declarations
		private readonly string _databaseDriversRootFolder;
		private readonly string _taskPerformersRootFolder;
		private readonly string _fullPathTaskPerformersRootFolder;
		private readonly string _pluginsRootFolder;
		private readonly string _typeConvertersRootFolder;
		private readonly string _frameworksRootFolder;
		private readonly string _frameworksSharedFolder;
		private readonly string _ddlSqlLanguageName;
		private readonly string _ddlSqlPlatformName;
		private readonly string _ddlSqlFrameworkName;
		private readonly string _updateDDLSqlTemplateGroup;
		private readonly string _createDDLSqlTemplateGroup;
		private readonly string _xsdRootFolder;
		private Dictionary<DesignerEvent, DesignerEventAspect> _designerEventAspects;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="configurationToUse">The configuration to use.</param>
		public ApplicationConfiguration(System.Configuration.Configuration configurationToUse) : this(configurationToUse, Application.StartupPath) { }


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="configurationToUse">The configuration to use.</param>
		/// <param name="startupPath">The path of the executable</param>
		public ApplicationConfiguration(System.Configuration.Configuration configurationToUse, string startupPath)
		{
			BuildDesignerEventAspects();
			// read the settings of the configuration object.
			this.StartupPath = startupPath;
			this._databaseDriversRootFolder = configurationToUse.AppSettings.Settings["databaseDriversRootFolder"].Value;
			this._taskPerformersRootFolder = configurationToUse.AppSettings.Settings["taskPerformersRootFolder"].Value;
			this._pluginsRootFolder = configurationToUse.AppSettings.Settings["pluginsRootFolder"].Value;
			this._fullPathTaskPerformersRootFolder = Path.Combine(@startupPath, @_taskPerformersRootFolder);
			this._typeConvertersRootFolder = configurationToUse.AppSettings.Settings["typeConvertersRootFolder"].Value;
			this._frameworksRootFolder = Path.Combine(startupPath, configurationToUse.AppSettings.Settings["frameworksRootFolder"].Value);
			this._frameworksSharedFolder = Path.Combine(startupPath, configurationToUse.AppSettings.Settings["frameworksSharedFolder"].Value);
			this._xsdRootFolder = Path.Combine(startupPath, configurationToUse.AppSettings.Settings["xsdRootFolder"].Value);
			this._ddlSqlLanguageName = configurationToUse.AppSettings.Settings["DDLSQLLanguageName"].Value;
			this._ddlSqlPlatformName = configurationToUse.AppSettings.Settings["DDLSQLPlatformName"].Value;
			this._ddlSqlFrameworkName = configurationToUse.AppSettings.Settings["DDLSQLFrameworkName"].Value;
			this._updateDDLSqlTemplateGroup = configurationToUse.AppSettings.Settings["updateDDLSQLTemplateGroup"].Value;
			this._createDDLSqlTemplateGroup = configurationToUse.AppSettings.Settings["createDDLSQLTemplateGroup"].Value;
		}


		/// <summary>
		/// Copy CTor, creates a copy of the instance specified.
		/// </summary>
		/// <param name="toCopy">Instance to copy.</param>
		internal ApplicationConfiguration(ApplicationConfiguration toCopy)
		{
			BuildDesignerEventAspects();
			this.StartupPath = toCopy.StartupPath;
			this._databaseDriversRootFolder = toCopy._databaseDriversRootFolder;
			this._taskPerformersRootFolder = toCopy._taskPerformersRootFolder;
			this._pluginsRootFolder = toCopy._pluginsRootFolder;
			this._fullPathTaskPerformersRootFolder = toCopy._fullPathTaskPerformersRootFolder;
			this._typeConvertersRootFolder = toCopy._typeConvertersRootFolder;
			this._frameworksRootFolder = toCopy._frameworksRootFolder;
			this._frameworksSharedFolder = toCopy._frameworksSharedFolder;
			this._xsdRootFolder = toCopy._xsdRootFolder;
			this._ddlSqlLanguageName = toCopy._ddlSqlLanguageName;
			this._ddlSqlPlatformName = toCopy._ddlSqlPlatformName;
			this._ddlSqlFrameworkName = toCopy._ddlSqlFrameworkName;
			this._updateDDLSqlTemplateGroup = toCopy._updateDDLSqlTemplateGroup;
			this._createDDLSqlTemplateGroup = toCopy._createDDLSqlTemplateGroup;
		}


		/// <summary>
		/// Builds the designer event aspects, maps which designer events have which aspects defined. 
		/// </summary>
		private void BuildDesignerEventAspects()
		{
			int[] designerEventValues = (int[])Enum.GetValues(typeof(DesignerEvent));
			_designerEventAspects = new Dictionary<DesignerEvent, DesignerEventAspect>();
			DesignerEventAspect deAspect;
			foreach(int designerEventValue in designerEventValues)
			{
				deAspect = new DesignerEventAspect((DesignerEvent)designerEventValue);
				switch((DesignerEvent)designerEventValue)
				{
					case DesignerEvent.ProjectAfterLoad:
					case DesignerEvent.ProjectBeforeSave:
					case DesignerEvent.ProjectAfterSave:
					case DesignerEvent.ProjectBeforeClose:
					case DesignerEvent.ProjectAfterClose:
						deAspect.TargetTypes = PluginTargetType.Project;
						break;
					case DesignerEvent.EntitiesAfterAdd:
					case DesignerEvent.EntityBeforeAdd:
					case DesignerEvent.EntityAfterAdd:
					case DesignerEvent.EntityBeforeDelete:
					case DesignerEvent.EntityAfterDelete:
						deAspect.TargetTypes = PluginTargetType.Entity;
						break;
					case DesignerEvent.TypedViewsAfterAdd:
					case DesignerEvent.TypedViewBeforeAdd:
					case DesignerEvent.TypedViewAfterAdd:
					case DesignerEvent.TypedViewBeforeDelete:
					case DesignerEvent.TypedViewAfterDelete:
					case DesignerEvent.TypedListBeforeAdd:
					case DesignerEvent.TypedListAfterAdd:
					case DesignerEvent.TypedListBeforeDelete:
					case DesignerEvent.TypedListAfterDelete:
						deAspect.TargetTypes = PluginTargetType.TypedList;
						break;
					case DesignerEvent.SPCallsAfterAdd:
					case DesignerEvent.SPCallBeforeAdd:
					case DesignerEvent.SPCallAfterAdd:
					case DesignerEvent.SPCallBeforeDelete:
					case DesignerEvent.SPCallAfterDelete:
						deAspect.TargetTypes = PluginTargetType.SPCall;
						break;
					case DesignerEvent.TvfCallsAfterAdd:
					case DesignerEvent.TvfCallBeforeAdd:
					case DesignerEvent.TvfCallAfterAdd:
					case DesignerEvent.TvfCallBeforeDelete:
					case DesignerEvent.TvfCallAfterDelete:
						deAspect.TargetTypes = PluginTargetType.TvfCall;
						break;
					case DesignerEvent.ValueTypeBeforeAdd:
					case DesignerEvent.ValueTypeAfterAdd:
					case DesignerEvent.ValueTypeBeforeDelete:
					case DesignerEvent.ValueTypeAfterDelete:
						deAspect.TargetTypes = PluginTargetType.Entity;
						break;
					case DesignerEvent.CatalogsBeforeRefresh:
					case DesignerEvent.CatalogsAfterRefresh:
						deAspect.TargetTypes = PluginTargetType.Project;
						break;
					case DesignerEvent.CodeGenerationBeforeStart:
					case DesignerEvent.CodeGenerationAfterStart:
					case DesignerEvent.CodeGenerationAfterFinish:
					case DesignerEvent.ProjectValidationBeforeStart:
					case DesignerEvent.ProjectValidationAfterFinish:
					case DesignerEvent.MetaDataAdjustmentBeforeStart:
					case DesignerEvent.MetaDataAdjustmentAfterFinish:
						deAspect.TargetTypes = PluginTargetType.Project;
						break;
					case DesignerEvent.NamePluralToSingularConversion:
					case DesignerEvent.NameSingularToPluralConversion:
						deAspect.SinglePlugin = true;
						deAspect.TargetTypes = PluginTargetType.Object;
						break;
				}
				_designerEventAspects.Add((DesignerEvent)designerEventValue, deAspect);
			}
		}

		/// <summary>
		/// Clones this instance, by using our internal CTor. Public access method, use it to get a copy of this instance.
		/// </summary>
		/// <returns>a cloned instance.</returns>
		public ApplicationConfiguration Clone()
		{
			return new ApplicationConfiguration(this);
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the database drivers root folder.
		/// </summary>
		public string DatabaseDriversRootFolder
		{
			get	{ return _databaseDriversRootFolder; }
		}

		/// <summary>
		/// Gets the task performers root folder.
		/// </summary>
		public string TaskPerformersRootFolder
		{
			get	{ return _taskPerformersRootFolder; }
		}

		/// <summary>
		/// Gets the full path task performers root folder.
		/// </summary>
		public string FullPathTaskPerformersRootFolder
		{
			get	{ return _fullPathTaskPerformersRootFolder; }
		}

		/// <summary>
		/// Gets the plugins root folder.
		/// </summary>
		public string PluginsRootFolder
		{
			get	{ return _pluginsRootFolder; }
		}

		/// <summary>
		/// Gets the configured frameworks root folder.
		/// </summary>
		public string FrameworksRootFolder
		{
			get	{ return _frameworksRootFolder; }
		}

		/// <summary>
		/// Gets the configured xsd root folder.
		/// </summary>
		public string XsdRootFolder
		{
			get	{ return _xsdRootFolder; }
		}

		/// <summary>
		/// Gets the configured frameworks shared folder.
		/// </summary>
		public string FrameworksSharedFolder
		{
			get	{ return _frameworksSharedFolder; }
		}

		/// <summary>
		/// Gets the type converters root folder.
		/// </summary>
		public string TypeConvertersRootFolder
		{
			get	{ return _typeConvertersRootFolder; }
		}

		/// <summary>
		/// Gets the designer event aspects.
		/// </summary>
		public Dictionary<DesignerEvent, DesignerEventAspect> DesignerEventAspects
		{
			get { return _designerEventAspects; }
		}

		/// <summary>
		/// Gets the startup path for the designer.
		/// </summary>
		public string StartupPath { get; private set; }

		/// <summary>
		/// Language used in settings for the DDL SQL templates.
		/// </summary>
		public string DDLSQLLanguageName
		{
			get	{ return _ddlSqlLanguageName; }
		}

		/// <summary>
		/// Platform name used for lookup of DDL SQL templates
		/// </summary>
		public string DDLSQLPlatformName
		{
			get	{ return _ddlSqlPlatformName; }
		}

		/// <summary>
		/// Framework name used for lookup of DDL SQL templates
		/// </summary>
		public string DDLSQLFrameworkName
		{
			get	{ return _ddlSqlFrameworkName; }
		}

		/// <summary>
		/// the template group used for update DDL SQL templates lookups.
		/// </summary>
		public string UpdateDDLSQLTemplateGroup
		{
			get	{ return _updateDDLSqlTemplateGroup; }
		}

		/// <summary>
		/// the template group used for create DDL SQL templates lookups.
		/// </summary>
		public string CreateDDLSQLTemplateGroup
		{
			get	{ return _createDDLSqlTemplateGroup; }
		}
		#endregion
	}
}
