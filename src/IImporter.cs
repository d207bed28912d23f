namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Importer plug-in, loaded by the importer store.
	/// </summary>
	public interface IImporter
	{
		/// <summary>Resets the importer for a new import.</summary>
		void Reset();

		/// <summary>Gets the description of the importer.</summary>
		string Description { get; }
	}
}
