using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds information about an unique constraint
	/// </summary>
	[Serializable]
	public class ImportableUniqueConstraint : List<ImportableField>
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get;
			set;
		}
	}
}
