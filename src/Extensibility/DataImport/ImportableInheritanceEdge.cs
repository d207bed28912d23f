using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents an inheritance edge, with an super entity type pointing to a subtype entity.
	/// </summary>
	[Serializable]
	public class ImportableInheritanceEdge
	{
		/// <summary>
		/// Gets or sets the sub type.
		/// </summary>
		public ImportableEntity SubType { get; set; }

		/// <summary>
		/// Gets or sets the super type.
		/// </summary>
		public ImportableEntity SuperType { get; set; }
	}
}
