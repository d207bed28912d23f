using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks
{
	/// <summary>
	/// Class which represents a framework instance.
	/// </summary>
	public class Framework
	{
		#region Members
		private readonly Dictionary<FrameworkSettingTargetElementType, List<SettingDefinition>> _cachedSettingDefinitionsPerTargetElementType;
		private readonly MultiValueDictionary<FrameworkSettingTargetElementType,string> _defaultAttributesPerTargetElementType;
		private readonly MultiValueDictionary<FrameworkSettingTargetElementType, string> _defaultAdditionalInterfacesPerTargetElementType;
		private readonly MultiValueDictionary<FrameworkSettingTargetElementType, string> _defaultAdditionalNamespacesPerTargetElementType;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public Framework()
		{
			Name = string.Empty;
			SupportedDriverIDs = new List<Guid>();
			SupportedPlatforms = new List<string>();
			SupportedTemplateGroups = new List<string>();
			ValidatorInstance = null;
			ValidatorAssemblyFileNamePath = string.Empty;
			SettingDefinitions = new List<SettingDefinition>();
			ValueLists = new List<ValueList>();
			SystemTypeConverters = new Dictionary<string, string>();
			_defaultAdditionalInterfacesPerTargetElementType = new MultiValueDictionary<FrameworkSettingTargetElementType, string>();
			_defaultAttributesPerTargetElementType = new MultiValueDictionary<FrameworkSettingTargetElementType, string>();
			_defaultAdditionalNamespacesPerTargetElementType = new MultiValueDictionary<FrameworkSettingTargetElementType, string>();
			_cachedSettingDefinitionsPerTargetElementType = new Dictionary<FrameworkSettingTargetElementType, List<SettingDefinition>>();
		}
		

		/// <summary>
		/// Parses the three sections of a Framework Settings node (if present) and fills the passed in out parameters. Sections which aren't present
		/// result in empty collections.
		/// </summary>
		/// <param name="rootNode">The XmlNode representing an FrameworkSettings element.</param>
		/// <param name="settingDefinitions">Setting definitions.</param>
		/// <param name="valueLists">ValueLists. Value lists are sort-of constants each framework can have.</param>
		/// <param name="supportedFrameworks">Frameworks supported. These are the frameworks the setting are for.</param>
		public static void ParseFrameworkSettingsNode(XmlNode rootNode, out List<SettingDefinition> settingDefinitions, out List<ValueList> valueLists, out List<string> supportedFrameworks)
		{
			settingDefinitions = new List<SettingDefinition>();
			valueLists = new List<ValueList>();
			supportedFrameworks = new List<string>();

			var nsManager = XmlUtils.GetNamespaceManager(rootNode.OwnerDocument);
			var supportedFrameworkNodes = rootNode.SelectNodes("/sd:frameworkSettings/sd:supportedFrameworks/*", nsManager);
			if(supportedFrameworkNodes != null)
			{
				// supported frameworks
				supportedFrameworks.AddRange(supportedFrameworkNodes.Cast<XmlNode>().Select(subelement => XmlUtils.GetAttributeValue(subelement, "name")).Where(name => name.Length > 0));
			}
			var settingNodes = rootNode.SelectNodes("/sd:frameworkSettings/sd:settingDefinitions/*", nsManager);
			if(settingNodes != null)
			{
				// settinge definitions
				foreach (XmlNode node in settingNodes)
				{
					var toAdd = new SettingDefinition();
					toAdd.Name = XmlUtils.GetAttributeValue(node, "name");
					toAdd.Description = XmlUtils.GetAttributeValue(node, "description");
					toAdd.Category = XmlUtils.GetAttributeValue(node, "category");
					toAdd.Default = XmlUtils.GetAttributeValue(node, "default");
					toAdd.DefaultSource = XmlUtils.GetAttributeValue(node, "defaultSource");
					toAdd.Source = XmlUtils.GetAttributeValue(node, "source");
					toAdd.Type = XmlUtils.GetAttributeValue(node, "type");
					var targetElement = XmlUtils.GetAttributeValue(node, "targetElement");
					toAdd.TargetElement = (FrameworkSettingTargetElementType)Enum.Parse(typeof(FrameworkSettingTargetElementType), targetElement);
					if(toAdd.Type == "enum")
					{
						// check if source is filled in
						if(toAdd.Source.Length <= 0)
						{
							throw new ApplicationException("The setting definition '{0}' is specified as enum type but its source attribute is empty".AsFormatted(toAdd.Name));
						}
						// check if the source is a type
						var enumType = Type.GetType(toAdd.Source, false, true);
						if(enumType == null)
						{
							throw new ApplicationException("The setting definition '{0}' is specified as enum type but the type definition '{1}' specified as the source attribute is not loadable. Please make sure the assembly is loadable from the GAC or from the probing path in the .config file.".AsFormatted(toAdd.Name, toAdd.Source));
						}
						toAdd.EnumType = enumType;
					}
					var canBeEmpty = XmlUtils.GetAttributeValue(node, "canBeEmpty");
					if(!string.IsNullOrEmpty(canBeEmpty))
					{
						toAdd.CanBeEmpty = XmlConvert.ToBoolean(canBeEmpty);
					}
					var isVisible = XmlUtils.GetAttributeValue(node, "isVisible");
					if(!string.IsNullOrEmpty(isVisible))
					{
						toAdd.IsVisible = XmlConvert.ToBoolean(isVisible);
					}
					settingDefinitions.Add(toAdd);
				}
			}

			var valueListNodes = rootNode.SelectNodes("/sd:frameworkSettings/sd:valueLists/*", nsManager);
			if(valueListNodes != null)
			{
				// value lists.
				foreach (XmlNode node in valueListNodes)
				{
					var toAdd = new ValueList(XmlUtils.GetAttributeValue(node, "name"));
					var valueNodes = node.SelectNodes("sd:value", nsManager);
					if(valueNodes != null)
					{
						toAdd.AddRange(valueNodes.Cast<XmlNode>().Select(valueNode => 
								new ValueListValue(XmlUtils.GetAttributeValue(valueNode, "displayText"),
												   XmlUtils.GetAttributeValue(valueNode, "valueText"))));
						valueLists.Add(toAdd);
					}
				}
			}
		}


		/// <summary>
		/// Parses the framework definition node.
		/// </summary>
		/// <param name="rootNode">The root node which represents a framework definition node from the framework definition file</param>
		/// <returns>A newly created instance of Framework, filled with the framework specifications.</returns>
		public static Framework ParseFrameworkDefinitionNode(XmlNode rootNode)
		{
			var toReturn = new Framework {Name = XmlUtils.GetAttributeValue(rootNode, "name"), DataFolder = XmlUtils.GetAttributeValue(rootNode, "dataFolder")};

			var nsManager = XmlUtils.GetNamespaceManager(rootNode.OwnerDocument);
			var childNodes = rootNode.SelectNodes("/sd:framework/sd:supportedDrivers/*", nsManager);
			toReturn.ParseSupportedDriversNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:supportedPlatforms/*", nsManager);
			toReturn.ParseSupportedPlatformsNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:supportedTemplateGroups/*", nsManager);
			toReturn.ParseSupportedTemplateGroupsNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:attributeDefaults/*", nsManager);
			toReturn.ParseAttributeDefaultsNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:interfaceDefaults/*", nsManager);
			toReturn.ParseInterfaceDefaultsNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:namespaceDefaults/*", nsManager);
			toReturn.ParseNamespaceDefaultsNodes(childNodes);
			childNodes = rootNode.SelectNodes("/sd:framework/sd:systemTypeConverters/*", nsManager);
			toReturn.ParseSystemTypeConverterNodes(childNodes);
			
			var validatorNode = rootNode.SelectSingleNode("/sd:framework/descendant::sd:validationAssembly", nsManager);
			if(validatorNode != null)
			{
				toReturn.ValidatorAssemblyFileNamePath = Path.Combine(XmlUtils.GetAttributeValue(validatorNode, "path"), XmlUtils.GetAttributeValue(validatorNode, "filename"));
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all the setting definitions filtered, based on the target element passed in.
		/// </summary>
		/// <param name="targetElement">The target element.</param>
		/// <returns>all settings defined for the targetElement, plus settings which cover the provided type</returns>
		public List<SettingDefinition> GetSettingDefinitionsFiltered(FrameworkSettingTargetElementType targetElement)
		{
			List<SettingDefinition> toReturn;
			lock (_cachedSettingDefinitionsPerTargetElementType)
			{
				toReturn = _cachedSettingDefinitionsPerTargetElementType.GetValue(targetElement);
				if(toReturn == null)
				{
					toReturn = SettingDefinitions.Where(sd=>(sd.TargetElement & targetElement) == targetElement).ToList();
					_cachedSettingDefinitionsPerTargetElementType[targetElement] = toReturn;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Loads the validator instance. 
		/// </summary>
		internal void LoadValidatorInstance()
		{
			if(string.IsNullOrEmpty(ValidatorAssemblyFileNamePath))
			{
				return;
			}
			// load assembly, find class and instantiate it
			string validatorAssemblyPath = Path.IsPathRooted(ValidatorAssemblyFileNamePath) ? ValidatorAssemblyFileNamePath : Path.Combine(DataFolder, ValidatorAssemblyFileNamePath);
			try
			{
				var validatorAssembly = Assembly.LoadFrom(validatorAssemblyPath);
				if(validatorAssembly != null)
				{
					var typesInAssembly = validatorAssembly.GetTypes();
					foreach(Type type in typesInAssembly)
					{
						if(type.IsSubclassOf(typeof(FrameworkValidatorBase)) && !type.IsAbstract)
						{
							// found it, instantiate
							var validatorInstance = (FrameworkValidatorBase)validatorAssembly.CreateInstance(type.FullName);
							if(validatorInstance != null)
							{
								ValidatorInstance = validatorInstance;
								break;
							}
						}
					}
				}
			}
			catch
			{
				// eat, just can't load. Maybe for a different platform, so silently fail.
			}
		}


		/// <summary>
		/// Collects work for project reset if the framework was reset.
		/// </summary>
		/// <param name="collector">The collector.</param>
		internal void CollectResetWork(WorkCollector collector)
		{
			// set defaults for entity action combination.
			collector.AddWork(new LambdaRunnerWorkItem
					{
						DoFunc = p =>
							{
								p.Properties.EntityActionCombinationDefaultForTable = ActionCombinationType.CreateRetrieveUpdateDelete;
								p.Properties.EntityActionCombinationDefaultForView = ActionCombinationType.Retrieve;
							}
					});

			// update entity mappings for action combination for all not autocreated entities, for all databases with meta data
			collector.AddWork(new LambdaRunnerWorkItem
				{
					DoFunc = p =>
						{
							foreach(var driverId in p.GetAllDriverIDsOfDatabasesWithMetaDataInProject())
							{
								// process all entity mappings which point to a table/view, which isn't autocreated.
								foreach(var entityMapping in p.MappingData.GetAllEntityMappings(driverId).Where(em => (em.MappedTarget != null) && !em.IsAutoCreated).ToList())
								{
									entityMapping.ActionCombination = entityMapping.MappedTarget.ElementType==ProjectElementMapTargetElementType.Table ?
										p.Properties.EntityActionCombinationDefaultForTable :
										p.Properties.EntityActionCombinationDefaultForView;
								}
							}
						}
				});
		}


		/// <summary>
		/// Initializes the output setting values container per targetElementType with the defaults as defined in this framework.
		/// </summary>
		/// <param name="toFill">The containers per targetElementType to fill</param>
		internal void InitializeDefaults(Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer> toFill)
		{
			ArgumentVerifier.CantBeNull(toFill, "toFill");
			toFill.Clear();
			foreach(FrameworkSettingTargetElementType value in Enum.GetValues(typeof(FrameworkSettingTargetElementType)))
			{
				if(value == FrameworkSettingTargetElementType.None || (value == FrameworkSettingTargetElementType.Project))
				{
					continue;
				}
				var toAdd = new OutputSettingValuesContainer(value, "Defaults");
				toAdd.AddAttributeRange(_defaultAttributesPerTargetElementType.GetValues(value, true));
				toAdd.AddAdditionalInterfacesRange(_defaultAdditionalInterfacesPerTargetElementType.GetValues(value, true));
				toAdd.AddAdditionalNamespacesRange(_defaultAdditionalNamespacesPerTargetElementType.GetValues(value, true));
				toFill[value] = toAdd;
			}
		}


		/// <summary>
		/// Gets the system type converters as a dictionary where the key is the type converter definition instance and the value is the generator data.
		/// </summary>
		/// <param name="additionalTypeConverters">The additional type converters to use in addition to the ones loaded from file: these will be merged with the loaded ones</param>
		/// <returns>A ready to use dictionary of type converter definitions to generator data, based on the current framework and the 
		/// additionally passed in type converters.</returns>
		internal Dictionary<TypeConverterDefinition, string> GetSystemTypeConverters(TypeConverterStore additionalTypeConverters)
		{
			var toReturn = new Dictionary<TypeConverterDefinition, string>();
			// merge the loaded type converter store with the passed in store
			var nameToTypeConverterMap = new Dictionary<string, TypeConverterDefinition>();
			foreach(var typeConverterDefinition in CoreStateSingleton.GetInstance().LoadedTypeConverterStore.Values.Union(additionalTypeConverters.Values).Where(tc => tc.DesignOnly && (tc.ConverterInstance != null)))
			{
				nameToTypeConverterMap[typeConverterDefinition.TypeFullName] = typeConverterDefinition;
			}
			foreach(KeyValuePair<string, string> pair in SystemTypeConverters)
			{
				var converter = nameToTypeConverterMap.GetValue(pair.Key);
				if(converter != null)
				{
					toReturn[converter] = pair.Value;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Determine the set of target element types for the target element type int value passed in. This is used by the parser
		/// to determine which settings have to be applied to the target element.
		/// </summary>
		/// <param name="enumValue">The enum value to lookup</param>
		/// <returns>set of target element types for the value passed in</returns>
		private static List<FrameworkSettingTargetElementType> DetermineTargetElementTypesSet(int enumValue)
		{
			return ((Enum.GetValues(typeof(FrameworkSettingTargetElementType))).Cast<int>().Where(value => (value != 0)))
				.Where(value => (enumValue & value) == value).Select(value => (FrameworkSettingTargetElementType)value).ToList();
		}


		/// <summary>
		/// Parses the attributeDefaults nodes
		/// </summary>
		/// <param name="elements">The nodes to parse</param>
		private void ParseAttributeDefaultsNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// attributeDefaults
				foreach(XmlNode node in elements)
				{
					var targetElementType = XmlConvert.ToInt32(XmlUtils.GetAttributeValue(node, "targetElement"));
					var valueText = XmlUtils.GetAttributeValue(node, "value");
					
					// loop through the target element types set for each type contained in the value for targetElement
					foreach(var tet in DetermineTargetElementTypesSet(targetElementType))
					{
						_defaultAttributesPerTargetElementType.Add(tet, valueText);
					}
				}
			}
		}


		/// <summary>
		/// Parses the interfaceDefaults nodes
		/// </summary>
		/// <param name="elements">The nodes to parse</param>
		private void ParseInterfaceDefaultsNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// interfaceDefaults
				foreach(XmlNode node in elements)
				{
					var targetElementType = XmlConvert.ToInt32(XmlUtils.GetAttributeValue(node, "targetElement"));
					var valueText = XmlUtils.GetAttributeValue(node, "value");
					
					// loop through the target element types set for each type contained in the value for targetElement
					foreach(var tet in DetermineTargetElementTypesSet(targetElementType))
					{
						_defaultAdditionalInterfacesPerTargetElementType.Add(tet, valueText);
					}
				}
			}
		}


		/// <summary>
		/// Parses the namespaceDefaults nodes
		/// </summary>
		/// <param name="elements">The nodes to parse</param>
		private void ParseNamespaceDefaultsNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// namespaceDefaults
				foreach(XmlNode node in elements)
				{
					var targetElementType = XmlConvert.ToInt32(XmlUtils.GetAttributeValue(node, "targetElement"));
					var valueText = XmlUtils.GetAttributeValue(node, "value");
					
					// loop through the target element types set for each type contained in the value for targetElement
					foreach(var tet in DetermineTargetElementTypesSet(targetElementType))
					{
						_defaultAdditionalNamespacesPerTargetElementType.Add(tet, valueText);
					}
				}
			}
		}


		/// <summary>
		/// Parses the supported drivers nodes
		/// </summary>
		/// <param name="elements">The nodes to parse.</param>
		private void ParseSupportedDriversNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// supported drivers
				foreach(XmlNode node in elements)
				{
					var id = XmlUtils.GetAttributeValue(node, "id");
					if(id.Length > 0)
					{
						SupportedDriverIDs.Add(new Guid(id));
					}
				}
			}
		}


		/// <summary>
		/// Parses the supported platforms nodes
		/// </summary>
		/// <param name="elements">The nodes to parse.</param>
		private void ParseSupportedPlatformsNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// supported platforms
				foreach(XmlNode node in elements)
				{
					var name = XmlUtils.GetAttributeValue(node, "name");
					if(name.Length > 0)
					{
						SupportedPlatforms.Add(name);
					}
				}
			}
		}


		/// <summary>
		/// Parses the supported template groups nodes
		/// </summary>
		/// <param name="elements">The nodes to parse.</param>
		private void ParseSupportedTemplateGroupsNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// supported template groups
				foreach(XmlNode node in elements)
				{
					var name = XmlUtils.GetAttributeValue(node, "name");
					if(name.Length > 0)
					{
						SupportedTemplateGroups.Add(name);
					}
				}
			}
		}


		/// <summary>
		/// Parses the system type converter nodes
		/// </summary>
		/// <param name="elements">The nodes to parse.</param>
		private void ParseSystemTypeConverterNodes(XmlNodeList elements)
		{
			if(elements != null)
			{
				// system type converters
				foreach(XmlNode node in elements)
				{
					string typeName = XmlUtils.GetAttributeValue(node, "typeName");
					string codeGeneratorData = XmlUtils.GetAttributeValue(node, "codeGeneratorData");
					if(!string.IsNullOrEmpty(typeName))
					{
						SystemTypeConverters[typeName] = codeGeneratorData ?? string.Empty;
					}
				}
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the name of this framework
		/// </summary>
		public string Name { get; set; }
		
		
		/// <summary>
		/// Gets or sets the data folder.
		/// </summary>
		public string DataFolder { get; set; }

		/// <summary>
		/// Gets the supported driver IDs.
		/// </summary>
		public List<Guid> SupportedDriverIDs { get; private set; }
		
		
		/// <summary>
		/// Gets the loaded validator instance, or null if the framework doesn't support it. 
		/// </summary>
		public FrameworkValidatorBase ValidatorInstance { get; private set; }

		/// <summary>
		/// Gets the supported platforms.
		/// </summary>
		public List<string> SupportedPlatforms { get; private set; }

		/// <summary>
		/// Gets the supported template groups.
		/// </summary>
		public List<string> SupportedTemplateGroups { get; private set; }

		/// <summary>
		/// Gets the setting definitions
		/// </summary>
		public List<SettingDefinition> SettingDefinitions { get; private set; }

		/// <summary>
		/// Gets the value lists, which are sort-of constants.
		/// </summary>
		public List<ValueList> ValueLists { get; private set; }
		
		/// <summary>
		/// Gets the system type converters, which are type converters which are always run when a converter is seen for a system type which isn't handled by user-defined converters.
		/// </summary>
		public Dictionary<string, string> SystemTypeConverters { get; private set; }
		
		
		/// <summary>
		/// Gets the validator assembly file name path.
		/// </summary>
		internal string ValidatorAssemblyFileNamePath { get; set; }
		#endregion
	}
}
