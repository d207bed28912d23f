using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A foreign key constraint: ForeignKeyFields[i] of the table it applies to refers to PrimaryKeyFields[i] of the primary key side table.
	/// </summary>
	public class DBForeignKeyConstraint : DBElementBase
	{
		#region Class Member Declarations
		private string _constraintName;
		private ForeignKeyRuleAction _deleteRuleAction, _updateRuleAction;
		private string _pkSchemaName, _pkTableName;
		private List<string[]> _fieldPairNames;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="constraintName">Name of the constraint.</param>
		public DBForeignKeyConstraint(string constraintName)
		{
			_constraintName = constraintName;
			this.ForeignKeyFields = new List<DBTableField>();
			this.PrimaryKeyFields = new List<DBTableField>();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the foreign key field which refers to the primary key side field specified. Returns null if the field isn't part of this constraint.
		/// </summary>
		public IProjectElementFieldMapTargetElement GetFkFieldRelatedToPkField(IProjectElementFieldMapTargetElement pkField)
		{
			int index = this.PrimaryKeyFields.IndexOf(pkField as DBTableField);
			return ((index < 0) || (index >= this.ForeignKeyFields.Count)) ? null : this.ForeignKeyFields[index];
		}


		/// <summary>
		/// Gets the unique constraint of the primary key side table this constraint refers to, if it refers to a unique constraint instead of the
		/// primary key. Returns null otherwise.
		/// </summary>
		public DBUniqueConstraint GetUniqueConstraintUsedByFk()
		{
			DBTable pkTable = this.PrimaryKeyFields.Select(f => f.ParentTable).FirstOrDefault();
			if((pkTable == null) || DBForeignKeyConstraint.AreSameFieldSet(pkTable.PrimaryKeyFields.ToList(), this.PrimaryKeyFields))
			{
				return null;
			}
			return pkTable.FindUCConstraintsByFieldSet(this.PrimaryKeyFields).FirstOrDefault();
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Checks whether this constraint has exactly the field pairs specified, in any order.
		/// </summary>
		internal bool HasFieldPairs(List<DBTableField> fkFields, List<DBTableField> pkFields)
		{
			if((fkFields.Count != this.ForeignKeyFields.Count) || (pkFields.Count != this.PrimaryKeyFields.Count))
			{
				return false;
			}
			for(int i = 0; i < fkFields.Count; i++)
			{
				int index = this.ForeignKeyFields.IndexOf(fkFields[i]);
				if((index < 0) || (index >= this.PrimaryKeyFields.Count) || (this.PrimaryKeyFields[index] != pkFields[i]))
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Checks whether the two sets of fields contain the same fields.
		/// </summary>
		internal static bool AreSameFieldSet(List<DBTableField> fields1, List<DBTableField> fields2)
		{
			return (fields1.Count > 0) && (fields1.Count == fields2.Count) && !fields1.Except(fields2).Any();
		}


		/// <summary>
		/// Writes this constraint as a ForeignKeyConstraint element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			XmlWriter writer = serializer.Writer;
			DBTable pkTable = this.PrimaryKeyFields.Select(f => f.ParentTable).FirstOrDefault();
			writer.WriteStartElement("ForeignKeyConstraint");
			writer.WriteAttributeString("Name", this.ConstraintName);
			if((pkTable != null) && (pkTable.ContainingSchema != null))
			{
				writer.WriteAttributeString("PkSchema", pkTable.ContainingSchema.SchemaOwner);
				writer.WriteAttributeString("PkTable", pkTable.Name);
			}
			writer.WriteOptionalAttributeString("UpdateRule", this.UpdateRuleAction, this.UpdateRuleAction.ToString());
			writer.WriteOptionalAttributeString("DeleteRule", this.DeleteRuleAction, this.DeleteRuleAction.ToString());
			this.WriteStateAttributes(writer);
			for(int i = 0; i < this.ForeignKeyFields.Count; i++)
			{
				writer.WriteStartElement("FieldPair");
				writer.WriteAttributeString("FkField", this.ForeignKeyFields[i].FieldName);
				writer.WriteAttributeString("PkField", this.PrimaryKeyFields[i].FieldName);
				writer.WriteEndElement();
			}
			this.CustomProperties.SerializeToWriter(serializer);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this constraint from the ForeignKeyConstraint element the reader is on. The fields are resolved by ResolveFields, after the
		/// whole catalog has been read.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader, DBTable appliesToTable)
		{
			this.AppliesToTable = appliesToTable;
			_pkSchemaName = reader.GetAttribute("PkSchema");
			_pkTableName = reader.GetAttribute("PkTable");
			_updateRuleAction = reader.GetOptionalAttribute("UpdateRule", s => (ForeignKeyRuleAction)System.Enum.Parse(typeof(ForeignKeyRuleAction), s));
			_deleteRuleAction = reader.GetOptionalAttribute("DeleteRule", s => (ForeignKeyRuleAction)System.Enum.Parse(typeof(ForeignKeyRuleAction), s));
			_fieldPairNames = new List<string[]>();
			this.ReadStateAndChildElements(reader, subReader =>
				{
					if(subReader.LocalName == "FieldPair")
					{
						_fieldPairNames.Add(new[] { subReader.GetMandatoryAttribute("FkField"), subReader.GetMandatoryAttribute("PkField") });
					}
				});
		}


		/// <summary>
		/// Resolves the fields read by DeserializeFromReader in the catalog specified.
		/// </summary>
		internal void ResolveFields(DBCatalog catalog)
		{
			if(_fieldPairNames == null)
			{
				return;
			}
			DBSchema pkSchema = catalog.FindSchemaByName(_pkSchemaName ?? string.Empty);
			DBTable pkTable = pkSchema == null ? null : pkSchema.FindTableByName(_pkTableName ?? string.Empty);
			foreach(string[] pair in _fieldPairNames)
			{
				DBTableField fkField = this.AppliesToTable.FindFieldByName(pair[0]);
				DBTableField pkField = pkTable == null ? null : pkTable.FindFieldByName(pair[1]);
				if((fkField != null) && (pkField != null))
				{
					this.ForeignKeyFields.Add(fkField);
					this.PrimaryKeyFields.Add(pkField);
				}
			}
			_fieldPairNames = null;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name of the constraint.</summary>
		public string ConstraintName
		{
			get { return _constraintName; }
			set { this.SetValue(ref _constraintName, value); }
		}

		/// <summary>Gets or sets the table this constraint is defined on (the foreign key side).</summary>
		public DBTable AppliesToTable { get; set; }
		/// <summary>Gets the foreign key side fields.</summary>
		public List<DBTableField> ForeignKeyFields { get; private set; }
		/// <summary>Gets the primary key side fields.</summary>
		public List<DBTableField> PrimaryKeyFields { get; private set; }

		/// <summary>Gets or sets the action performed on a delete of the primary key side row.</summary>
		public ForeignKeyRuleAction DeleteRuleAction
		{
			get { return _deleteRuleAction; }
			set { this.SetValue(ref _deleteRuleAction, value); }
		}

		/// <summary>Gets or sets the action performed on an update of the primary key side row.</summary>
		public ForeignKeyRuleAction UpdateRuleAction
		{
			get { return _updateRuleAction; }
			set { this.SetValue(ref _updateRuleAction, value); }
		}

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.ConstraintName; }
		}
		#endregion
	}
}
