using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.XPath;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using System.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Class manages 'presets' which are preconfigured parts of TaskGroups for a supported combination of templates, frameworks, platforms and databases.
	/// </summary>
	public class PresetManager
	{
		#region Class Member Declarations
		private readonly Dictionary<string, Preset> _knownPresets;
		private readonly MultiValueDictionary<string, Preset> _elementsPerPlatform;
		private readonly MultiValueDictionary<string, Preset> _elementsPerTemplateGroup;
		private readonly MultiValueDictionary<string, Preset> _elementsPerFramework;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public PresetManager()
		{
			_knownPresets = new Dictionary<string, Preset>();
			_elementsPerPlatform = new MultiValueDictionary<string, Preset>();
			_elementsPerTemplateGroup = new MultiValueDictionary<string, Preset>();
			_elementsPerFramework = new MultiValueDictionary<string, Preset>();
		}


		/// <summary>
		/// Gets all known elements with the filter given
		/// </summary>
		/// <param name="platformName">The name of the platform to filter on.</param>
		/// <param name="templateGroup">The template group to filter on.</param>
		/// <param name="frameworkName">The name of the framework to filter on.</param>
		/// <returns></returns>
		public List<Preset> GetPresetsWithFilter(string platformName, string templateGroup, string frameworkName)
		{
			return _knownPresets.Values.Where(toCheck => toCheck.MatchesFilter(platformName, templateGroup, frameworkName)).OrderBy(p => p.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
		}


		/// <summary>
		/// Loads the preset files
		/// </summary>
		/// <param name="additionalTasksFolders">The additional tasks folders to use.</param>
		public void LoadPresetFiles(params string[] additionalTasksFolders)
		{
			Reset();

			CodeGenerationMetaDataStore codeGenMetaData = SD.EldeRia.Pro.ApplicationCore.Configuration.CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore;

			// create the elements per platform cache. We use the platform names as 'constant' so they're all in there.
			foreach(string platformName in codeGenMetaData.Platforms.Select(p => p.Name))
			{
				_elementsPerPlatform.Add(platformName, new HashSet<Preset>());
			}

			// create elements per template group cache
			foreach(string templateGroup in codeGenMetaData.TemplateGroups.Keys)
			{
				_elementsPerTemplateGroup.Add(templateGroup, new HashSet<Preset>());
			}

			// create the elements per framework cache. We use the framework names as 'constant' so they're all in there.
			foreach(string frameworkName in codeGenMetaData.Frameworks.Select(f => f.Name))
			{
				_elementsPerFramework.Add(frameworkName, new HashSet<Preset>());
			}

			// load the preset files from the frameworks folders and the provided folders
			List<string> directoriesToLoadPresetFilesFrom = new List<string>(codeGenMetaData.Frameworks.Select(f => Path.Combine(f.DataFolder, "Tasks")));
			directoriesToLoadPresetFilesFrom.Add(Path.Combine(CoreStateSingleton.GetInstance().ConfigurationSettings.FrameworksSharedFolder, "Tasks"));
			directoriesToLoadPresetFilesFrom.AddRange(additionalTasksFolders);
			List<string> presetFiles = ApplicationUtils.GetFilesOfTypeFromFolders(directoriesToLoadPresetFilesFrom, "*.preset");

			foreach(string filename in presetFiles)
			{
				// load the preset file.
				try
				{
					XmlDocument document = new XmlDocument();
					document.Load(filename);

					XmlNamespaceManager xmlnsManager = XmlUtils.GetNamespaceManager(document);
					XmlNode presetNode = document.SelectSingleNode("/sd:preset", xmlnsManager);
					Preset presetToAdd = Preset.ParsePresetNode(presetNode);
					presetToAdd.Filename = filename;

					AddToSupportedPlatforms(presetToAdd);
					AddToSupportedTemplateGroups(presetToAdd);
					AddToSupportedFrameworks(presetToAdd);

					// store the preset, overwrite existing if needed.
					_knownPresets[presetToAdd.Name] = presetToAdd;
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", filename, ex.Message), ex);
				}
			}
		}


		/// <summary>
		/// Adds to supported frameworks.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		private void AddToSupportedFrameworks(Preset elementToAdd)
		{
			if(elementToAdd.SupportedFrameworks.Count > 0)
			{
				// specific set of frameworks, add them one by one if they're in the set of recognized frameworks
				foreach(string frameworkName in elementToAdd.SupportedFrameworks)
				{
					if(_elementsPerFramework.ContainsKey(frameworkName))
					{
						_elementsPerFramework.Add(frameworkName, elementToAdd);
					}
				}
			}
			else
			{
				// any framework: add it to all recognized frameworks
				foreach(string frameworkName in _elementsPerFramework.Keys.ToList())
				{
					_elementsPerFramework.Add(frameworkName, elementToAdd);
				}
			}
		}


		/// <summary>
		/// Adds to supported platforms.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		private void AddToSupportedPlatforms(Preset elementToAdd)
		{
			if(elementToAdd.SupportedPlatforms.Count > 0)
			{
				// specific set of platforms, add them one by one if they're in the set of recognized platforms
				foreach(string platformName in elementToAdd.SupportedPlatforms)
				{
					if(_elementsPerPlatform.ContainsKey(platformName))
					{
						_elementsPerPlatform.Add(platformName, elementToAdd);
					}
				}
			}
			else
			{
				// any platform: add it to all recognized platforms
				foreach(string platformName in _elementsPerPlatform.Keys.ToList())
				{
					_elementsPerPlatform.Add(platformName, elementToAdd);
				}
			}
		}


		/// <summary>
		/// Adds to supported template groups.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		private void AddToSupportedTemplateGroups(Preset elementToAdd)
		{
			if(elementToAdd.SupportedTemplateGroups.Count > 0)
			{
				// specific set of template groups, add them one by one if they're in the set of recognized template groups
				foreach(string templateGroup in elementToAdd.SupportedTemplateGroups)
				{
					if(_elementsPerTemplateGroup.ContainsKey(templateGroup))
					{
						_elementsPerTemplateGroup.Add(templateGroup, elementToAdd);
					}
				}
			}
			else
			{
				// any template group: add it to all recognized template groups
				foreach(string templateGroup in _elementsPerTemplateGroup.Keys.ToList())
				{
					_elementsPerTemplateGroup.Add(templateGroup, elementToAdd);
				}
			}
		}


		/// <summary>
		/// Adds the specified preset to collections. Presets should not already be in the collection. If a preset with the specified name
		/// is already present, an exception will be thrown.
		/// </summary>
		/// <param name="newPreset">The preset to add.</param>
		public void AddNewPreset(Preset newPreset)
		{
			if(_knownPresets.ContainsKey(newPreset.Name))
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "newPreset.Name is already present in this manager, while the preset is new.");
			}
			_knownPresets.Add(newPreset.Name, newPreset);
			foreach(string platform in newPreset.SupportedPlatforms)
			{
				_elementsPerPlatform.Add(platform, newPreset);
			}
			foreach(string templateGroup in newPreset.SupportedTemplateGroups)
			{
				_elementsPerTemplateGroup.Add(templateGroup, newPreset);
			}
			foreach(string framework in newPreset.SupportedFrameworks)
			{
				_elementsPerFramework.Add(framework, newPreset);
			}
		}


		/// <summary>
		/// Removes all elements from the dictionaries
		/// </summary>
		private void Reset()
		{
			_knownPresets.Clear();
			_elementsPerPlatform.Clear();
			_elementsPerTemplateGroup.Clear();
			_elementsPerFramework.Clear();
		}

		#region Class Properties

		public Dictionary<string, Preset> KnownPresets
		{
			get { return _knownPresets; }
		}

		public MultiValueDictionary<string, Preset> ElementsPerPlatform
		{
			get { return _elementsPerPlatform; }
		}

		public MultiValueDictionary<string, Preset> ElementsPerTemplateGroup
		{
			get { return _elementsPerTemplateGroup; }
		}

		public MultiValueDictionary<string, Preset> ElementsPerFramework
		{
			get { return _elementsPerFramework; }
		}
		#endregion
	}
}
