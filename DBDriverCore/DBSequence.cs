using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A sequence: a schema sequence or, without a schema, a system sequence of the driver. Sequences are equal by value (their full name), so
	/// the driver's system sequences match the ones read from a project file.
	/// </summary>
	public class DBSequence : DBSchemaElement, IDBRenameableElement, ISerializableToXml
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="containingSchema">The schema the sequence is in. Null for a system sequence.</param>
		public DBSequence(DBSchema containingSchema)
			: base(containingSchema, null)
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Excludes this sequence: it's removed from its schema.
		/// </summary>
		public override void Exclude()
		{
			if(this.ContainingSchema != null)
			{
				this.ContainingSchema.Sequences.Remove(this);
			}
		}


		/// <summary>
		/// Writes this sequence as a Sequence element.
		/// </summary>
		/// <param name="serializer">The serializer to write to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Sequence");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			this.WriteStateAttributes(serializer.Writer);
			this.CustomProperties.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this sequence from the Sequence element the reader is on, as written by SerializeToWriter.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			this.Name = reader.GetMandatoryAttribute("Name");
			this.ReadStateAndChildElements(reader, null);
		}


		/// <summary>
		/// Determines whether the object specified is a sequence with the same full name.
		/// </summary>
		public override bool Equals(object obj)
		{
			DBSequence other = obj as DBSequence;
			return (other != null) && (other.FullNameForXml == this.FullNameForXml);
		}


		/// <summary>
		/// Returns a hash code for this instance, based on its full name.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.FullNameForXml ?? string.Empty).GetHashCode();
		}
		#endregion

		#region Protected methods
		/// <summary>Raises the change event for the rename of this sequence.</summary>
		protected override void OnNameChanged()
		{
			this.OnContainedElementChanged(ContainedElementType.Sequence, new ContainerEventArgs<DBSequence>(this));
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the name used in XML: the name for a system sequence, catalog:schema:name for a schema sequence.</summary>
		public string FullNameForXml
		{
			get { return this.FullNameForXmlWithCatalog; }
		}
		#endregion
	}
}
