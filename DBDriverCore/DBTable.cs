using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A table, with its fields, primary key, foreign key constraints and unique constraints.
	/// </summary>
	public class DBTable : DBSchemaElement, IProjectElementMapTargetElement, IDBRenameableElement
	{
		#region Class Member Declarations
		private string _pkConstraintName;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the table is in.</param>
		/// <param name="name">The name of the table.</param>
		public DBTable(DBSchema containingSchema, string name)
			: base(containingSchema, name)
		{
			this.Fields = new CommandifiedList<DBTableField>();
			this.ForeignKeyConstraints = new CommandifiedList<DBForeignKeyConstraint>();
			this.UniqueConstraints = new CommandifiedList<DBUniqueConstraint>();
			this.BindContainedList(this.Fields, ContainedElementType.TableField, f => f.ParentTable = this);
			this.BindContainedList(this.ForeignKeyConstraints, null, fk => fk.AppliesToTable = this);
			this.BindContainedList(this.UniqueConstraints, null, uc => uc.AppliesToTable = this);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this table: it's removed from its schema.
		/// </summary>
		public override void Exclude()
		{
			if(this.ContainingSchema != null)
			{
				this.ContainingSchema.Tables.Remove(this);
			}
		}


		/// <summary>
		/// Finds the field with the name specified. Returns null if not found.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="caseInsensitive">If set to true, the names are compared case-insensitively.</param>
		public DBTableField FindFieldByName(string fieldName, bool caseInsensitive = false)
		{
			return DBSchema.FindByName(this.Fields, fieldName, caseInsensitive);
		}


		IProjectElementFieldMapTargetElement IProjectElementMapTargetElement.FindFieldByName(string fieldName)
		{
			return this.FindFieldByName(fieldName);
		}


		/// <summary>
		/// Creates a new field, of the first type the driver offers for the .NET type, length, precision and scale specified, and adds it to this table.
		/// </summary>
		/// <returns>The new field, or null if the driver has no type for the .NET type specified.</returns>
		public DBTableField CreateNewField(DBDriverBase driver, string fieldName, Type netType, int maxLength, int precision, int scale, bool isOptional, bool isPrimaryKey)
		{
			DBTypeDefinition typeDefinition = driver.GetCompatibleDBTypeDefinitionsForNetType(netType, precision, scale, maxLength).FirstOrDefault();
			if(typeDefinition == null)
			{
				return null;
			}
			var toReturn = new DBTableField(fieldName, typeDefinition, string.Empty, isOptional && !isPrimaryKey, isPrimaryKey, this.Fields.Count + 1) { CreatedByDesigner = true };
			this.Fields.Add(toReturn);
			return toReturn;
		}


		/// <summary>
		/// Makes the fields specified the primary key fields of this table: their IsPrimaryKey flag is set (and they're made not nullable), the flag of
		/// the other fields is reset.
		/// </summary>
		public void SetPkFields(List<IProjectElementFieldMapTargetElement> pkFields)
		{
			foreach(DBTableField field in this.Fields)
			{
				bool isPk = pkFields.Contains(field);
				field.IsPrimaryKey = isPk;
				if(isPk)
				{
					field.IsNullable = false;
				}
			}
		}


		/// <summary>
		/// Sets the name of the primary key constraint if the table has primary key fields and no constraint name yet.
		/// </summary>
		public void SetPkConstraintNameIfNecessary(string constraintName)
		{
			if(string.IsNullOrEmpty(this.PkConstraintName) && this.PrimaryKeyFields.Any())
			{
				this.PkConstraintName = constraintName;
			}
		}


		/// <summary>
		/// Sets the default values specified on the fields of this table. A default value which isn't meant for primary key fields isn't set on them.
		/// </summary>
		public void SetDefaultValuesOnFields(List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>> defaultValuePerField)
		{
			foreach(var pair in defaultValuePerField)
			{
				DBTableField field = pair.Value1 as DBTableField;
				if((field == null) || (field.ParentTable != this) || (pair.Value2 == null) || (field.IsPrimaryKey && !pair.Value2.AlsoOnPkFields))
				{
					continue;
				}
				field.DefaultValue = pair.Value2.Value;
			}
		}


		/// <summary>
		/// Returns the foreign key constraint of this table with the field pairs specified (Value1: field of this table, Value2: primary key side field). If
		/// there's none, a new one is created with the name specified.
		/// </summary>
		/// <param name="fieldPairs">The field pairs.</param>
		/// <param name="constraintName">Name of the constraint to create.</param>
		/// <param name="logFunc">Receives a description of the constraint created.</param>
		/// <param name="forModelOnlyRelationship">If set to true, the constraint is for a relationship which is only in the model.</param>
		/// <param name="constraintAlreadyPresent">Set to true if the constraint was already present.</param>
		public DBForeignKeyConstraint CreateNewFkConstraintIfNecessary(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, 
									string constraintName, Action<string> logFunc, bool forModelOnlyRelationship, out bool constraintAlreadyPresent)
		{
			var fkFields = fieldPairs.Select(p => (DBTableField)p.Value1).ToList();
			var pkFields = fieldPairs.Select(p => (DBTableField)p.Value2).ToList();
			DBForeignKeyConstraint toReturn = this.FindFKConstraintsByFieldSets(fkFields, pkFields).FirstOrDefault();
			constraintAlreadyPresent = (toReturn != null);
			if(toReturn != null)
			{
				toReturn.MarkedForDeletion = false;
				return toReturn;
			}
			toReturn = new DBForeignKeyConstraint(constraintName) { CreatedByDesigner = true };
			toReturn.ForeignKeyFields.AddRange(fkFields);
			toReturn.PrimaryKeyFields.AddRange(pkFields);
			this.ForeignKeyConstraints.Add(toReturn);
			if(logFunc != null)
			{
				logFunc(string.Format("Foreign key constraint '{0}' created on table '{1}' ({2}), referencing table '{3}' ({4}).", constraintName, this.FullNameWithCatalog,
							string.Join(", ", fkFields.Select(f => f.FieldName)), pkFields[0].ParentTable.FullNameWithCatalog, string.Join(", ", pkFields.Select(f => f.FieldName))));
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the unique constraint of this table with the fields specified. If there's none, a new one is created with the name specified.
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="constraintName">Name of the constraint to create.</param>
		/// <param name="logFunc">Receives a description of the constraint created.</param>
		/// <param name="forModelOnlyRelationship">If set to true, the constraint is for a unique constraint which is only in the model.</param>
		public DBUniqueConstraint CreateNewUcConstraintIfNecessary(List<IProjectElementFieldMapTargetElement> fields, string constraintName, Action<string> logFunc, 
																   bool forModelOnlyRelationship)
		{
			var ucFields = fields.Cast<DBTableField>().ToList();
			DBUniqueConstraint toReturn = this.FindUCConstraintsByFieldSet(ucFields).FirstOrDefault();
			if(toReturn != null)
			{
				toReturn.MarkedForDeletion = false;
				return toReturn;
			}
			toReturn = new DBUniqueConstraint(constraintName) { CreatedByDesigner = true };
			toReturn.Fields.AddRange(ucFields);
			this.UniqueConstraints.Add(toReturn);
			if(logFunc != null)
			{
				logFunc(string.Format("Unique constraint '{0}' created on table '{1}' ({2}).", constraintName, this.FullNameWithCatalog, string.Join(", ", ucFields.Select(f => f.FieldName))));
			}
			return toReturn;
		}


		/// <summary>
		/// Finds the foreign key constraints of this table which have exactly the field pairs specified: fkFields[i] refers to pkFields[i].
		/// </summary>
		public IEnumerable<DBForeignKeyConstraint> FindFKConstraintsByFieldSets(List<DBTableField> fkFields, List<DBTableField> pkFields)
		{
			return this.ForeignKeyConstraints.Where(fk => fk.HasFieldPairs(fkFields, pkFields)).ToList();
		}


		/// <summary>
		/// Finds the unique constraints of this table which have exactly the fields specified, in any order.
		/// </summary>
		public IEnumerable<DBUniqueConstraint> FindUCConstraintsByFieldSet(List<DBTableField> fields)
		{
			return this.UniqueConstraints.Where(uc => (uc.Fields.Count == fields.Count) && !fields.Except(uc.Fields).Any()).ToList();
		}
		#endregion

		#region Protected / internal methods
		/// <summary>Raises the change event for the rename of this table.</summary>
		protected override void OnNameChanged()
		{
			this.OnContainedElementChanged(ContainedElementType.Table, new ElementChangedEventArgs<DBTableChangeType, DBTable>(DBTableChangeType.Name, this));
		}


		/// <summary>
		/// Writes this table as a Table element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			XmlWriter writer = serializer.Writer;
			writer.WriteStartElement("Table");
			writer.WriteAttributeString("Name", this.Name);
			writer.WriteOptionalAttributeString("PkConstraintName", this.PkConstraintName);
			this.WriteStateAttributes(writer);
			writer.WriteStartElement("Fields");
			this.Fields.ToList().ForEach(f => f.SerializeToWriter(serializer, "Field"));
			writer.WriteEndElement();
			writer.WriteStartElement("UniqueConstraints");
			this.UniqueConstraints.ToList().ForEach(uc => uc.SerializeToWriter(serializer));
			writer.WriteEndElement();
			writer.WriteStartElement("ForeignKeyConstraints");
			this.ForeignKeyConstraints.ToList().ForEach(fk => fk.SerializeToWriter(serializer));
			writer.WriteEndElement();
			this.CustomProperties.SerializeToWriter(serializer);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this table from the Table element the reader is on, as written by SerializeToWriter. The primary key sides of the foreign key
		/// constraints are resolved later by the catalog.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			_pkConstraintName = reader.GetAttribute("PkConstraintName");
			this.ReadStateAttributes(reader);
			this.ReadChildElements(reader);
		}


		/// <summary>
		/// Reads the child elements of the element the reader is on.
		/// </summary>
		private void ReadChildElements(XmlReader reader)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					switch(subReader.LocalName)
					{
						case "Field":
							this.Fields.Add(DBFieldElement.Create(subReader, (n, t) => new DBTableField(n, t, null, false, false, 0)));
							break;
						case "UniqueConstraint":
							var uc = new DBUniqueConstraint(subReader.GetMandatoryAttribute("Name"));
							uc.DeserializeFromReader(subReader, this);
							this.UniqueConstraints.Add(uc);
							break;
						case "ForeignKeyConstraint":
							var fk = new DBForeignKeyConstraint(subReader.GetMandatoryAttribute("Name"));
							fk.DeserializeFromReader(subReader, this);
							this.ForeignKeyConstraints.Add(fk);
							break;
						case "CustomProperties":
							this.CustomProperties.DeserializeFromReader(subReader);
							break;
						case "Fields":
						case "UniqueConstraints":
						case "ForeignKeyConstraints":
							this.ReadChildElements(subReader);
							break;
					}
				}
			}
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the fields.</summary>
		public CommandifiedList<DBTableField> Fields { get; private set; }
		/// <summary>Gets the foreign key constraints of this table (this table is the foreign key side).</summary>
		public CommandifiedList<DBForeignKeyConstraint> ForeignKeyConstraints { get; private set; }
		/// <summary>Gets the unique constraints.</summary>
		public CommandifiedList<DBUniqueConstraint> UniqueConstraints { get; private set; }

		/// <summary>Gets the primary key fields.</summary>
		public IEnumerable<DBTableField> PrimaryKeyFields
		{
			get { return this.Fields.Where(f => f.IsPrimaryKey); }
		}

		/// <summary>Gets or sets the name of the primary key constraint.</summary>
		public string PkConstraintName
		{
			get { return _pkConstraintName; }
			set { this.SetValue(ref _pkConstraintName, value); }
		}

		/// <summary>Gets the kind of element: Table.</summary>
		public ProjectElementMapTargetElementType ElementType
		{
			get { return ProjectElementMapTargetElementType.Table; }
		}

		IList IProjectElementMapTargetElement.Fields
		{
			get { return this.Fields; }
		}

		IEnumerable<IProjectElementFieldMapTargetElement> IProjectElementMapTargetElement.PrimaryKeyFields
		{
			get { return this.PrimaryKeyFields; }
		}

		IEnumerable<DBUniqueConstraint> IProjectElementMapTargetElement.UniqueConstraints
		{
			get { return this.UniqueConstraints; }
		}
		#endregion
	}
}
