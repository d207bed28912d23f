using System;

namespace SD.EldeRia.Pro.Core.Attributes
{
	/// <summary>
	/// Marks a property as usable in the rules of a framework setting.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class AllowInSettingRuleAttribute : Attribute
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The name of the property as shown in a rule.</param>
		public AllowInSettingRuleAttribute(string description)
		{
		}
		#endregion
	}
}
