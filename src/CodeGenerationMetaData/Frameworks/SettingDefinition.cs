using System;
using System.ComponentModel;
using System.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks
{
	/// <summary>
	/// Class which encapsulates a setting definition for a framework
	/// </summary>
	public class SettingDefinition
	{
		/// <summary>
		/// CTor
		/// </summary>
		public SettingDefinition()
		{
			Name = string.Empty;
			DefaultSource = string.Empty;
			Description = string.Empty;
			Type = "string";
			Category = "Misc";
			TargetElement = FrameworkSettingTargetElementType.None;
			Default = string.Empty;
			Source = string.Empty;
			DefaultSource = string.Empty;
			CanBeEmpty = true;
			IsVisible = true;
		}


		/// <summary>
		/// gets the System.Type instance which represents the type of this setting definition value.
		/// </summary>
		/// <returns>A System.Type instance specifing the type of the value for this specific setting definition</returns>
		public Type GetSettingType()
		{
			Type toReturn = null;
			switch(Type)
			{
				case "bool":
					toReturn = typeof(bool);
					break;
				case "int":
					toReturn = typeof(int);
					break;
				case "string":
					toReturn = typeof(string);
					break;
				case "enum":
					toReturn = EnumType;
					break;
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Gets the default value as a typed value, otherwise can be casted to string.
		/// </summary>
		/// <returns>The typed default value as object</returns>
		public object GetDefaultAsRealValue()
		{
			object toReturn = null;
			if(!string.IsNullOrEmpty(Default))
			{
				switch(Type)
				{
					case "bool":
						toReturn = XmlConvert.ToBoolean(Default.ToLowerInvariant());
						break;
					case "int":
						toReturn = Convert.ToInt32(Default);
						break;
					case "string":
						toReturn = Default;
						break;
					case "enum":
						toReturn = Enum.Parse(EnumType, Default);
						break;
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Gets the setting's name
		/// </summary>
		[Browsable(false)]
		public string Name { get; set; }

		/// <summary>
		/// Gets the setting's textual description, which is usually displayed in the UI next to the setting so the user knows what it should do.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets the type textual descriptor, which defines the type of its value as one of: bool, int, string, enum. 
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// Gets the category, which is used to group settings.
		/// </summary>
		public string Category { get; set; }

		/// <summary>
		/// Gets the target element type, which defines at which level the setting is applied. 
		/// </summary>
		public FrameworkSettingTargetElementType TargetElement { get; set; }

		/// <summary>
		/// Gets the default value as a string value
		/// </summary>
		public string Default { get; set; }

		/// <summary>
		/// Gets the source of this setting. The exact meaning depends on the setting type: valuelist: points to the list of values; enum: points to the enum type name;
		/// string: contains specific instructions what to do with the string, e.g. file-os: then the string value is used to open a text file directly; lines are returned as array.
		/// Usually the string option's value is a number, which points to the index in the 'outputsource' array in the XSLT. 
		/// </summary>
		public string Source { get; set; }

		/// <summary>
		/// Gets the default source, which is an override of Source, when a setting can be differentiated per type of code.
		/// </summary>
		public string DefaultSource { get; set; }

		/// <summary>
		/// Gets or sets the type of the enum, if the type of this instance is enum.
		/// </summary>
		public Type EnumType { get; set; }
		
		
		/// <summary>
		/// Gets or sets a value indicating whether the setting's value can be empty.
		/// </summary>
		public bool CanBeEmpty { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether this instance is visible in the ui.
		/// </summary>
		[Browsable(false)]
		public bool IsVisible { get; set; }
	}
}
