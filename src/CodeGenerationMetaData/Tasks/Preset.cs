using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Object which models a taskpreset. Task presets are sets of tasks and the values of the parameters of tasks (and some other properties).
	/// </summary>
	public class Preset : ISupportedAspectsInfo
	{
		#region Class Member Declarations
		/// <summary>
		/// List with supported platform names
		/// </summary>
		private readonly List<string> _supportedPlatforms;

		/// <summary>
		/// List with supported templategroup names
		/// </summary>
		private readonly List<string> _supportedTemplateGroups;

		/// <summary>
		/// List with supported framework names
		/// </summary>
		private readonly List<string> _supportedFrameworks;

		/// <summary>
		/// List with task group presets. 
		/// </summary>
		private readonly List<TaskGroupPresetElement> _taskPresets;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public Preset()
		{
			Name=string.Empty;
			CreatedBy=string.Empty;
			IsSealed=false;
			LastModifiedOn = DateTime.Now;
			_supportedPlatforms = new List<string>();
			_supportedTemplateGroups = new List<string>();
			_supportedFrameworks = new List<string>();
			_taskPresets = new List<TaskGroupPresetElement>();
			Filename=string.Empty;
			IsDefault = false;
		}


		/// <summary>
		/// Checks if the preset supports the platform name, templategroup name and framework name specified. 
		/// </summary>
		/// <param name="platform">Platform.</param>
		/// <param name="templateGroup">TemplateGroup.</param>
		/// <param name="framework">Framework.</param>
		/// <returns>true if the preset supports the specified env filter, otherwise false</returns>
		public bool MatchesFilter(string platform, string templateGroup, string framework)
		{
			// an empty list means any name, as the preset manager indexes such a preset under every known name
			return ((_supportedPlatforms.Count == 0 || _supportedPlatforms.Contains(platform)) && (_supportedTemplateGroups.Count == 0 || _supportedTemplateGroups.Contains(templateGroup)) &&
					(_supportedFrameworks.Count == 0 || _supportedFrameworks.Contains(framework)));
		}
		
		
		/// <summary>
		/// Updates the task preset set with the contents in the queue provided, they're set the values of the parameters of the task in the queue
		/// right now. 
		/// </summary>
		/// <param name="queue">Queue.</param>
		/// <param name="tasks">TaskManager instance singleton, used to get copies of the known tasks.</param>
		public void UpdateTaskPresets(RunQueue queue, TaskManager tasks)
		{
			_taskPresets.Clear();

			foreach(TaskGroupElement element in queue)
			{
				TaskGroupPresetElement newElement = HandleTaskGroupElement(element, tasks);
				if(newElement != null)
				{
					this._taskPresets.Add(newElement);
				}
			}
		}


		/// <summary>
		/// Saves this instance to file specified as xml.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="encodingToUse">Encoding to use.</param>
		public void Save(string filename, EncodingType encodingToUse)
		{
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace=false;
			XmlNode rootNode = XmlUtils.XmlCreateNewNode(doc, "preset");
			doc.AppendChild(rootNode);

			XmlUtils.XmlAddAttribute(rootNode, "name", this.Name);
			XmlUtils.XmlAddAttribute(rootNode, "lastModifiedOn", System.Xml.XmlConvert.ToString(this.LastModifiedOn, XmlDateTimeSerializationMode.Local));
			XmlUtils.XmlAddAttribute(rootNode, "createdBy", this.CreatedBy);
			XmlUtils.XmlAddAttribute(rootNode, "isSealed", XmlConvert.ToString(IsSealed));
			XmlUtils.XmlAddAttribute(rootNode, "xmlns", "http://sd/elderia/pro/presetElementDefinitions.xsd");
			if(this.IsDefault)
			{
				// only save it if it's set
				XmlUtils.XmlAddAttribute(rootNode, "isDefault", XmlConvert.ToString(IsDefault));
			}

			// first list all supported environments
			XmlNode platformsNode = XmlUtils.XmlAddNode(rootNode, "supportedPlatforms");
			foreach(string platformName in _supportedPlatforms)
			{
				XmlNode platformNode = XmlUtils.XmlAddNode(platformsNode, "platform");
				XmlUtils.XmlAddAttribute(platformNode, "name", platformName);
			}

			XmlNode templateGroupsNode = XmlUtils.XmlAddNode(rootNode, "supportedTemplateGroups");
			foreach(string templateGroupName in _supportedTemplateGroups)
			{
				XmlNode templateGroupNode = XmlUtils.XmlAddNode(templateGroupsNode, "templateGroup");
				XmlUtils.XmlAddAttribute(templateGroupNode, "name", templateGroupName);
			}
			
			XmlNode frameworksNode = XmlUtils.XmlAddNode(rootNode, "supportedFrameworks");
			foreach(string frameworkName in _supportedFrameworks)
			{
				XmlNode frameworkNode = XmlUtils.XmlAddNode(frameworksNode, "framework");
				XmlUtils.XmlAddAttribute(frameworkNode, "name", frameworkName);
			}
			
			// the preset elements
			XmlNode presetsNode = XmlUtils.XmlAddNode(rootNode, "taskPresets");
			foreach(TaskGroupPresetElement presetElement in _taskPresets)
			{
				HandlePresetElement(presetsNode, presetElement);
			}

			if(!Directory.Exists(Path.GetDirectoryName(filename)))
			{
				// dir doesn't exist, create it first
				Directory.CreateDirectory(Path.GetDirectoryName(filename));
			}
			
			// add the xml declaration at the top of the file, using the encoding specified:
			XmlDeclaration newDeclaration = doc.CreateXmlDeclaration("1.0", ApplicationUtils.EncodingTypeToXmlEncoding(encodingToUse), string.Empty);
			doc.InsertBefore(newDeclaration, rootNode);
			using(StreamWriter streamWriter = new StreamWriter(filename, false, CoreUtils.EncodingTypeToTextEncoding(encodingToUse)))
			{
				doc.Save(streamWriter);
				streamWriter.Close();
			}
		}
		

		/// <summary>
		/// Handles the adding of an element to the node passed in.
		/// </summary>
		/// <param name="parentNode">Node to add preset to.</param>
		/// <param name="toHandle">Element to handle.</param>
		private void HandlePresetElement(XmlNode parentNode, TaskGroupPresetElement toHandle)
		{
			switch(toHandle.Type)
			{
				case TaskGroupElementType.Task:
					HandleTaskPreset(parentNode, (TaskPreset)toHandle);
					break;
				case TaskGroupElementType.TaskGroup:
					HandleTaskGroupPreset(parentNode, (TaskGroupPreset)toHandle);
					break;
				default:
					// not supported
					break;
			}
		}


		/// <summary>
		/// Handles the saving of a task group preset
		/// </summary>
		/// <param name="parentNode">Node to add preset to.</param>
		/// <param name="toHandle">Element to handle.</param>
		private void HandleTaskGroupPreset(XmlNode parentNode, TaskGroupPreset toHandle)
		{
			XmlNode newNode = XmlUtils.XmlAddNode(parentNode, "taskGroupPreset");
			XmlUtils.XmlAddAttribute(newNode, "name", toHandle.Name);
			if(toHandle.DisplayName != toHandle.Name)
			{
				XmlUtils.XmlAddAttribute(newNode, "displayName", toHandle.DisplayName);
			}
			if(!toHandle.IsEnabled)
			{
				XmlUtils.XmlAddAttribute(newNode, "isEnabled", XmlConvert.ToString(toHandle.IsEnabled));
			}
			if(toHandle.AdditionalDestinationFolder.Length > 0)
			{
				XmlUtils.XmlAddAttribute(newNode, "additionalDestinationFolder", toHandle.AdditionalDestinationFolder);
			}
			if(toHandle.AdditionalRootNamespace.Length > 0)
			{
				XmlUtils.XmlAddAttribute(newNode, "additionalRootNamespace", toHandle.AdditionalRootNamespace);
			}
			if(toHandle.ForSpecificDatabase.Length > 0)
			{
				XmlUtils.XmlAddAttribute(newNode, "forSpecificDatabase", toHandle.ForSpecificDatabase);
			}
			XmlUtils.XmlAddAttribute(newNode, "requiresCleanCache", XmlConvert.ToString(toHandle.RequiresClearCache));
			toHandle.PerformRuleToUse.AddAsXmlNodesToNode(newNode);

			// it's a taskgroup, add the tasks and taskgroups in the path 
			foreach(TaskGroupPresetElement childElement in toHandle)
			{
				HandlePresetElement(newNode, childElement);
			}
		}
		

		/// <summary>
		/// Handles the saving of a task preset
		/// </summary>
		/// <param name="parentNode">Node to add preset to.</param>
		/// <param name="toHandle">Element to handle.</param>
		private static void HandleTaskPreset(XmlNode parentNode, TaskPreset toHandle)
		{
			XmlNode newNode = XmlUtils.XmlAddNode(parentNode, "taskPreset");
			XmlUtils.XmlAddAttribute(newNode, "name", toHandle.Name);
			if(toHandle.DisplayName != toHandle.Name)
			{
				XmlUtils.XmlAddAttribute(newNode, "displayName", toHandle.DisplayName);
			}
			if(!toHandle.IsEnabled)
			{
				XmlUtils.XmlAddAttribute(newNode, "isEnabled", XmlConvert.ToString(toHandle.IsEnabled));
			}
			if(toHandle.ForSpecificDatabase.Length > 0)
			{
				XmlUtils.XmlAddAttribute(newNode, "forSpecificDatabase", toHandle.ForSpecificDatabase);
			}
			toHandle.PerformRuleToUse.AddAsXmlNodesToNode(newNode);
			toHandle.ElementSelectionRuleToUse.AddAsXmlNodesToNode(newNode);

			if(toHandle.Parameters.Count > 0)
			{
				// there are parameters, write them out: 
				XmlNode parametersNode = XmlUtils.XmlAddNode(newNode, "parameters");
				foreach(KeyValuePair<string, string> parameter in toHandle.Parameters)
				{
					XmlNode parameterNode = XmlUtils.XmlAddNode(parametersNode, "parameter");
					XmlUtils.XmlAddAttribute(parameterNode, "name", parameter.Key);
					XmlUtils.XmlAddAttribute(parameterNode, "value", parameter.Value);
				}
			}
		}
		

		/// <summary>
		/// Returns the copy of an element within the argument for use in a presetelement
		/// </summary>
		/// <param name="element">Element to parse</param>
		/// <param name="tasks">all known presetElements</param>
		/// <returns></returns>
		private TaskGroupPresetElement HandleTaskGroupElement(TaskGroupElement element, TaskManager tasks)
		{
			switch(element.Type)
			{
				case TaskGroupElementType.Task:
					return HandleTask((Task)element, tasks);
				case TaskGroupElementType.TaskGroup:
					return HandleTaskGroup((TaskGroup)element, tasks);
				default:
					// not supported at the moment, like control elements. 
					break;
			}
			return null;
		}
		

		/// <summary>
		/// Returns a preset taskgroup for use in presets
		/// </summary>
		/// <param name="taskGroup">Task group to clone as a preset element</param>
		/// <param name="tasks">Task manager to get tasks from.</param>
		/// <returns></returns>
		private TaskGroupPreset HandleTaskGroup(TaskGroup taskGroup, TaskManager tasks)
		{
			TaskGroupPreset newPresetElement = new TaskGroupPreset();
			newPresetElement.Name = taskGroup.Name;
			newPresetElement.DisplayName = taskGroup.DisplayName;
			newPresetElement.RequiresClearCache = taskGroup.RequiresCleanCache;
			newPresetElement.IsEnabled = taskGroup.IsEnabled;
			newPresetElement.AdditionalRootNamespace = taskGroup.AdditionalRootNamespace;
			newPresetElement.AdditionalDestinationFolder = taskGroup.AdditionalDestinationFolder;
			newPresetElement.ForSpecificDatabase = taskGroup.ForSpecificDatabase;
			newPresetElement.PerformRuleToUse.CopyValues(taskGroup.PerformRuleToUse);

			foreach(TaskGroupElement element in taskGroup)
			{
				// take a copy
				TaskGroupPresetElement newElement = HandleTaskGroupElement(element, tasks);
				if(newElement != null)
				{
					newPresetElement.Add(newElement);
				}
			}
			return newPresetElement;
		}
		

		/// <summary>
		/// Returns a preset task for use in presets
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="tasks">Known tasks</param>
		/// <returns></returns>
		private static TaskPreset HandleTask(Task task, TaskManager tasks)
		{
			TaskPreset newPresetElement = new TaskPreset();
			Task knownTask = (Task)tasks.KnownElements[task.Name];
			newPresetElement.DisplayName = task.DisplayName;
			newPresetElement.Name = task.Name;
			newPresetElement.RequiresClearCache = task.RequiresCleanCache;
			newPresetElement.IsEnabled = task.IsEnabled;
			newPresetElement.ForSpecificDatabase = task.ForSpecificDatabase;
			newPresetElement.PerformRuleToUse.CopyValues(task.PerformRuleToUse);
			newPresetElement.ElementSelectionRuleToUse.CopyValues(task.ElementSelectionRuleToUse);
			foreach(TaskParameter tp in task.Parameters.Values)
			{
				// only add it to the preset if it's changed, or if the known version has a different value for this parameter.
				if(tp.IsChanged || (!knownTask.Parameters[tp.Name].Value.Equals(tp.Value)))
				{
					newPresetElement.Parameters.Add(tp.Name, tp.Value);
				}
			}
			return newPresetElement;
		}
		
		
		/// <summary>
		/// Creates runnable element
		/// </summary>
		/// <param name="presetElement">Preset element used to create the runnable element</param>
		/// <param name="tasks">Task manager to get elements from.</param>
		/// <param name="platformName">Name of platform to filter on</param>
		/// <param name="templateGroupName">Name of template group to filter on</param>
		/// <param name="frameworkName">Name of framework to filter on</param>
		/// <returns></returns>
		internal static TaskGroupElement CreateRunnableElement(TaskGroupPresetElement presetElement, TaskManager tasks, string platformName, 
																string templateGroupName, string frameworkName)
		{
			TaskGroupElement toReturn = null;
			switch(presetElement.Type)
			{
				case TaskGroupElementType.Task:
					toReturn = CreateRunnableTaskElement((TaskPreset)presetElement, tasks);
					break;
				case TaskGroupElementType.TaskGroup:
					toReturn = CreateRunnableTaskGroupElement((TaskGroupPreset)presetElement, tasks, platformName, templateGroupName, frameworkName);
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Creates runnable taskgroup element
		/// </summary>
		/// <param name="presetElement">Preset element used to create the runnable element</param>
		/// <param name="tasks">Task manager to get elements from.</param>
		/// <param name="platformName">Name of platform to filter on</param>
		/// <param name="templateGroupName">Name of template group to filter on</param>
		/// <param name="frameworkName">Name of framework to filter on</param>
		/// <returns></returns>
		private static TaskGroupElement CreateRunnableTaskGroupElement(TaskGroupPreset presetElement, TaskManager tasks, string platformName, 
																		string templateGroupName, string frameworkName)
		{
			TaskGroup toReturn;
			if(tasks.KnownElements.ContainsKey(presetElement.Name))
			{
				toReturn = (TaskGroup)tasks.KnownElements[presetElement.Name].Clone();
			}
			else
			{
				toReturn = new TaskGroup();
				toReturn.Name = ApplicationConstants.DefaultGenericTaskGroupName;
			}

			if(toReturn != null)
			{
				ApplyPresetOnTaskGroup(presetElement, toReturn, tasks, platformName, templateGroupName, frameworkName);
				toReturn.IsChanged = false;
			}
			return toReturn;
		}


		
		/// <summary>
		/// Creates task element, ready to run.
		/// </summary>
		/// <param name="presetElement">Preset element used to create the runnable element</param>
		/// <param name="tasks">Task manager to get elements from.</param>
		/// <returns></returns>
		private static TaskGroupElement CreateRunnableTaskElement(TaskPreset presetElement, TaskManager tasks)
		{
			Task toReturn = null;
			if(tasks.KnownElements.ContainsKey(presetElement.Name))
			{
				toReturn = (Task)tasks.KnownElements[presetElement.Name].Clone();
				toReturn.SetElementValuesFromTaskPreset(presetElement);
				toReturn.IsEnabled = presetElement.IsEnabled;
				toReturn.IsChanged=false;
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Modifies toModify using the preset element. The element found in the preset element is pulled from tasks
		/// and modified wit the values in the preset element (if tasks).
		/// </summary>
		/// <param name="presetElement">Preset element with modification info.</param>
		/// <param name="toModify">TaskGroup to modify.</param>
		/// <param name="tasks">Task manager instance.</param>
		/// <param name="platformName">Name of platform to filter on</param>
		/// <param name="templateGroupName">Name of template group to filter on</param>
		/// <param name="frameworkName">Name of framework to filter on</param>
		private static void ApplyPresetOnTaskGroup(TaskGroupPreset presetElement, TaskGroup toModify, 
													TaskManager tasks, string platformName, 
													string templateGroupName, string frameworkName)
		{
			toModify.DisplayName = presetElement.DisplayName;
			toModify.AdditionalDestinationFolder = presetElement.AdditionalDestinationFolder;
			toModify.AdditionalRootNamespace = presetElement.AdditionalRootNamespace;
			toModify.IsEnabled = presetElement.IsEnabled;
			toModify.RequiresCleanCache = presetElement.RequiresClearCache;
			toModify.ForSpecificDatabase = presetElement.ForSpecificDatabase;
			toModify.PerformRuleToUse.CopyValues(presetElement.PerformRuleToUse);
			foreach(TaskGroupPresetElement element in presetElement)
			{
				TaskGroupElement tge = tasks.GetElementByNameFiltered(element.Name, platformName, templateGroupName, frameworkName);
				if(tge != null)
				{
					TaskGroupElement newChildElement = tge.Clone();
					toModify.Add(newChildElement);
					switch(newChildElement.Type)
					{
						case TaskGroupElementType.TaskGroup:
							ApplyPresetOnTaskGroup((TaskGroupPreset)element, (TaskGroup)newChildElement, tasks, platformName, templateGroupName, frameworkName);
							break;
						case TaskGroupElementType.Task:
							((Task)newChildElement).SetElementValuesFromTaskPreset((TaskPreset)element);
							break;
					}
					newChildElement.IsChanged = false;
				}
			}
		}
		

		/// <summary>
		/// Parses the preset node passed in for this presetelement.
		/// </summary>
		/// <param name="nodeToParse">XmlNode to parse.</param>
		/// <returns></returns>
		public static Preset ParsePresetNode(XmlNode nodeToParse)
		{
			XmlNamespaceManager nsmgr = XmlUtils.GetNamespaceManager(nodeToParse.OwnerDocument);
			Preset newPresetElement = new Preset();
			newPresetElement.Name = XmlUtils.GetAttributeValue(nodeToParse, "name");
			newPresetElement.LastModifiedOn = XmlConvert.ToDateTime(XmlUtils.GetAttributeValue(nodeToParse, "lastModifiedOn"), XmlDateTimeSerializationMode.Local);
			newPresetElement.CreatedBy = XmlUtils.GetAttributeValue(nodeToParse, "createdBy");
			newPresetElement.IsSealed = XmlConvert.ToBoolean(XmlUtils.GetAttributeValue(nodeToParse, "isSealed"));
			string isDefault = XmlUtils.GetAttributeValue(nodeToParse, "isDefault");
			if(!string.IsNullOrEmpty(isDefault))
			{
				newPresetElement.IsDefault = XmlConvert.ToBoolean(isDefault);
			}
			
			ApplicationUtils.ParseSupportedPlatforms(newPresetElement, nodeToParse, nsmgr);
			ApplicationUtils.ParseSupportedTemplateGroups(newPresetElement, nodeToParse, nsmgr);
			ApplicationUtils.ParseSupportedFrameworks(newPresetElement, nodeToParse, nsmgr);
			
			// now the preset elements
			XmlNode presetElementsNode = nodeToParse.SelectSingleNode("/sd:preset/sd:taskPresets", nsmgr);
			foreach(XmlNode presetElementNode in presetElementsNode.ChildNodes)
			{
				TaskGroupPresetElement presetElement = null;
				switch(presetElementNode.Name)
				{
					case "taskPreset":
						presetElement = ParseTaskPresetNode(presetElementNode);
						break;
					case "taskGroupPreset":
						presetElement = ParseTaskGroupPresetNode(presetElementNode);
						break;
					default:
						continue;
				}
				newPresetElement.TaskPresets.Add(presetElement);
			}
			return newPresetElement;
		}


		/// <summary>
		/// Parses the task preset node.
		/// </summary>
		/// <param name="nodeToParse">The node to parse.</param>
		/// <returns></returns>
		private static TaskPreset ParseTaskPresetNode(XmlNode nodeToParse)
		{
			TaskPreset newTaskPreset = new TaskPreset();
			newTaskPreset.Name = XmlUtils.GetAttributeValue(nodeToParse, "name"); 
			newTaskPreset.ParseXml(nodeToParse);
			ParsePerformRule(newTaskPreset, nodeToParse);
			ParseElementSelectionRule(newTaskPreset, nodeToParse);
			ParseParameters(newTaskPreset, nodeToParse);
			
			return newTaskPreset;
		}


		/// <summary>
		/// Parses the task group preset node.
		/// </summary>
		/// <param name="nodeToParse">The node to parse.</param>
		/// <returns></returns>
		private static TaskGroupPreset ParseTaskGroupPresetNode(XmlNode nodeToParse)
		{
			TaskGroupPreset newTaskGroupElement = new TaskGroupPreset();
			newTaskGroupElement.Name = XmlUtils.GetAttributeValue(nodeToParse, "name"); 
			newTaskGroupElement.ParseXml(nodeToParse);

			// parse the childelements:
			XmlNodeList childNodes = nodeToParse.ChildNodes;
			foreach(XmlNode childNode in childNodes)
			{
				TaskGroupPresetElement childElement = null;
				switch(childNode.Name)
				{
					case "taskPreset":
						childElement = ParseTaskPresetNode(childNode);
						break;
					case "taskGroupPreset":
						childElement = ParseTaskGroupPresetNode(childNode);
						break;
					case "performRule":
						newTaskGroupElement.PerformRuleToUse.ParseXml(childNode);
						continue;
					default:
						continue;
				}
				newTaskGroupElement.Add(childElement);
			}

			return newTaskGroupElement;
		}


		/// <summary>
		/// Parses the perform rule
		/// </summary>
		/// <param name="presetElement">Preset element to parse the performrule for.</param>
		/// <param name="nodeToParse">The node to parse.</param>
		private static void ParsePerformRule(TaskGroupPresetElement presetElement, XmlNode nodeToParse)
		{
			XmlNode preformRuleNode = nodeToParse.SelectSingleNode("sd:performRule", XmlUtils.GetNamespaceManager(nodeToParse.OwnerDocument));
			presetElement.PerformRuleToUse.ParseXml(preformRuleNode);
		}


		/// <summary>
		/// Parses the element selection rule
		/// </summary>
		/// <param name="presetElement">Preset element to parse the element selection rule for.</param>
		/// <param name="nodeToParse">The node to parse.</param>
		private static void ParseElementSelectionRule(TaskPreset presetElement, XmlNode nodeToParse)
		{
			XmlNode elementSelectionRuleNode = nodeToParse.SelectSingleNode("sd:elementSelectionRule", XmlUtils.GetNamespaceManager(nodeToParse.OwnerDocument));
			presetElement.ElementSelectionRuleToUse.ParseXml(elementSelectionRuleNode);
		}
		

		/// <summary>
		/// Parses the Parameters into the task preset element objects.
		/// </summary>
		/// <param name="newTaskPreset">TaskPreset to parse.</param>
		/// <param name="nodeToParse">Node to parse.</param>
		private static void ParseParameters(TaskPreset newTaskPreset, XmlNode nodeToParse)
		{
			XmlNodeList nodes = nodeToParse.SelectNodes("sd:parameters/sd:parameter", XmlUtils.GetNamespaceManager(nodeToParse.OwnerDocument));
			if(nodes!=null)
			{
				string parameterName;
				foreach(XmlNode parameterNode in nodes)
				{
					parameterName = XmlUtils.GetAttributeValue(parameterNode, "name"); 
					if(parameterName.Length > 0)
					{
						newTaskPreset.Parameters[parameterName] = XmlUtils.GetAttributeValue(parameterNode, "value");
					}
				}
			}
		}

		#region Class Properties

		/// <summary>
		/// Gets or sets the filename where this preset is stored.
		/// </summary>
		public string Filename { get; set;}
		

		/// <summary>
		/// Gets or sets the name of the preset
		/// </summary>
		public string Name { get; set;}

		/// <summary>
		/// Gets or sets the name of the author who created the preset
		/// </summary>
		public string CreatedBy { get; set;}


		/// <summary>
		/// Gets or sets if this preset is a default preset.
		/// </summary>
		public bool IsDefault { get; set;}
		

		/// <summary>
		/// Gets or sets if this preset is sealed. If sealed, it's default it can't be
		/// removed and won't be displayed in the list with known presets. 
		/// </summary>
		public bool IsSealed { get; set;}
		

		/// <summary>
		/// Gets or sets the time the preset was last modified on.
		/// </summary>
		public DateTime LastModifiedOn { get; set;}


		/// <summary>
		/// Gets a list of supported platform names
		/// </summary>
		public List<string> SupportedPlatforms
		{
			get { return _supportedPlatforms;}
		}

		/// <summary>
		/// Gets a list of supported templategroup names
		/// </summary>
		public List<string> SupportedTemplateGroups
		{
			get { return _supportedTemplateGroups;}
		}

		/// <summary>
		/// Gets a list of supported framework names
		/// </summary>
		public List<string> SupportedFrameworks
		{
			get { return _supportedFrameworks; }
		}

		/// <summary>
		/// Gets list with task group presets. 
		/// </summary>
		public List<TaskGroupPresetElement> TaskPresets
		{
			get { return _taskPresets;}
		}
		#endregion
	}
}
