using System;

namespace SD.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// Marks a class as having properties which can be used in element filters (see AllowInFilterAttribute).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public sealed class FilterPropertiesAttribute : Attribute
	{
	}
}
