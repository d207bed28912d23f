using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Container Framework setting values specified.
	/// </summary>
	public class OutputSettingValuesContainer : ISerializableToXml
	{
		#region Class Member Declarations
		private readonly FrameworkSettingTargetElementType _forTargetElementType;
		private readonly Dictionary<string, object> _settingValues;
		private readonly List<string> _additionalInterfaces;
		private readonly List<string> _additionalNamespaces;
		private readonly List<string> _attributes;
		private readonly List<string> _ignoredDefaultAttributes;
		private readonly List<string> _ignoredDefaultAdditionalInterfaces;
		private readonly List<string> _ignoredDefaultAdditionalNamespaces;
		private readonly string _xmlElementName;

		private readonly List<SettingRule> _attributeRules;
		private readonly List<SettingRule> _additionalInterfacesRules;
		private readonly List<SettingRule> _additionalNamespacesRules;

		private CustomProperties _customProperties;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="OutputSettingValuesContainer"/> class.
		/// </summary>
		/// <param name="forTargetElementType">Type of the target element.</param>
		public OutputSettingValuesContainer(FrameworkSettingTargetElementType forTargetElementType)
			: this(forTargetElementType, "OutputSettingValues")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputSettingValuesContainer"/> class.
		/// </summary>
		/// <param name="forTargetElementType">Type of the target element.</param>
		/// <param name="xmlElementName">Name of the XML element.</param>
		internal OutputSettingValuesContainer(FrameworkSettingTargetElementType forTargetElementType, string xmlElementName)
		{
			this._forTargetElementType = forTargetElementType;
			this._settingValues = new Dictionary<string, object>();
			this._customProperties = new CustomProperties();
			BindCustomPropertiesEvents();
			this._additionalNamespaces = new List<string>();
			this._additionalInterfaces = new List<string>();
			this._attributes = new List<string>();
			this._attributeRules = new List<SettingRule>();
			this._additionalInterfacesRules = new List<SettingRule>();
			this._additionalNamespacesRules = new List<SettingRule>();
			this._ignoredDefaultAttributes = new List<string>();
			this._ignoredDefaultAdditionalInterfaces = new List<string>();
			this._ignoredDefaultAdditionalNamespaces = new List<string>();

			_xmlElementName = xmlElementName;
			if(string.IsNullOrEmpty(xmlElementName))
			{
				_xmlElementName = "OutputSettingValues";
			}
			this.NotifyProjectIfValueChanges = true;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets a value indicating whether this container is empty.
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			get
			{
				return ((this._settingValues.Count <= 0) && (this.CustomProperties.Count <= 0) &&
						(this._additionalInterfaces.Count <= 0) && (this._additionalNamespaces.Count <= 0) &&
						(this._attributes.Count <= 0) && (this._ignoredDefaultAttributes.Count <= 0) &&
						(this._ignoredDefaultAdditionalInterfaces.Count <= 0) && (this._ignoredDefaultAdditionalNamespaces.Count <= 0));
			}
		}

		/// <summary>
		/// Gets the type of the element settings are targeted for.
		/// </summary>
		/// <value>The type of the element settings are targeted for.</value>
		public FrameworkSettingTargetElementType ForTargetElementType
		{
			get { return this._forTargetElementType; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the project this instance is contained in is notified of changes to this instance's data.
		/// </summary>
		/// <value><c>true</c> if yes; otherwise, <c>false</c>.</value>
		public bool NotifyProjectIfValueChanges
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the custom properties specified for the element this container is contained in.
		/// </summary>
		public CustomProperties CustomProperties
		{
			get { return this._customProperties; }
			set
			{
				if(value == null)
				{
					return;
				}
				SetCustomPropertiesInternal(value, true);
			}
		}

		/// <summary>
		/// Gets the list of attributes specified for the element this container is contained in, as pairs of value (in .value1) and rule (in .value2)
		/// </summary>
		public List<Pair<string, SettingRule>> AttributesWithRules
		{
			get { return GetStringRulePairs(_attributes, _attributeRules); }
		}
		
		/// <summary>
		/// Gets the list of additional interfaces specified for the element this container is contained in, as pairs of value (in .value1) and rule (in .value2)
		/// </summary>
		public List<Pair<string, SettingRule>> AdditionalInterfacesWithRules
		{
			get { return GetStringRulePairs(_additionalInterfaces, _additionalInterfacesRules); }
		}

		/// <summary>
		/// Gets the list of additional namespaces specified for the element this container is contained in, as pairs of value (in .value1) and rule (in .value2)
		/// </summary>
		public List<Pair<string, SettingRule>> AdditionalNamespacesWithRules
		{
			get { return GetStringRulePairs(_additionalNamespaces, _additionalNamespacesRules); }
		}

		/// <summary>
		/// Gets the list of additional interfaces explicitly marked to be ignored during processing of this instance, as default values.
		/// <remarks>If defined here, the list of declared default interfaces won't have these interfaces listed, even if a default interface declares the interface in this list.</remarks>
		/// </summary>
		public List<string> IgnoredDefaultAdditionalInterfaces
		{
			get { return this._ignoredDefaultAdditionalInterfaces; }
		}

		/// <summary>
		/// Gets the list of additional namespaces explicitly marked to be ignored during processing of this instance, as default values.
		/// <remarks>If defined here, the list of declared default namespaces won't have these interfaces listed, even if a default namespace declares the Namespace in this list.</remarks>
		/// </summary>
		public List<string> IgnoredDefaultAdditionalNamespaces
		{
			get { return this._ignoredDefaultAdditionalNamespaces; }
		}

		/// <summary>
		/// Gets the list of attributes explicitly marked to be ignored during processing of this instance, as default values.
		/// <remarks>If defined here, the list of declared default attributes won't have these attributes listed, even if a default attribute declares the attribute in this list.</remarks>
		/// </summary>
		public List<string> IgnoredDefaultAttributes
		{
			get { return this._ignoredDefaultAttributes; }
		}


		/// <summary>
		/// Gets the name of the XML element.
		/// </summary>
		/// <value>The name of the XML element.</value>
		internal string XmlElementName
		{
			get { return this._xmlElementName; }
		}

		/// <summary>
		/// Gets or sets the element this instance is contained by.
		/// </summary>
		internal IOutputSettingValuesTarget ContainingElement
		{
			get;
			set;
		}
		#endregion


		/// <summary>
		/// Serializes this instance to the writer passed in
		/// </summary>
		/// <param name="serializer">The serializer to write the data to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(this.IsEmpty)
			{
				return;
			}

			serializer.Writer.WriteStartElement(_xmlElementName);
			this.CustomProperties.SerializeToWriter(serializer);
			SerializeSettingValues(serializer);
			SerializeAdditionalInterfaces(serializer);
			SerializeAdditionalNamespaces(serializer);
			SerializeAttributes(serializer);
			SerializeRules(serializer, _attributeRules, "AttributeRules");
			SerializeRules(serializer, _additionalInterfacesRules, "AdditionalInterfacesRules");
			SerializeRules(serializer, _additionalNamespacesRules, "AdditionalNamespacesRules");
			SerializeIgnoredDefaultAdditionalInterfaces(serializer);
			SerializeIgnoredDefaultAdditionalNamespaces(serializer);
			SerializeIgnoredDefaultAttributes(serializer);
			serializer.Writer.WriteEndElement();		// _xmlElementName
		}


		/// <summary>
		/// Deserializes this instance using the reader passed in
		/// </summary>
		/// <param name="reader">The reader containing the XML to read the data from</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			XmlReader subTreeReader = reader.GetSubtreeReader();

			// process all elements within the container.
			while(subTreeReader.ReadNext())
			{
				// decide what to do, based on the name.
				switch(subTreeReader.LocalName)
				{
					case "Attributes":
						DeserializeStringList(subTreeReader, _attributes, "Value");
						foreach(string attr in _attributes)
						{
							this._attributeRules.Add(null);
						}
						break;
					case "AttributeRules":
						DeserializeRules(subTreeReader, this._attributeRules);
						break;
					case "AdditionalInterfacesRules":
						DeserializeRules(subTreeReader, this._additionalInterfacesRules);
						break;
					case "AdditionalNamespacesRules":
						DeserializeRules(subTreeReader, this._additionalNamespacesRules);
						break;
					case "CustomProperties":
						this.CustomProperties.DeserializeFromReader(subTreeReader);
						break;
					case "IgnoredDefaultAttributes":
						DeserializeStringList(subTreeReader, _ignoredDefaultAttributes, "Value");
						break;
					case "IgnoredDefaultInterfaces":
						DeserializeStringList(subTreeReader, _ignoredDefaultAdditionalInterfaces, "Name");
						break;
					case "IgnoredDefaultNamespaces":
						DeserializeStringList(subTreeReader, _ignoredDefaultAdditionalNamespaces, "Name");
						break;
					case "Interfaces":
						DeserializeStringList(subTreeReader, _additionalInterfaces, "Name");
						foreach(string attr in _additionalInterfaces)
						{
							this._additionalInterfacesRules.Add(null);
						}
						break;
					case "Namespaces":
						DeserializeStringList(subTreeReader, _additionalNamespaces, "Name");
						foreach(string attr in _additionalNamespaces)
						{
							this._additionalNamespacesRules.Add(null);
						}
						break;
					case "SettingValues":
						DeserializeSettingValues(subTreeReader);
						break;
				}
			}
			subTreeReader.Close();
		}


		/// <summary>
		/// Gets the property bag to edit the setting values of this instance with. Every visible setting defined for the target element type
		/// of this instance in the framework of the project passed in gets a property specification in the bag.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the property bag to edit the setting values of this instance with. If no framework data is found, an empty bag is returned.</returns>
		public PropertyBag GetPropertyBagForEditing(SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project currentProject)
		{
			ArgumentVerifier.CantBeNull(currentProject, "currentProject");
			Framework frameworkData = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey(currentProject.TargetFrameworkName);
			if(frameworkData == null)
			{
				// nothing to edit
				return new PropertyBag();
			}
			List<SettingDefinition> allSettings = frameworkData.GetSettingDefinitionsFiltered(this._forTargetElementType);
			List<SettingDefinition> projectSettings = frameworkData.GetSettingDefinitionsFiltered(FrameworkSettingTargetElementType.Project);
			PropertyBag toReturn = new PropertyBag();
			foreach(SettingDefinition settingDefinition in allSettings.Where(s => s.IsVisible))
			{
				PropertySpecification specification = new PropertySpecification(settingDefinition.Name, settingDefinition.GetSettingType(), settingDefinition.Category, settingDefinition.Description);
				if(!string.IsNullOrEmpty(settingDefinition.Source))
				{
					string valueListName = settingDefinition.Source;
					ValueList valueList = frameworkData.ValueLists.FirstOrDefault(vl => vl.Name == valueListName);
					if(valueList != null)
					{
						specification.ValueList.AddRange(valueList.Select(vlv => vlv.ValueText));
						specification.TypeConverterType = typeof(PropertySpecificationValuesListTypeConverter);
					}
				}
				if(string.IsNullOrEmpty(settingDefinition.DefaultSource))
				{
					// no default source specified, use value on definition.
					if(!string.IsNullOrEmpty(settingDefinition.Default))
					{
						specification.DefaultValue = settingDefinition.GetDefaultAsRealValue();
					}
				}
				else
				{
					// use the project's value of the default source setting, or if that's not set, the default of the definition of the default source.
					object defaultValue = currentProject.OutputSettingValues.GetSettingValue(settingDefinition.DefaultSource);
					if(defaultValue == null)
					{
						string defaultSourceSettingName = settingDefinition.DefaultSource;
						SettingDefinition sourceSettingDefinition = projectSettings.FirstOrDefault(sd => sd.Name == defaultSourceSettingName);
						specification.DefaultValue = (sourceSettingDefinition == null ? settingDefinition.GetDefaultAsRealValue() : sourceSettingDefinition.GetDefaultAsRealValue());
					}
					else
					{
						specification.DefaultValue = defaultValue;
					}
				}
				if(!settingDefinition.CanBeEmpty)
				{
					specification.ConvertEmptyStringToNull = true;
				}
				specification.Attributes.Add(new System.ComponentModel.DisplayNameAttribute(string.Join(" ", CoreUtils.FragmentizeString(settingDefinition.Name, true, true).ToArray())));
				toReturn.PropertySpecifications.Add(specification);
			}
			// a value of an enum-typed setting is loaded from the project file as its integer: give it back as the enum value
			toReturn.ValueGetterFunc = s =>
				{
					object value = GetSettingValue(s);
					Type settingType = allSettings.First(sd => sd.Name == s).GetSettingType();
					return ((value is int) && (settingType != null) && settingType.IsEnum) ? Enum.ToObject(settingType, value) : value;
				};
			toReturn.ValueSetterFunc = (s, v) => SetSettingValue(s, v);
			return toReturn;
		}


		/// <summary>
		/// Gets the value of the setting with the name passed in whereby the value is filled with a default if the value
		/// hasn't been explicitly set. The defaults are obtained from the framework data by querying the value for the setting
		/// with the name passed in: if it's not set, its default is used, otherwise the value which is set is used.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the value of the setting with the name passed in if it's explicitly set, otherwise a default obtained from the
		/// framework data by querying the value for the setting with the name passed in: if it's not set, its default is used, otherwise the value which
		/// is set is used.</returns>
		public object GetRealSettingValue(string settingName, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project currentProject)
		{
			object toReturn = GetSettingValue(settingName);
			if(toReturn != null)
			{
				return toReturn;
			}

			// not set, get a default value
			Framework frameworkData = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey(currentProject.TargetFrameworkName);
			if(frameworkData == null)
			{
				// nothing to extract
				return null;
			}
			List<SettingDefinition> allSettings = frameworkData.GetSettingDefinitionsFiltered(this._forTargetElementType);
			SettingDefinition settingDefinition = allSettings.FirstOrDefault(s => s.Name == settingName);
			
			return GetDefaultValueForSetting(settingDefinition, frameworkData, currentProject);
		}


		/// <summary>
		/// Gets the value of the bool setting with the name passed in whereby the value is filled with a default if the value
		/// hasn't been explicitly set. The defaults are obtained from the framework data by querying the value for the setting
		/// with the name passed in: if it's not set, its default is used, otherwise the value which is set is used.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the value of the setting with the name passed in if it's explicitly set, otherwise a default obtained from the
		/// framework data by querying the value for the setting with the name passed in: if it's not set, its default is used, otherwise the value which
		/// is set is used. If no value can be found, a default 'false' is provided.</returns>
		public bool GetRealBoolSettingValue(string settingName, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project currentProject)
		{
			return (bool)(GetRealSettingValue(settingName, currentProject) ?? false);
		}


		/// <summary>
		/// Gets the value of the string setting with the name passed in whereby the value is filled with a default if the value
		/// hasn't been explicitly set. The defaults are obtained from the framework data by querying the value for the setting
		/// with the name passed in: if it's not set, its default is used, otherwise the value which is set is used.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the value of the setting with the name passed in if it's explicitly set, otherwise a default obtained from the
		/// framework data by querying the value for the setting with the name passed in: if it's not set, its default is used, otherwise the value which
		/// is set is used. If no value can be found, an empty string is provided.</returns>
		public string GetRealStringSettingValue(string settingName, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project currentProject)
		{
			return (string)(GetRealSettingValue(settingName, currentProject) ?? string.Empty);
		}


		/// <summary>
		/// Gets the value of the int setting with the name passed in whereby the value is filled with a default if the value
		/// hasn't been explicitly set. The defaults are obtained from the framework data by querying the value for the setting
		/// with the name passed in: if it's not set, its default is used, otherwise the value which is set is used.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>the value of the setting with the name passed in if it's explicitly set, otherwise a default obtained from the
		/// framework data by querying the value for the setting with the name passed in: if it's not set, its default is used, otherwise the value which
		/// is set is used. If no value can be found, -1 is provided.</returns>
		public int GetRealIntSettingValue(string settingName, SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project currentProject)
		{
			return (int)(GetRealSettingValue(settingName, currentProject) ?? -1);
		}


		/// <summary>
		/// Gets the value of the setting with the name passed in.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns>the value for the setting with the name passed in or null if no value is found.</returns>
		public object GetSettingValue(string settingName)
		{
			return	this._settingValues.GetValue(ProduceValueKey(settingName));
		}


		/// <summary>
		/// Gets the final list of additional interfaces to use for the current target element type.
		/// </summary>
		/// <param name="currentProject">The current project to which this instance is bound.</param>
		/// <returns>The filtered list of additional interfaces to use for the current target element type</returns>
		public IEnumerable<string> GetRealAdditionalInterfaces(Project currentProject)
		{
			return currentProject.GetOutputSettingValuesFilteredForTargetElementType(
				oscv => oscv.GetFilteredAdditionalInterfaces(this.ContainingElement), this._forTargetElementType, this._ignoredDefaultAdditionalInterfaces, this._additionalInterfaces);
		}


		/// <summary>
		/// Gets the final list of additional namespaces to use for the current target element type.
		/// </summary>
		/// <param name="currentProject">The current project to which this instance is bound.</param>
		/// <returns>The filtered list of additional namespaces to use for the current target element type</returns>
		public IEnumerable<string> GetRealAdditionalNamespaces(Project currentProject)
		{
			return currentProject.GetOutputSettingValuesFilteredForTargetElementType(
				oscv => oscv.GetFilteredAdditionalNamespaces(this.ContainingElement), this._forTargetElementType, this._ignoredDefaultAdditionalNamespaces, this._additionalNamespaces);
		}


		/// <summary>
		/// Gets the final list of attributes to use for the current target element type.
		/// </summary>
		/// <param name="currentProject">The current project to which this instance is bound.</param>
		/// <returns>The filtered list of attributes to use for the current target element type</returns>
		public IEnumerable<string> GetRealAttributes(Project currentProject)
		{
			return currentProject.GetOutputSettingValuesFilteredForTargetElementType(
				oscv => oscv.GetFilteredAttributes(this.ContainingElement), this._forTargetElementType, this._ignoredDefaultAttributes, this._attributes);
		}


		/// <summary>
		/// Gets the filtered attributes list from this instance by applying the rules.
		/// </summary>
		/// <param name="settingsTarget">The settings target for which the rules have to be applied.</param>
		/// <returns>Filtered list of attributes</returns>
		public List<string> GetFilteredAttributes(IOutputSettingValuesTarget settingsTarget)
		{
			return GetFilteredStringList(settingsTarget, _attributes, this._attributeRules);
		}


		/// <summary>
		/// Gets the filtered additional interfaces list from this instance by applying the rules.
		/// </summary>
		/// <param name="settingsTarget">The settings target for which the rules have to be applied.</param>
		/// <returns>Filtered list of attributes</returns>
		public List<string> GetFilteredAdditionalInterfaces(IOutputSettingValuesTarget settingsTarget)
		{
			return GetFilteredStringList(settingsTarget, _additionalInterfaces, this._additionalInterfacesRules);
		}


		/// <summary>
		/// Gets the filtered additional namespaces list from this instance by applying the rules.
		/// </summary>
		/// <param name="settingsTarget">The settings target for which the rules have to be applied.</param>
		/// <returns>Filtered list of attributes</returns>
		public List<string> GetFilteredAdditionalNamespaces(IOutputSettingValuesTarget settingsTarget)
		{
			return GetFilteredStringList(settingsTarget, _additionalNamespaces, this._additionalNamespacesRules);
		}


		/// <summary>
		/// Sets the attributes and the rules attached to them as specified by listing them in attributesWithRules.
		/// </summary>
		/// <param name="attributesWithRules">The attributes with rules to set</param>
		public void SetAttributesWithRules(List<Pair<string, SettingRule>> attributesWithRules)
		{
			SetStringsWithRules(attributesWithRules, _attributes, this._attributeRules);
		}


		/// <summary>
		/// Sets the additional interfaces and the rules attached to them as specified by listing them in additionalInterfacesWithRules.
		/// </summary>
		/// <param name="additionalInterfacesWithRules">The additional interfaces with rules to set</param>
		public void SetAdditionalInterfacesWithRules(List<Pair<string, SettingRule>> additionalInterfacesWithRules)
		{
			SetStringsWithRules(additionalInterfacesWithRules, _additionalInterfaces, this._additionalInterfacesRules);
		}


		/// <summary>
		/// Sets the additional namespaces and the rules attached to them as specified by listing them in additionalNamespacesWithRules.
		/// </summary>
		/// <param name="additionalNamespacesWithRules">The additional namespaces with rules to set</param>
		public void SetAdditionalNamespacesWithRules(List<Pair<string, SettingRule>> additionalNamespacesWithRules)
		{
			SetStringsWithRules(additionalNamespacesWithRules, _additionalNamespaces, this._additionalNamespacesRules);
		}


		/// <summary>
		/// Sets the value of the setting with the name passed in
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="value">The value.</param>
		public void SetSettingValue(string settingName, object value)
		{
			bool changeOccured = false;
			string valueKey = ProduceValueKey(settingName);
			if(this._settingValues.ContainsKey(valueKey))
			{
				if(value == null)
				{
					this._settingValues.Remove(valueKey);
					changeOccured = true;
				}
				else
				{
					object originalValue = this._settingValues.GetValue(valueKey);

					if(!GeneralUtils.ValuesAreEqual(originalValue, value))
					{
						this._settingValues[valueKey] = value;
						changeOccured = true;
					}
				}
			}
			else
			{
				// add new value
				this._settingValues.Add(valueKey, value);
				changeOccured = true;
			}

			if(changeOccured)
			{
				MarkElementAsChanged();
			}
		}


		/// <summary>
		/// Handle creation of deep copy
		/// </summary>
		public OutputSettingValuesContainer Clone()
		{
			OutputSettingValuesContainer toReturn = new OutputSettingValuesContainer(this.ForTargetElementType, this._xmlElementName);
			foreach(KeyValuePair<string, object> settingKVP in this._settingValues)
			{
				toReturn._settingValues.Add(settingKVP.Key, settingKVP.Value);
			}
			toReturn.SetCustomPropertiesInternal(_customProperties.CreateDeepCopy(), false);
			toReturn._attributes.AddRange(this._attributes);
			toReturn._attributeRules.AddRange(this._attributeRules);
			toReturn._additionalInterfaces.AddRange(this._additionalInterfaces);
			toReturn._additionalInterfacesRules.AddRange(this._additionalInterfacesRules);
			toReturn._additionalNamespaces.AddRange(this._additionalNamespaces);
			toReturn._additionalNamespacesRules.AddRange(this._additionalNamespacesRules);
			toReturn._ignoredDefaultAttributes.AddRange(this._ignoredDefaultAttributes);
			toReturn._ignoredDefaultAdditionalInterfaces.AddRange(this._ignoredDefaultAdditionalInterfaces);
			toReturn._ignoredDefaultAdditionalNamespaces.AddRange(this._ignoredDefaultAdditionalNamespaces);
			return toReturn;
		}


		/// <summary>
		/// Notifies the project directly or indirectly contained by this instance (by means of more levels of containment) that this instance has been changed.
		/// </summary>
		public void MarkElementAsChanged()
		{
			if(this.NotifyProjectIfValueChanges)
			{
				EventRedispatcherSingleton.GetInstance().RedispatchSettingValueChanged();
			}
		}


		/// <summary>
		/// Updates all settings in this container with values from the container with the defaults passed in so if settings are equal in both
		/// containers, the settings here won't be set, and instead the defaults are used. Will also update settings which are ignored for
		/// defaults.
		/// </summary>
		/// <param name="defaultsContainer">The defaults container.</param>
		public void UpdateContainedDataWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			if(defaultsContainer == null || defaultsContainer.ForTargetElementType != this._forTargetElementType)
			{
				return;
			}

			bool changeOccured = false;
			List<string> itemsToRemove = this._ignoredDefaultAttributes.Except(defaultsContainer._attributes).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				_ignoredDefaultAttributes.Remove(itemToRemove);
				changeOccured = true;
			}

			itemsToRemove = this._ignoredDefaultAdditionalInterfaces.Except(defaultsContainer._additionalInterfaces).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				_ignoredDefaultAdditionalInterfaces.Remove(itemToRemove);
				changeOccured = true;
			}

			itemsToRemove = this._ignoredDefaultAdditionalNamespaces.Except(defaultsContainer._additionalNamespaces).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				_ignoredDefaultAdditionalNamespaces.Remove(itemToRemove);
				changeOccured = true;
			}

			itemsToRemove = this._attributes.Intersect(defaultsContainer._attributes).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				// remove from both lists to maintain rule index position
				int index = _attributes.IndexOf(itemToRemove);
				if(index >= 0)
				{
					_attributes.RemoveAt(index);
					_attributeRules.RemoveAt(index);
					changeOccured = true;
				}
			}

			itemsToRemove = this._additionalInterfaces.Intersect(defaultsContainer._additionalInterfaces).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				// remove from both lists to maintain rule index position
				int index = _additionalInterfaces.IndexOf(itemToRemove);
				if(index >= 0)
				{
					_additionalInterfaces.RemoveAt(index);
					_additionalInterfacesRules.RemoveAt(index);
					changeOccured = true;
				}
			}

			itemsToRemove = this._additionalNamespaces.Intersect(defaultsContainer._additionalNamespaces).ToList();
			foreach(string itemToRemove in itemsToRemove)
			{
				// remove from both lists to maintain rule index position
				int index = _additionalNamespaces.IndexOf(itemToRemove);
				if(index >= 0)
				{
					_additionalNamespaces.RemoveAt(index);
					_additionalNamespacesRules.RemoveAt(index);
					changeOccured = true;
				}
			}

			if(changeOccured)
			{
				MarkElementAsChanged();
			}
		}


		/// <summary>
		/// Determines whether the specified System.Object is equal to the current System.Object.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the current System.Object.</param>
		/// <returns>
		/// true if the specified System.Object is equal to the current System.Object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			OutputSettingValuesContainer toCompareWith = obj as OutputSettingValuesContainer;
			if(toCompareWith == null)
			{
				return false;
			}

			if(toCompareWith._settingValues.Count != this._settingValues.Count)
			{
				return false;
			}

			bool toReturn = true;
			foreach(KeyValuePair<string, object> settingKVP in this._settingValues)
			{
				toReturn &= GeneralUtils.ValuesAreEqual(toCompareWith.GetSettingValue(settingKVP.Key), settingKVP.Value);
				if(!toReturn)
				{
					break;
				}
			}

			toReturn &= CompareStringListsWithRules(toCompareWith.AttributesWithRules, this._attributes, this._attributeRules);
			toReturn &= CompareStringListsWithRules(toCompareWith.AdditionalInterfacesWithRules, this._additionalInterfaces, this._additionalInterfacesRules);
			toReturn &= CompareStringListsWithRules(toCompareWith.AdditionalNamespacesWithRules, this._additionalNamespaces, this._additionalNamespacesRules);

			toReturn &= (this._ignoredDefaultAttributes.SetEqual(toCompareWith.IgnoredDefaultAttributes));
			toReturn &= (this._ignoredDefaultAdditionalInterfaces.SetEqual(toCompareWith.IgnoredDefaultAdditionalInterfaces));
			toReturn &= (this._ignoredDefaultAdditionalNamespaces.SetEqual(toCompareWith.IgnoredDefaultAdditionalNamespaces));

			return toReturn;
		}


		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			if(this._settingValues.Count <= 0)
			{
				return 0;
			}
			int toReturn = 0;
			foreach(object value in this._settingValues.Values.Where(v => v != null))
			{
				toReturn ^= value.GetHashCode();
			}
			return toReturn;
		}


		/// <summary>
		/// Adds the range of attributes to the set of attributes with default rules, e.g. null.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		internal void AddAttributeRange(IEnumerable<string> toAdd)
		{
			AddStringRange(toAdd, _attributes, _attributeRules);
		}


		/// <summary>
		/// Adds the range of interfaces to the set of attributes with default rules, e.g. null.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		internal void AddAdditionalInterfacesRange(IEnumerable<string> toAdd)
		{
			AddStringRange(toAdd, this._additionalInterfaces, this._additionalInterfacesRules);
		}


		/// <summary>
		/// Adds the range of Namespaces to the set of attributes with default rules, e.g. null.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		internal void AddAdditionalNamespacesRange(IEnumerable<string> toAdd)
		{
			AddStringRange(toAdd, _additionalNamespaces, this._additionalNamespacesRules);
		}


		/// <summary>
		/// Sets the custom properties in a way so the element this instance is bound to is informed.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="raiseEvent">if set to <c>true</c> the event is raised when the new item is different than the current one</param>
		internal void SetCustomPropertiesInternal(CustomProperties value, bool raiseEvent)
		{
			UnbindCustomPropertiesEvents();
			bool updated = this._customProperties == null;
			if(this._customProperties != null)
			{
				updated = !this._customProperties.Equals(value);
			}
			this._customProperties = value;
			BindCustomPropertiesEvents();
			if(updated)
			{
				if(raiseEvent)
				{
					MarkElementAsChanged();
				}
			}
		}


		/// <summary>
		/// Compares the rules of the string lists passed in and the rules passed in in the rule lists
		/// </summary>
		/// <param name="toCompareWith">To compare with.</param>
		/// <param name="toCompare">To compare.</param>
		/// <param name="rulesToCompare">The rules to compare.</param>
		/// <returns></returns>
		private bool CompareStringListsWithRules(List<Pair<string, SettingRule>> toCompareWith, List<string> toCompare, List<SettingRule> rulesToCompare)
		{
			bool toReturn = (toCompare.Count == toCompareWith.Count);
			if(toReturn)
			{
				for(int i = 0; i < toCompare.Count; i++)
				{
					toReturn &= (toCompare[i] == toCompareWith[i].Value1);
					if(rulesToCompare[i] == null)
					{
						toReturn &= (toCompareWith[i].Value2 == null);
					}
					else
					{
						toReturn &= (rulesToCompare[i].Equals(toCompareWith[i].Value2));
					}
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Gets the default value for the setting passed in
		/// </summary>
		/// <param name="settingDefinition">The setting definition.</param>
		/// <param name="framework">The framework.</param>
		/// <param name="defaultSettingsContainer">The default settings container.</param>
		/// <returns>The default value to use for the setting</returns>
		private static object GetDefaultValueForSetting(SettingDefinition settingDefinition, Framework framework, IOutputSettingValuesTarget defaultSettingsContainer)
		{
			if(settingDefinition == null)
			{
				// no default value found as suitable setting definition couldn't be found
				return null;
			}
			object toReturn = null;
			List<SettingDefinition> allSettings = framework.GetSettingDefinitionsFiltered(defaultSettingsContainer.TargetElementType);
			if(string.IsNullOrEmpty(settingDefinition.DefaultSource))
			{
				// no default source specified, use value on definition.
				if(!string.IsNullOrEmpty(settingDefinition.Default))
				{
					toReturn = settingDefinition.GetDefaultAsRealValue();
				}
			}
			else
			{
				// it is specified, try to find the setting in the container of the project and use that as the default. If not found, use the 
				// default on the setting definition.
				object defaultValue = defaultSettingsContainer.OutputSettingValues.GetSettingValue(settingDefinition.DefaultSource);
				if(defaultValue == null)
				{
					// not found, look up the setting definition for the default source and use the default value from the definition we found for the defaultSource
					string defaultSourceSettingName = settingDefinition.DefaultSource;
					SettingDefinition sourceSettingDefinition = allSettings.FirstOrDefault(sd => sd.Name == defaultSourceSettingName);
					toReturn = (sourceSettingDefinition == null ? settingDefinition.GetDefaultAsRealValue() : sourceSettingDefinition.GetDefaultAsRealValue());
				}
				else
				{
					toReturn = defaultValue;
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Produces the value key.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns>the key for storing the value in the dictionary. Includes the target element type used passed in the constructor.</returns>
		private string ProduceValueKey(string settingName)
		{
			string toReturn = string.Format("{0}:", (int)_forTargetElementType);
			if(settingName.StartsWith(toReturn))
			{
				return settingName;
			}
			else
			{
				return toReturn + settingName;
			}
		}


		/// <summary>
		/// Serializes the setting values.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeSettingValues(ISerializer serializer)
		{
			if(this._settingValues.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("SettingValues");
			foreach(KeyValuePair<string, object> valueKVP in this._settingValues.OrderBy(kvp => kvp.Key))
			{
				if(valueKVP.Value == null)
				{
					continue;
				}
				string valueString = valueKVP.Value.ToString();
				if(valueKVP.Value is bool)
				{
					valueString = XmlConvert.ToString((bool)valueKVP.Value);
				}
				if(valueKVP.Value is Enum)
				{
					valueString = XmlConvert.ToString((int)valueKVP.Value);
				}
				serializer.Writer.WriteStartElement("SettingValue");
				serializer.Writer.WriteAttributeString("Name", valueKVP.Key);
				serializer.Writer.WriteAttributeString("Value", valueString);
				serializer.Writer.WriteAttributeString("Type", ((int)Type.GetTypeCode(valueKVP.Value.GetType())).ToString());
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();		// settingValues
		}


		/// <summary>
		/// Serializes the additional interfaces.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeAdditionalInterfaces(ISerializer serializer)
		{
			SerializeStringList(serializer, this._additionalInterfaces, "Interfaces", "Interface", "Name");
		}


		/// <summary>
		/// Serializes the additional namespaces.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeAdditionalNamespaces(ISerializer serializer)
		{
			SerializeStringList(serializer, this._additionalNamespaces, "Namespaces", "Namespace", "Name");
		}


		/// <summary>
		/// Serializes the attributes.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeAttributes(ISerializer serializer)
		{
			SerializeStringList(serializer, this._attributes, "Attributes", "Attribute", "Value");
		}


		/// <summary>
		/// Serializes the rules passed in 
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="toSerialize">The rules to serialize.</param>
		/// <param name="elementName">Name of the element.</param>
		private void SerializeRules(ISerializer serializer, List<SettingRule> toSerialize, string elementName)
		{
			if(!toSerialize.Any(v => v != null && !v.IsEmpty))
			{
				return;
			}
			serializer.Writer.WriteStartElement(elementName);
			for(int i = 0; i < toSerialize.Count; i++)
			{
				if(toSerialize[i] != null)
				{
					toSerialize[i].SerializeToWriter(serializer, i);
				}
			}
			serializer.Writer.WriteEndElement();		// elementName
		}


		/// <summary>
		/// Serializes the ignored default attributes
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeIgnoredDefaultAttributes(ISerializer serializer)
		{
			SerializeStringList(serializer, this._ignoredDefaultAttributes, "IgnoredDefaultAttributes", "Attribute", "Value");
		}


		/// <summary>
		/// Serializes the ignored default additional namespaces
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeIgnoredDefaultAdditionalNamespaces(ISerializer serializer)
		{
			SerializeStringList(serializer, this._ignoredDefaultAdditionalNamespaces, "IgnoredDefaultNamespaces", "Namespace", "Name");
		}


		/// <summary>
		/// Serializes the ignored default additional interfaces
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		private void SerializeIgnoredDefaultAdditionalInterfaces(ISerializer serializer)
		{
			SerializeStringList(serializer, this._ignoredDefaultAdditionalInterfaces, "IgnoredDefaultInterfaces", "Interface", "Name");
		}


		/// <summary>
		/// Serializes a string list.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		/// <param name="toSerialize">To serialize.</param>
		/// <param name="rootElementName">Name of the root element.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		private static void SerializeStringList(ISerializer serializer, ICollection<string> toSerialize, string rootElementName, string elementName, string attributeName)
		{
			if(toSerialize.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement(rootElementName);
			foreach(string value in toSerialize)
			{
				serializer.Writer.WriteStartElement(elementName);
				serializer.Writer.WriteAttributeString(attributeName, value);
				serializer.Writer.WriteEndElement();		// elementName
			}
			serializer.Writer.WriteEndElement();		// rootElementName
		}
		
		
		/// <summary>
		/// Deserializes the rules.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="destination">The destination.</param>
		private void DeserializeRules(XmlReader reader, List<SettingRule> destination)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "Rule":
							int index = XmlConvert.ToInt32(reader.GetAttribute("Index"));
							SettingRule rule = new SettingRule();
							rule.DeserializeFromReader(subTreeReader, ForTargetElementType);
							destination[index] = rule;
							break;
					}
				}
			}
		}


		/// <summary>
		/// Deserializes the setting values.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void DeserializeSettingValues(XmlReader reader)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "SettingValue":
							string settingName = reader.GetAttribute("Name");
							string value = reader.GetAttribute("Value");
							TypeCode valueType = (TypeCode)XmlConvert.ToInt32(reader.GetAttribute("Type"));
							object realValue;
							switch(valueType)
							{
								case TypeCode.Boolean:
									realValue = XmlConvert.ToBoolean(value);
									break;
								case TypeCode.Int32:
									realValue = XmlConvert.ToInt32(value);
									break;
								default:
									realValue = value;
									break;
							}
							this._settingValues[settingName] = realValue;
							break;
					}
				}
			}
		}


		/// <summary>
		/// Unbinds the custom properties events if they're set.
		/// </summary>
		private void UnbindCustomPropertiesEvents()
		{
			if(this._customProperties == null)
			{
				return;
			}
			this._customProperties.ContentChanged -= new EventHandler(_customProperties_ContentChanged);
		}


		/// <summary>
		/// Binds the custom properties events if they're set.
		/// </summary>
		private void BindCustomPropertiesEvents()
		{
			if(this._customProperties == null)
			{
				return;
			}
			this._customProperties.ContentChanged += new EventHandler(_customProperties_ContentChanged);
		}


		/// <summary>
		/// Handles the ContentChanged event of the _customProperties control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _customProperties_ContentChanged(object sender, EventArgs e)
		{
			MarkElementAsChanged();
		}


		/// <summary>
		/// Deserializes the string list.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="attributeName">Name of the expected attribute.</param>
		private static void DeserializeStringList(XmlReader reader, ICollection<string> destination, string attributeName)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					destination.Add(subTreeReader.GetAttribute(attributeName));
				}
			}
		}


		/// <summary>
		/// Gets the filtered string list from the list passed in to be used by projects and fileElements as the final set of output setting values produced
		/// by this instance.
		/// </summary>
		/// <param name="settingsTarget">The settings target for which the rules have to be applied.</param>
		/// <param name="source">The source.</param>
		/// <param name="rulesToApply">The rules to apply.</param>
		/// <returns>
		///   <strong>If</strong> rule for element is <c>null</c> (default rule), it will be added always, if rule exists, it is executed and the element will be 
		///   only added if the return value of the rule was true.
		/// </returns>
		private List<string> GetFilteredStringList(IOutputSettingValuesTarget settingsTarget, List<string> source, List<SettingRule> rulesToApply)
		{
			List<string> toReturn = new List<string>();
			for(int i = 0; i < source.Count; i++)
			{
				SettingRule ruleToApply = rulesToApply[i];
				if((ruleToApply == null) || (ruleToApply != null && ruleToApply.Resolve(settingsTarget)))
				{
					toReturn.Add(source[i]);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the list of value strings and the list of rules which belong to these strings
		/// </summary>
		/// <param name="stringsWithRules">The strings with rules.</param>
		/// <param name="stringDestination">The string destination.</param>
		/// <param name="rulesDestination">The rules destination.</param>
		private static void SetStringsWithRules(List<Pair<string, SettingRule>> stringsWithRules, List<string> stringDestination, List<SettingRule> rulesDestination)
		{
			rulesDestination.Clear();
			stringDestination.Clear();
			foreach(Pair<string, SettingRule> attr in stringsWithRules)
			{
				stringDestination.Add(attr.Value1);
				rulesDestination.Add(attr.Value2);
			}
		}


		/// <summary>
		/// Adds the range of strings and adds null SettingRule instances for every string entry added to the rules list. This way the strings can
		/// be tied to a rule by their index in the rules list.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		/// <param name="destination">The destination.</param>
		/// <param name="rules">The rules.</param>
		private static void AddStringRange(IEnumerable<string> toAdd, List<string> destination, List<SettingRule> rules)
		{
			foreach(string toAddValue in toAdd)
			{
				destination.Add(toAddValue);
				rules.Add(null);
			}
		}


		/// <summary>
		/// Gets the string rule pairs tied to the stings and rules stored in this instance
		/// </summary>
		/// <param name="stringSource">The string source.</param>
		/// <param name="ruleSource">The rule source.</param>
		/// <returns></returns>
		private List<Pair<string, SettingRule>> GetStringRulePairs(List<string> stringSource, List<SettingRule> ruleSource)
		{
			List<Pair<string, SettingRule>> toReturn = new List<Pair<string, SettingRule>>();
			for(int i = 0; i < stringSource.Count; i++)
			{
				toReturn.Add(new Pair<string, SettingRule>(stringSource[i], ruleSource[i]));
			}
			return toReturn;
		}
	}
}
