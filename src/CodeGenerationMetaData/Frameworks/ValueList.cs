using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks
{
	/// <summary>
	/// Class represents a value list instance, which is a list of displaytext : value text items.
	/// </summary>
	public class ValueList : List<ValueListValue>
	{
		/// <summary>
		/// CTor
		/// </summary>
		public ValueList(string name)
		{
			Name = name;
		}


		/// <summary>
		/// Gets the name of this value list. 
		/// </summary>
		public string Name { get; private set; }
	}
	
	
	/// <summary>
	/// Helper class which contains a displaytext - valuetext pair for a source of values
	/// </summary>
	public class ValueListValue
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="displayText">The display text.</param>
		/// <param name="valueText">The value text.</param>
		public ValueListValue(string displayText, string valueText)
		{
			DisplayText = displayText;
			ValueText = valueText;
		}


		/// <summary>
		/// Gets the text to display in the UI for this value
		/// </summary>
		public string DisplayText { get; private set; }


		/// <summary>
		/// Gets the text representing the value which is set in the setting definition represented by the setting value.
		/// </summary>
		public string ValueText { get; private set; }
	}
}
