using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a typed list model element.
	/// </summary>
	[Serializable]
	public class ImportableTypedList
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableTypedList()
		{
			this.EntityAliases = new List<ImportableTypedListEntityAlias>();
			this.Fields = new List<ImportableTypedListField>();
			this.Relationships = new List<ImportableTypedListRelationship>();
		}
		

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the group this model element has to be part of. 
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// Gets the entity aliases.
		/// </summary>
		public List<ImportableTypedListEntityAlias> EntityAliases { get; private set; }

		/// <summary>
		/// Gets the fields.
		/// </summary>
		public List<ImportableTypedListField> Fields { get; private set; }

		/// <summary>
		/// Gets the relationships.
		/// </summary>
		public List<ImportableTypedListRelationship> Relationships { get; private set; }

		/// <summary>
		/// Gets the full name of this element: the group followed by a : and then the element name. If the group is empty a : is still prefixed.
		/// </summary>
		public string FullName
		{
			get { return string.Format("{0}:{1}", this.Group ?? string.Empty, this.Name); }
		}
	}
}
