namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of the elements contained in a schema: tables, views, stored procedures, table valued functions and sequences.
	/// </summary>
	public abstract class DBSchemaElement : DBElementBase, IExcludable
	{
		#region Class Member Declarations
		private string _name;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the element is in. Can be null.</param>
		/// <param name="name">The name of the element.</param>
		protected DBSchemaElement(DBSchema containingSchema, string name)
		{
			this.ContainingSchema = containingSchema;
			_name = name;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this element: it's removed from its schema.
		/// </summary>
		public abstract void Exclude();
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name.</summary>
		public string Name
		{
			get { return _name; }
			set { this.SetName(ref _name, value); }
		}

		/// <summary>Gets the schema the element is in.</summary>
		public DBSchema ContainingSchema { get; internal set; }

		/// <summary>Gets the name, schema.name</summary>
		public string FullName
		{
			get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.SchemaOwner + "." + this.Name; }
		}

		/// <summary>Gets the name, catalog.schema.name</summary>
		public string FullNameWithCatalog
		{
			get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.FullNameWithCatalog + "." + this.Name; }
		}

		/// <summary>Gets the name, catalog:schema:name</summary>
		public string FullNameForXmlWithCatalog
		{
			get { return this.ContainingSchema == null ? this.Name : this.ContainingSchema.FullNameForXmlWithCatalog + ":" + this.Name; }
		}

		/// <summary>Gets the ID of the driver the meta-data of the element belongs to.</summary>
		public string UsedDriverID
		{
			get { return (this.ContainingSchema == null) || (this.ContainingSchema.ParentCatalog == null) ? null : this.ContainingSchema.ParentCatalog.UsedDriverID; }
		}

		/// <summary>Gets the ID of the driver the meta-data of the element belongs to.</summary>
		public string DriverID
		{
			get { return this.UsedDriverID; }
		}

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.Name; }
		}
		#endregion
	}
}
