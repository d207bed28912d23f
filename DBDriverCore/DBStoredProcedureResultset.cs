using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A resultset of a stored procedure or the resultset of a table valued function, with its fields.
	/// </summary>
	public class DBStoredProcedureResultset : DBElementBase, IProjectElementMapTargetElement
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="name">The name of the resultset.</param>
		public DBStoredProcedureResultset(string name)
		{
			this.Name = name;
			this.Fields = new CommandifiedList<DBViewField>();
			this.BindContainedList(this.Fields, null, f => f.SetParent(this));
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Finds the field with the name specified. Returns null if not found.
		/// </summary>
		public IProjectElementFieldMapTargetElement FindFieldByName(string fieldName)
		{
			return DBSchema.FindByName(this.Fields, fieldName, false);
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Writes this resultset as a Resultset element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Resultset");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			this.WriteStateAttributes(serializer.Writer);
			this.Fields.ToList().ForEach(f => f.SerializeToWriter(serializer, "Field"));
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads a resultset from the Resultset element the reader is on, as written by SerializeToWriter.
		/// </summary>
		internal static DBStoredProcedureResultset Create(XmlReader reader)
		{
			var toReturn = new DBStoredProcedureResultset(reader.GetMandatoryAttribute("Name"));
			toReturn.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Field":
							toReturn.Fields.Add(DBFieldElement.Create(subReader, (n, t) => new DBViewField(n, t, null)));
							break;
					}
				});
			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the name.</summary>
		public string Name { get; private set; }
		/// <summary>Gets the fields.</summary>
		public CommandifiedList<DBViewField> Fields { get; private set; }
		/// <summary>Gets the stored procedure the resultset is of. Null for the resultset of a table valued function.</summary>
		public DBStoredProcedure OwningStoredProcedure { get; internal set; }
		/// <summary>Gets the table valued function the resultset is of. Null for the resultset of a stored procedure.</summary>
		public DBTableValuedFunction OwningTableValuedFunction { get; internal set; }

		/// <summary>Gets the stored procedure or table valued function the resultset is of.</summary>
		private DBSchemaElement Owner
		{
			get { return (DBSchemaElement)this.OwningStoredProcedure ?? this.OwningTableValuedFunction; }
		}

		/// <summary>Gets the kind of element: StoredProcedureResultset or TableValuedFunctionResultset.</summary>
		public ProjectElementMapTargetElementType ElementType
		{
			get { return this.OwningTableValuedFunction == null ? ProjectElementMapTargetElementType.StoredProcedureResultset : ProjectElementMapTargetElementType.TableValuedFunctionResultset; }
		}

		/// <summary>Gets the schema the owner of the resultset is in.</summary>
		public DBSchema ContainingSchema
		{
			get { return this.Owner == null ? null : this.Owner.ContainingSchema; }
		}

		/// <summary>Gets the ID of the driver the meta-data belongs to.</summary>
		public string DriverID
		{
			get { return this.Owner == null ? null : this.Owner.DriverID; }
		}

		/// <summary>Gets the name, schema.owner.name</summary>
		public string FullName
		{
			get { return this.Owner == null ? this.Name : this.Owner.FullName + "." + this.Name; }
		}

		/// <summary>Gets the name, catalog.schema.owner.name</summary>
		public string FullNameWithCatalog
		{
			get { return this.Owner == null ? this.Name : this.Owner.FullNameWithCatalog + "." + this.Name; }
		}

		/// <summary>Gets the name, catalog:schema:owner:name</summary>
		public string FullNameForXmlWithCatalog
		{
			get { return this.Owner == null ? this.Name : this.Owner.FullNameForXmlWithCatalog + ":" + this.Name; }
		}

		/// <summary>Gets the fields flagged as primary key field.</summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields
		{
			get { return this.Fields.Where(f => f.IsPrimaryKey); }
		}

		/// <summary>Gets the unique constraints: a resultset has none.</summary>
		public IEnumerable<DBUniqueConstraint> UniqueConstraints
		{
			get { return Enumerable.Empty<DBUniqueConstraint>(); }
		}

		IList IProjectElementMapTargetElement.Fields
		{
			get { return this.Fields; }
		}

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.Name; }
		}
		#endregion
	}
}
