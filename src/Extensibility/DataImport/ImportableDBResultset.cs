using System;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a StoredProcedure resultset
	/// </summary>
	[Serializable]
	public class ImportableDBResultset : ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBResultset():base(DBElementType.StoredProcedureResultset)
		{
		}


		/// <summary>
		/// Gets or sets the parent stored procedure.
		/// </summary>
		public ImportableDBTarget ParentStoredProcedure { get; set; }


		/// <summary>
		/// Gets the full name for meta data model purposes. 
		/// </summary>
		protected internal override string FullNameForMetaData
		{
			get { return string.Format("{0}:{1}", this.ParentStoredProcedure == null ? string.Empty : this.ParentStoredProcedure.FullNameForMetaData,
											this.Name); }
		}
	}
}
