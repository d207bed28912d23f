using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Manages the tasks and taskgroups loaded from the .tasks files.
	/// </summary>
	public class TaskManager
	{
		/// <summary>
		/// All scanned tasks
		/// </summary>
		private readonly Dictionary<string, TaskGroupElement> _knownElements;

		/// <summary>
		/// All elements per dependency name. Per name the elements are stored which require that name to be present.
		/// </summary>
		private readonly MultiValueDictionary<string, TaskGroupElement> _dependenciesPerElement;
		private readonly MultiValueDictionary<string, TaskGroupElement> _elementsPerPlatform;
		private readonly MultiValueDictionary<string, TaskGroupElement> _elementsPerTemplateGroup;
		private readonly MultiValueDictionary<string, TaskGroupElement> _elementsPerFramework;

		/// <summary>
		/// All rootelements detected in the tasks files, per filename they're from. Only root elements (either TaskGroup or Task level),
		/// no other elements are stored.
		/// </summary>
		private readonly Dictionary<string, TaskGroupElement> _rootElementsPerFile;
		private XmlNamespaceManager _nsManager;

		/// <summary>
		/// CTor
		/// </summary>
		public TaskManager()
		{
			_knownElements = new Dictionary<string, TaskGroupElement>();
			_dependenciesPerElement = new MultiValueDictionary<string, TaskGroupElement>();
			_elementsPerPlatform = new MultiValueDictionary<string, TaskGroupElement>();
			_elementsPerTemplateGroup = new MultiValueDictionary<string, TaskGroupElement>();
			_elementsPerFramework = new MultiValueDictionary<string, TaskGroupElement>();
			_rootElementsPerFile = new Dictionary<string, TaskGroupElement>();
			_nsManager = null;
		}

		/// <summary>
		/// Creates a new runqueue based on the settings stored in the Preset instance passed in and the platform/templategroup
		/// names specified in the parameters.
		/// </summary>
		/// <param name="toApply">The preset instance to use.</param>
		/// <param name="platformName">The platform to fill in the task parameters for.</param>
		/// <param name="templateGroupName">The template group to fill in the task parameters for.</param>
		/// <param name="frameworkName">The framework to fill in the task parameters for</param>
		/// <returns>A new instance of RunQueue with the tasks as specified in the preset.</returns>
		public RunQueue CreateRunQueueFromPreset(Preset toApply, string platformName, string templateGroupName, string frameworkName)
		{
			RunQueue toReturn = new RunQueue(toApply);
			FillTaskGroupWithPresetSettings(toReturn, toApply, platformName, templateGroupName, frameworkName);
			return toReturn;
		}


		/// <summary>
		/// Creates a new taskgroup based on the settings stored in the Preset instance passed in and the platform/templategroup
		/// names specified in the parameters.
		/// </summary>
		/// <param name="toApply">The preset instance to use.</param>
		/// <param name="platformName">The platform to fill in the task parameters for.</param>
		/// <param name="templateGroupName">The template group to fill in the task parameters for.</param>
		/// <param name="frameworkName">The framework to fill in the task parameters for</param>
		/// <returns>A new instance of TaskGroup with the tasks as specified in the preset.</returns>
		public TaskGroup CreateTaskGroupFromPreset(Preset toApply, string platformName, string templateGroupName, string frameworkName)
		{
			TaskGroup toReturn = new TaskGroup() { Name = ApplicationConstants.DefaultGenericTaskGroupName, DisplayName = toApply.Name };
			FillTaskGroupWithPresetSettings(toReturn, toApply, platformName, templateGroupName, frameworkName);
			return toReturn;
		}


		/// <summary>
		/// Gets the element specified, based on the filter criteria. If the element
		/// isn't found or it doesn't match the filter criteria, it'll return null.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="platformName">The platform name.</param>
		/// <param name="templateGroupName">Name of the template group.</param>
		/// <param name="frameworkName">Name of the framework.</param>
		/// <returns></returns>
		public TaskGroupElement GetElementByNameFiltered(string name, string platformName, string templateGroupName, string frameworkName)
		{
			TaskGroupElement toReturn = _knownElements.GetValue(name);
			if(toReturn == null)
			{
				return toReturn;
			}
			if(toReturn.MatchesFilter(platformName, templateGroupName, frameworkName))
			{
				return toReturn;
			}
			return null;
		}


		/// <summary>
		/// Gets all elements which meet the filter criteria, nested taskgroups are always filtered on the 
		/// filter criteria such that only taskgroups which meet the criteria partially are trimmed
		///  so they meet the complete criteria.
		/// </summary>
		/// <param name="platformName">The platform name.</param>
		/// <param name="templateGroupName">Name of the template group.</param>
		/// <param name="frameworkName">Name of the framework.</param>
		/// <returns></returns>
		public List<TaskGroupElement> GetClonedElementsBasedOnFilter(string platformName, string templateGroupName, string frameworkName)
		{
			List<TaskGroupElement> toReturn = new List<TaskGroupElement>();
			foreach(TaskGroupElement element in _rootElementsPerFile.Values)
			{
				if(element.MatchesFilter(platformName, templateGroupName, frameworkName))
				{
					TaskGroupElement elementToReturn = null;
					switch(element.Type)
					{
						case TaskGroupElementType.Task:
							elementToReturn = element.Clone();
							break;
						case TaskGroupElementType.TaskGroup:
							TaskGroup taskGroupToClone = (TaskGroup)element;
							elementToReturn = taskGroupToClone.Clone(true);
							((TaskGroup)elementToReturn).FilterContents(platformName, templateGroupName, frameworkName);
							break;
					}
					toReturn.Add(elementToReturn);
				}
			}
			return toReturn;
		}

	
		/// <summary>
		/// Loads all task files which are found in Frameworks/Tasks/ folders, below the
		/// defined Frameworks located in the loaded code generation metadata store, in the Tasks folder
		/// of the shared frameworks folder and in the additional folders specified.
		/// </summary>
		public void LoadTasksFiles(params string[] additionalTasksFolders)
		{
			Reset();
			var cmdStore = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore;

			// build dictionaries of all platforms, templategroups and frameworks
			foreach(string platformName in cmdStore.Platforms.Select(p => p.Name))
			{
				_elementsPerPlatform.Add(platformName, new HashSet<TaskGroupElement>());
			}
			foreach(string templateGroupName in cmdStore.TemplateGroups.Keys)
			{
				_elementsPerTemplateGroup.Add(templateGroupName, new HashSet<TaskGroupElement>());
			}
			foreach(string frameworkName in cmdStore.Frameworks.Select(f => f.Name))
			{
				_elementsPerFramework.Add(frameworkName, new HashSet<TaskGroupElement>());
			}


			// Next, for each .tasks file found in any of the paths specifed by the loaded frameworks, parse
			// the file contents and extract the tasks and taskgroups. Nested taskgroups are stored recursively.
			List<string> pathsToSearch = cmdStore.Frameworks.Select(f => Path.Combine(f.DataFolder, "Tasks")).ToList();
			// add shared frameworks folder paths
			pathsToSearch.Add(Path.Combine(CoreStateSingleton.GetInstance().ConfigurationSettings.FrameworksSharedFolder, "Tasks"));
			// add additional paths
			pathsToSearch.AddRange(additionalTasksFolders);
			List<string> tasksPaths = ApplicationUtils.GetFilesOfTypeFromFolders(pathsToSearch, "*.tasks");
			foreach(string tasksFilePath in tasksPaths)
			{
				try
				{
					// Note there can be just one root element per tasks file, either a task or a taskgroup. Both will extract
					// their possibly nested children as well.
					XmlDocument document = new XmlDocument();
					document.Load(tasksFilePath);
					_nsManager = XmlUtils.GetNamespaceManager(document);
					XmlNode cmdNode = document.SelectSingleNode("/sd:task", _nsManager);
					TaskGroupElement rootElement = null;
					if(cmdNode != null)
					{
						rootElement = ParseTaskNode(cmdNode);
					}
					else
					{
						cmdNode = document.SelectSingleNode("/sd:taskGroup", _nsManager);
						if(cmdNode != null)
						{
							rootElement = ParseTaskGroupNode(cmdNode);
						}
					}
					if(rootElement != null)
					{
						_rootElementsPerFile[tasksFilePath] = rootElement;
					}
				}
				catch(Exception ex)
				{
					throw new ApplicationException(string.Format("The file '{0}' couldn't be loaded due to an error: '{1}'", tasksFilePath, ex.Message), ex);
				}
			}
		}
		
		/// <summary>
		/// Parses the task group node to extract the elements to load.
		/// </summary>
		/// <param name="nodeToParse">The node to parse.</param>
		/// <returns>A filled in tasksGroup instance.</returns>
		private TaskGroup ParseTaskGroupNode(XmlNode nodeToParse)
		{
			TaskGroup toReturn = new TaskGroup();
			ParseTaskGroupElementAttributes(toReturn, nodeToParse);
			ApplicationUtils.ParseSupportedPlatforms(toReturn, nodeToParse, _nsManager);
			ApplicationUtils.ParseSupportedTemplateGroups(toReturn, nodeToParse, _nsManager);
			ApplicationUtils.ParseSupportedFrameworks(toReturn, nodeToParse, _nsManager);
			ParseDependencies(toReturn, nodeToParse);
			AddToSupportedPlatforms(toReturn);
			AddToSupportedTemplateGroups(toReturn);
			AddToSupportedFrameworks(toReturn);
			this.SetupDependencies(toReturn);
			_knownElements[toReturn.Name] = toReturn;

			// all child nodes are either tasks or taskgroups. Parse these in recursively and add the result to the
			// taskgroup created above.
			XmlNodeList nodes = nodeToParse.ChildNodes;
			foreach(XmlNode childNodeToParse in nodes)
			{
				TaskGroupElement element = null;
				switch(childNodeToParse.Name)
				{
					case "task":
						element = ParseTaskNode(childNodeToParse);
						break;
					case "taskGroup":
						element = ParseTaskGroupNode(childNodeToParse);
						break;
				}
				if(element != null)
				{
					toReturn.Add(element);
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Parses the dependencies on the taskgroup specified.
		/// </summary>
		/// <param name="element">The element to parse the dependencies for.</param>
		/// <param name="nodeToParse">The node to parse.</param>
		private void ParseDependencies(TaskGroupElement element, XmlNode nodeToParse)
		{
			XmlNodeList depNodes = nodeToParse.SelectNodes("./*/sd:dependencies/sd:dependency", _nsManager);
			if(depNodes != null)
			{
				foreach(XmlNode node in depNodes)
				{
					string dependencyName = XmlUtils.GetAttributeValue(node, "name");
					if(dependencyName.Length > 0)
					{
						element.Dependencies.Add(dependencyName);
					}
				}
			}
		}


		/// <summary>
		/// Parses the task related element attributes
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="nodeToParse">The node to parse.</param>
		private static void ParseTaskGroupElementAttributes(TaskGroupElement element, XmlNode nodeToParse)
		{
			element.Name = XmlUtils.GetAttributeValue(nodeToParse, "name");
			string requiresCleanCache = XmlUtils.GetAttributeValue(nodeToParse, "requiresCleanCache");
			if(requiresCleanCache.Length > 0)
			{
				element.RequiresCleanCache = XmlConvert.ToBoolean(requiresCleanCache);
			}
			element.Description = XmlUtils.GetAttributeValue(nodeToParse, "description");
			string isOptional = XmlUtils.GetAttributeValue(nodeToParse, "isOptional");
			if(isOptional.Length > 0)
			{
				element.IsOptional = XmlConvert.ToBoolean(isOptional);
			}
			element.ForSpecificDatabase = XmlUtils.GetAttributeValue(nodeToParse, "forSpecificDatabase");
		}


		/// <summary>
		/// Sets up the dependencies of the element to add.
		/// </summary>
		/// <param name="elementToAdd">The element to add to the dependencies mapper.</param>
		private void SetupDependencies(TaskGroupElement elementToAdd)
		{
			// dependencies: stored as dependency name -> elements which depend on that name.
			foreach(string dependency in elementToAdd.Dependencies)
			{
				_dependenciesPerElement.Add(dependency, elementToAdd);
			}
		}


		/// <summary>
		/// Adds to the supported frameworks.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		/// <remarks>This method adds the element to all frameworks if elementToAdd has an empty set</remarks>
		private void AddToSupportedFrameworks(TaskGroupElement elementToAdd)
		{
			if(elementToAdd.SupportedFrameworks.Count > 0)
			{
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
				// add to all 
				foreach(string frameworkName in _elementsPerFramework.Keys.ToList())
				{
					_elementsPerFramework.Add(frameworkName, elementToAdd);
					elementToAdd.SupportedFrameworks.Add(frameworkName);
				}
			}
		}

		/// <summary>
		/// Adds to supported platforms.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		private void AddToSupportedPlatforms(TaskGroupElement elementToAdd)
		{
			if(elementToAdd.SupportedPlatforms.Count > 0)
			{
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
				// add to all 
				foreach(string platformName in _elementsPerPlatform.Keys.ToList())
				{
					_elementsPerPlatform.Add(platformName, elementToAdd);
					elementToAdd.SupportedPlatforms.Add(platformName);
				}
			}
		}
		

		/// <summary>
		/// Adds to supported template groups.
		/// </summary>
		/// <param name="elementToAdd">The element to add.</param>
		private void AddToSupportedTemplateGroups(TaskGroupElement elementToAdd)
		{
			if(elementToAdd.SupportedTemplateGroups.Count > 0)
			{
				foreach(string templateGroupName in elementToAdd.SupportedTemplateGroups)
				{
					if(_elementsPerTemplateGroup.ContainsKey(templateGroupName))
					{
						_elementsPerTemplateGroup.Add(templateGroupName, elementToAdd);
					}
				}
			}
			else
			{
				// add to all 
				foreach(string templateGroupName in _elementsPerTemplateGroup.Keys.ToList())
				{
					_elementsPerTemplateGroup.Add(templateGroupName, elementToAdd);
					elementToAdd.SupportedTemplateGroups.Add(templateGroupName);
				}
			}
		}


		/// <summary>
		/// Parses the task node specified and converts it into a task instance
		/// </summary>
		/// <param name="nodeToParse">The node to parse.</param>
		/// <returns>A newly created task instance extracted from the xmlnode passed in.</returns>
		private Task ParseTaskNode(XmlNode nodeToParse)
		{
			Task newTask = new Task();

			newTask.AssemblyFilename = XmlUtils.GetAttributeValue(nodeToParse, "assemblyFilename");
			newTask.TaskPerformerClass = XmlUtils.GetAttributeValue(nodeToParse, "taskPerformerClass");
			newTask.ForSpecificDatabase = XmlUtils.GetAttributeValue(nodeToParse, "forSpecificDatabase");

			ParseTaskGroupElementAttributes(newTask, nodeToParse);
			ApplicationUtils.ParseSupportedPlatforms(newTask, nodeToParse, _nsManager);
			ApplicationUtils.ParseSupportedTemplateGroups(newTask, nodeToParse, _nsManager);
			ApplicationUtils.ParseSupportedFrameworks(newTask, nodeToParse, _nsManager);
			ParseDependencies(newTask, nodeToParse);
			ParseParameters(newTask, nodeToParse);
			AddToSupportedPlatforms(newTask);
			AddToSupportedTemplateGroups(newTask);
			AddToSupportedFrameworks(newTask);
			SetupDependencies(newTask);
			newTask.SubscribeToParameterEvents();
			_knownElements[newTask.Name] = newTask;
			return newTask;
		}

		/// <summary>
		/// Parses the parameters for the taks and stores them in the task instance passed in.
		/// </summary>
		/// <param name="newTask">The new task.</param>
		/// <param name="nodeToParse">The node to parse.</param>
		private void ParseParameters(Task newTask, XmlNode nodeToParse)
		{
			XmlNodeList paramNodes = nodeToParse.SelectNodes("sd:parameters/sd:parameter", _nsManager);
			if(paramNodes != null)
			{
				foreach(XmlNode node in paramNodes)
				{
					TaskParameter param = new TaskParameter();
					param.Value = XmlUtils.GetAttributeValue(node, "defaultValue");
					string isOptional = XmlUtils.GetAttributeValue(node, "isOptional");
					if(isOptional.Length > 0)
					{
						param.IsOptional = XmlConvert.ToBoolean(isOptional);
					}
					param.Name = XmlUtils.GetAttributeValue(node, "name");
					param.Description = XmlUtils.GetAttributeValue(node, "description");
					string paramValueType = XmlUtils.GetAttributeValue(node, "valueType");
					switch(paramValueType)
					{
						case "string":
							param.ValueType = TaskParameterValueType.String;
							break;
						case "boolean":
							param.ValueType = TaskParameterValueType.Boolean;
							break;
						case "emitType":
							param.ValueType = TaskParameterValueType.EmitType;
							break;
						case "templateID":
							param.ValueType = TaskParameterValueType.TemplateID;
							break;
					}
					newTask.Parameters[param.Name] = param;
				}
			}
		}


		/// <summary>
		/// Fills the taskgroup with the required elements stored in the preset passed in for the platformname/templategroupname specified.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="toApply">To apply.</param>
		/// <param name="platformName">The platform name.</param>
		/// <param name="templateGroupName">Name of the template group.</param>
		/// <param name="frameworkName">Name of the framework.</param>
		private void FillTaskGroupWithPresetSettings(TaskGroup container, Preset toApply, string platformName, string templateGroupName, string frameworkName)
		{
			foreach(TaskGroupPresetElement taskGroupElement in toApply.TaskPresets)
			{
				TaskGroupElement runnableElement = Preset.CreateRunnableElement(taskGroupElement, this, platformName, templateGroupName, frameworkName);
				if(runnableElement != null)
				{
					container.Add(runnableElement);
				}
			}
			container.IsChanged = false;
		}


		/// <summary>
		/// Resets everything so a reload can take place.
		/// </summary>
		private void Reset()
		{
			_knownElements.Clear();
			_dependenciesPerElement.Clear();
			_elementsPerPlatform.Clear();
			_elementsPerTemplateGroup.Clear();
			_elementsPerFramework.Clear();
			_rootElementsPerFile.Clear();
			_nsManager = null;
		}

		/// <summary>
		/// Gets the known elements.
		/// </summary>
		/// <value>The known elements.</value>
		public Dictionary<string, TaskGroupElement> KnownElements
		{
			get { return _knownElements; }
		}

		/// <summary>
		/// Gets the dependencies per element.
		/// </summary>
		/// <value>The dependencies per element.</value>
		public MultiValueDictionary<string, TaskGroupElement> DependenciesPerElement
		{
			get { return _dependenciesPerElement; }
		}

		/// <summary>
		/// Gets the elements per platform.
		/// </summary>
		/// <value>The elements per platform.</value>
		public MultiValueDictionary<string, TaskGroupElement> ElementsPerPlatform
		{
			get { return _elementsPerPlatform; }
		}

		/// <summary>
		/// Gets the elements per template group.
		/// </summary>
		/// <value>The elements per template group.</value>
		public MultiValueDictionary<string, TaskGroupElement> ElementsPerTemplateGroup
		{
			get { return _elementsPerTemplateGroup; }
		}

	}
}
