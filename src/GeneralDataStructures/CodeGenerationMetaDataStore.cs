using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using Platform = SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Platform;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// For holding all code generation meta data
	/// </summary>
	public class CodeGenerationMetaDataStore
	{
		#region Class Member Declarations
		private TemplateBindingsManager _templateBindings;

		private readonly Dictionary<string, Pair<string, string>> _languagesPerSupportedFileExtension;
		private readonly Dictionary<string, string> _xsdFileCache;
		private PresetManager _presets;
		private TaskManager _tasks;
		#endregion
		
		/// <summary>Initializes a new instance of the <see cref="CodeGenerationMetaDataStore"/> class.</summary>
		public CodeGenerationMetaDataStore()
		{
			Reset();
			_languagesPerSupportedFileExtension = new Dictionary<string, Pair<string, string>>();
			_xsdFileCache = new Dictionary<string, string>();
			FillLanguagesPerSupportedFileExtension();
		}


		/// <summary>
		/// Loads all .xsd files from the specified folders and caches them
		/// </summary>
		/// <param name="xsdRootFolder">The XSD root folder.</param>
		/// <param name="vsNetXsdFolder">The folder which holds the visual studio.net xsd files.</param>
		public void LoadXsdFiles(string xsdRootFolder, string vsNetXsdFolder)
		{
			List<string> folders = ApplicationUtils.GetFilesOfTypeFromFolders(new List<string>() { xsdRootFolder, vsNetXsdFolder }, "*.xsd");
			foreach(string xsdFile in folders)
			{
				try
				{
					using(StreamReader reader = new StreamReader(xsdFile))
					{
						var schema = XmlSchema.Read(reader, null);
						string targetNamespace = schema.TargetNamespace;
						if(string.IsNullOrEmpty(targetNamespace))
						{
							continue;
						}
						_xsdFileCache.Add(targetNamespace, xsdFile);
						reader.Close();
					}
				}
				catch(Exception)
				{
					// failed to parse. Skip.
					continue;
				}
			}
		}


		/// <summary>
		/// Loads all .framework definitions from the files from the specified folder.  
		/// </summary>
		/// <param name="frameworksRootFolder">The frameworks root folder.</param>
		public void LoadFrameworkDefinitions(string frameworksRootFolder)
		{
			List<string> files = ApplicationUtils.GetFilesOfTypeFromFolders(new List<string>() { frameworksRootFolder }, "*.framework");
			foreach(string file in files)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					XmlNamespaceManager nsMgr = XmlUtils.GetNamespaceManager(doc);
					XmlNode rootNode = doc.SelectSingleNode("/sd:framework", nsMgr);
					if(rootNode == null)
					{
						continue;
					}
					Framework framework = Framework.ParseFrameworkDefinitionNode(rootNode);
					framework.DataFolder = Path.Combine(frameworksRootFolder, framework.DataFolder);
					framework.LoadValidatorInstance();
					Frameworks.Add(framework);
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", file, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Loads all .frameworksettings definitions from the files from the specified folder.  
		/// </summary>
		/// <param name="frameworksRootFolder">The frameworks root folder.</param>
		/// <param name="additionalTemplatesFolders">Additional templates folders.</param>
		/// <param name="frameworksSharedFolder">Frameworks shared folder.</param>
		/// <remarks>
		/// Note that for each framework, for which the setting definitions are specified, the setting definitions are added to that framework's setting definition collection.</remarks>
		public void LoadFrameworksSettingDefinitions(string frameworksRootFolder, string frameworksSharedFolder, params string[] additionalTemplatesFolders)
		{
			var toProcessFolders = new List<string>() { frameworksRootFolder, frameworksSharedFolder };
			toProcessFolders.AddRange(additionalTemplatesFolders);

			List<string> files = ApplicationUtils.GetFilesOfTypeFromFolders(toProcessFolders, "*.frameworksettings");
			foreach(string file in files)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					XmlNamespaceManager nsMgr = XmlUtils.GetNamespaceManager(doc);
					XmlNode rootNode = doc.SelectSingleNode("/sd:frameworkSettings", nsMgr);
					if(rootNode == null)
					{
						continue;
					}

					List<SettingDefinition> settingDefinitionsToAdd;
					List<ValueList> valueListsToAdd;
					List<string> supportedFrameworks;
					Framework.ParseFrameworkSettingsNode(rootNode, out settingDefinitionsToAdd, out valueListsToAdd, out supportedFrameworks);
					if(settingDefinitionsToAdd.Count <= 0 && valueListsToAdd.Count <= 0)
					{
						continue;
					}

					IList<Framework> frameworksToAddSettingsTo = (supportedFrameworks.Count <= 0) ? Frameworks : Frameworks.Where(f => supportedFrameworks.Contains(f.Name)).ToList();
					foreach(Framework framework in frameworksToAddSettingsTo)
					{
						framework.SettingDefinitions.AddRange(settingDefinitionsToAdd);
						framework.ValueLists.AddRange(valueListsToAdd);
					}
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", file, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Loads the platform definitions from the specified frameworks shared folder and the additional folders.
		/// </summary>
		/// <param name="frameworksSharedFolder">Frameworks shared folder.</param>
		/// <param name="additionalTasksFolders">Additional tasks folders.</param>
		public void LoadPlatformDefinitions(string frameworksSharedFolder, params string[] additionalTasksFolders)
		{
			var toProcessFolders = Frameworks.Select(f => Path.Combine(f.DataFolder, "Tasks")).ToList();
			toProcessFolders.Add(Path.Combine(frameworksSharedFolder, "Tasks"));
			toProcessFolders.AddRange(additionalTasksFolders);

			List<string> files = ApplicationUtils.GetFilesOfTypeFromFolders(toProcessFolders, "*.platform");
			foreach(string file in files)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					XmlNamespaceManager nsMgr = XmlUtils.GetNamespaceManager(doc);
					XmlNode rootNode = doc.SelectSingleNode("/sd:platform", nsMgr);
					if(rootNode == null)
					{
						continue;
					}
					Platform platform = Platform.ParsePlatformDefinitionNode(rootNode);
					Platforms.Add(platform);
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", file, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Loads the template group definitions from the specified folders
		/// </summary>
		/// <param name="frameworksSharedFolder">Frameworks shared folder.</param>
		/// <param name="additionalTemplatesFolders">Additional templates folders.</param>
		public void LoadTemplateGroupDefinitions(string frameworksSharedFolder, params string[] additionalTemplatesFolders)
		{
			List<string> toProcessFolders = Frameworks.Select(f => Path.Combine(f.DataFolder, "Templates")).ToList();
			toProcessFolders.Add(Path.Combine(frameworksSharedFolder, "Templates"));
			toProcessFolders.AddRange(additionalTemplatesFolders);

			List<string> files = ApplicationUtils.GetFilesOfTypeFromFolders(toProcessFolders, "TemplateGroups.config");
			foreach(string file in files)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					XmlNamespaceManager nsMgr = XmlUtils.GetNamespaceManager(doc);
					XmlNodeList templateGroupNodes = doc.SelectNodes("/sd:templateGroups/*", nsMgr);
					if(templateGroupNodes != null)
					{
						foreach(XmlNode templateGroupNode in templateGroupNodes)
						{
							string templateGroupName = XmlUtils.GetAttributeValue(templateGroupNode, "name");
							string templateGroupDescription = XmlUtils.GetAttributeValue(templateGroupNode, "description");
							if(templateGroupName.Length > 0)
							{
								TemplateGroups[templateGroupName] = templateGroupDescription;
							}
						}
					}
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", file, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Loads the template binding definitions from the files available in the specified folders.
		/// </summary>
		/// <param name="frameworksSharedFolder">Frameworks shared folder.</param>
		/// <param name="additionalTemplatesFolderConfig">Additional templates folder configuration.</param>
		/// <param name="additionalTemplatesFolderProject">Additional templates folder with project data.</param>
		public void LoadTemplateBindingDefinitions(string frameworksSharedFolder, string additionalTemplatesFolderConfig, string additionalTemplatesFolderProject)
		{
			_templateBindings.LoadTemplateBindingsFiles(Frameworks, Path.Combine(frameworksSharedFolder, "Templates"), 
														additionalTemplatesFolderConfig, additionalTemplatesFolderProject, Platforms.Select(p => p.Name).ToList());
		}


		/// <summary>
		/// Loads the language definitions from the specified folders 
		/// </summary>
		/// <param name="frameworksSharedFolder">Frameworks shared folder.</param>
		/// <param name="additionalTemplatesFolders">Additional templates folders.</param>
		public void LoadLanguageDefinitions(string frameworksSharedFolder, params string[] additionalTemplatesFolders)
		{
			var toProcessFolders = Frameworks.Select(f => Path.Combine(f.DataFolder, "Templates")).ToList();
			toProcessFolders.Add(Path.Combine(frameworksSharedFolder, "Templates"));
			toProcessFolders.AddRange(additionalTemplatesFolders);

			List<string> files = ApplicationUtils.GetFilesOfTypeFromFolders(toProcessFolders, "*.language");
			foreach(string file in files)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					if(doc.DocumentElement == null)
					{
						continue;
					}
					XmlNamespaceManager nsMgr = XmlUtils.GetNamespaceManager(doc);
					XmlNode rootNode = doc.SelectSingleNode("/sd:language", nsMgr);
					if(rootNode == null)
					{
						continue;
					}
					Language language = Language.ParseLanguageDefinitionNode(rootNode);
					Languages.Add(language);
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", file, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Loads the presets.
		/// </summary>
		/// <param name="additionalTasksFoldersToProcess">The additional tasks folders to process.</param>
		public void LoadPresets(params string[] additionalTasksFoldersToProcess)
		{
			_presets = new PresetManager();
			_presets.LoadPresetFiles(additionalTasksFoldersToProcess);
		}


		/// <summary>
		/// Loads the tasks.
		/// </summary>
		/// <param name="additionalTasksFoldersToProcess">The additional tasks folders to process.</param>
		public void LoadTasks(params string[] additionalTasksFoldersToProcess)
		{
			_tasks = new TaskManager();
			_tasks.LoadTasksFiles(additionalTasksFoldersToProcess);
		}


		/// <summary>
		/// Gets the languages for file extension.
		/// </summary>
		/// <param name="fileExtension">The file extension.</param>
		/// <returns></returns>
		public Pair<string, string> GetLanguagesForFileExtension(string fileExtension)
		{
			return _languagesPerSupportedFileExtension.GetValue(fileExtension);
		}

	
		/// <summary>
		/// Gets the XSD schema URI for the specified target namespace. If it's empty, it's not found
		/// </summary>
		/// <param name="targetNamespace">The target namespace.</param>
		/// <returns>the uri to the filename of the xsd file with the schema, or string.Empty if not found</returns>
		public string GetXsdSchemaUri(string targetNamespace)
		{
			return _xsdFileCache.GetValue(targetNamespace) ?? string.Empty;
		}


		/// <summary>
		/// Gets the template bindings available for the specified argument, which is an enumerable of template bindings names.
		/// </summary>
		/// <param name="bindingNames">The binding names.</param>
		/// <returns>List with defined template bindings</returns>
		public List<TemplateBindings> GetTemplateBindings(IEnumerable<string> bindingNames)
		{
			return (from name in bindingNames select LoadedTemplateBindingsManager.KnownTemplateBindings.GetValue(name)).Where(toAdd => toAdd!=null).ToList();
		}


		/// <summary>
		/// Gets all output frameworks available. The designer is not taken into account.
		/// </summary>
		/// <returns></returns>
		public List<Framework> GetAllOutputFrameworks()
		{
			string designerFrameworkName = CoreStateSingleton.GetInstance().ConfigurationSettings.DDLSQLFrameworkName;
			return Frameworks.Where(f => f.Name != designerFrameworkName).ToList();
		}


		#region Internal class member functions
		/// <summary>
		/// Resets this instance.
		/// </summary>
		internal void Reset()
		{
			Languages = new KeyedCommandifiedList<Language, string>(l => l.Name, "Name");
			Platforms = new KeyedCommandifiedList<Platform, string>(p => p.Name, "Name");
			TemplateGroups = new Dictionary<string, string>();
			Frameworks = new KeyedCommandifiedList<Framework, string>(f => f.Name, "Name");
			_presets = new PresetManager();
			_tasks = new TaskManager();
			_templateBindings = new TemplateBindingsManager();
		}


		/// <summary>
		/// This function raises the refresh completed event
		/// </summary>
		internal void RefreshCompleted()
		{
			ContentRefreshed.RaiseEvent(this);
		}
		#endregion


		#region Private class member functions
		private void FillLanguagesPerSupportedFileExtension()
		{
			_languagesPerSupportedFileExtension.Add(".template", new Pair<string, string>("C#", "TDL"));
			_languagesPerSupportedFileExtension.Add(".csproj", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".config", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".dbml", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".edmx", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".framework", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".frameworksettings", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".language", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".platform", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".preset", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".tasks", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".templatebindings", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".vbproj", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".xaml", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".xml", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".xsd", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".xslt", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".typeimports", new Pair<string, string>("XML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".cs", new Pair<string, string>("C#", string.Empty));
			_languagesPerSupportedFileExtension.Add(".lpt", new Pair<string, string>("C#", "C#"));
			_languagesPerSupportedFileExtension.Add(".vb", new Pair<string, string>("VB.NET", string.Empty));
			_languagesPerSupportedFileExtension.Add(".txt", new Pair<string, string>("Plain Text", string.Empty));
			_languagesPerSupportedFileExtension.Add(".asa", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".asax", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".asp", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".ascx", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".ashx", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".aspx", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".html", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".htm", new Pair<string, string>("HTML", string.Empty));
			_languagesPerSupportedFileExtension.Add(".sql", new Pair<string, string>("SQL", string.Empty));
		}
		#endregion


		#region Class Property declarations
		/// <summary>
		/// Gets the languages.
		/// </summary>
		/// <value>The languages.</value>
		public KeyedCommandifiedList<Language, string> Languages { get; private set; }


		/// <summary>
		/// Gets the platforms.
		/// </summary>
		/// <value>The platforms.</value>
		public KeyedCommandifiedList<Platform, string> Platforms { get; private set; }
		
		/// <summary>
		/// Gets the template groups. Contains name / description pairs
		/// </summary>
		/// <value>The template groups.</value>
		public Dictionary<string, string> TemplateGroups { get; private set; }
		

		/// <summary>
		/// Gets the frameworks.
		/// </summary>
		/// <value>The frameworks.</value>
		public KeyedCommandifiedList<Framework, string> Frameworks { get; private set; }


		/// <summary>
		/// Gets the loaded template bindings manager
		/// </summary>
		/// <value>The loaded template bindings manager.</value>
		public TemplateBindingsManager LoadedTemplateBindingsManager
		{
			get { return _templateBindings; }
		}


		/// <summary>
		/// Gets the loaded task manager
		/// </summary>
		/// <value>The loaded task manager.</value>
		public TaskManager LoadedTaskManager
		{
			get { return _tasks; }
		}


		/// <summary>
		/// Gets the loaded preset manager
		/// </summary>
		/// <value>The loaded preset manager.</value>
		public PresetManager LoadedPresetManager
		{
			get { return _presets; }
		}
		#endregion

		#region Class Event Declarations

		/// <summary>
		/// Event which will be fired when new content has been loaded.
		/// </summary>
		public event EventHandler ContentRefreshed;
		#endregion
	}
}
