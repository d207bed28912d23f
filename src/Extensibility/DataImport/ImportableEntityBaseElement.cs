using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class for entity-like model elements (entities/valuetypes)
	/// </summary>
	[Serializable]
	public abstract class ImportableEntityBaseElement : ImportableGroupableModelElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		protected ImportableEntityBaseElement()
		{
			this.UniqueConstraints = new List<ImportableUniqueConstraint>();
		}


		/// <summary>
		/// Gets or sets the unique constraints.
		/// </summary>
		public List<ImportableUniqueConstraint> UniqueConstraints { get; set; }
	}
}
