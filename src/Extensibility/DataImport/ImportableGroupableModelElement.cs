using System;
using System.Collections.Generic;
namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class for model elements which can end up in a group. So, all entities, models, elements in typedlists, and other model elements which live a life of their own in
	/// the project model.
	/// </summary>
	[Serializable]
	public abstract class ImportableGroupableModelElement
	{
		/// <summary>
		/// ctor
		/// </summary>
		protected ImportableGroupableModelElement()
		{
			this.Fields = new HashSet<ImportableField>();
			this.ObjectID = System.Guid.NewGuid();
		}
		

		/// <summary>
		/// Gets or sets the object ID. Is used to lookup the FieldIndex during import.
		/// </summary>
		public Guid ObjectID { get; set; }


		/// <summary>
		/// Gets the fields of this entity.
		/// </summary>
		public HashSet<ImportableField> Fields{ get; private set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }
		
		/// <summary>
		/// Gets or sets the group this model element has to be part of. 
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// Gets the full name of this element: the group followed by a : and then the element name. If the group is empty a : is still prefixed.
		/// </summary>
		public string FullName
		{
			get { return string.Format("{0}:{1}", this.Group ?? string.Empty, this.Name); }
		}

		/// <summary>
		/// Determinates if the import process should explicitly add this element or handle it as an element which will be implicitly added because it's used elsewhere. 
		/// </summary>
		public bool IsIncludedDirectly { get; set; }
	}
}
