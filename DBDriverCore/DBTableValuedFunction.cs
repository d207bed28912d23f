using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A table valued function, with its parameters and its resultset.
	/// </summary>
	public class DBTableValuedFunction : DBSchemaElement, IProjectElementMapTargetElement
	{
		#region Class Member Declarations
		private DBStoredProcedureResultset _resultset;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the function is in.</param>
		/// <param name="name">The name of the function.</param>
		public DBTableValuedFunction(DBSchema containingSchema, string name)
			: base(containingSchema, name)
		{
			this.Parameters = new CommandifiedList<DBStoredProcedureParameter>();
			this.BindContainedList(this.Parameters, null, p => p.SetParent(this));
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this function: it's removed from its schema.
		/// </summary>
		public override void Exclude()
		{
			if(this.ContainingSchema != null)
			{
				this.ContainingSchema.TableValuedFunctions.Remove(this);
			}
		}


		/// <summary>
		/// Marks this function, its parameters and its resultset as removed.
		/// </summary>
		public override void MarkElementAsRemoved()
		{
			if(this.Resultset != null)
			{
				this.Resultset.MarkElementAsRemoved();
			}
			base.MarkElementAsRemoved();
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
		/// Writes this function as a TableValuedFunction element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("TableValuedFunction");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			this.WriteStateAttributes(serializer.Writer);
			this.Parameters.ToList().ForEach(p => p.SerializeToWriter(serializer, "Parameter"));
			if(this.Resultset != null)
			{
				this.Resultset.SerializeToWriter(serializer);
			}
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this function from the TableValuedFunction element the reader is on, as written by SerializeToWriter.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Parameter":
							this.Parameters.Add(DBFieldElement.Create(subReader, (n, t) => new DBStoredProcedureParameter(n, t, null)));
							break;
						case "Resultset":
							this.Resultset = DBStoredProcedureResultset.Create(subReader);
							break;
					}
				});
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the parameters.</summary>
		public CommandifiedList<DBStoredProcedureParameter> Parameters { get; private set; }
		/// <summary>Gets or sets the resultset the function returns.</summary>
		public DBStoredProcedureResultset Resultset
		{
			get { return _resultset; }
			set
			{
				_resultset = value;
				if(_resultset != null)
				{
					_resultset.OwningTableValuedFunction = this;
				}
			}
		}

		/// <summary>Gets the kind of element: TableValuedFunction.</summary>
		public ProjectElementMapTargetElementType ElementType
		{
			get { return ProjectElementMapTargetElementType.TableValuedFunction; }
		}

		/// <summary>Gets the primary key fields: a function has none.</summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields
		{
			get { return Enumerable.Empty<IProjectElementFieldMapTargetElement>(); }
		}

		/// <summary>Gets the unique constraints: a function has none.</summary>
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
