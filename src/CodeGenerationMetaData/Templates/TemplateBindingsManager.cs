using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates
{
	/// <summary>
	/// Manages the known template bindings, loaded from the template bindings files.
	/// </summary>
	public class TemplateBindingsManager
	{
		#region Class Member Declarations
		/// <summary>
		/// Contains all known template bindings loaded
		/// </summary>
		private readonly Dictionary<string, TemplateBindings> _knownTemplateBindings;
		#endregion


		#region Class Constructor
        /// <summary>
		/// CTor
		/// </summary>
		public TemplateBindingsManager()
		{
			_knownTemplateBindings = new Dictionary<string, TemplateBindings>();
		}
		#endregion


		/// <summary>
		/// Gets the dictionary of known template bindings
		/// </summary>
		public Dictionary<string, TemplateBindings> KnownTemplateBindings
		{
			get
			{
				return _knownTemplateBindings;
			}
		}


		/// <summary>
		/// Loads the template binding files. Looks in the shared templates folder and the additional templates folder if specified
		/// </summary>
		/// <param name="knownFrameworks">the frameworks loaded</param>
		/// <param name="sharedFrameworksTemplatesFolder">short framework name</param>
		/// <param name="additionalTemplatesFolderConfig">Folder specified by user in configuration</param>
		/// <param name="additionalTemplatesFolderProject">Folder specified by user in project</param>
		/// <param name="knownPlatforms">the platforms known, used when a bindings file specifies no platforms</param>
		public void LoadTemplateBindingsFiles(IEnumerable<Framework> knownFrameworks, string sharedFrameworksTemplatesFolder, string additionalTemplatesFolderConfig, string additionalTemplatesFolderProject, ICollection<string> knownPlatforms)
		{
			var knownTemplatesBindingFiles = new List<string>();

			// Look for all .templatebindings files in the shared templates folder
			var templatesToLoad = Directory.GetFiles(sharedFrameworksTemplatesFolder, "*.templatebindings");
			knownTemplatesBindingFiles.AddRange(templatesToLoad);

			// Look for all .templatebindings files in the framework data folders
			foreach(var framework in knownFrameworks)
			{
				templatesToLoad = Directory.GetFiles(Path.Combine(framework.DataFolder, "Templates"), "*.templatebindings");
				knownTemplatesBindingFiles.AddRange(templatesToLoad);
			}

			// Look for all .templatebindings files in the specified additional folder
			if(additionalTemplatesFolderConfig.Length > 0 && Directory.Exists(additionalTemplatesFolderConfig))
			{
				templatesToLoad = Directory.GetFiles(additionalTemplatesFolderConfig, "*.templatebindings");
				knownTemplatesBindingFiles.AddRange(templatesToLoad);
			}

			// Look for all .templatebindings files in the project additional folder, it's here to override user configurations
			if(additionalTemplatesFolderProject.Length > 0 && Directory.Exists(additionalTemplatesFolderProject))
			{
				templatesToLoad = Directory.GetFiles(additionalTemplatesFolderProject, "*.templatebindings");
				knownTemplatesBindingFiles.AddRange(templatesToLoad);
			}

			// Load all template binding files found
			var knownFrameworkNames = knownFrameworks.Select(f=>f.Name).ToList();
			foreach(var templateBindingFile in knownTemplatesBindingFiles)
			{
				try
				{
					// Create an XmlDocument for the file and parse its content
					var templateBindingXmlDoc = new XmlDocument();
					templateBindingXmlDoc.Load(templateBindingFile);

					var templateBindingNsManager = XmlUtils.GetNamespaceManager(templateBindingXmlDoc);
					var templateBindingNode = templateBindingXmlDoc.SelectSingleNode("/sd:templateBindings", templateBindingNsManager);

					var templateBinding = TemplateBindings.ParseTemplateBindingsNode(templateBindingNode, knownPlatforms, knownFrameworkNames);
					// Include the template bindings files on the folder of the loaded file
					{
						templateBinding.RootFolder = (Path.GetDirectoryName(templateBindingFile));
						templateBinding.FileName = templateBindingFile;
					}
					_knownTemplateBindings[templateBinding.Name] = templateBinding;
				}
				catch(Exception ex)
				{
					// Any error loading a templates binding file has to be told to the user, so they know that something is going wrong.
					throw new ApplicationException($"The file '{templateBindingFile}' couldn't be loaded due to an error: '{ex.Message}'", ex);
				}
			}
		}


		/// <summary>
		/// Gets the filtered TemplateBindings instances 
		/// </summary>
		/// <param name="languageName">The language to load for</param>
		/// <param name="platformName">The platform to load for</param>
		/// <param name="driverIDs">The database driver IDs to load for</param>
		/// <param name="frameworkName">The framework to load for</param>
		/// <returns>
		/// If the languageName is provided, returns only the TemplateBindings that contain a reference to the language name.
		/// If nothing is provided then all the TemplateBindings instances are returned
		/// </returns>
		public List<TemplateBindings> GetTemplateBindingsWithFilter(string languageName, string platformName, List<string> driverIDs, string frameworkName)
		{
			var bindings = _knownTemplateBindings.Values.Where(candidate => candidate.MatchesFilter(languageName, platformName, driverIDs, frameworkName)).ToList();
			bindings.Sort((a, b) => -(a.PrecedenceLevel.CompareTo(b.PrecedenceLevel)));
			return bindings;
		}
	}
}
