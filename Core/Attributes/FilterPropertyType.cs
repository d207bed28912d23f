namespace SD.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// The kinds of values a filterable property offers to a filter.
	/// </summary>
	public enum FilterPropertyType
	{
		/// <summary>A plain value</summary>
		Default,
		/// <summary>A name</summary>
		Name,
		/// <summary>Free text</summary>
		Text,
		/// <summary>The name of a type</summary>
		TypeName,
		/// <summary>A value the user has to specify</summary>
		UserInputNeeded,
		/// <summary>Only text the user specified</summary>
		UserSpecificTextOnly
	}
}
