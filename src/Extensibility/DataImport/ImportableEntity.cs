using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds the data of an entity
	/// </summary>
	[Serializable]
	public class ImportableEntity : ImportableEntityBaseElement
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableEntity()
		{
			this.Forfs = new List<ImportableForf>();
		}


		/// <summary>
		/// Gets the forfs.
		/// </summary>
		public List<ImportableForf> Forfs { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this entity is abstract.
		/// </summary>
		public bool IsAbstract { get; set; }

		/// <summary>
		/// Gets or sets the type of the inheritance.
		/// </summary>
		public InheritanceHierarchyType InheritanceType { get; set; }

		/// <summary>
		/// Gets or sets the discriminator value.
		/// </summary>
		public object DiscriminatorValue { get; set; }

		/// <summary>
		/// Gets or sets the discriminator field.
		/// </summary>
		public ImportableField DiscriminatorField { get; set; }
	}
}
