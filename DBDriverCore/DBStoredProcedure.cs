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
	/// A stored procedure, with its parameters and resultsets.
	/// </summary>
	public class DBStoredProcedure : DBSchemaElement, IProjectElementMapTargetElement
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the procedure is in.</param>
		/// <param name="name">The name of the procedure.</param>
		public DBStoredProcedure(DBSchema containingSchema, string name)
			: base(containingSchema, name)
		{
			this.Parameters = new CommandifiedList<DBStoredProcedureParameter>();
			this.Resultsets = new CommandifiedList<DBStoredProcedureResultset>();
			this.BindContainedList(this.Parameters, null, p => p.SetParent(this));
			this.BindContainedList(this.Resultsets, null, r => r.OwningStoredProcedure = this);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this procedure: it's removed from its schema.
		/// </summary>
		public override void Exclude()
		{
			if(this.ContainingSchema != null)
			{
				this.ContainingSchema.StoredProcedures.Remove(this);
			}
		}


		/// <summary>
		/// Finds the parameter with the name specified. Returns null if not found.
		/// </summary>
		public IProjectElementFieldMapTargetElement FindFieldByName(string fieldName)
		{
			return DBSchema.FindByName(this.Parameters, fieldName, false);
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Writes this procedure as a StoredProcedure element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("StoredProcedure");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			serializer.Writer.WriteOptionalAttributeString("NumberOfResultsets", this.NumberOfResultsets);
			this.WriteStateAttributes(serializer.Writer);
			this.Parameters.ToList().ForEach(p => p.SerializeToWriter(serializer, "Parameter"));
			this.Resultsets.ToList().ForEach(r => r.SerializeToWriter(serializer));
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this procedure from the StoredProcedure element the reader is on, as written by SerializeToWriter.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.NumberOfResultsets = reader.GetOptionalAttribute("NumberOfResultsets", XmlConvert.ToInt32);
			this.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Parameter":
							this.Parameters.Add(DBFieldElement.Create(subReader, (n, t) => new DBStoredProcedureParameter(n, t, null)));
							break;
						case "Resultset":
							this.Resultsets.Add(DBStoredProcedureResultset.Create(subReader));
							break;
					}
				});
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the parameters.</summary>
		public CommandifiedList<DBStoredProcedureParameter> Parameters { get; private set; }
		/// <summary>Gets the resultsets.</summary>
		public CommandifiedList<DBStoredProcedureResultset> Resultsets { get; private set; }
		/// <summary>Gets or sets the number of resultsets the procedure returns, also when their fields are unknown.</summary>
		public int NumberOfResultsets { get; set; }

		/// <summary>Gets the kind of element: StoredProcedure.</summary>
		public ProjectElementMapTargetElementType ElementType
		{
			get { return ProjectElementMapTargetElementType.StoredProcedure; }
		}

		/// <summary>Gets the primary key fields: a procedure has none.</summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields
		{
			get { return Enumerable.Empty<IProjectElementFieldMapTargetElement>(); }
		}

		/// <summary>Gets the unique constraints: a procedure has none.</summary>
		public IEnumerable<DBUniqueConstraint> UniqueConstraints
		{
			get { return Enumerable.Empty<DBUniqueConstraint>(); }
		}

		IList IProjectElementMapTargetElement.Fields
		{
			get { return this.Parameters; }
		}
		#endregion
	}
}
