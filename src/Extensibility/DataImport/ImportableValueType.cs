using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a value type model element.
	/// </summary>
	[Serializable]
	public class ImportableValueType : ImportableEntityBaseElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableValueType()
		{
		}
	}
}
