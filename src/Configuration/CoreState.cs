using System;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Licensing;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
    /// <summary>
    /// Class for holding the state of our core. This is the entire application state for quite some time.
    /// </summary>
    public class CoreState
	{
		#region Class Member Declarations
		private ApplicationConfiguration _configurationSettings;
		private ApplicationConfiguration _configurationsCopyForPluginRun;
		private readonly DatabaseDriverStore _driverStore;
		private readonly PluginStore _pluginStore;
		private readonly ImporterStore _importerStore;
		private readonly TypeConverterStore _typeConverterStore;
		private readonly CodeGenerationMetaDataStore _codeGenerationMetaDataStore;
		private string _applicationStartupPath;
		private string _signedLicenseXml;
		private LicenseInfo _loadedLicenseInfo;
		private DateTime _nullDate;

		#endregion


		/// <summary>CTor. For requests of a new command queue stack</summary>
		public CoreState() : this(Guid.NewGuid())
		{
		}


		/// <summary>CTor. For requests of the command queue stack related to the specified </summary>
		/// <param name="commandStackId"></param>
		public CoreState(Guid commandStackId)
		{
			_driverStore = new DatabaseDriverStore();
			_pluginStore = new PluginStore();
			_importerStore = new ImporterStore();
			_typeConverterStore = new TypeConverterStore();
			_codeGenerationMetaDataStore = new CodeGenerationMetaDataStore();
			this.CommandQueueStackId = commandStackId;
			_signedLicenseXml = string.Empty;
			_loadedLicenseInfo = null;
		}


		/// <summary>Initializes the state structures with the passed in data or default values</summary>
		/// <param name="applicationRootFolder">Root folder of the application</param>
		/// <param name="messageReporterFunc">function to report normal messages to the user</param>
		/// <param name="errorReporterFunc">function to report error messages to the user</param>
		/// <param name="noLicenseFoundReporterFunc">function to report that no license was found</param>
		public void Initialize(string applicationRootFolder, Action<string, string> messageReporterFunc, Action<string, string> errorReporterFunc, Action<string, string> noLicenseFoundReporterFunc)
		{
			if(string.IsNullOrEmpty(applicationRootFolder))
			{
				throw new ArgumentNullException("applicationRootFolder");
			}
			_applicationStartupPath = applicationRootFolder;
			SetNullDate();
			LoadAndVerifyLicense(messageReporterFunc, errorReporterFunc, noLicenseFoundReporterFunc);
		}


		/// <summary>Gets all external types known in the system, which are available to the designer and the generated code.</summary>
		public List<ExternalTypeDescriptor> GetExternalTypesAvailableInSystem()
		{
			List<ExternalTypeDescriptor> toReturn = new List<ExternalTypeDescriptor>();
			toReturn.AddRange(this.LoadedDriverStore.GetExternalTypeDescriptorsForLoadedDrivers());
			toReturn.AddRange(_importerStore.GetExternalTypeDescriptorsForLoadedImporters());
			toReturn.AddRange(_pluginStore.GetExternalTypeDescriptorsForLoadedPlugins());
			toReturn.AddRange(_typeConverterStore.GetExternalTypeDescriptorsForLoadedTypeConverters());

			return toReturn;
		}


		/// <summary>
		/// Loads the objects and configuration settings this core object was started with. When it returns,
		/// the object will be fully initialized. Initialize has to be called prior to this call.
		/// </summary>
		public void LoadObjectsAndConfigData()
		{
			//load driver files
			_driverStore.LoadDatabaseDriverDefinitions(Path.Combine(_applicationStartupPath, _configurationSettings.DatabaseDriversRootFolder));
			_driverStore.LoadDriverInstances();

			var pluginRootPath = Path.Combine(_applicationStartupPath, _configurationSettings.PluginsRootFolder);

			//load plugins
			_pluginStore.ProbePlugins(pluginRootPath);

			//load importers
			_importerStore.ProbeImporters(pluginRootPath);

			//load type converters and data type imports
			_typeConverterStore.ProbeTypeConvertersAndTypeImports(Path.Combine(_applicationStartupPath,
				_configurationSettings.TypeConvertersRootFolder));

			SignalLiteToUser();
		}


		/// <summary>Loads the Xsd schemas. These are used in templates (that's why they're defined here)</summary>
		/// <param name="preferences">Current user preferences, if applicable, otherwise null.</param>
		public void LoadXsdSchemas(UserConfiguration preferences)
		{
			_codeGenerationMetaDataStore.LoadXsdFiles(ConfigurationSettings.XsdRootFolder, preferences != null ? preferences.VsNetXsdFolder : string.Empty);
		}


		/// <summary>
		/// Refreshes all code generation metadata from disk, including the code frameworks, the templates, etc. Use
		/// this method to reload all code generation info from disk.
		/// Note that the tasks and presets aren't part of the metadata, so they're not reloaded.
		/// </summary>
		/// <param name="preferences">The preferences to use during refreshing.</param>
		/// <param name="project">The project to use during refreshing.</param>
		public void RefreshCodeGenerationMetaData(UserConfiguration preferences, Project project)
		{
			RefreshCodeGenerationMetaData(preferences != null ? preferences.AdditionalTasksFolder : string.Empty, project != null ? project.AdditionalTasksFolderFullPath : string.Empty,
										  preferences != null ? preferences.AdditionalTemplatesFolder : string.Empty, project != null ? project.AdditionalTemplatesFolderFullPath : string.Empty);
		}


		/// <summary>
		/// Refreshes all code generation metadata from disk, including the code frameworks, the templates, etc. Use
		/// this method to reload all code generation info from disk.
		/// Note that the tasks and presets aren't part of the metadata, so they're not reloaded.
		/// </summary>
		/// <param name="additionalTasksFolderPreferences">The preferences additional tasks folder to use during refreshing.</param>
		/// <param name="additionalTasksFolderProject">The project additional tasks folder to use during refreshing.</param>
		/// <param name="additionalTemplatesFolderPreferences">The preferences additional templates folder to use during refreshing.</param>
		/// <param name="additionalTemplatesFolderProject">The project additional templates folder to use during refreshing.</param>
		public void RefreshCodeGenerationMetaData(string additionalTasksFolderPreferences, string additionalTasksFolderProject,
												  string additionalTemplatesFolderPreferences, string additionalTemplatesFolderProject)
		{
			this.LoadedCodeGenerationMetaDataStore.Reset();

			// prevent all this activity to be recorded as undoable actions.
			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
			bool originalRaiseEventsSetting = CommandQueueManagerSingleton.GetInstance().RaiseEvents;
			CommandQueueManagerSingleton.GetInstance().RaiseEvents = false;
			try
			{
			// first load the platform data, so codeframeworks can use late lookup to find a platform.
			this.LoadedCodeGenerationMetaDataStore.LoadFrameworkDefinitions(ConfigurationSettings.FrameworksRootFolder);

			this.LoadedCodeGenerationMetaDataStore.LoadPlatformDefinitions(ConfigurationSettings.FrameworksSharedFolder,
														   new string[] { additionalTasksFolderPreferences, additionalTasksFolderProject });

			// templates now, as they're required by the framework definitions. The properties files will be loaded later on.
			this.LoadedCodeGenerationMetaDataStore.LoadLanguageDefinitions(ConfigurationSettings.FrameworksSharedFolder,
														   new string[] { additionalTemplatesFolderPreferences, additionalTemplatesFolderProject });

			this.LoadedCodeGenerationMetaDataStore.LoadFrameworksSettingDefinitions(ConfigurationSettings.FrameworksRootFolder, ConfigurationSettings.FrameworksSharedFolder,
																   new string[] { additionalTemplatesFolderPreferences, additionalTemplatesFolderProject });

			this.LoadedCodeGenerationMetaDataStore.LoadTemplateGroupDefinitions(ConfigurationSettings.FrameworksSharedFolder,
																   new string[] { additionalTemplatesFolderPreferences, additionalTemplatesFolderProject });

			this.LoadedCodeGenerationMetaDataStore.LoadTemplateBindingDefinitions(ConfigurationSettings.FrameworksSharedFolder,
																				  additionalTemplatesFolderPreferences, additionalTemplatesFolderProject);
			}
			finally
			{
				// restore raising events
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = originalRaiseEventsSetting;
				CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			}
			this.LoadedCodeGenerationMetaDataStore.RefreshCompleted();
		}


		/// <summary>Loads the additional presets and tasks. These are loaded from two folders, the preferences and the project, so
		/// these folders have to be set. Otherwise no tasks and presets are loaded.</summary>
		/// <param name="preferences">User preferences</param>
		/// <param name="project">Project</param>
		public void LoadTasksAndPresets(UserConfiguration preferences, Project project)
		{
			string pathPrefs = preferences != null ? preferences.AdditionalTasksFolder : string.Empty;
			string pathProject = project != null ? project.AdditionalTasksFolderFullPath : string.Empty;

			this.LoadedCodeGenerationMetaDataStore.LoadPresets(new[] { pathPrefs, pathProject });
			this.LoadedCodeGenerationMetaDataStore.LoadTasks(new[] { pathPrefs, pathProject });
		}

		
		/// <summary>Resets all loaded driver instances</summary>
		public void ResetAllLoadedDriverInstances()
		{
			_driverStore.ResetAllLoadedDriverInstances();
		}


		/// <summary>
		/// Retrieves a driver instance from the cache. If it isn't there, null is returned
		/// </summary>
		/// <param name="driverID">the driver id of the driver to find</param>
		/// <param name="reset">If set to true, the driver will be reset prior to further use</param>
		/// <returns>the driver instance or null if not found</returns>
		public SD.EldeRia.Pro.DBDriverCore.DBDriverBase GetDriverInstanceFromCache(string driverID, bool reset)
		{
			SD.EldeRia.Pro.DBDriverCore.DBDriverBase toReturn = _driverStore.GetValue(driverID);
			if(toReturn!=null)
			{
				if(reset)
				{
					toReturn.Reset();
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the driver configuration from cache. Null if not found
		/// </summary>
		/// <param name="driverID">the driver id of the driver's configuration to get</param>
		/// <returns>the driver configuration or null if not found</returns>
		public DatabaseDriverConfiguration GetDriverConfigurationFromCache(string driverID)
		{
			return this.LoadedDriverStore.DatabaseDriverDefinitions.GetValue(driverID);
		}


		/// <summary>
		/// Reverifies the license. The license is supposed to have been loaded already. This is used in single instance mode
		/// when a main form is loaded and the license file has changed based on a different file loaded. Even if the license
		/// passes date and frequency checks, the information of the to-be-reloaded file must be verified as file checks are enforced.
		/// </summary>
		/// <param name="messageReporterFunc">function to report normal messages to the user</param>
		/// <param name="errorReporterFunc">function to report error messages to the user</param>
		/// <param name="noLicenseFoundReporterFunc">function to report that no license was found</param>
		/// <returns>true if license is reverified, false otherwise.</returns>
		internal bool ReVerifyLicense(Action<string, string> messageReporterFunc, Action<string, string> errorReporterFunc, Action<string, string> noLicenseFoundReporterFunc)
		{
			_loadedLicenseInfo = LicenseVerifier.Verify(_signedLicenseXml, messageReporterFunc, errorReporterFunc, noLicenseFoundReporterFunc, _nullDate);
			return _loadedLicenseInfo != null;
		}


		/// <summary>
		/// Gets the time left description of the license
		/// </summary>
		/// <returns></returns>
		internal string GetTimeLeftDescription()
		{
			if(_loadedLicenseInfo.Expires)
			{
				return string.Format(" ({0} day(s) left in {1} period)", (_loadedLicenseInfo.ExpirationDate - DateTime.Today).Days, _loadedLicenseInfo.TypeOfLicense.ToString().ToLowerInvariant());
			}
			return string.Empty;
		}


		/// <summary>
		/// Determines whether this instance is trial license.
		/// </summary>
		/// <returns>True if it's a trial licenes, false otherwise.</returns>
		internal bool IsTrialLicense()
		{
			return (_loadedLicenseInfo.TypeOfLicense == LicenseType.Trial);
		}


		/// <summary>Determines whether this instance uses a Lite license</summary>
		/// <returns>True if it's a lite license, false otherwise.</returns>
		internal bool IsLiteLicense()
		{
			return (_loadedLicenseInfo.TypeOfLicense == LicenseType.Lite);
		}


		/// <summary>
		/// Optimizes the entity model to be conform with the license: if it's a lite license, it'll remove items from the model
		/// so it'll fit within the license's constraints.
		/// </summary>
		/// <param name="toOptimize">To optimize.</param>
		internal void OptimizeModel(Project toOptimize)
		{
			switch(_loadedLicenseInfo.TypeOfLicense)
			{
				case LicenseType.Trial:
				case LicenseType.Beta:
				case LicenseType.Normal:
					// no Lite license, so no optimization is needed as no restrictions are enforced.
					return;
				default:
					if(toOptimize == null || toOptimize.EntityModel.VertexCount <= 8)
					{
						return;
					}
					// Lite. Remove all entities from index 8 until the end
					List<EntityDefinition> entitiesToRemove = new List<EntityDefinition>();
					List<EntityDefinition> entitiesToCheck = toOptimize.EntityModel.Vertices.ToList();
					for(int i = 8; i < entitiesToCheck.Count; i++)
					{
						entitiesToRemove.Add(entitiesToCheck[i]);
					}
					foreach(var entityToRemove in entitiesToRemove)
					{
						toOptimize.RemoveEntityDefinition(entityToRemove);
					}
					break;
			}
		}


		/// <summary>Creates the configurations copy for plugin run.</summary>
		private void CreateConfigurationsCopyForPluginRun()
		{
			_configurationsCopyForPluginRun = _configurationSettings.Clone();
		}


		/// <summary>
        /// Sets the Null Date, used in license verification, if it isn't already set
        /// </summary>
        private void SetNullDate()
        {
	        // store the nullDate file in the applicationdata folder. If it can't be created, it's fatal
	        string sharedApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EldeRia Pro");
	        if(!Directory.Exists(sharedApplicationDataPath))
	        {
		        Directory.CreateDirectory(sharedApplicationDataPath);
	        }

	        var nullDateFilePath = Path.Combine(sharedApplicationDataPath, ApplicationConstants.UsageStatsFileName);

	        _nullDate = File.Exists(nullDateFilePath) ? File.GetLastWriteTimeUtc(nullDateFilePath) : DateTime.MinValue;
        }


        /// <summary>
        /// Loads the license and verifies it. If the license can't be read or is incorrect, this method signals these issues to the user
        /// and makes the application stop short. If it completes, the license is set as well as the _signedLicenseXml.
        /// </summary>
        private void LoadAndVerifyLicense(Action<string, string> messageReporterFunc, Action<string, string> errorReporterFunc, Action<string, string> noLicenseFoundReporterFunc)
        {
            var ownMyDocumentsPath = ApplicationUtils.GetOwnMyDocumentsLocatedDataFolder();

            var files = Directory.GetFiles(_applicationStartupPath, ApplicationConstants.LicenseFilename)
                                    .Union(string.IsNullOrEmpty(ownMyDocumentsPath) ? new string[0] : Directory.GetFiles(ownMyDocumentsPath, ApplicationConstants.LicenseFilename))
                                    .ToArray();
            _signedLicenseXml = string.Empty;
            _loadedLicenseInfo = null;
			if(files.Length <= 0)
            {
                noLicenseFoundReporterFunc("No license files found. Please install your EldeRia Pro license file in the application's folder " +
                     "or in 'My Documents\\EldeRia Pro' and restart EldeRiaPro.exe. If you downloaded the trial version, be sure to request a trial license. " +
                     "You can request one on the EldeRia Pro website or by clicking the 'Request Trial License' button below.", "No license file found");
                return;
            }

			if(_nullDate == DateTime.MinValue)
	        {
				_nullDate = File.GetLastAccessTimeUtc(files[0]);
	        }
            System.Xml.XmlDocument licenseDocument = new System.Xml.XmlDocument();
            try
            {
                licenseDocument.PreserveWhitespace = true;
                licenseDocument.XmlResolver = null;
                licenseDocument.Load(files[0]);
            }
            catch(System.Xml.XmlException xmlEx)
            {
                errorReporterFunc("The license file '" + files[0] + "' could not be loaded due to an XML error: " + 
                    Environment.NewLine + Environment.NewLine + xmlEx.Message + Environment.NewLine + Environment.NewLine +
                    "Application could not start.", "Fatal error.");
                return;
            }
            catch(Exception ex)
            {
                errorReporterFunc("The license file '" + files[0] + "' could not be loaded due to the following error: " + 
                    Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine +
                    "Application could not start.", "Fatal error.");
                return;
            }
            _signedLicenseXml = licenseDocument.OuterXml;
            if(_signedLicenseXml.Trim().Length <= 0)
            {
                errorReporterFunc("The license file '" + files[0] + "' is empty. Application could not start", "Fatal error");
                return;
            }

            _loadedLicenseInfo = LicenseVerifier.Verify(_signedLicenseXml, messageReporterFunc, errorReporterFunc, noLicenseFoundReporterFunc, _nullDate);
			
			if(_loadedLicenseInfo == null)
			{
                // record in stats file.
				var sharedApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EldeRia Pro");
				if(!Directory.Exists(sharedApplicationDataPath))
				{
					Directory.CreateDirectory(sharedApplicationDataPath);
				}

				var statsFile = Path.Combine(sharedApplicationDataPath, ApplicationConstants.UsageStatsFileName);

				if(File.Exists(statsFile))
				{
					File.SetLastWriteTimeUtc(statsFile, DateTime.Now.ToUniversalTime());
				}
				else
				{
					File.WriteAllText(statsFile, " ");
				}
			}
        }


		/// <summary>
		/// Gets the model validator to use, based on the retrieved license. If there is no such license,
		/// the model validator will check every model and return false, disallowing the model to be entered.
		/// </summary>
		/// <returns></returns>
		internal Func<Project, bool> GetModelValidator()
		{
			Func<Project, bool> toReturn;
			switch(_loadedLicenseInfo.TypeOfLicense)
			{
				case LicenseType.Trial:
				case LicenseType.Beta:
				case LicenseType.Normal:
					toReturn = (p => true);
					break;
				default:
					// lite
					toReturn = (p =>
					{
						bool toReturnValue = true;
						if(p.EntityModel.Vertices.Count() > 8)
						{
							// dispatch error message
							var message = new ErrorMessage("Designer", true,
																"The designer is in 'LITE' mode, which means the entity model " +
																"can contain a maximum of 8 entities. Your project has more " +
																"than 8 entities. To unlock the full potential of EldeRia Pro and lift this restriction, " +
																"please purchase a license.")
								.AddCorrection("Go to the 'Buy license' page on www.vendor.example", 1, () =>
									{
										MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(
											new SourceLocationData(SourceLocationDataType.BuyLicense));
									});
							MessageManagerSingleton.GetInstance().DispatchMessage(message);
							toReturnValue = false;
						}
						return toReturnValue;
					});
					break;
			}
			return toReturn;
		}


		/// <summary>Signals to user if application is in lite mode</summary>
		private void SignalLiteToUser()
		{
			if(this.LoadedLicenseInfo == null)
			{
				return;
			}

			if(this.IsLiteLicense())
			{
				var message = new WarningMessage("Designer", "DZ0023", true, 
															"The designer is in 'LITE' mode, which means the entity model " +
															"can contain a maximum of 8 entities. To unlock the " +
															"full potential of EldeRia Pro and lift this restriction, please purchase a license.")
								.AddCorrection("Go to the 'Buy license' page on www.vendor.example", 1, () =>
													{
														MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(
															new SourceLocationData(SourceLocationDataType.BuyLicense));
													});
				MessageManagerSingleton.GetInstance().DispatchMessage(message);
			}
		}


		#region Class Property Declarations

		/// <summary>
		/// Gets the configurations copy for plugin run.
		/// </summary>
		/// <value>The configurations copy for plugin run.</value>
		public ApplicationConfiguration ConfigurationSettingsCopyForPluginRun
		{
			get { return _configurationsCopyForPluginRun; }
		}

		/// <summary>
		/// Gets the configurations: settings for the entire application,
		/// which are defined via the config files. SEtting these will result in creating a copy
		/// for plugin use
		/// </summary>
		/// <value>The configuration settings.</value>
		public ApplicationConfiguration ConfigurationSettings
		{
			get { return _configurationSettings;}
			set
			{
				_configurationSettings = value;
				CreateConfigurationsCopyForPluginRun();
			}
		}

		/// <summary>
		/// Gets the plugins which were loaded and verified
		/// </summary>
		/// <value>The plugin store, containing all PlugIns and ImportFromExternalProviderPlugins.</value>
		public PluginStore LoadedPluginStore
		{
			get { return _pluginStore; }
		}

        /// <summary>
        /// Gets the Importers which were loaded and verified
        /// </summary>
        /// <value>The plugin store, containing all importers.</value>
        public ImporterStore LoadedImporterStore
        {
            get { return _importerStore; }
        }

        /// <summary>
        /// Gets the type converter store, containing all probed typeconverters and type import definitions.
        /// </summary>
        /// <value>The type converter store, containing all typeconverters and type import definitions.</value>
        public TypeConverterStore LoadedTypeConverterStore
        {
            get { return _typeConverterStore; }
        }

		/// <summary>
		/// Gets the available driver configurations
		/// </summary>
		/// <value>The driver store.</value>
		public DatabaseDriverStore LoadedDriverStore
		{
			get { return _driverStore; }
		}


		/// <summary>
		/// Gets the metadata from the code generation sub system.
		/// </summary>
		/// <value>The metadata.</value>
		public CodeGenerationMetaDataStore LoadedCodeGenerationMetaDataStore
		{
			get { return _codeGenerationMetaDataStore; }
		}

		/// <summary>
		/// Gets the command queue stack id as stated when this object was created. This id is used to request the right queue stack at runtime
		/// via the singleton instance interface
		/// </summary>
		/// <value>The command queue stack id.</value>
		public Guid CommandQueueStackId { get; private set; }

		/// <summary>
		/// Gets the application startup path
		/// </summary>
		/// <value>The application startup path.</value>
		public string ApplicationStartupPath
		{
			get { return _applicationStartupPath; }
		}

        /// <summary>
        /// Gets the signed license XML of the loaded license.
        /// </summary>
        /// <value>The signed license XML.</value>
        public string SignedLicenseXml
        {
            get { return _signedLicenseXml; }
        }

        /// <summary>
        /// Gets the license info object loaded
        /// </summary>
        /// <value>The loaded license info.</value>
		public LicenseInfo LoadedLicenseInfo
		{
			get { return _loadedLicenseInfo;}
		}

		/// <summary>
		/// Gets a value indicating whether this state object is initialized.
		/// </summary>
		/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized
		{
			get { return(!string.IsNullOrEmpty(_applicationStartupPath) && _loadedLicenseInfo!=null && !string.IsNullOrEmpty(_signedLicenseXml));}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this app was started from the VS.NET plugin UI or not.
		/// </summary>
		/// <value><c>true</c> if [started from VS net]; otherwise, <c>false</c>.</value>
		public bool StartedFromVSNet
		{
			get; set;
		}


		/// <summary>
		/// Gets or sets the preferences retrieval func.
		/// </summary>
		/// <value>The preferences retrieval func.</value>
		public Func<UserConfiguration> PreferencesRetrievalFunc
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the current preferences if the preferences are loaded, otherwise null
		/// </summary>
		/// <value>The current preferences.</value>
		public UserConfiguration CurrentPreferences
		{
			get
			{
				if(this.PreferencesRetrievalFunc == null)
				{
					return null;
				}
				return this.PreferencesRetrievalFunc();
			}
		}

		#endregion
	}
}
