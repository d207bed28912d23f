using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Generic class which is the base for field element collections.
	/// </summary>
	/// <typeparam name="TField">Type of the element in this collection, which should implement IFieldElementCore</typeparam>
	public class FieldElementCoreList<TField> : CommandifiedList<TField>, INotifyPropertyChanged
		where TField : IFieldElementCore
	{
		#region Events
		/// <summary>
		/// Event which is raised when a field in this list changes.
		/// </summary>
		public event EventHandler<ElementInListChangedEventArgs<IFieldElementCoreChangeType, TField>> FieldElementCoreInListChanged;
		/// <summary>
		/// Represents the method that handles the PropertyChanged event raised when a property is changed on a component.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		
		#region Class Member Declarations
		private IValidator<string> _nameValidatorToUse;
		private readonly bool _markRemovedFieldsAsRemoved;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public FieldElementCoreList(bool markRemovedFieldsAsRemoved)
		{
			this.Deserializing = false;
			_markRemovedFieldsAsRemoved = markRemovedFieldsAsRemoved;
		}


		#region Utility methods
		/// <summary>
		/// Sets the list field contents to the passed in new field set.
		/// </summary>
		/// <param name="newFields">The new fields to set in this list.</param>
		public void SetAsNewContents(IEnumerable<TField> newFields)
		{
			List<TField> elementsToRemove = this.Where(f => !newFields.Contains(f)).ToList();
			List<TField> elementsToAdd = newFields.Where(f=>!this.Contains(f)).ToList();
			if(elementsToAdd.Count <= 0 && elementsToRemove.Count <= 0)
			{
				// nothing to do
				return;
			}
			Command<TField>.DoNow(() => UpdateContents(elementsToRemove, elementsToAdd), null, "Replace contents in FieldList with new contents");
		}


		/// <summary>
		/// Raises the reset event of the inner List, listbinder signalling.
		/// </summary>
		internal void RaiseReset()
		{
			this.NotifyChange(ListChangedType.Reset, -1, -1);
		}
		
		
		/// <summary>
		/// Raises the PropertyChanged event of this object.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged.RaiseEvent(this, propertyName);
		}

		
		/// <summary>
		/// Binds event handlers to delegates and sets validator to use.
		/// </summary>
		/// <param name="item">FieldElementCore being inserted into the collection class object.</param>
		protected override void OnAddingItem(TField item)
		{
			item.IFieldElementCoreChanged += this._field_FieldElementChanged;
			if(_nameValidatorToUse != null)
			{
				item.NameValidatorToUse = _nameValidatorToUse;
			}

			BindToINotifyAsRemoved(item);
			base.OnAddingItem(item);
			this.OnPropertyChanged("FieldsAsString");			
		}


		/// <summary>
		/// Unbinds event handlers from each item in the list.
		/// </summary>
		protected override void OnClearing()
		{
			foreach(TField field in this)
			{
				this.PrepareFieldForListRemoval(field);
			}
			base.OnClearing();
			this.OnPropertyChanged("FieldsAsString");			
		}
		

		/// <summary>
		/// Unbinds event handlers from the element removed.
		/// </summary>
		/// <param name="item">FieldElementCore removed</param>
		protected override void OnRemovingItem(TField item)
		{
			this.PrepareFieldForListRemoval(item);
			base.OnRemovingItem(item);
			this.OnPropertyChanged("FieldsAsString");			
		}


		/// <summary>
		/// Prepares the field for list removal. All code which detaches a field element from this list should be processed by this method.
		/// </summary>
		/// <param name="field">The FieldElementCore to prepare for removal from this list.</param>
		protected virtual void PrepareFieldForListRemoval(TField field)
		{
			field.IFieldElementCoreChanged -= this._field_FieldElementChanged;
			this.UnbindFromINotifyAsRemoved(field);
			if(_markRemovedFieldsAsRemoved)
			{
				field.MarkAsRemoved();
			}
		}


		/// <summary>
		/// Sets the ValidatorToUse property of all elements in the list to whatever value ValidatorToUse has. This is necessary if assignment of a valid field property in a field element occurs prior
		/// to being the new validatorToUse, and this field element becomes part of a FieldElementList. This method will then have to be called (usually by the owner of the list) to propagate the new
		/// validator to the field elements.
		/// </summary>
		protected internal virtual void PropagateValidatorsToLoadedObjects()
		{
			foreach(TField field in this)
			{
				this.SetValidatorsForField(field);
			}
		}

		
		/// <summary>
		/// Virtual to allow override in inherited classes.
		/// </summary>
		/// <param name="field">field element being added to collection class or having event to restore validators to utilize</param>
		protected virtual void SetValidatorsForField(TField field)
		{
			field.NameValidatorToUse = _nameValidatorToUse;
		}

		
		private void BindToINotifyAsRemoved(TField field)
		{
			INotifyAsRemoved notifyingField = field as INotifyAsRemoved;
			if(notifyingField != null)
			{
				notifyingField.HasBeenRemoved += field_ElementRemoved;
			}
		}
		
		
		private void UnbindFromINotifyAsRemoved(TField field)
		{
			INotifyAsRemoved notifyingField = field as INotifyAsRemoved;
			if(notifyingField != null)
			{
				notifyingField.HasBeenRemoved -= field_ElementRemoved;
			}
		}
		
		
		private void _field_FieldElementChanged(object sender, ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore> e)
		{
			if(!this.Deserializing)
			{
				this.FieldElementCoreInListChanged.RaiseEvent(this, new ElementInListChangedEventArgs<IFieldElementCoreChangeType, TField>(e.TypeOfChange, (TField)sender));
				switch(e.TypeOfChange)
				{
					case IFieldElementCoreChangeType.Name:
						this.OnPropertyChanged("FieldsAsString");
						break;
				}
			}
		}


		/// <summary>
		/// Callback method which updates the contents of this list with the passed in information. The contents passed in are going to replace the contents of this list, with the mimimal set of changes needed to achieve this.
		/// </summary>
		/// <param name="elementsToRemove">The elements to remove.</param>
		/// <param name="elementsToAdd">The elements to add.</param>
		private void UpdateContents(IEnumerable<TField> elementsToRemove, IEnumerable<TField> elementsToAdd)
		{
			// add first, to avoid list setting a fall-back field on a header, when the real fallback field isn't yet present (as it's to be added).
			foreach(TField elementToAdd in elementsToAdd)
			{
				this.Add(elementToAdd);
			}
			foreach(TField elementToRemove in elementsToRemove)
			{
				this.Remove(elementToRemove);
			}
		}
		
		
		/// <summary>
		/// Returns a string with all fields in the list seperated by commas
		/// </summary>
		/// <returns>the field names in string form</returns>
		private string GetFieldsAsString()
		{
			IEnumerable<string> fieldNames = this.OrderBy(f => f.Name).Select(f => f.Name);
			string toReturn = string.Join(", ", fieldNames.ToArray());
			if(toReturn.Length <= 0)
			{
				toReturn = "<empty>";
			}
			return toReturn;
		}
		#endregion

		#region Class Property Declarations/Definitions
		/// <summary>
		/// Called on deserialization before deserializing, and should be 'false' after deserializing. As long as it's true,
		/// this class is being deserialized. 
		/// </summary>
		protected bool Deserializing { get; set; }

		
		/// <summary>
		/// Gets a friendly string-format of all fields in the field list, seperated by commas
		/// </summary>
		public string FieldsAsString
		{
			get { return GetFieldsAsString(); }
		}


		/// <summary>
		/// Gets or sets the validator to use for name. Method is internal to have no modified values for fieldnames in this list if non-valid fieldnames are used in the validator.
		/// </summary>
		internal IValidator<string> NameValidatorToUse
		{
			get { return _nameValidatorToUse; }
			set { _nameValidatorToUse = value; }
		}
		#endregion
		#region Class Event Handlers
		/// <summary>
		/// Event handler which removes the sender as element from this list.
		/// </summary>
		/// <param name="sender">Field which has removed itself from the list.</param>
		/// <param name="e">Not used</param>
		void field_ElementRemoved(object sender, EventArgs e)
		{
			// this will remove the element from the list, while the object then indicates itself as removed (and no longer in the list)
			this.Remove((TField)sender);
		}
		#endregion
	}
}
