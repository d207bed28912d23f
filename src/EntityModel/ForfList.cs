/*
 * Holds an entity's fields mapped onto related fields as a commandified list that wires each item
 * in when it is added and unwires it when it is removed or cleared. On add, an item gets the
 * list's name validator, a back-reference to the list and its event bindings, and the list
 * subscribes to its ForfChanged event. That subscription is how a change on one field becomes a
 * ForfInListChanged event and an ItemChanged binding notification. Saving writes the items sorted
 * by name inside one Forfs element. Loading creates no items here: it collects read buckets in the
 * project's temporary deserialization data while events are suppressed.
 */
namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml;
	using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using SD.EldeRia.Pro.ApplicationCore.Xml;
	using SD.EldeRia.Pro.Core;
	using SD.EldeRia.Pro.Core.Xml;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
	using SD.Tools.BCLExtensions.SystemRelated;
	
	/// <summary>
	/// Typed list, holds the fields which are mapped onto related fields, in an entity. 
	/// </summary>
	public class ForfList : CommandifiedList<FieldMappedOntoRelatedField>, ISerializableToXml
	{
		/// <summary>
		/// True only while DeserializeFromReader runs; _field_ForfChanged checks it to drop
		/// per-field change notifications during loading.
		/// </summary>
		private bool _deserializing;
		/// <summary>
		/// Handed to every item in OnAddingItem. A new value set through NameValidatorToUse doesn't
		/// reach items already in the list until PropagateValidatorsToLoadedObjects is called.
		/// </summary>
		private IValidator<string> _nameValidatorToUse;

		/// <summary>
		/// Occurs when [ForfInListChanged].
		/// </summary>
		public event EventHandler<ElementInListChangedEventArgs<ForfChangeType, FieldMappedOntoRelatedField>> ForfInListChanged;


		/// <summary>
		/// Initializes a new instance of the <see cref="ForfList"/> class.
		/// </summary>
		public ForfList()
		{
		}


		/// <summary>
		/// Adds a new item to the list
		/// </summary>
		/// <returns>
		/// The item added to the list.
		/// </returns>
		/// <exception cref="T:System.NotSupportedException">The list is read-only.- or -The item cannot be added because the <see cref="T:System.ComponentModel.IBindingList"/> does not have a public parameterless constructor.- or -The item cannot be added because <see cref="T:System.Collections.ICollection"/> does not support adding new items.</exception>
		public override object AddNew()
		{
			object toReturn;
			// Without a factory, creation falls back to the base list. AllowNew reports false in
			// that case, so binding controls normally won't call this.
			if(this.NewElementFactoryFunc == null)
			{
				toReturn = base.AddNew();
			}
			else
			{
				var field = this.NewElementFactoryFunc();
				toReturn = field;
				// The databinding container is set before Add, so the field's editable-object data
				// container is linked to this list by the time OnAddingItem wires the field in.
				field.DatabindingContainer = this;
				this.Add(field);
			}
			return toReturn;
		}


		/// <summary>
		/// Serializes this instance to the passed in ProjectSerializer instance.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public virtual void SerializeToWriter(ISerializer serializer)
		{
			// An empty list writes nothing at all, not even an empty Forfs element.
			if(this.Count > 0)
			{
				serializer.Writer.WriteStartElement("Forfs");

				// Sorting by name with the application's name comparer makes the output order
				// independent of insertion order, so the same set of fields saves in the same
				// sequence each time.
				foreach(var field in this.OrderBy(f => f.Name, ApplicationUtils.GetNameOrderingComparer()))
				{
					field.SerializeToWriter(serializer);
				}
				serializer.Writer.WriteEndElement();	// Forfs
			}
		}


		/// <summary>
		/// Deserializes the list from the reader which is pointing to the &lt;Forfs/&gt; element
		/// </summary>
		/// <param name="reader">Reader.</param>
		/// <param name="containingElement">Containing element.</param>
		/// <param name="containingProject">Containing project.</param>
		public virtual void DeserializeFromReader(XmlReader reader, EntityDefinition containingElement, Project containingProject)
		{
			// The flags are reset in finally, so a read that fails part-way through doesn't leave
			// the list with events suppressed.
			try
			{
				_deserializing = true;
				this.SuppressEvents = true;

				// prepare the reader for reading: this is necessary to ensure the reader is always in a correct starting state
				reader.PrepareReaderForFirstRead();
				// get a reader which is scoped to the sub-tree of the current node of the reader, so
				// it won't read-past it.
				using(var subtreeReader = reader.GetSubtreeReader())
				{
					// Each child element becomes a bucket, not a field, so Count is unchanged when
					// this method returns; the buckets are turned into model data later in the
					// project load.
					while(subtreeReader.ReadNext())
					{
						// deserialize the bucket of this element. This bucket contains the existing data to set
						// after all data is read. Based on the read data, we know what type of Forf to deserialize.
						var bucket = new ForfReadXmlBucket(containingElement);
						bucket.DeserializeFromReader(subtreeReader);
						// all succeeded: store bucket so we can enrich the model with it during the entire model loading process
						containingProject.DeserializationTempData.ForfReadXmlBuckets.Add(bucket);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				_deserializing = false;
			}
		}


		/// <summary>
		/// Propagates the validators to loaded objects.
		/// </summary>
		internal void PropagateValidatorsToLoadedObjects()
		{
			// Gives each field the list's current validator, which may be null. This covers fields
			// added before the validator was set or changed.
			foreach(FieldMappedOntoRelatedField field in this)
			{
				field.NameValidatorToUse = _nameValidatorToUse;
			}
		}


		/// <summary>
		/// Binds the event handlers.
		/// </summary>
		internal void BindEventHandlers()
		{
			// Delegates to each field's BindEvents, which is guarded by the field's own flag, so
			// fields that are already bound are left as they are.
			foreach(var field in this)
			{
				field.BindEvents();
			}
		}


		/// <summary>
		/// Unbinds the event handlers.
		/// </summary>
		internal void UnbindEventHandlers()
		{
			// Only the fields' own member subscriptions are dropped; the list's ForfChanged
			// handler and each field's ContainingList stay set, unlike in OnRemovingItem.
			foreach(var field in this)
			{
				field.UnbindEvents();
			}
		}


		/// <summary>
		/// Serializes the specified field. Normally called from SerializeToWriter
		/// </summary>
		/// <param name="field">Field.</param>
		/// <param name="serializer">Serializer.</param>
		protected virtual void SerializeField(FieldMappedOntoRelatedField field, ISerializer serializer)
		{
			field.SerializeToWriter(serializer);
		}


		/// <summary>
		/// Called when [adding item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnAddingItem(FieldMappedOntoRelatedField item)
		{
			// The validator, change handler, back-reference and bindings are all set before the
			// base implementation runs, so the field is fully wired by the time the base list
			// handles it. ContainingList lets the field later remove itself from this list.
			item.NameValidatorToUse = _nameValidatorToUse;
			item.ForfChanged += this._field_ForfChanged;
			item.ContainingList = this;
			item.BindEvents();
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Called when [clearing].
		/// </summary>
		protected override void OnClearing()
		{
			// Does for every item what OnRemovingItem does for one, so cleared fields no longer
			// raise changes into this list or refer back to it.
			foreach(var field in this)
			{
				field.ForfChanged -= this._field_ForfChanged;
				field.ContainingList = null;
				field.UnbindEvents();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called when [removing item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItem(FieldMappedOntoRelatedField item)
		{
			// Undoes what OnAddingItem did, except for the name validator, which the field keeps.
			item.ForfChanged -= this._field_ForfChanged;
			item.ContainingList = null;
			item.UnbindEvents();
			base.OnRemovingItem(item);
		}


		private void _field_ForfChanged(object sender, ElementChangedEventArgs<ForfChangeType, FieldMappedOntoRelatedField> e)
		{
			// During loading nothing is forwarded. Otherwise the field's change type goes on to
			// ForfInListChanged, followed by an ItemChanged notification for binding.
			if(!_deserializing)
			{
				this.ForfInListChanged.RaiseEvent(this, new ElementInListChangedEventArgs<ForfChangeType, FieldMappedOntoRelatedField>(e.TypeOfChange, (FieldMappedOntoRelatedField)sender));
				// The position is looked up with IndexOf when the notification is raised, so it
				// reflects where the field sits at that moment.
				this.NotifyChange(ListChangedType.ItemChanged, -1, this.IndexOf((FieldMappedOntoRelatedField)sender));
			}
		}

		/// <summary>
		/// Gets or sets the new element factory func.
		/// </summary>
		/// <value>The new element factory func.</value>
		public Func<FieldMappedOntoRelatedField> NewElementFactoryFunc { get; set; }

		/// <summary>
		/// Gets a value indicating whether you can add items to the list using <see cref="M:System.ComponentModel.IBindingList.AddNew"/>.
		/// </summary>
		/// <returns>
		/// true if you can add items to the list using <see cref="M:System.ComponentModel.IBindingList.AddNew"/>; otherwise, false.
		/// </returns>
		public override bool AllowNew
		{
			// FieldMappedOntoRelatedField has no parameterless constructor, so AddNew through data
			// binding is offered only when a factory is set to create fields.
			get { return this.NewElementFactoryFunc != null; }
		}


		/// <summary>
		/// Gets or sets the name validator to use.
		/// </summary>
		/// <value>The name validator to use.</value>
		internal IValidator<string> NameValidatorToUse
		{
			get { return _nameValidatorToUse; }
			set { _nameValidatorToUse = value; }
		}
	}
}
