namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Raw definition of a catalog element to add to the project.
	/// </summary>
	public interface IRawCatalogElement
	{
		/// <summary>Gets or sets the group name of the element to create.</summary>
		string GroupName { get; set; }
	}
}
