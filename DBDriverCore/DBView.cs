using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A view, with its fields.
	/// </summary>
	public class DBView : DBSchemaElement, IProjectElementMapTargetElement
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the view is in.</param>
		/// <param name="name">The name of the view.</param>
		public DBView(DBSchema containingSchema, string name)
			: base(containingSchema, name)
		{
			this.Fields = new CommandifiedList<DBViewField>();
			this.BindContainedList(this.Fields, null, f => f.SetParent(this));
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this view: it's removed from its schema.
		/// </summary>
		public override void Exclude()
		{
			if(this.ContainingSchema != null)
			{
				this.ContainingSchema.Views.Remove(this);
			}
		}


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
		/// Writes this view as a View element.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("View");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			this.WriteStateAttributes(serializer.Writer);
			this.Fields.ToList().ForEach(f => f.SerializeToWriter(serializer, "Field"));
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this view from the View element the reader is on, as written by SerializeToWriter.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.ReadStateAndChildElements(reader, subReader =>
				{
					switch(subReader.LocalName)
					{
						case "Field":
							this.Fields.Add(DBFieldElement.Create(subReader, (n, t) => new DBViewField(n, t, null)));
							break;
					}
				});
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the fields.</summary>
		public CommandifiedList<DBViewField> Fields { get; private set; }

		/// <summary>Gets the fields flagged as primary key field.</summary>
		public IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields
		{
			get { return this.Fields.Where(f => f.IsPrimaryKey); }
		}

		/// <summary>Gets the unique constraints: a view has none.</summary>
		public IEnumerable<DBUniqueConstraint> UniqueConstraints
		{
			get { return Enumerable.Empty<DBUniqueConstraint>(); }
		}

		/// <summary>Gets the kind of element: View.</summary>
		public ProjectElementMapTargetElementType ElementType
		{
			get { return ProjectElementMapTargetElementType.View; }
		}

		IList IProjectElementMapTargetElement.Fields
		{
			get { return this.Fields; }
		}
		#endregion
	}
}
