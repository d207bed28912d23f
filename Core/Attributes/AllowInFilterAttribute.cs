using System;

namespace SD.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// Marks a property as usable in element filters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class AllowInFilterAttribute : Attribute
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="order">The position of the property in the list of filterable properties.</param>
		public AllowInFilterAttribute(int order)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="propertyType">The kind of value the property offers to a filter.</param>
		public AllowInFilterAttribute(FilterPropertyType propertyType)
		{
		}
		#endregion
	}
}
