using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds the data collected about a Tvf (Table Valued Function) call.
	/// </summary>
	[Serializable]
	public class ImportableTvfCall : ImportableGroupableModelElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableTvfCall()
		{
		}


		/// <summary>
		/// Gets or sets the return element.
		/// </summary>
		public ImportableGroupableModelElement ReturnElement { get; set; }
	}
}
