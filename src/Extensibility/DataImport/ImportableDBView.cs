using System;
using SD.EldeRia.Pro.DBDriverCore;


namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which represents a DBView
	/// </summary>
	[Serializable]
	public class ImportableDBView : ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBView()
			: base(DBElementType.View)
		{
		}
	}
}
