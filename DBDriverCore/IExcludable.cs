namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for meta-data elements which can be excluded from a project.
	/// </summary>
	public interface IExcludable
	{
		/// <summary>Excludes the element: it's removed from the meta-data it's part of.</summary>
		void Exclude();
	}
}
