using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a DBStoredProcedure
	/// </summary>
	[Serializable]
	public class ImportableDBStoredProcedure : ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBStoredProcedure():base(DBElementType.StoredProcedure)
		{
			this.Resultsets = new List<ImportableDBResultset>();
		}


		/// <summary>
		/// Gets the resultsets.
		/// </summary>
		public List<ImportableDBResultset> Resultsets { get; private set; }


		/// <summary>
		/// Gets or sets the number of resultsets returned by this stored procedure.
		/// </summary>
		public int NumberOfResultsets { get; set; }
	}
}
