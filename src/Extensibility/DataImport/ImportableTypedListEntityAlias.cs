using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about an entity alias in a typed list.
	/// </summary>
	[Serializable]
	public class ImportableTypedListEntityAlias
	{
		/// <summary>
		/// Gets or sets the represented entity.
		/// </summary>
		public ImportableEntity RepresentedEntity { get; set; }

		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		public string Alias { get; set; }
	}
}
