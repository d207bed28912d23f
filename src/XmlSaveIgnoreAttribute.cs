using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Marks a property which isn't saved to XML.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class XmlSaveIgnoreAttribute : Attribute
	{
	}
}
