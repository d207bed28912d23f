using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.Core.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a unique constraint.
	/// </summary>
	[Serializable]
	public class ImportableDBUniqueConstraint : List<ImportableDBField>
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBUniqueConstraint()
		{
		}


		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the customproperties of this object
		/// </summary>
		public CustomProperties CustomProperties { get; set; }
	}
}
