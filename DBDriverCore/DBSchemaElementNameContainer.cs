namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The name of an element of a schema, with the name of its schema.
	/// </summary>
	public class DBSchemaElementNameContainer
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="elementName">Name of the element.</param>
		public DBSchemaElementNameContainer(string schemaName, string elementName)
		{
			this.SchemaName = schemaName;
			this.ElementName = elementName;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the name of the schema.</summary>
		public string SchemaName { get; private set; }
		/// <summary>Gets the name of the element.</summary>
		public string ElementName { get; private set; }
		#endregion
	}
}
