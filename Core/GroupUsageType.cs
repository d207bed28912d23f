namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// How the groups of the elements in a project are used.
	/// </summary>
	public enum GroupUsageType
	{
		/// <summary>Groups only group the elements visually.</summary>
		AsVisualGroupingMechanism,
		/// <summary>Each group is a separate project with its own names.</summary>
		AsSeparateProjects
	}
}
