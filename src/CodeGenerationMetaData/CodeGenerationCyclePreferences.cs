using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// Container for the last code generation preferences the user inputted into the user interface, so they can be stored, reloaded and used in command line mode.
	/// </summary>
	public class CodeGenerationCyclePreferences : ISerializableToXml
	{
		#region Properties

		/// <summary>
		/// Gets or sets the root namespace.
		/// </summary>
		/// <value>The root namespace.</value>
		public string RootNamespace { get; set;}

		/// <summary>
		/// Gets or sets the name of the target language.
		/// </summary>
		/// <value>The name of the target language.</value>
		public string LanguageName { get; set;}

		/// <summary>
		/// Gets or sets the name of the platform - used when the framework name is not set (indicating core framework).
		/// </summary>
		/// <value>The name of the platform.</value>
		public string PlatformName { get; set;}

		/// <summary>
		/// Gets or sets the name of the core framework.
		/// </summary>
		/// <value>The name of the core framework.</value>
		public string FrameworkName { get; set;}

		/// <summary>
		/// Gets or sets the names of the template bindings to use.
		/// </summary>
		public List<string> TemplateBindings { get;set; }
		
		/// <summary>
		/// Gets or sets the name of the preset.
		/// </summary>
		/// <value>The name of the preset.</value>
		public string PresetName { get;set; }
		
		/// <summary>
		/// Gets or sets the name of the template group.
		/// </summary>
		/// <value>The name of the template group.</value>
		public string TemplateGroup { get; set; }
		
		/// <summary>
		/// Gets or sets the destination root folder.
		/// </summary>
		/// <value>The destination root folder.</value>
		public string DestinationRootFolder { get; set; }
	
		/// <summary>
		/// Gets or sets the last time a code generation cycle run was started.
		/// </summary>
		/// <value>The last generation cycle started on.</value>
		public DateTime? LastGenerationCycleStartedOn { get; set; }
		
		/// <summary>
		/// Gets or sets a flag on whether or not templates should always be built using a debug build.
		/// </summary>
		/// <value>The always build templates using debug build.</value>
		public bool AlwaysBuildTemplatesUsingDebugBuild { get; set; }

		/// <summary>
		/// Gets or sets the type of the output which has to be generated. 
		/// </summary>
		/// <value>The type of the output.</value>
		public CodeGenerationCycleOutputType OutputType { get; set; }
		#endregion

		#region Class Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeGenerationCyclePreferences"/> class.
		/// </summary>
		public CodeGenerationCyclePreferences()
		{
			this.LanguageName = string.Empty;
			this.DestinationRootFolder = string.Empty;
			this.PlatformName = string.Empty;
			this.PresetName = string.Empty;
			this.RootNamespace = string.Empty;
			this.FrameworkName = string.Empty;
			this.TemplateGroup = string.Empty;
			this.TemplateBindings = new List<string>();
			this.OutputType = CodeGenerationCycleOutputType.SourceCode;
		}

		/// <summary>
		/// Serializes to object to the passed in Writer instance
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("LastUsedPreferences");
			serializer.Writer.WriteElementWithAttribute("DestinationRootFolder", "Value", this.DestinationRootFolder);
			serializer.Writer.WriteElementWithAttribute("FrameworkName", "Value", this.FrameworkName);
			serializer.Writer.WriteElementWithAttribute("LanguageName", "Value", this.LanguageName);
			serializer.Writer.WriteElementWithAttribute("PlatformName", "Value", this.PlatformName);
			serializer.Writer.WriteElementWithAttribute("PresetName", "Value", this.PresetName);
			serializer.Writer.WriteElementWithAttribute("RootNamespace", "Value", this.RootNamespace);
			serializer.Writer.WriteElementWithAttribute("TemplateGroup", "Value", this.TemplateGroup);
			if(this.LastGenerationCycleStartedOn != null)
			{
				serializer.Writer.WriteElementWithAttribute("LastGenerationCycleStartedOn", "Value", XmlConvert.ToString(this.LastGenerationCycleStartedOn.Value, XmlDateTimeSerializationMode.Utc));
			}
			serializer.Writer.WriteStartElement("TemplateBindings");
			foreach(string templateBinding in this.TemplateBindings)
			{
				serializer.Writer.WriteElementWithAttribute("Binding", "Name", templateBinding);
			}
			serializer.Writer.WriteEndElement();	// </TemplateBindings>
			serializer.Writer.WriteEndElement();	// </LastUsedPreferences>
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			CodeGenerationCyclePreferences other = obj as CodeGenerationCyclePreferences;
			if(other == null)
			{
				return false;
			}
			return this.DestinationRootFolder == other.DestinationRootFolder && 
				this.LanguageName == other.LanguageName &&
				this.PlatformName == other.PlatformName &&
				this.PresetName == other.PresetName &&
				this.FrameworkName == other.FrameworkName &&
				this.RootNamespace == other.RootNamespace && 
				this.TemplateBindings != null && other.TemplateBindings != null &&
				this.TemplateBindings.SequenceEqual(other.TemplateBindings);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Deserializes the preferences from the passed in Reader instance into this object
		/// </summary>
		/// <param name="reader">XmlReader to use to deserialize the preferences from</param>
		internal void DeserializeFromReader(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			using(XmlReader subTree = reader.GetSubtreeReader())
			{
				while(subTree.ReadNext())
				{
					switch(subTree.LocalName)
					{
						case "LanguageName":
							this.LanguageName = subTree.GetMandatoryAttribute("Value");
							break;
						case "DestinationRootFolder":
							this.DestinationRootFolder = subTree.GetMandatoryAttribute("Value");
							break;
						case "PlatformName":
							this.PlatformName = subTree.GetMandatoryAttribute("Value");
							break;
						case "PresetName":
							this.PresetName = subTree.GetMandatoryAttribute("Value");
							break;
						case "RootNamespace":
							this.RootNamespace = subTree.GetMandatoryAttribute("Value");
							break;
						case "LastGenerationCycleStartedOn":
							this.LastGenerationCycleStartedOn = XmlConvert.ToDateTime(subTree.GetMandatoryAttribute("Value"), XmlDateTimeSerializationMode.Utc);
							break;
						case "FrameworkName":
							this.FrameworkName = subTree.GetMandatoryAttribute("Value");
							break;
						case "TemplateGroup":
							this.TemplateGroup = subTree.GetMandatoryAttribute("Value");
							break;
						case "TemplateBindings":
							this.DeserializeTemplateBindings(subTree);
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// Deserializes the template bindings into the TemplateBindings list
		/// </summary>
		/// <param name="reader">Reader to deserialize from</param>
		private void DeserializeTemplateBindings(XmlReader reader)
		{
			using(XmlReader subTree = reader.GetSubtreeReader())
			{
				while(subTree.ReadNext())
				{
					this.TemplateBindings.Add(subTree.GetMandatoryAttribute("Name"));
				}
			}
		}
		#endregion
	}
}
