using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a sequence/generator in a DB. 
	/// </summary>
	[Serializable]
	public class ImportableDBSequence
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is a system sequence. 
		/// </summary>
		public bool IsSystemSequence { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the schema.
		/// </summary>
		public string Schema { get; set; }

		/// <summary>
		/// Gets or sets the catalog.
		/// </summary>
		public string Catalog { get; set; }
	}
}
