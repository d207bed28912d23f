using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Generic element which holds mappings from either an entity, typedview or spcall into a DBTarget. The mappings are given via a list of ImportableFieldMapping instances which 
	/// span from a field from the model element to a field of a DB target. 
	/// </summary>
	/// <typeparam name="TElement">The type of the element.</typeparam>
	[Serializable]
	public class ImportableGroupableModelElementMapping<TElement> where TElement : ImportableGroupableModelElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableGroupableModelElementMapping()
		{
			this.FieldMappings = new List<ImportableFieldMapping>();
		}


		/// <summary>
		/// Gets the field mappings.
		/// </summary>
		public List<ImportableFieldMapping> FieldMappings { get; private set; }

		/// <summary>
		/// Gets or sets the mapped element.
		/// </summary>
		public TElement MappedElement { get; set; }

		/// <summary>
		/// Gets or sets the mapped target.
		/// </summary>
		public ImportableDBTarget MappedTarget { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this mapping is auto created by the system.
		/// </summary>
		public bool IsAutoCreated { get; set; }
	}
}
