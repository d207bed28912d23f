using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A catalog (database) of the meta-data of a driver, with its schemas. The root of the relational meta-data elements: the change sets used for
	/// DDL SQL export are collected here and the contained-element events of all its elements are raised by it.
	/// </summary>
	public class DBCatalog : DBElementBase, ISerializableToXml, IDBRenameableElement, IExcludable, INotifyContainedElementAction,
							 IDetailedNotifyElementChanged<DBCatalogChangeType, DBCatalog>
	{
		#region Class Member Declarations
		private string _catalogName;
		#endregion

		#region Events
		/// <summary>Raised when the catalog changed.</summary>
		public event EventHandler<ElementChangedEventArgs<DBCatalogChangeType, DBCatalog>> DetailedElementChanged;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="driverID">The ID of the driver the meta-data belongs to.</param>
		public DBCatalog(string driverID)
			: this(driverID, string.Empty)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="driverID">The ID of the driver the meta-data belongs to.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		public DBCatalog(string driverID, string catalogName)
		{
			this.UsedDriverID = driverID;
			_catalogName = catalogName;
			this.Schemas = new CommandifiedList<DBSchema>();
			this.BindContainedList(this.Schemas, ContainedElementType.Schema, s => s.ParentCatalog = this);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes the catalog: all its schemas are removed from it.
		/// </summary>
		public void Exclude()
		{
			this.Schemas.ToList().ForEach(s => s.Exclude());
		}


		/// <summary>Finds the schema with the name specified. Returns null if not found.</summary>
		public DBSchema FindSchemaByName(string schemaOwner, bool caseInsensitive = false)
		{
			return DBSchema.FindByName(this.Schemas, schemaOwner, caseInsensitive);
		}


		/// <summary>
		/// Gets the schema with the name specified. If there's none, a new schema, created by the designer, is added and returned.
		/// </summary>
		public DBSchema GetOrCreateSchema(string schemaOwner)
		{
			return DBSchema.GetOrCreate(this.Schemas, schemaOwner, () => new DBSchema(this, schemaOwner));
		}


		/// <summary>
		/// Gets all elements in this catalog a project element can be mapped onto.
		/// </summary>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappableTargets()
		{
			return this.Schemas.SelectMany(s => s.Tables.Cast<IProjectElementMapTargetElement>()
												 .Concat(s.Views)
												 .Concat(s.StoredProcedures)
												 .Concat(s.StoredProcedures.SelectMany(p => p.Resultsets))
												 .Concat(s.TableValuedFunctions)
												 .Concat(s.TableValuedFunctions.Where(f => f.Resultset != null).Select(f => f.Resultset))).ToList();
		}


		/// <summary>
		/// Gets the names of all schema elements in this catalog: tables, views, stored procedures and their resultsets, table valued functions and sequences.
		/// </summary>
		public List<DBSchemaElementNameContainer> GetAllElementNames()
		{
			var toReturn = new List<DBSchemaElementNameContainer>();
			foreach(DBSchema schema in this.Schemas)
			{
				var names = schema.Tables.Select(t => t.Name).Concat(schema.Views.Select(v => v.Name)).Concat(schema.TableValuedFunctions.Select(f => f.Name))
							.Concat(schema.StoredProcedures.Select(p => p.Name)).Concat(schema.StoredProcedures.SelectMany(p => p.Resultsets).Select(r => r.FullName))
							.Concat(schema.Sequences.Select(s => s.Name));
				toReturn.AddRange(names.Select(n => new DBSchemaElementNameContainer(schema.SchemaOwner, n)));
			}
			return toReturn;
		}


		/// <summary>Checks whether the catalog contains any element of the kind specified.</summary>
		public bool ContainsAnyElementOfType(DBElementType typeOfElement)
		{
			return this.GetElements(typeOfElement, string.Empty).Any();
		}


		/// <summary>Gets the elements of the kind specified which were created by the designer.</summary>
		/// <param name="typeOfElementsToRetrieve">The kind of elements.</param>
		/// <param name="schemaFilter">The name of the schema to look in. Empty means all schemas.</param>
		public IEnumerable<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Where(e => e.CreatedByDesigner && !e.MarkedForDeletion).ToList();
		}


		/// <summary>Gets the elements of the kind specified which are in the database and were changed.</summary>
		public IEnumerable<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Where(e => !e.CreatedByDesigner && e.IsChanged && !e.MarkedForDeletion).ToList();
		}


		/// <summary>Gets the elements of the kind specified which are in the database and were renamed.</summary>
		public IEnumerable<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Where(e => e.IsRenamed).OfType<IDBRenameableElement>().ToList();
		}


		/// <summary>Gets the elements of the kind specified which are marked for deletion.</summary>
		public IEnumerable<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Where(e => e.MarkedForDeletion).ToList();
		}


		/// <summary>
		/// Gets the constraints of the kind specified (for PrimaryKeyConstraint: the tables) which are in the database and have to be dropped and
		/// re-created for an update: the ones which changed, whose fields changed or, for foreign keys, whose primary key side is re-created.
		/// </summary>
		public IEnumerable<DBElementBase> GetAllConstraintsToDropForUpdate(DBElementType typeOfElementsToRetrieve, string schemaFilter)
		{
			var pksToDrop = this.GetElements(DBElementType.PrimaryKeyConstraint, string.Empty).Cast<DBTable>()
								.Where(t => !t.CreatedByDesigner && !string.IsNullOrEmpty(t.PkConstraintName) &&
											t.Fields.Any(f => f.IsPrimaryKey && (f.CreatedByDesigner || f.IsChanged))).ToList();
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.PrimaryKeyConstraint:
					return pksToDrop.Where(t => this.IsInSchema(t.ContainingSchema, schemaFilter)).ToList();
				case DBElementType.ForeignKeyConstraint:
					return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Cast<DBForeignKeyConstraint>()
								.Where(fk => !fk.CreatedByDesigner && (fk.IsChanged || fk.ForeignKeyFields.Concat(fk.PrimaryKeyFields).Any(f => f.IsChanged) ||
																	   fk.PrimaryKeyFields.Any(f => pksToDrop.Contains(f.ParentTable)))).ToList();
				case DBElementType.UniqueConstraint:
					return this.GetElements(typeOfElementsToRetrieve, schemaFilter).Cast<DBUniqueConstraint>()
								.Where(uc => !uc.CreatedByDesigner && (uc.IsChanged || uc.Fields.Any(f => f.IsChanged))).ToList();
				default:
					return new List<DBElementBase>();
			}
		}


		/// <summary>
		/// Gets the names, in lower case, of all primary key, foreign key and unique constraints in this catalog.
		/// </summary>
		public IEnumerable<string> GetAllUsedConstraintNames()
		{
			var tables = this.Schemas.SelectMany(s => s.Tables).ToList();
			return tables.Select(t => t.PkConstraintName).Concat(tables.SelectMany(t => t.ForeignKeyConstraints).Select(fk => fk.ConstraintName))
						.Concat(tables.SelectMany(t => t.UniqueConstraints).Select(uc => uc.ConstraintName))
						.Where(n => !string.IsNullOrEmpty(n)).Select(n => n.ToLowerInvariant()).Distinct().ToList();
		}


		/// <summary>
		/// Gets the foreign key constraints of other tables in this catalog which refer to the table specified.
		/// </summary>
		public IEnumerable<DBForeignKeyConstraint> GetAllFkConstraintsReferencingTable(DBTable table)
		{
			return this.Schemas.SelectMany(s => s.Tables).Where(t => t != table).SelectMany(t => t.ForeignKeyConstraints)
						.Where(fk => fk.PrimaryKeyFields.Any(f => f.ParentTable == table)).ToList();
		}


		/// <summary>
		/// Marks the foreign key and unique constraints of the tables specified which aren't in the sets of constraints which back the model for
		/// deletion, and un-marks the ones which are.
		/// </summary>
		public void MarkInvalidFkAndUniqueConstraintsForDeletion(HashSet<IProjectElementMapTargetElement> targetTablesOfMappingForDatabase,
																 HashSet<DBForeignKeyConstraint> modelBasedForeignKeyConstraints, HashSet<DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			foreach(DBTable table in this.Schemas.SelectMany(s => s.Tables).Where(t => targetTablesOfMappingForDatabase.Contains(t)))
			{
				foreach(DBForeignKeyConstraint fk in table.ForeignKeyConstraints)
				{
					fk.MarkedForDeletion = !modelBasedForeignKeyConstraints.Contains(fk);
				}
				foreach(DBUniqueConstraint uc in table.UniqueConstraints)
				{
					uc.MarkedForDeletion = !modelBasedUniqueConstraints.Contains(uc);
				}
			}
		}


		/// <summary>
		/// Checks whether DDL SQL has to be exported to bring the database in line with this catalog: whether something is new, changed, renamed or
		/// marked for deletion.
		/// </summary>
		/// <param name="includeConstraints">If set to true, the constraints are checked as well.</param>
		public bool CheckIfDDLSQLExportActionIsRequired(bool includeConstraints)
		{
			if(this.CreatedByDesigner || this.IsRenamed)
			{
				return true;
			}
			var typesToCheck = Enum.GetValues(typeof(DBElementType)).Cast<DBElementType>()
										.Where(t => includeConstraints || !IsConstraintType(t));
			return typesToCheck.SelectMany(t => this.GetElements(t, string.Empty))
							.Any(e => e.CreatedByDesigner || e.IsChanged || e.IsRenamed || e.MarkedForDeletion);
		}


		/// <summary>
		/// Checks whether this catalog and all its elements were created by the designer.
		/// </summary>
		public bool CheckIfAllMetaDataIsNew()
		{
			return this.CreatedByDesigner && Enum.GetValues(typeof(DBElementType)).Cast<DBElementType>()
															.SelectMany(t => this.GetElements(t, string.Empty)).All(e => e.CreatedByDesigner);
		}


		/// <summary>
		/// Performs the actions after the DDL SQL of this catalog has been exported and run: the elements marked for deletion are removed and the
		/// other elements are seen as present in the database, unchanged.
		/// </summary>
		/// <returns>true if foreign key constraints were created or changed, so the driver has to check them</returns>
		public bool PerformPostDDLSQLExportActions()
		{
			bool fksChanged = this.GetElements(DBElementType.ForeignKeyConstraint, string.Empty).Any(fk => fk.CreatedByDesigner || fk.IsChanged);
			foreach(DBSchema schema in this.Schemas.ToList())
			{
				foreach(DBTable table in schema.Tables.ToList())
				{
					table.ForeignKeyConstraints.Where(fk => fk.MarkedForDeletion).ToList().ForEach(fk => table.ForeignKeyConstraints.Remove(fk));
					table.UniqueConstraints.Where(uc => uc.MarkedForDeletion).ToList().ForEach(uc => table.UniqueConstraints.Remove(uc));
					table.Fields.Where(f => f.MarkedForDeletion).ToList().ForEach(f => table.Fields.Remove(f));
				}
				schema.Tables.Where(t => t.MarkedForDeletion).ToList().ForEach(t => schema.Tables.Remove(t));
				schema.Sequences.Where(s => s.MarkedForDeletion).ToList().ForEach(s => schema.Sequences.Remove(s));
			}
			this.Schemas.Where(s => s.MarkedForDeletion).ToList().ForEach(s => this.Schemas.Remove(s));
			foreach(DBElementBase element in Enum.GetValues(typeof(DBElementType)).Cast<DBElementType>().SelectMany(t => this.GetElements(t, string.Empty)).ToList())
			{
				element.AcceptState();
			}
			this.AcceptState();
			return fksChanged;
		}


		/// <summary>
		/// Builds the graph of the tables in this catalog with an edge per foreign key constraint, from the foreign key side to the primary key side.
		/// </summary>
		public CatalogModelGraph RetrieveRelationshipModel()
		{
			var toReturn = new CatalogModelGraph();
			var tables = this.Schemas.SelectMany(s => s.Tables).ToList();
			tables.ForEach(t => toReturn.Add(t));
			foreach(DBForeignKeyConstraint fk in tables.SelectMany(t => t.ForeignKeyConstraints).Where(fk => fk.PrimaryKeyFields.Count > 0))
			{
				DBTable fkTable = fk.AppliesToTable;
				bool fkFieldsAreUnique = DBForeignKeyConstraint.AreSameFieldSet(fk.ForeignKeyFields, fkTable.PrimaryKeyFields.ToList()) ||
										 fkTable.UniqueConstraints.Any(uc => DBForeignKeyConstraint.AreSameFieldSet(fk.ForeignKeyFields, uc.Fields));
				toReturn.Add(new NormalDBRelationshipEdge(fkTable, fk.PrimaryKeyFields[0].ParentTable, fk,
														  fkFieldsAreUnique ? DBRelationshipType.NormalFkUqPkRelationship : DBRelationshipType.NormalFkPkRelationship));
			}
			return toReturn;
		}


		/// <summary>
		/// Writes this catalog as a Catalog element.
		/// </summary>
		/// <param name="serializer">The serializer to write to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Catalog");
			serializer.Writer.WriteAttributeString("Name", this.CatalogName);
			this.WriteStateAttributes(serializer.Writer);
			this.Schemas.ToList().ForEach(s => s.SerializeToWriter(serializer));
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this catalog from the Catalog element the reader is on, as written by SerializeToWriter. Only that element is read. References to
		/// system sequences are resolved with the driver specified.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="driver">The driver of the meta-data.</param>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driver)
		{
			_catalogName = reader.GetMandatoryAttribute("Name");
			this.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Schema":
							var schema = new DBSchema(this, subReader.GetMandatoryAttribute("Name"));
							schema.DeserializeFromReader(subReader);
							this.Schemas.Add(schema);
							break;
					}
				});
			List<DBSequence> systemSequences = driver == null ? new List<DBSequence>() : driver.GetAllSystemSequences();
			foreach(DBTable table in this.Schemas.SelectMany(s => s.Tables))
			{
				table.ForeignKeyConstraints.ToList().ForEach(fk => fk.ResolveFields(this));
				table.Fields.ToList().ForEach(f => f.ResolveDefaultSequence(n => this.FindSequence(n, systemSequences)));
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Gets the elements of the kind specified in the schemas matching the filter specified.
		/// </summary>
		private IEnumerable<DBElementBase> GetElements(DBElementType typeOfElements, string schemaFilter)
		{
			if(typeOfElements == DBElementType.DBCatalog)
			{
				return new DBElementBase[] { this };
			}
			return this.Schemas.Where(s => this.IsInSchema(s, schemaFilter)).SelectMany(s => s.GetElements(typeOfElements));
		}


		/// <summary>
		/// Checks whether the schema specified matches the filter specified. An empty filter matches every schema.
		/// </summary>
		private bool IsInSchema(DBSchema schema, string schemaFilter)
		{
			return string.IsNullOrEmpty(schemaFilter) || ((schema != null) && (schema.SchemaOwner == schemaFilter));
		}


		/// <summary>
		/// Finds the sequence with the name specified: a system sequence for a name without ':', a schema sequence of this catalog for catalog:schema:name.
		/// </summary>
		private DBSequence FindSequence(string name, List<DBSequence> systemSequences)
		{
			string[] fragments = name.Split(':');
			if(fragments.Length < 3)
			{
				return systemSequences.FirstOrDefault(s => s.Name == name) ?? new DBSequence(null) { Name = name };
			}
			DBSchema schema = this.FindSchemaByName(fragments[1]);
			return schema == null ? null : schema.FindSequenceByName(fragments[2]);
		}


		/// <summary>
		/// Checks whether the kind of element specified is a constraint.
		/// </summary>
		private static bool IsConstraintType(DBElementType typeOfElement)
		{
			return (typeOfElement == DBElementType.PrimaryKeyConstraint) || (typeOfElement == DBElementType.ForeignKeyConstraint) ||
				   (typeOfElement == DBElementType.UniqueConstraint);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name of the catalog.</summary>
		public string CatalogName
		{
			get { return _catalogName; }
			set
			{
				if(this.SetName(ref _catalogName, value) && (this.DetailedElementChanged != null))
				{
					this.DetailedElementChanged(this, new ElementChangedEventArgs<DBCatalogChangeType, DBCatalog>(DBCatalogChangeType.CatalogName, this));
				}
			}
		}

		/// <summary>Gets the ID of the driver the meta-data belongs to.</summary>
		public string UsedDriverID { get; private set; }
		/// <summary>Gets the schemas.</summary>
		public CommandifiedList<DBSchema> Schemas { get; private set; }

		/// <summary>Gets the kind of contained element a catalog is: Catalog.</summary>
		public ContainedElementType TypeOfContainedElement
		{
			get { return ContainedElementType.Catalog; }
		}

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.CatalogName; }
		}
		#endregion
	}
}
