using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Wrapper for a Field which can be used for mapping purposes to specify that the referred field is used in the mapping, not only the field via a path
	/// </summary>
	[Serializable]
	public class ImportableMappableFieldWrapper
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableMappableFieldWrapper()
		{
			this.Path = new List<ImportableField>();
		}


		/// <summary>
		/// Gets or sets the referred field.
		/// </summary>
		public ImportableField ReferredField { get; set; }

		/// <summary>
		/// Gets the path to the referred field
		/// </summary>
		public List<ImportableField> Path { get; private set; }
	}
}
