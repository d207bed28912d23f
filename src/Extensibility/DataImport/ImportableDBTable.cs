using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a DBTable
	/// </summary>
	[Serializable]
	public class ImportableDBTable : ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBTable():base(DBElementType.Table)
		{
			this.UniqueConstraints = new List<ImportableDBUniqueConstraint>();
		}


		/// <summary>
		/// Gets the unique constraints
		/// </summary>
		public List<ImportableDBUniqueConstraint> UniqueConstraints { get; private set; }
	}
}
