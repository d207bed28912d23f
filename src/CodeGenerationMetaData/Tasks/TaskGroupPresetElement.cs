/*
 * Common base for presets read from XML: a named, optionally display-named element that is enabled
 * by default, does not require a cache clear, and has no database filter unless its XML says
 * otherwise. ParseXml reads the shared attributes, and subclasses extend it with their own.
 */
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Base class for Task preset or Task group preset. TaskGroupPresets and TaskPresets can be nested in a TaskGroupPreset.
	/// </summary>
	public abstract class TaskGroupPresetElement
	{
		#region Class Member Declarations
		private string _displayName;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		protected TaskGroupPresetElement() : this(TaskGroupElementType.Task)
		{ }


		/// <summary>
		/// CTor for specialized classes.
		/// </summary>
		protected TaskGroupPresetElement(TaskGroupElementType type)
		{
			this.Name = string.Empty;
			_displayName = string.Empty;
			this.Type = type;
			this.RequiresClearCache = false;
			this.IsEnabled = true;
			this.ForSpecificDatabase = string.Empty;
            this.PerformRuleToUse = new PerformRule();
		}

		#region Class Property Definitions

		/// <summary>
		/// Gets or sets the flag to indicate whether the element is enabled. If set to false, the element is not executed.
		/// </summary>
		public bool IsEnabled { get; set; }


		/// <summary>
		/// Gets or sets the requires clean cache flag.
		/// </summary>
		/// <value>The requires clean cache.</value>
		public bool RequiresClearCache { get; set; }


		/// <summary>
		/// Gets the type of the TaskGroup element
		/// </summary>
		public TaskGroupElementType Type { get; private set; }

		
		/// <summary>
		/// Gets and sets the name, which is not a display name so can be null
		/// </summary>
		public string Name { get; set; }


		/// <summary>
		/// Gets and sets the display name. If not specified, returns the name.
		/// </summary>
		public string DisplayName
		{
			// An empty display name falls back to Name, so an element without a displayName
			// attribute still shows a label.
			get { return _displayName.Length > 0 ? _displayName : this.Name; }
			set { _displayName = value; }
		}

		
		/// <summary>
		/// Gets and sets the name of the specific database the element needs to process:
		/// The driver short name specified in the meta-data.
		/// </summary>
		public string ForSpecificDatabase { get; set; }

		
		/// <summary>
		/// The perform rule to use for this task. Optional, can be disabled.
		/// </summary>
		public PerformRule PerformRuleToUse { get; private set; }
		#endregion


		/// <summary>
		/// Parses element node. Called from specialized class. This method populates the object with the values in the
		/// xml element node specified. The default elements are parsed: RequiresClearCache, IsEnabled, DisplayName and ForSpecificDatabase.
		/// </summary>
		/// <param name="elementNode">The element node.</param>
		internal protected virtual void ParseXml(XmlNode elementNode)
		{
			// The XML attribute is named 'requiresCleanCache' while the property is
			// RequiresClearCache; both refer to the same flag.
			var requiresCleanCache = XmlUtils.GetAttributeValue(elementNode, "requiresCleanCache");
			// An empty attribute keeps the constructor default, false here and true for isEnabled
			// below.
			if(requiresCleanCache.Length > 0)
			{
				// XmlConvert.ToBoolean accepts 'true', 'false', '1' and '0', and throws
				// FormatException for anything else.
				this.RequiresClearCache = System.Xml.XmlConvert.ToBoolean(requiresCleanCache);
			}
			var isEnabled = XmlUtils.GetAttributeValue(elementNode, "isEnabled");
			if(isEnabled.Length > 0)
			{
				this.IsEnabled = System.Xml.XmlConvert.ToBoolean(isEnabled);
			}
			// Assigned without a length check, unlike the flags, so an empty value resets the
			// display name and DisplayName falls back to Name.
			this.DisplayName = XmlUtils.GetAttributeValue(elementNode, "displayName");
			this.ForSpecificDatabase = XmlUtils.GetAttributeValue(elementNode, "forSpecificDatabase");
		}
	}
}
