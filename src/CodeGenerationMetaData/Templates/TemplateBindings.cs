using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates
{
	/// <summary>
	/// Class which describes a set of template - database generic templates association. It is based on an XML file which has a strict format defined by an XSD file
	/// </summary>
	public class TemplateBindings
	{
		#region Class Member Declarations
		private readonly Dictionary<string, Dictionary<string, TemplateBinding>> _bindingsPerLanguage;
		private readonly Dictionary<string, Dictionary<string, string>> _templateContentsPerLanguage;
		private readonly List<string> _supportedLanguages, _supportedPlatforms, _supportedFrameworks;
		private readonly HashSet<string> _supportedDrivers;
		#endregion

		
		#region Class Constructor

		/// <summary>
		/// CTor
		/// </summary>
		public TemplateBindings()
		{
			PrecedenceLevel = 10;
			Name = string.Empty;
			Description = string.Empty;
			RootFolder = string.Empty;
			FileName = string.Empty;
			_supportedDrivers = new HashSet<string>();
			_bindingsPerLanguage = new Dictionary<string, Dictionary<string, TemplateBinding>>();
			_templateContentsPerLanguage = new Dictionary<string, Dictionary<string, string>>();
			_supportedLanguages = new List<string>();
			_supportedPlatforms = new List<string>();
			_supportedFrameworks = new List<string>();
		}
		#endregion

		
		#region Class Property Definitions
		/// <summary>
		/// Gets the supported languages.
		/// </summary>
		/// <value>The supported languages.</value>
		public List<string> SupportedLanguages { get { return _supportedLanguages; } }


		/// <summary>
		/// Gets the supported platforms.
		/// </summary>
		/// <value>The supported platforms.</value>
		public List<string> SupportedPlatforms { get { return _supportedPlatforms; } }
		
		
		/// <summary>
		/// Gets the supported frameworks
		/// </summary>
		/// <value>The supported frameworks.</value>
		public List<string> SupportedFrameworks { get { return _supportedFrameworks; } }
		
		
		/// <summary>
		/// Gets the supported drivers
		/// </summary>
		/// <value>The supported drivers.</value>
		public HashSet<string> SupportedDrivers { get { return _supportedDrivers; } }
		
		
		/// <summary>
		/// Get a cached dictionary of the text contents of a template, stored with the Template ID as key in the first dictionary, and the language name as key in the second dictionary. 
		/// The text contents was loaded by a call to TemplateBindings.LoadTemplateFilesContents.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> TemplateContentsPerLanguage
		{
			get { return _templateContentsPerLanguage; }
		}

		/// <summary>
		/// The path to the root directory of this object. This is not the path to the directory this file is located in, this file is found in a sub-directory called 'Templates'.
		/// </summary>
		public string RootFolder { get; set; }
		
		
		/// <summary>
		/// The full path to the file describing this object
		/// </summary>
		public string FileName { get; set; }
		
		
		/// <summary>
		/// The name of this template binding
		/// </summary>
		public string Name { get; set; }
		
		
		/// <summary>
		/// The description of this templates binding
		/// </summary>
		public string Description { get; set; }
		
		
		/// <summary>
		/// The unique id of the database driver. If this isn't empty, this template collection is linked to a databasedriver indicated by this id, and this id can't be used for other database drivers
		/// </summary>
		[Obsolete("Use the SupportedDrivers property instead")]
		public string DriverID
		{
			get
			{
				return (_supportedDrivers.Count > 0 ? _supportedDrivers.First() : string.Empty);
			}
			set
			{
				if(!string.IsNullOrEmpty(value))
				{
					_supportedDrivers.Add(value);
				}
			}
		}

		/// <summary>
		/// Gets the dictionary of template bindings. First dictionary has the templateID key, second has the language name key
		/// </summary>
		public Dictionary<string, Dictionary<string, TemplateBinding>> BindingsPerLanguage
		{
			get { return _bindingsPerLanguage; }
		}

		/// <summary>
		/// The precedence level of these templates files. If there is more than one template file set available for a language, the one with the highest precedence level is used.
		/// </summary>
		public int PrecedenceLevel { get; set; }
		#endregion


		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return Name;
		}
		
		
		/// <summary>
		/// Gets the template's text from the specific collection based on the templateId
		/// </summary>
		/// <param name="templateID">The template ID used to locate the template</param>
		/// <param name="platformName">Name of the platform of the binding which is requested.</param>
		/// <param name="languageName">Name of the language of the binding which is requested.</param>
		/// <returns>the template text if found, empty string otherwise</returns>		
		public string GetTemplateFileContents(string templateID, string platformName, string languageName)
		{
			if(!_supportedLanguages.Contains(languageName))
			{
				return string.Empty;
			}
			if(!_supportedPlatforms.Contains(platformName))
			{
				return string.Empty;
			}
			if(!_templateContentsPerLanguage.ContainsKey(templateID))
			{
				return string.Empty;
			}
			if(!_templateContentsPerLanguage[templateID].ContainsKey(languageName))
			{
				return string.Empty;
			}
			return _templateContentsPerLanguage[templateID][languageName];
		}


		/// <summary>
		/// Gets the filename of the template file which is related to this collection based on the template id
		/// </summary>
		/// <param name="templateID">The template ID used to locate the template</param>
		/// <param name="platformName">Name of the platform of the binding which is requested.</param>
		/// <param name="languageName">The language.</param>
		/// <returns>filename if the template with the passed in templateId exists in the collection, empty string otherwise</returns>		
		public string GetTemplateFileName(string templateID, string platformName, string languageName)
		{
			if(!_supportedLanguages.Contains(languageName))
			{
				return string.Empty;
			}
			if(!_supportedPlatforms.Contains(platformName))
			{
				return string.Empty;
			}
			if(!_bindingsPerLanguage.ContainsKey(templateID))
			{
				return string.Empty;
			}
			if(!_bindingsPerLanguage[templateID].ContainsKey(languageName))
			{
				return string.Empty;
			}
			return Path.Combine(RootFolder, _bindingsPerLanguage[templateID][languageName].TemplatePathFilename);
		}


		/// <summary>
		/// Gets the distinct template IDs for which file bindings are found for the language defined by languageName. E.g. for a given language, C#,
		/// this method returns all template IDs for which template filenames are bound.
		/// </summary>
		/// <param name="languageName">Name of the language.</param>
		/// <returns>list of distinct template ids which are registered for the language defined by 'languageName'.</returns>
		public List<string> GetDistinctTemplateIDs(string languageName)
		{
			return _bindingsPerLanguage.Where(kvp=>kvp.Value.ContainsKey(languageName)).Select(kvp=>kvp.Key).ToList();
		}
		

		/// <summary>
		/// Gets the distinct template IDs for which file bindings are found for the language defined by languageName.
		/// </summary>
		/// <param name="languageName">Name of the language.</param>
		/// <param name="templateExtension">The template extension. Can be a compound extension. Comparison is done lower case invariant.</param>
		/// <returns>list of distinct template ids which are registered for the language defined by 'languageName' and have a template path file name for the TemplateLanguage 'templateExtension'</returns>
		public List<string> GetDistinctTemplateIDs(string languageName, string templateExtension)
		{
			return GetDistinctTemplateIDs(languageName, templateExtension, false);
		}


		/// <summary>
		/// Gets the distinct template IDs for which file bindings are found for the language defined by languageName.
		/// </summary>
		/// <param name="languageName">Name of the language.</param>
		/// <param name="templateExtension">The template extension. Can be a compound extension. Comparison is done lower case invariant.</param>
		/// <param name="alsoIncludeOnlyTemplates">true if bindings which are marked as include-only should also be returned.</param>
		/// <returns>
		/// list of distinct template ids which are registered for the language defined by 'languageName' and have a template path file name for the TemplateLanguage 'templateExtension'
		/// </returns>
		/// <remarks>Bindings for a specific language are defined in a file without the language used to bind to, e.g. a binding for a Ruby template for a C# template binding file is defines as
		/// C# language bindings, with the .template extension instead of the .rb extension. The template language determines the usage of the .template file and this file is always passed
		/// to a file reader to expand or substitute. As a result of this, a template collection can have for the same template ID source file, for example a C# source template file and a
		/// .template source file based on source file settings of that same language. It doesn't make sense to mix these files, as the template has then to be fixed quite a bit in order to make
		/// it compile. As such, the IncludeOnly flag is there to be used and partly filter out what bindings are passed to FileRenderer objects, to avoid b.v.m. a C# template file and a Ruby
		/// version as a .template version are passed. This is orthogonal to the IncludeOnly templates which are inactive templates which can be used to include in another template to avoid
		/// duplication. </remarks>
		public List<string> GetDistinctTemplateIDs(string languageName, string templateExtension, bool alsoIncludeOnlyTemplates)
		{
			return (from kvp in _bindingsPerLanguage
					let bindingForLanguage = kvp.Value.GetValue(languageName)
					where bindingForLanguage != null 
					&& (bindingForLanguage.IncludeOnly == alsoIncludeOnlyTemplates || !bindingForLanguage.IncludeOnly) 
					&& Path.GetExtension(bindingForLanguage.TemplatePathFilename)==templateExtension 
					select kvp.Key).ToList();
		}
		
		
		/// <summary>
		/// Loads the template files contents.
		/// </summary>
		public void LoadTemplateFilesContents()
		{
			Dictionary<string, string> templatesPerLanguage;
			foreach (KeyValuePair<string, Dictionary<string, TemplateBinding>> kvp in _bindingsPerLanguage)
			{
				if(!_templateContentsPerLanguage.TryGetValue(kvp.Key, out templatesPerLanguage))
				{
					templatesPerLanguage = new Dictionary<string, string>();
					_templateContentsPerLanguage.Add(kvp.Key, templatesPerLanguage);
				}
				foreach(KeyValuePair<string, TemplateBinding> langKvp in kvp.Value)
				{
					var templatePathFilename = langKvp.Value.TemplatePathFilename;
					var templateFileAbsolutePath = Path.Combine(RootFolder, templatePathFilename);
					if(File.Exists(templateFileAbsolutePath))
					{
						var reader = new StreamReader(templateFileAbsolutePath);
						var templateText = reader.ReadToEnd();
						reader.Close();
						templatesPerLanguage[langKvp.Key] = templateText;
					}
				}
			}
		}
		
		/// <summary>
		/// Parses the given template bindings node which belongs to the given document. It will also bind the node document to the instance
		/// it returns.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="platforms">Only contains platform names which are referenced to in node</param>
		/// <param name="frameworks">Only contains framework names which are referenced to in node</param>
		/// <returns>Instance with all template bindings found, for all languages, filled with the information found in the node.</returns>
		/// <remarks>Throws exceptions based on the used XML API code.</remarks>
		public static TemplateBindings ParseTemplateBindingsNode(XmlNode node, ICollection<string> platforms, ICollection<string> frameworks)
		{
			var toReturn = new TemplateBindings();
			toReturn.Name = XmlUtils.GetAttributeValue(node, "name");
			var driverID = XmlUtils.GetAttributeValue(node, "databaseDriverID");
			if(!string.IsNullOrEmpty(driverID))
			{
				toReturn.SupportedDrivers.Add(driverID);
			}
			toReturn.Description = XmlUtils.GetAttributeValue(node, "description");
			toReturn.PrecedenceLevel = XmlConvert.ToInt32(XmlUtils.GetAttributeValue(node, "precedenceLevel"));
			var actualPlatforms = ParsePlatforms(node, platforms);
			toReturn.SupportedPlatforms.AddRange(actualPlatforms);
			var actualFrameworks = ParseFrameworks(node, frameworks);
			toReturn.SupportedFrameworks.AddRange(actualFrameworks);
			var drivers = ParseDatabaseDrivers(node);
			toReturn.SupportedDrivers.AddRange(drivers);
			ParseLanguageNodes(toReturn, node);
			return toReturn;
		}


		/// <summary>
		/// Parses the platform names from node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="platforms">The platforms to return if the node specifies none.</param>
		/// <returns>List of platform names</returns>
		private static ICollection<string> ParsePlatforms(XmlNode node, ICollection<string> platforms)
		{
			ICollection<string> toReturn = new List<string>();
			// Get the platforms section
			XmlNodeList platformNodes = node.SelectNodes("/sd:templateBindings/sd:supportedPlatforms/sd:platform",
			                                             XmlUtils.GetNamespaceManager(node.OwnerDocument));
			if(platformNodes != null)
			{
				foreach (XmlNode platformNode in platformNodes)
				{
					toReturn.Add(XmlUtils.GetAttributeValue(platformNode, "name"));
				}
			}
			return toReturn.Count > 0 ? toReturn : platforms;
		}

		
		/// <summary>
		/// Parses the database drivers from node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>List of database driver IDs</returns>
		private static ICollection<string> ParseDatabaseDrivers(XmlNode node)
		{
			ICollection<string> toReturn = new List<string>();
			// Get the drivers section
			XmlNodeList driversNodes = node.SelectNodes("/sd:templateBindings/sd:supportedDrivers/sd:driver",
			                                             XmlUtils.GetNamespaceManager(node.OwnerDocument));
			if (driversNodes != null)
			{
				foreach (XmlNode driverNode in driversNodes)
				{
					toReturn.Add(XmlUtils.GetAttributeValue(driverNode, "id"));
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Parses the framework names from Node
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="frameworks">The frameworks.</param>
		/// <returns>List of framework names</returns>
		private static ICollection<string> ParseFrameworks(XmlNode node, ICollection<string> frameworks)
		
		{
			ICollection<string> toReturn = new List<string>();
			// Get the framework section
			XmlNodeList frameworkNodes = node.SelectNodes("/sd:templateBindings/sd:supportedFrameworks/sd:framework",
			                                             XmlUtils.GetNamespaceManager(node.OwnerDocument));
			if (frameworkNodes != null)
			{
				foreach (XmlNode frameworkNode in frameworkNodes)
				{
					toReturn.Add(XmlUtils.GetAttributeValue(frameworkNode, "name"));
				}
			}
			return toReturn.Count > 0 ? toReturn : frameworks;
			
		}

		
		/// <summary>
		/// Parses the language nodes. Language nodes are found in the templateBindings node
		/// </summary>
		/// <param name="toFill">To fill instance.</param>
		/// <param name="node">The node.</param>
		private static void ParseLanguageNodes(TemplateBindings toFill, XmlNode node)
		{
			XmlNamespaceManager nsManager = XmlUtils.GetNamespaceManager(node.OwnerDocument);
			XmlNodeList languageNodes = node.SelectNodes("/sd:templateBindings/sd:language", nsManager);
			if(languageNodes != null)
			{
				foreach (XmlNode languageNode in languageNodes)
				{
					string languageName = XmlUtils.GetAttributeValue(languageNode, "name");
					XmlNodeList templateBindingNodes = languageNode.SelectNodes("sd:templateBinding", nsManager);
					if(templateBindingNodes != null)
					{
						foreach (XmlNode templateBindingNode in templateBindingNodes)
						{
							ParseTemplateBindingNode(toFill, templateBindingNode, languageName);
						}
					}
					toFill.SupportedLanguages.Add(languageName);
				}
			}
		}
		
		
		/// <summary>
		/// Parses a templateBinding node
		/// </summary>
		/// <param name="toReturn">To return.</param>
		/// <param name="templateBindingNode">The template binding node.</param>
		/// <param name="languageName">Name of the language which owns this templateBinding node.</param>
		private static void ParseTemplateBindingNode(TemplateBindings toReturn, XmlNode templateBindingNode, string languageName)
		{
			string templateID = XmlUtils.GetAttributeValue(templateBindingNode, "templateID");
			string fileName = XmlUtils.GetAttributeValue(templateBindingNode, "filename");
			string templateLanguage = XmlUtils.GetAttributeValue(templateBindingNode, "templateLanguage");
			// no template language, then use the language the template binding is for, unless the template filename extension is .template, then it's a TDL template.
			if(templateLanguage.Length <= 0)
			{
				templateLanguage = Path.GetExtension(fileName.ToLowerInvariant())==".template" ? "TDL" : languageName;
			}
			string includeOnly = XmlUtils.GetAttributeValue(templateBindingNode, "includeOnly");
			var includeOnlyBool = !string.IsNullOrEmpty(includeOnly) && XmlConvert.ToBoolean(includeOnly);
			toReturn.AddBinding(templateID, fileName, languageName, templateLanguage, includeOnlyBool);
		}


		/// <summary>
		/// Adds the binding.
		/// </summary>
		/// <param name="templateID">The template ID.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="languageName">Name of the language.</param>
		/// <param name="templateLanguage">The template language.</param>
		/// <param name="includeOnly">if set to <c>true</c> [include only].</param>
		public void AddBinding(string templateID, string fileName, string languageName, string templateLanguage, bool includeOnly)
		{
			Dictionary<string, TemplateBinding> templateIDBinding = _bindingsPerLanguage.GetValue(templateID);
			if(templateIDBinding==null)
			{
				templateIDBinding = new Dictionary<string, TemplateBinding>();
				_bindingsPerLanguage.Add(templateID, templateIDBinding);
			}
			templateIDBinding[languageName] = new TemplateBinding(templateLanguage, templateID, fileName, includeOnly);
		}


		/// <summary>
		/// Determines whether this instance matches the specified filter values. Empty values aren't used in the filter.
		/// </summary>
		/// <param name="languageName">Name of the language.</param>
		/// <param name="platformName">Name of the platform.</param>
		/// <param name="driverIDs">The database driver IDs.</param>
		/// <param name="frameworkName">Name of the framework.</param>
		/// <returns>true if this instance matches the filter, false otherwise</returns>
		internal bool MatchesFilter(string languageName, string platformName, List<string> driverIDs, string frameworkName)
		{
			bool toReturn = true;
			if(driverIDs!=null && driverIDs.Count > 0)
			{
				// we check to see if any of the database drivers defined in the context match the databasedriver required by this collection. If so,
				// the collection is used.				
				toReturn &= _supportedDrivers.Count==0 || driverIDs.Any(id=>_supportedDrivers.Contains(id));
			}
			if(languageName.Length > 0)
			{
				toReturn &= _supportedLanguages.Contains(languageName);
			}
			if(platformName.Length > 0)
			{
				toReturn &= _supportedPlatforms.Contains(platformName);
			}
			if(frameworkName.Length > 0)
			{
				toReturn &= _supportedFrameworks.Contains(frameworkName);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Gets a readonly datatable list with the template id - filename mapping for all languages. Useful to display in a grid.
		/// </summary>
		/// <returns>datatable with a row per binding</returns>
		public DataTable GetReadOnlyTemplateIDFilenameList()
		{
			var toReturn = new DataTable();
			toReturn.Columns.Add(new DataColumn("Language"));
			toReturn.Columns.Add(new DataColumn("TemplateID"));
			toReturn.Columns.Add(new DataColumn("Filename"));
			toReturn.Columns.Add(new DataColumn("TemplateLanguage"));
			toReturn.Columns.Add(new DataColumn("IncludeOnly", typeof(bool)));
			foreach (KeyValuePair<string, Dictionary<string, TemplateBinding>> kvp in _bindingsPerLanguage)
			{
				foreach (KeyValuePair<string, TemplateBinding> templateBindingKvp in kvp.Value)
				{
					toReturn.Rows.Add(new object[]{templateBindingKvp.Key, kvp.Key, templateBindingKvp.Value.TemplatePathFilename, templateBindingKvp.Value.TemplateLanguageName, templateBindingKvp.Value.IncludeOnly});
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Saves the template bindings to file.
		/// </summary>
		/// <param name="templateBindingsFilename">The filename to save the bindings to.</param>
		/// <param name="name">The name.</param>
		/// <param name="description">The description.</param>
		/// <param name="precedence">The precedence.</param>
		/// <param name="supportedDriverIDs">The supported database driver IDs.</param>
		/// <param name="supportedPlatforms">The supported platforms.</param>
		/// <param name="supportedFrameworks">The supported frameworks.</param>
		/// <param name="bindingsToSave">The bindings to save, formatted as a datatable retrieved with TemplateBindings instance method 'GetReadOnlyTemplateIDFilenameList'</param>
		public static void SaveTemplateBindingsToFile(string templateBindingsFilename, string name, string description,
			decimal precedence, List<string> supportedDriverIDs, List<string> supportedPlatforms, List<string> supportedFrameworks, DataTable bindingsToSave)
		{
			var writerSettings = new XmlWriterSettings();
			writerSettings.CloseOutput = true; 
			writerSettings.Indent = true; 
			writerSettings.IndentChars = "\t";
			using(XmlWriter writer = XmlWriter.Create(templateBindingsFilename, writerSettings))
			{
				if(writer==null)
				{
					return;
				}
				writer.WriteStartElement("templateBindings", "http://sd/elderia/pro/templateBindingsDefinition.xsd");
				writer.WriteAttributeString("name", name);
				writer.WriteAttributeString("description", description);
				writer.WriteAttributeString("precedenceLevel", XmlConvert.ToString(precedence));
				writer.WriteStartElement("supportedPlatforms");
				if(supportedPlatforms.Count > 0)
				{
					foreach (string platformName in supportedPlatforms)
					{
						writer.WriteStartElement("platform");
						writer.WriteAttributeString("name", platformName);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				writer.WriteStartElement("supportedFrameworks");
				if(supportedFrameworks.Count > 0)
				{
					foreach (string frameworkName in supportedFrameworks)
					{
						writer.WriteStartElement("framework");
						writer.WriteAttributeString("name", frameworkName);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				writer.WriteStartElement("supportedDrivers");
				if(supportedDriverIDs.Count > 0)
				{
					foreach (string driverID in supportedDriverIDs)
					{
						writer.WriteStartElement("driver");
						writer.WriteAttributeString("id", driverID);
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				foreach (Language l in CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore.Languages.OrderBy(l=>l.Name))
				{
					DataView view = new DataView(bindingsToSave, "Language='"+l.Name.Replace("'", "''")+"'", string.Empty, DataViewRowState.CurrentRows);
					if (view.Count > 0)
					{
						//create language node
						writer.WriteStartElement("language");
						writer.WriteAttributeString("name", l.Name);
						foreach (DataRowView row in view)
						{
							writer.WriteStartElement("templateBinding");
							writer.WriteAttributeString("templateID", row["TemplateID"].ToString());
							writer.WriteAttributeString("filename", row["Filename"].ToString());
							writer.WriteAttributeString("templateLanguage", row["TemplateLanguage"].ToString());
							var includeOnly = Convert.ToBoolean(row["IncludeOnly"]);
							if(includeOnly)
							{
								writer.WriteAttributeString("includeOnly", XmlConvert.ToString(true));
							}
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				writer.Flush();
				writer.Close();
			}
		}
	}
}
