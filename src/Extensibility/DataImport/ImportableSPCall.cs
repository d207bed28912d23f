using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about an StoredProcedure call model element entry.
	/// </summary>
	[Serializable]
	public class ImportableSPCall : ImportableGroupableModelElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableSPCall()
		{
		}
	}
}
