using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a typedview model element.
	/// </summary>
	[Serializable]
	public class ImportableTypedView : ImportableGroupableModelElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableTypedView()
		{
		}
	}
}
