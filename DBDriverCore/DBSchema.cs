using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A schema of a catalog, with its tables, views, stored procedures, table valued functions and sequences.
	/// </summary>
	public class DBSchema : DBElementBase, IDBRenameableElement, IExcludable
	{
		#region Class Member Declarations
		private string _schemaOwner;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="parentCatalog">The catalog the schema is in. Can be null.</param>
		/// <param name="schemaOwner">The name of the schema.</param>
		public DBSchema(DBCatalog parentCatalog, string schemaOwner)
		{
			this.ParentCatalog = parentCatalog;
			_schemaOwner = schemaOwner;
			this.Tables = new CommandifiedList<DBTable>();
			this.Views = new CommandifiedList<DBView>();
			this.StoredProcedures = new CommandifiedList<DBStoredProcedure>();
			this.TableValuedFunctions = new CommandifiedList<DBTableValuedFunction>();
			this.Sequences = new CommandifiedList<DBSequence>();
			this.BindContainedList(this.Tables, ContainedElementType.Table, e => e.ContainingSchema = this);
			this.BindContainedList(this.Views, ContainedElementType.View, e => e.ContainingSchema = this);
			this.BindContainedList(this.StoredProcedures, ContainedElementType.StoredProcedure, e => e.ContainingSchema = this);
			this.BindContainedList(this.TableValuedFunctions, ContainedElementType.TableValuedFunction, e => e.ContainingSchema = this);
			this.BindContainedList(this.Sequences, ContainedElementType.Sequence, e => e.ContainingSchema = this);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this schema: it's removed from its catalog.
		/// </summary>
		public void Exclude()
		{
			if(this.ParentCatalog != null)
			{
				this.ParentCatalog.Schemas.Remove(this);
			}
		}


		/// <summary>Finds the table with the name specified. Returns null if not found.</summary>
		public DBTable FindTableByName(string name, bool caseInsensitive = false)
		{
			return FindByName(this.Tables, name, caseInsensitive);
		}


		/// <summary>Finds the view with the name specified. Returns null if not found.</summary>
		public DBView FindViewByName(string name, bool caseInsensitive = false)
		{
			return FindByName(this.Views, name, caseInsensitive);
		}


		/// <summary>Finds the stored procedure with the name specified. Returns null if not found.</summary>
		public DBStoredProcedure FindStoredProcedureByName(string name, bool caseInsensitive = false)
		{
			return FindByName(this.StoredProcedures, name, caseInsensitive);
		}


		/// <summary>Finds the table valued function with the name specified. Returns null if not found.</summary>
		public DBTableValuedFunction FindTableValuedFunctionByName(string name, bool caseInsensitive = false)
		{
			return FindByName(this.TableValuedFunctions, name, caseInsensitive);
		}


		/// <summary>Finds the sequence with the name specified. Returns null if not found.</summary>
		public DBSequence FindSequenceByName(string name, bool caseInsensitive = false)
		{
			return FindByName(this.Sequences, name, caseInsensitive);
		}


		/// <summary>
		/// Gets the table with the name specified. If there's none, a new table, created by the designer, is added and returned.
		/// </summary>
		public DBTable GetOrCreateTable(string name)
		{
			return GetOrCreate(this.Tables, name, () => new DBTable(this, name));
		}


		/// <summary>
		/// Gets the sequence with the name specified. If there's none, a new sequence, created by the designer, is added and returned.
		/// </summary>
		public DBSequence GetOrCreateSequence(string name)
		{
			return GetOrCreate(this.Sequences, name, () => new DBSequence(this) { Name = name });
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Finds the element with the name specified in the elements specified.
		/// </summary>
		internal static T FindByName<T>(IEnumerable<T> elements, string name, bool caseInsensitive)
			where T : DBElementBase
		{
			StringComparison comparison = caseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return elements.FirstOrDefault(e => string.Equals(e.ElementName, name, comparison));
		}


		/// <summary>
		/// Gets the element with the name specified in the list specified. If there's none, a new element, created by the designer with the factory
		/// specified, is added and returned.
		/// </summary>
		internal static T GetOrCreate<T>(CommandifiedList<T> elements, string name, Func<T> factory)
			where T : DBElementBase
		{
			T toReturn = FindByName(elements, name, false);
			if(toReturn == null)
			{
				toReturn = factory();
				toReturn.CreatedByDesigner = true;
				elements.Add(toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets this schema or the elements of the kind specified in it.
		/// </summary>
		internal IEnumerable<DBElementBase> GetElements(DBElementType typeOfElements)
		{
			switch(typeOfElements)
			{
				case DBElementType.Schema:
					return new DBElementBase[] { this };
				case DBElementType.Table:
					return this.Tables;
				case DBElementType.PrimaryKeyConstraint:
					return this.Tables.Where(t => t.PrimaryKeyFields.Any());
				case DBElementType.View:
					return this.Views;
				case DBElementType.StoredProcedure:
					return this.StoredProcedures;
				case DBElementType.StoredProcedureResultset:
					return this.StoredProcedures.SelectMany(p => p.Resultsets);
				case DBElementType.TableValuedFunction:
					return this.TableValuedFunctions;
				case DBElementType.Sequence:
					return this.Sequences;
				case DBElementType.TableField:
					return this.Tables.SelectMany(t => t.Fields);
				case DBElementType.ForeignKeyConstraint:
					return this.Tables.SelectMany(t => t.ForeignKeyConstraints);
				case DBElementType.UniqueConstraint:
					return this.Tables.SelectMany(t => t.UniqueConstraints);
				default:
					return Enumerable.Empty<DBElementBase>();
			}
		}


		/// <summary>
		/// Writes this schema as a Schema element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			XmlWriter writer = serializer.Writer;
			writer.WriteStartElement("Schema");
			writer.WriteAttributeString("Name", this.SchemaOwner);
			this.WriteStateAttributes(writer);
			this.Tables.ToList().ForEach(t => t.SerializeToWriter(serializer));
			this.Views.ToList().ForEach(v => v.SerializeToWriter(serializer));
			this.StoredProcedures.ToList().ForEach(p => p.SerializeToWriter(serializer));
			this.TableValuedFunctions.ToList().ForEach(f => f.SerializeToWriter(serializer));
			this.Sequences.ToList().ForEach(s => s.SerializeToWriter(serializer));
			this.CustomProperties.SerializeToWriter(serializer);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this schema from the Schema element the reader is on, as written by SerializeToWriter.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.ReadStateAndChildElements(reader, subReader =>
				{
					string name = subReader.GetAttribute("Name");
					switch(subReader.LocalName)
					{
						case "Table":
							var table = new DBTable(this, name);
							table.DeserializeFromReader(subReader);
							this.Tables.Add(table);
							break;
						case "View":
							var view = new DBView(this, name);
							view.DeserializeFromReader(subReader);
							this.Views.Add(view);
							break;
						case "StoredProcedure":
							var procedure = new DBStoredProcedure(this, name);
							procedure.DeserializeFromReader(subReader);
							this.StoredProcedures.Add(procedure);
							break;
						case "TableValuedFunction":
							var function = new DBTableValuedFunction(this, name);
							function.DeserializeFromReader(subReader);
							this.TableValuedFunctions.Add(function);
							break;
						case "Sequence":
							var sequence = new DBSequence(this);
							sequence.DeserializeFromReader(subReader);
							this.Sequences.Add(sequence);
							break;
					}
				});
		}
		#endregion

		#region Protected methods
		/// <summary>Raises the change event for the rename of this schema.</summary>
		protected override void OnNameChanged()
		{
			this.OnContainedElementChanged(ContainedElementType.Schema, new ContainerEventArgs<DBSchema>(this));
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name of the schema.</summary>
		public string SchemaOwner
		{
			get { return _schemaOwner; }
			set { this.SetName(ref _schemaOwner, value); }
		}

		/// <summary>Gets the catalog the schema is in.</summary>
		public DBCatalog ParentCatalog { get; internal set; }
		/// <summary>Gets the tables.</summary>
		public CommandifiedList<DBTable> Tables { get; private set; }
		/// <summary>Gets the views.</summary>
		public CommandifiedList<DBView> Views { get; private set; }
		/// <summary>Gets the stored procedures.</summary>
		public CommandifiedList<DBStoredProcedure> StoredProcedures { get; private set; }
		/// <summary>Gets the table valued functions.</summary>
		public CommandifiedList<DBTableValuedFunction> TableValuedFunctions { get; private set; }
		/// <summary>Gets the sequences.</summary>
		public CommandifiedList<DBSequence> Sequences { get; private set; }

		/// <summary>Gets the name, catalog.schema</summary>
		public string FullNameWithCatalog
		{
			get { return this.ParentCatalog == null ? this.SchemaOwner : this.ParentCatalog.CatalogName + "." + this.SchemaOwner; }
		}

		/// <summary>Gets the name, catalog:schema</summary>
		public string FullNameForXmlWithCatalog
		{
			get { return this.ParentCatalog == null ? this.SchemaOwner : this.ParentCatalog.CatalogName + ":" + this.SchemaOwner; }
		}

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.SchemaOwner; }
		}
		#endregion
	}
}
