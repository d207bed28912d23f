using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Project element which is placed in a group and named within it.
	/// </summary>
	public interface IGroupableElement
	{
		/// <summary>Renames elements with duplicate names after a catalog refresh, logging under the node specified.</summary>
		void FixDuplicateNamesAfterRefresh(LogNode parentLogNode);

		/// <summary>Gets or sets the name.</summary>
		string Name { get; set; }
		/// <summary>Gets or sets the group name.</summary>
		string GroupName { get; set; }
		/// <summary>Gets the full name.</summary>
		string FullName { get; }
		/// <summary>Gets the name of the element's type as the user sees it.</summary>
		string ElementTypeName { get; }
		/// <summary>Gets the element type.</summary>
		FrameworkSettingTargetElementType ElementType { get; }
	}
}
