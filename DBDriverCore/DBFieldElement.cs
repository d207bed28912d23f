using System.Data;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of the fields of tables, views and resultsets and of the parameters of procedures and functions.
	/// </summary>
	public abstract class DBFieldElement : DBElementBase, IProjectElementFieldMapTargetElement
	{
		#region Class Member Declarations
		private string _fieldName;
		private DBTypeDefinition _typeDefinition;
		private bool _isNullable, _isPrimaryKey, _isIdentity, _isComputed;
		private DBSequence _defaultSequence;
		private IProjectElementMapTargetElement _parent;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="typeDefinition">The type definition.</param>
		/// <param name="description">The description.</param>
		protected DBFieldElement(string fieldName, DBTypeDefinition typeDefinition, string description)
		{
			_fieldName = fieldName;
			this.TypeDefinition = typeDefinition;
			this.Description = description;
			this.Direction = ParameterDirection.Input;
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Writes this field as an element with the name specified.
		/// </summary>
		internal void SerializeToWriter(ISerializer serializer, string elementName)
		{
			XmlWriter writer = serializer.Writer;
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString("Name", this.FieldName);
			writer.WriteOptionalAttributeString("Description", this.Description);
			writer.WriteOptionalAttributeString("OrdinalPosition", this.OrdinalPosition);
			writer.WriteOptionalAttributeString("IsNullable", this.IsNullable, "true");
			writer.WriteOptionalAttributeString("IsPrimaryKey", this.IsPrimaryKey, "true");
			writer.WriteOptionalAttributeString("IsIdentity", this.IsIdentity, "true");
			writer.WriteOptionalAttributeString("IsComputed", this.IsComputed, "true");
			writer.WriteOptionalAttributeString("Direction", this.Direction, this.Direction.ToString(), ParameterDirection.Input);
			writer.WriteOptionalAttributeString("DefaultSequence", this.DefaultSequence == null ? null : this.DefaultSequence.FullNameForXml);
			this.TypeDefinition.WriteAttributes(writer);
			this.WriteAdditionalAttributes(writer);
			this.WriteStateAttributes(writer);
			this.CustomProperties.SerializeToWriter(serializer);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads this field from the element the reader is on, as written by SerializeToWriter. The default sequence is resolved later
		/// through DefaultSequenceName.
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.Description = reader.GetAttribute("Description");
			this.OrdinalPosition = reader.GetOptionalAttribute("OrdinalPosition", XmlConvert.ToInt32);
			_isNullable = reader.GetOptionalAttribute("IsNullable", XmlConvert.ToBoolean);
			_isPrimaryKey = reader.GetOptionalAttribute("IsPrimaryKey", XmlConvert.ToBoolean);
			_isIdentity = reader.GetOptionalAttribute("IsIdentity", XmlConvert.ToBoolean);
			_isComputed = reader.GetOptionalAttribute("IsComputed", XmlConvert.ToBoolean);
			this.Direction = reader.GetOptionalAttribute("Direction", s => (ParameterDirection)System.Enum.Parse(typeof(ParameterDirection), s), ParameterDirection.Input);
			this.DefaultSequenceName = reader.GetAttribute("DefaultSequence");
			this.ReadAdditionalAttributes(reader);
			this.ReadStateAndChildElements(reader, null);
		}


		/// <summary>
		/// Sets the default sequence from the name read by DeserializeFromReader, using the resolver specified.
		/// </summary>
		internal void ResolveDefaultSequence(System.Func<string, DBSequence> resolver)
		{
			if(!string.IsNullOrEmpty(this.DefaultSequenceName))
			{
				_defaultSequence = resolver(this.DefaultSequenceName);
			}
			this.DefaultSequenceName = null;
		}


		/// <summary>
		/// Creates the field instance of the kind stored in the element the reader is on, using the name and type definition stored.
		/// </summary>
		internal static T Create<T>(XmlReader reader, System.Func<string, DBTypeDefinition, T> factory)
			where T : DBFieldElement
		{
			T toReturn = factory(reader.GetMandatoryAttribute("Name"), DBTypeDefinition.ReadAttributes(reader));
			toReturn.DeserializeFromReader(reader);
			return toReturn;
		}


		/// <summary>Sets the element the field is in.</summary>
		internal void SetParent(IProjectElementMapTargetElement parent)
		{
			_parent = parent;
		}


		/// <summary>Writes the attributes of the subclass.</summary>
		internal virtual void WriteAdditionalAttributes(XmlWriter writer)
		{
		}


		/// <summary>Reads the attributes of the subclass.</summary>
		internal virtual void ReadAdditionalAttributes(XmlReader reader)
		{
		}
		#endregion

		#region Private methods
		private void TypeDefinition_DefinitionChanged(object sender, System.EventArgs e)
		{
			this.MarkAsChanged();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets the name of the field.</summary>
		public string FieldName
		{
			get { return _fieldName; }
			set { this.SetName(ref _fieldName, value); }
		}

		/// <summary>Gets or sets the type definition.</summary>
		public DBTypeDefinition TypeDefinition
		{
			get { return _typeDefinition; }
			set
			{
				if(_typeDefinition != null)
				{
					_typeDefinition.DefinitionChanged -= this.TypeDefinition_DefinitionChanged;
				}
				if(_typeDefinition != null && value != _typeDefinition)
				{
					this.MarkAsChanged();
				}
				_typeDefinition = value;
				if(_typeDefinition != null)
				{
					_typeDefinition.DefinitionChanged += this.TypeDefinition_DefinitionChanged;
				}
			}
		}

		/// <summary>Gets or sets the description.</summary>
		public string Description { get; set; }
		/// <summary>Gets or sets the ordinal position of the field in its parent.</summary>
		public int OrdinalPosition { get; set; }
		/// <summary>Gets or sets the direction (parameters only).</summary>
		public ParameterDirection Direction { get; set; }

		/// <summary>Gets or sets a value indicating whether the field is nullable.</summary>
		public bool IsNullable
		{
			get { return _isNullable; }
			set { this.SetValue(ref _isNullable, value); }
		}

		/// <summary>Gets or sets a value indicating whether the field is part of the primary key.</summary>
		public bool IsPrimaryKey
		{
			get { return _isPrimaryKey; }
			set { this.SetValue(ref _isPrimaryKey, value); }
		}

		/// <summary>Gets or sets a value indicating whether the field is an identity field.</summary>
		public bool IsIdentity
		{
			get { return _isIdentity; }
			set { this.SetValue(ref _isIdentity, value); }
		}

		/// <summary>Gets or sets a value indicating whether the field is computed.</summary>
		public bool IsComputed
		{
			get { return _isComputed; }
			set { this.SetValue(ref _isComputed, value); }
		}

		/// <summary>Gets or sets the sequence which produces the default value of the field.</summary>
		public DBSequence DefaultSequence
		{
			get { return _defaultSequence; }
			set { this.SetValue(ref _defaultSequence, value); }
		}

		/// <summary>Gets a value indicating whether the field is part of a foreign key constraint.</summary>
		public virtual bool IsForeignKey
		{
			get { return false; }
		}

		/// <summary>Gets the length of the type.</summary>
		public int Length
		{
			get { return _typeDefinition == null ? 0 : _typeDefinition.Length; }
		}

		/// <summary>Gets the precision of the type.</summary>
		public int Precision
		{
			get { return _typeDefinition == null ? 0 : _typeDefinition.Precision; }
		}

		/// <summary>Gets the scale of the type.</summary>
		public int Scale
		{
			get { return _typeDefinition == null ? 0 : _typeDefinition.Scale; }
		}

		/// <summary>Gets the name including the parent's full name.</summary>
		public string FullName
		{
			get { return this.Parent == null ? this.FieldName : this.Parent.FullName + "." + this.FieldName; }
		}

		/// <summary>Gets the element the field is part of.</summary>
		public virtual IProjectElementMapTargetElement Parent
		{
			get { return _parent; }
		}

		/// <summary>Gets or sets the name of the default sequence read from XML, resolved after the catalog has been read.</summary>
		internal string DefaultSequenceName { get; set; }

		/// <summary>Gets the name of this element.</summary>
		internal override string ElementName
		{
			get { return this.FieldName; }
		}
		#endregion
	}
}
