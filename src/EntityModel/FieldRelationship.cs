/*
 * Links one identifying (PK) field to an optional FK field inside a normal relationship, and
 * writes that link out as a FieldFieldRelationship XML element. Assigning the FK field copies the
 * PK field's type, max length, precision and scale onto it, and later changes to those PK
 * attributes are pushed to the FK field by the PK change handler. The relationship listens to the
 * PK field, the owning relationship and the FK member wrapper. When the PK field or the
 * relationship is removed, or the PK field stops being identifying, MarkAsRemoved releases the FK
 * field, raises HasBeenRemoved, detaches every handler and takes the object out of its containing
 * list.
 */
using System;
using System.ComponentModel;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Encapsulates the relationship between 2 fields. Field1 is the PK field. Field2 is the FK field. It's defined in the model by a FieldFieldRelationship element.
	/// </summary>
	public class FieldRelationship : INotifyPropertyChanged, INotifyAsChanged, INotifyAsRemoved, ISerializableToXml
	{
		#region Class Member Declarations
		private readonly IIdentifyingField _pkField;
		/// <summary>
		/// Wraps the FK field so that assigning it, editing the assigned field and removing that
		/// field raise ValueChanged, FieldElementChanged and ValueElementRemoved, which BindEvents
		/// hooks.
		/// </summary>
		private readonly CommandifiedFieldElementMember<FieldRelationshipChangeType> _fkField;
		private readonly NormalRelationshipEdge _owningRelationship;
		/// <summary>
		/// Guards BindEvents and UnbindEvents, so repeated calls never attach the handlers twice or
		/// detach handlers that were never attached.
		/// </summary>
		private bool _eventsBound;
		private System.Collections.IList _containingList;
		#endregion

		#region Events
		/// <summary>
		/// Raised when a property of this object has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when this object marked as changed.
		/// </summary>
		public event EventHandler HasBeenChanged;

		/// <summary>
		/// Raised when this object has been removed.
		/// </summary>
		public event EventHandler HasBeenRemoved;

		/// <summary>
		/// Raised when the optionality of the FK field has changed.
		/// </summary>
		public event EventHandler FkFieldOptionalityChanged;
		#endregion

		/// <summary>
		/// CTor. Field relationship without an FK field assigned
		/// </summary>
		/// <param name="pkField">The PK field.</param>
		/// <param name="owningRelationship">The owning relationship.</param>
		public FieldRelationship(IIdentifyingField pkField, NormalRelationshipEdge owningRelationship) : this(pkField, owningRelationship, null)
		{
		}


		/// <summary>
		/// CTor.
		/// </summary>
		/// <param name="pkField">The PK field.</param>
		/// <param name="owningRelationship">The owning relationship.</param>
		/// <param name="fkField">The FK field.</param>
		public FieldRelationship(IIdentifyingField pkField, NormalRelationshipEdge owningRelationship, FieldElement fkField)
		{
			ArgumentVerifier.CantBeNull(pkField, "pkField");
			ArgumentVerifier.CantBeNull(owningRelationship, "owningRelationship");

			_pkField = pkField;
			_owningRelationship = owningRelationship;
			// The wrapper has to exist before the FkField setter runs, because the setter reads
			// and writes _fkField.MemberValue.
			_fkField = new CommandifiedFieldElementMember<FieldRelationshipChangeType>("FkField", FieldRelationshipChangeType.ForeignKeyField);
			this.FkField = fkField;
			// Handlers are bound only after the initial FK assignment, so building the object does
			// not run _fkField_ValueChanged or raise HasBeenChanged.
			this.BindEvents();
		}


		/// <summary>
		/// Serializes this element, using the serializer specified, using the writer of the serializer object to write the xml data. 
		/// </summary>
		/// <param name="serializer">The serializer doing the serialization work.</param>
		public virtual void SerializeToWriter(ISerializer serializer)
		{
			if(this.PkField == null)
			{
				// can't write this one out, we're not interested in it.
				return;
			}
			// Produces, for example, <FieldFieldRelationship FkField="CustomerId" PkField="Id" />,
			// and the FkField attribute is left out when no FK field is assigned.
			serializer.Writer.WriteStartElement("FieldFieldRelationship");
			if(FkField != null)
			{
				serializer.Writer.WriteAttributeString("FkField", FkField.Name);
			}
			serializer.Writer.WriteAttributeString("PkField", this.PkField.Name);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Returns a <see cref="string"/> that represents the current <see cref="FieldRelationship"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the current <see cref="FieldRelationship"/>. 
		/// </returns>
		public override string ToString()
		{
			string fkFieldName = this.FkField == null ? "<Empty>" : this.FkField.Name;
			string pkFieldName = this.PkField.Name;
			// With an Order FK side and a Customer PK side this gives "Order.CustomerId (FK) -
			// Customer.Id (PK)", or "Order.<Empty> (FK) - Customer.Id (PK)" when no FK field is
			// set.
			return string.Format("{0}.{1} (FK) - {2}.{3} (PK)", _owningRelationship.EntityFkSide.FullName, fkFieldName, _owningRelationship.EntityPkSide.FullName, pkFieldName);
		}


		/// <summary>
		/// returns the description with the PK and FK side swapped.
		/// </summary>
		/// <returns></returns>
		private string ToStringReverse()
		{
			string fkFieldName = this.FkField == null ? "<Empty>" : this.FkField.Name;
			string pkFieldName = this.PkField.Name;
			return string.Format("{0}.{1} (PK) - {2}.{3} (FK)", _owningRelationship.EntityPkSide.FullName, pkFieldName, _owningRelationship.EntityFkSide.FullName, fkFieldName);
		}

		#region Class Property Definitions
		/// <summary>
		/// Gets the PK field.
		/// </summary>
		public IIdentifyingField PkField
		{
			get { return _pkField; }
		}


		/// <summary>
		/// Gets or sets the FK field. Can be null.
		/// </summary>
		public FieldElement FkField
		{
			get { return _fkField.MemberValue; }
			set
			{
				// Computed before the assignment so both halves of the setter agree. Re-assigning
				// the same field therefore neither dereferences nor re-syncs it.
				bool actualChange = (this.FkField != value);
				if(this.FkField != null)
				{
					if(actualChange)
					{
						// The previous FK field is told it is no longer used by this relationship
						// before it is replaced, including when the replacement is null.
						this.FkField.MarkAsDereferencedFromFieldFieldRelationship();
					}
				}
				_fkField.MemberValue = value;
				if(this.FkField != null)
				{
					if(actualChange && this.PkField != null)
					{
						// The copy is skipped when the same field serves as both PK and FK,
						// because there is nothing to copy. For example, assigning an FK field to
						// a PK of string type with MaxLength 50 gives the FK that type and
						// MaxLength 50.
						if(this.FkField != this.PkField)
						{
							// synchronize the type of the fk field as we've set it.
							this.FkField.FieldType = this.PkField.FieldType;
							this.FkField.MaxLength = this.PkField.MaxLength;
							this.FkField.Precision = this.PkField.Precision;
							this.FkField.Scale = this.PkField.Scale;
						}
						// mark as used
						this.FkField.MarkAsAssignedToFieldFieldRelationship();
					}
				}
			}
		}

		/// <summary>
		/// Set by whoever holds this object in a list, so that MarkAsRemoved can remove it from
		/// that list.
		/// </summary>
		internal System.Collections.IList ContainingList
		{
			set { _containingList = value; }
		}


		/// <summary>
		/// Gets the full description.
		/// </summary>
		public string FullDescription
		{
			get { return this.ToString(); }
		}


		/// <summary>
		/// Gets the full description with the PK and FK side swapped.
		/// </summary>
		public string FullDescriptionReverse
		{
			get { return this.ToStringReverse(); }
		}

		#endregion

		#region Class Member Method Definitions
		internal void MarkAsRemoved()
		{
			// cleanup FK field
			this.FkField = null;
			this.HasBeenRemoved.RaiseEvent(this);
			// Detaches before leaving the list, so the removed object no longer reacts to its PK
			// field or its relationship.
			UnbindEvents();
			if(_containingList != null)
			{
				_containingList.Remove(this);
			}
		}


		internal void BindEvents()
		{
			if(!_eventsBound)
			{
				_pkField.HasBeenRemoved += new EventHandler(_pkField_HasBeenRemoved);
				_owningRelationship.HasBeenRemoved += new EventHandler(_owningRelationship_HasBeenRemoved);
				_fkField.ValueChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<FieldRelationshipChangeType, FieldElement>>(_fkField_ValueChanged);
				_fkField.FieldElementChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<FieldElementChangeType, FieldElement>>(_fkField_FieldElementChanged);
				_fkField.ValueElementRemoved += new EventHandler(_fkField_ValueElementRemoved);
				_pkField.IFieldElementCoreChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>>(_pkField_IFieldElementCoreChanged);
				_eventsBound = true;
			}
		}


		internal void UnbindEvents()
		{
			if(_eventsBound)
			{
				_pkField.HasBeenRemoved -= new EventHandler(_pkField_HasBeenRemoved);
				_fkField.ValueChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<FieldRelationshipChangeType, FieldElement>>(_fkField_ValueChanged);
				_fkField.FieldElementChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<FieldElementChangeType, FieldElement>>(_fkField_FieldElementChanged);
				_owningRelationship.HasBeenRemoved -= new EventHandler(_owningRelationship_HasBeenRemoved);
				_fkField.ValueElementRemoved -= new EventHandler(_fkField_ValueElementRemoved);
				_pkField.IFieldElementCoreChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>>(_pkField_IFieldElementCoreChanged);
				_eventsBound = false;
			}
		}


		private void MarkAsChanged()
		{
			this.HasBeenChanged.RaiseEvent(this);
			// FullDescription is built from the field and entity names, so bindings are told to
			// refresh it on every change.
			this.PropertyChanged.RaiseEvent(this, "FullDescription");
		}
		#endregion

		#region Event handlers
		private void _pkField_IFieldElementCoreChanged(object sender, ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore> e)
		{
			// Raised before the null check, so the description refreshes even when no FK field is
			// assigned.
			this.MarkAsChanged();
			if(this.FkField == null)
			{
				return;
			}
			// Only the attribute that changed is copied to the FK field. Change kinds not listed
			// here only refresh the description.
			switch(e.TypeOfChange)
			{
				case IFieldElementCoreChangeType.FieldType:
					this.FkField.FieldType = this.PkField.FieldType;
					break;
				case IFieldElementCoreChangeType.MaxLength:
					this.FkField.MaxLength = this.PkField.MaxLength;
					break;
				case IFieldElementCoreChangeType.Precision:
					this.FkField.Precision = this.PkField.Precision;
					break;
				case IFieldElementCoreChangeType.Scale:
					this.FkField.Scale = this.PkField.Scale;
					break;
				case IFieldElementCoreChangeType.IsPartOfIdentifyingFields:
					// not an identifying field anymore -> remove field relationship
					if(!_pkField.IsPartOfIdentifyingFields)
					{
						// A PK field that is no longer identifying cannot anchor an FK link, so
						// the whole relationship is torn down.
						this.MarkAsRemoved();
					}
					break;
			}
		}


		private void _owningRelationship_HasBeenRemoved(object sender, EventArgs e) { this.MarkAsRemoved(); }

		private void _pkField_HasBeenRemoved(object sender, EventArgs e)
		{
			this.MarkAsRemoved();
		}


		private void _fkField_ValueChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<FieldRelationshipChangeType, FieldElement> e)
		{
			this.MarkAsChanged();
		}


		private void _fkField_ValueElementRemoved(object sender, EventArgs e)
		{
			// Sets the wrapper directly instead of the FkField setter, so a field that has already
			// been removed is not marked as dereferenced.
			_fkField.MemberValue = null;
			this.MarkAsChanged();
		}


		private void _fkField_FieldElementChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<FieldElementChangeType, FieldElement> e)
		{
			// Only optionality changes are passed on. Other edits to the FK field raise no event
			// here.
			if(e.TypeOfChange == FieldElementChangeType.IsOptional)
			{
				// it's optionality has changed. Raise event so views (for example) can update themselves accordingly.
				this.FkFieldOptionalityChanged.RaiseEvent(this);
			}
		}
		#endregion
	}
}
