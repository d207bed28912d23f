using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which is used in cases where indirect relationship are present.
	/// </summary>
	[Serializable]
	public class ImportableIndirectRelationship : ImportableRelationship
	{
		/// <summary>
		/// Gets or sets the first relationship.
		/// </summary>
		public ImportableNormalRelationship FirstRelationship { get; set; }

		/// <summary>
		/// Gets or sets the second relationship.
		/// </summary>
		public ImportableNormalRelationship SecondRelationship { get; set; }
	}
}
