using System;
using System.Collections.Generic;
using System.Linq;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using System.Xml;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.BCLExtensions.CollectionsRelated;
using System.ComponentModel;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Generic list of field elements, baseclass for TypedViewFieldList and EntityFieldList.
	/// </summary>
	[CLSCompliant(false)]
	public class FieldList<TField> : FieldElementCoreList<TField>, ISerializableToXml 
		where TField : FieldElement
	{
		#region Class Member Declarations
		private IValidator<int> _numericValidatorToUse;		// to be set via ResetListValidators()
		private GroupableModelElement _containingElement;
		#endregion


		#region Events
		/// <summary>
		/// Event raised when a field in the list goes through a change of some sort.
		/// </summary>
		public event EventHandler<ElementInListChangedEventArgs<FieldElementChangeType, TField>> FieldInListChanged;
		public event EventHandler FieldIndexesUpdated;
		#endregion


		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">The containing element (or null)</param>
		public FieldList(GroupableModelElement containingElement) : base(true)
		{
			_containingElement = containingElement;
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// A function to create a new instance of a field for use in AddNew for bound lists
		/// </summary>
		public Func<TField> NewElementFactoryFunc { get; set; }


		/// <summary>
		/// Gets a value indicating whether <see cref="T:System.Windows.Forms.BindingSource"/> allows new items to be added.
		/// </summary>
		/// <value></value>
		/// <returns>true if AddNew is supported; otherwise, false.
		/// </returns>
		public override bool AllowNew
		{
			get { return (this.NewElementFactoryFunc != null); }
		}
		
		/// <summary>
		/// Gets or sets the numeric validator to use.
		/// </summary>
		/// <value>The numeric validator to use.</value>
		internal IValidator<int> NumericValidatorToUse
		{
			get { return _numericValidatorToUse; }
			set { _numericValidatorToUse = value; }
		}
		

		/// <summary>
		/// Gets or sets the name of the field root name for XML.
		/// </summary>
		/// <value>The name of the field root name for XML.</value>
		internal string FieldRootNameForXml { get; set; }

		
		/// <summary>
		/// Gets a value indicating whether this instance has field ordering. This is true if at least
		/// one field has defined a field index.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has field ordering; otherwise, <c>false</c>.
		/// </value>
		public bool HasFieldOrdering
		{
			get { return this.Any(f => (f.FieldIndex >= 0)); }
		}
		#endregion



		#region Class Methods
		/// <summary>
		/// Resets the field ordering.
		/// </summary>
		public void ResetFieldOrdering()
		{
			foreach(TField field in this)
			{
				field.FieldIndex = -1;
			}
		}
		

		/// <summary>
		/// Adds the new item to the list. Handles that the _containingElement is not set for the new field yet.
		/// </summary>
		/// <returns></returns>
		public override object AddNew()
		{
			if(this.NewElementFactoryFunc == null)
			{
				// default behavior
				return base.AddNew();
			}
			else
			{
				TField toReturn = this.NewElementFactoryFunc();
				this.SetFieldIndexOnNewField(toReturn);
				toReturn.DatabindingContainer = this;
				this.Add(toReturn);
				return toReturn;
			}
		}


	
		/// <summary>
		/// Serializes the fieldlist to the passed in serializer
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public virtual void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count > 0)
			{
				// write new rule
				serializer.Writer.WriteStartElement(this.FieldRootNameForXml);
				// traverse the rules using the Name as orderkey.
				foreach(TField field in this.OrderBy(f=>f.Name, ApplicationUtils.GetNameOrderingComparer()))
				{
					this.SerializeField(field, serializer);
				}
				// write element close tag
				serializer.Writer.WriteEndElement();
			}
		}
		

		/// <summary>
		/// Deserializes this instance from the reader specified
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="containingProject">The containing project.</param>
		public virtual void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				// suppress all events we're raising during deserialization.
				this.Deserializing = true;
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();
				using(XmlReader subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						var newField = this.NewElementFactoryFunc();
						newField.DeserializeFromReader(subReader, containingProject);
						this.Add(newField);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				this.Deserializing = false;
			}
		}
		
		
		/// <summary>
		/// Sets the validators (determining the error report policy + the validator itself)
		/// for field. This is called as part of a list-wide reset of validators.
		/// </summary>
		/// <param name="field">Field to set the error report policy for.</param>
		protected override void SetValidatorsForField(TField field)
		{
			base.SetValidatorsForField(field);
			field.NumericValidatorToUse = _numericValidatorToUse;
		}


		/// <summary>
		/// Binds the event handlers, which should always be called after Deserialization is completed, and when
		/// both events are suppressed or firstly restored.
		/// </summary>
		internal void BindEventHandlers()
		{
			foreach(var f in this)
			{
				f.BindEvents();
			}
		}


		/// <summary>
		/// Unbinds the event handlers which should always be executed prior to changes in the deserialization state or prior
		/// to restoring event raising.
		/// </summary>
		internal void UnbindEventHandlers()
		{
			foreach(var f in this)
			{
				f.UnbindEvents();
			}
		}


		/// <summary>
		/// Fixes up field order in the field list if necessary. Does nothing if no fields have field ordering.
		/// </summary>
		internal void FixupFieldOrderIfNecessary()
		{
			if(this.HasFieldOrdering && this.DetermineIfFieldOrderingNeedsFixup())
			{
				Command<TField>.DoNow(
					()=>					// Do
					{
						var toProcess = this.ApplyFieldOrdering().ToList();
						for(int i = 0; i < toProcess.Count; i++)
						{
							var currentField = toProcess[i];
							currentField.SetFieldIndexSilently(i);
						}
						this.NotifyChange(ListChangedType.Reset, -1, -1);
						this.RaiseFieldIndexesUpdated();
					},
					()=>					// UnDo
					{
						this.NotifyChange(ListChangedType.Reset, -1, -1);
						this.RaiseFieldIndexesUpdated();
					},
					"Resetting field ordering to fix gaps.");	// description
			}
		}


		/// <summary>
		/// Sets the new field order.
		/// </summary>
		/// <param name="toProcess">To process.</param>
		internal void SetNewFieldOrder(List<TField> toProcess)
		{
			if(toProcess.IsNullOrEmpty())
			{
				return;
			}
			bool modified = false;
			try
			{
				var members = this.ToHashSet();
				var index = 0;
				foreach(var field in toProcess)
				{
					if(members.Contains(field))
					{
						field.SetFieldIndexSilently(index);
						index++;
						modified = true;
					}
				}
			}
			finally
			{
				// raise events now
				if(modified)
				{
					this.NotifyChange(ListChangedType.Reset, -1, -1);
					this.RaiseFieldIndexesUpdated();
				}
			}
		}
		

		/// <summary>
		/// Notifies the change in the list to listeners, like bound controls and raises events if the type of change
		/// has effect on listeners.
		/// </summary>
		/// <param name="changeType">Type of the change.</param>
		/// <param name="oldIndex">The old index, if relevant for change type</param>
		/// <param name="newIndex">The new index, if relevant for change type</param>
		protected override void NotifyChange(ListChangedType changeType, int oldIndex, int newIndex)
		{
			base.NotifyChange(changeType, oldIndex, newIndex);
			if(changeType==ListChangedType.ItemDeleted)
			{
				// we have to check whether the field order should be updated.
				this.FixupFieldOrderIfNecessary();
			}
		}


		/// <summary>
		/// Raises the <see cref="FieldIndexesUpdated"/> event.
		/// </summary>
		internal void RaiseFieldIndexesUpdated()
		{
			this.FieldIndexesUpdated.RaiseEvent(this);
		}
		

		/// <summary>
		/// Serializes the field.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="serializer">The serializer.</param>
		protected virtual void SerializeField(TField field, ISerializer serializer)
		{
			field.SerializeToWriter(serializer);
		}


		/// <summary>
		/// Called when [adding item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnAddingItem(TField item)
		{
			item.NumericValidatorToUse = _numericValidatorToUse;
			item.FieldElementChanged += this._field_FieldElementChanged;
			item.ContainingList = this;
			item.BindEvents();
			this.SetFieldIndexOnNewField(item);
			base.OnAddingItem(item);
		}
		
		
		/// <summary>
		/// Prepares the field for removal from list.
		/// </summary>
		/// <param name="field">The field.</param>
		protected override void PrepareFieldForListRemoval(TField field)
		{
			field.FieldElementChanged -= this._field_FieldElementChanged;
			field.UnbindEvents();
			base.PrepareFieldForListRemoval(field);			
		}


		/// <summary>
		/// Called when [removing item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItem(TField item)
		{
			this.PrepareFieldForListRemoval(item);
			item.ContainingList = null;
			base.OnRemovingItem(item);
		}


		/// <summary>
		/// Called after OnRemovingItem
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItemComplete(TField item)
		{
			base.OnRemovingItemComplete(item);
		}


		/// <summary>
		/// Determines whether [field ordering needs fix up].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [field ordering needs fix up]; otherwise, <c>false</c>.
		/// </returns>
		private bool DetermineIfFieldOrderingNeedsFixup()
		{
			// we have to check whether the list has field ordering and if so, if any of the indexes has gaps or
			// negative numbers to determine whether the field order has to be updated.
			bool fixUpNeeded = false;
			bool hasOneValueNeg = false, hasOneValuePositive = false;
			int indexToCheck = 0;
			foreach(TField field in this.ApplyFieldOrdering())
			{
				fixUpNeeded |= (field.FieldIndex != indexToCheck);
				hasOneValuePositive |= (field.FieldIndex >= 0);
				hasOneValueNeg |= (field.FieldIndex < 0);

				if(fixUpNeeded || ((hasOneValuePositive) && (hasOneValueNeg == true)))
				{
					break;
				}
				indexToCheck++;
			}

			if(!fixUpNeeded)
			{
				// if we still need to fix up, there's nothing more to do. if we don't have to fix up
				// there's something to do still. If there's a -1 value in the list, we have to clear
				// the entire list (if the list has ordering).
				return hasOneValuePositive && hasOneValueNeg;
			}
			return true;
		}
		
		
		/// <summary>
		/// Sets the field index on new field.
		/// </summary>
		/// <param name="newField">The new field.</param>
		private void SetFieldIndexOnNewField(TField newField)
		{
			// initialize the index of the new field in the list with an index that's unique in this list and won't
			// make the set which will always follow call to this function to fail: we check list order behavior
			// of the container elements here.
			if(!this.Deserializing && newField.FieldIndex < 0)
			{
				bool containerShouldHaveFieldOrdering = (_containingElement != null) && (_containingElement.DetermineIfElementShouldHaveFieldOrdering());
				int indexToSet = -1;
				if(this.Count > 0)
				{
					int highestIndex = this.Max(f=>f.FieldIndex);
					indexToSet = (highestIndex < 0) ? -1 : (highestIndex + 1);
				}
				else
				{
					indexToSet = containerShouldHaveFieldOrdering ? 0 : -1;
				}
				newField.FieldIndex = indexToSet;
			}
		}


		/// <summary>
		/// Handles the FieldElementChanged event of the _field control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;FieldElementChangeType, FieldElement&gt;"/> instance containing the event data.</param>
		private void _field_FieldElementChanged(object sender, ElementChangedEventArgs<FieldElementChangeType, FieldElement> e)
		{
			if(!this.Deserializing)
			{
				this.FieldInListChanged.RaiseEvent(this, new ElementInListChangedEventArgs<FieldElementChangeType,TField>(e.TypeOfChange, (TField)sender));
			}
		}
		#endregion
	}
}
