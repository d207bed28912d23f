using System;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds information about a mapping of a model element field onto a DB element field  
	/// </summary>
	[Serializable]
	public class ImportableFieldMapping
	{
		/// <summary>
		/// Gets or sets the mapped field. It's wrapped in an ImportableMappableFieldWrapper to be able to express mappings from field which are referred to.
		/// </summary>
		public ImportableMappableFieldWrapper MappedField { get; set; }

		/// <summary>
		/// Gets or sets the mapped target.
		/// </summary>
		public ImportableDBField MappedTarget { get; set; }

		/// <summary>
		/// Gets or sets the name of the sequence to use. Only used if MappedField is a PK field of MappedElement. 
		/// </summary>
		public ImportableDBSequence SequenceToUse { get; set; }

		/// <summary>
		/// Gets or sets the type converter to use.
		/// </summary>
		public string TypeConverterToUse { get; set; }
	}
}
