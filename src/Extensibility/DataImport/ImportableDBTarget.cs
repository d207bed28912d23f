using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class for elements in a DB namespace
	/// </summary>
	[Serializable]
	public class ImportableDBTarget
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBTarget() : this(DBElementType.Table)
		{
		}
		
		/// <summary>
		/// Protected ctor, specifying the element type
		/// </summary>
		protected ImportableDBTarget(DBElementType elementType)
		{
			this.ElementType = elementType;
			this.Fields = new List<ImportableDBField>();
		}


		/// <summary>
		/// Gets the full name of the element, including catalog and schema
		/// </summary>
		public string FullName
		{
			get { return string.Format("{0}{1}{2}{3}{4}", this.Catalog, string.IsNullOrEmpty(this.Catalog) ? string.Empty : ".", this.Schema, string.IsNullOrEmpty(this.Schema) ? string.Empty : ".", this.Name); }
		}


		/// <summary>
		/// Gets the full name for meta data model purposes. This name is different from the FullName as they're used for different purposes
		/// </summary>
		protected internal virtual string FullNameForMetaData
		{
			get { return string.Format("{0}:{1}:{2}", this.Catalog, this.Schema, this.Name); }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get; set;
		}


		/// <summary>
		/// Gets the fields
		/// </summary>
		public List<ImportableDBField> Fields { get; private set; }

		/// <summary>
		/// Gets or sets the schema.
		/// </summary>
		public string Schema
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the catalog.
		/// </summary>
		public string Catalog
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the type of the element.
		/// </summary>
		public DBElementType ElementType { get; private set; }

		/// <summary>
		/// Gets or sets the customproperties of this object
		/// </summary>
		public CustomProperties CustomProperties { get; set; }
	}
}
