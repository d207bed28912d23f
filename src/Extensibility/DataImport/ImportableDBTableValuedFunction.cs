using System;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a Table-Valued Function.
	/// </summary>
	[Serializable]
	public class ImportableDBTableValuedFunction : ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBTableValuedFunction():base(DBElementType.TableValuedFunction)
		{
		}


		/// <summary>
		/// Gets or sets the resultset of this function.
		/// </summary>
		public ImportableDBResultset Resultset { get; set; }
	}
}
