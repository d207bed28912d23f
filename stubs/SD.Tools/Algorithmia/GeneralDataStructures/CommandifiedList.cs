// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// List with binding-list behaviour: changes are signalled through ListChanged and subclasses can act on additions and removals through
	/// the virtual OnAdding/OnRemoving/OnClearing hooks.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	public class CommandifiedList<T> : Collection<T>, IBindingList
	{
		#region Events
		/// <summary>
		/// Raised when the list has changed.
		/// </summary>
		public event ListChangedEventHandler ListChanged;
		/// <summary>
		/// Raised when an element has been removed from the list.
		/// </summary>
		public event EventHandler<CollectionElementRemovedEventArgs<T>> ElementRemoved;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public CommandifiedList()
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Adds a new element, created with the parameterless constructor of T, to the list and returns it.
		/// </summary>
		/// <exception cref="NotSupportedException">T has no public parameterless constructor.</exception>
		public virtual object AddNew()
		{
			if(!HasParameterlessConstructor())
			{
				throw new NotSupportedException("New elements can't be added: the element type has no public parameterless constructor.");
			}
			T toAdd = Activator.CreateInstance<T>();
			this.Add(toAdd);
			return toAdd;
		}


		/// <summary>
		/// Moves the element at currentIndex to newIndex. The element stays in the list, so no adding or removing hooks are called.
		/// </summary>
		/// <param name="currentIndex">The current index of the element.</param>
		/// <param name="newIndex">The index to move the element to.</param>
		public void MoveElement(int currentIndex, int newIndex)
		{
			if(currentIndex == newIndex)
			{
				return;
			}
			T toMove = this.Items[currentIndex];
			this.Items.RemoveAt(currentIndex);
			this.Items.Insert(newIndex, toMove);
			this.NotifyChange(ListChangedType.ItemMoved, currentIndex, newIndex);
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Signals the change passed in to ListChanged, with -1 as indexes.
		/// </summary>
		/// <param name="changeType">The type of the change.</param>
		protected void NotifyChange(ListChangedType changeType)
		{
			this.NotifyChange(changeType, -1, -1);
		}


		/// <summary>
		/// Signals the change passed in to ListChanged, unless SuppressEvents is set.
		/// </summary>
		/// <param name="changeType">The type of the change.</param>
		/// <param name="oldIndex">The old index, if relevant for the change type.</param>
		/// <param name="newIndex">The new index, if relevant for the change type.</param>
		protected virtual void NotifyChange(ListChangedType changeType, int oldIndex, int newIndex)
		{
			if(!this.SuppressEvents && (this.ListChanged != null))
			{
				this.ListChanged(this, new ListChangedEventArgs(changeType, newIndex, oldIndex));
			}
		}


		/// <summary>
		/// Called before the item is added to the list.
		/// </summary>
		/// <param name="item">The item to add.</param>
		protected virtual void OnAddingItem(T item)
		{
		}


		/// <summary>
		/// Called after the item has been added to the list.
		/// </summary>
		/// <param name="item">The added item.</param>
		protected virtual void OnAddingItemComplete(T item)
		{
		}


		/// <summary>
		/// Called before the item is removed from the list.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		protected virtual void OnRemovingItem(T item)
		{
		}


		/// <summary>
		/// Called after the item has been removed from the list.
		/// </summary>
		/// <param name="item">The removed item.</param>
		protected virtual void OnRemovingItemComplete(T item)
		{
		}


		/// <summary>
		/// Called before the list is cleared.
		/// </summary>
		protected virtual void OnClearing()
		{
		}


		/// <summary>
		/// Called after the list has been cleared.
		/// </summary>
		protected virtual void OnClearingComplete()
		{
		}


		/// <summary>
		/// Inserts the item at the index passed in, calling the adding hooks around it.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			this.OnAddingItem(item);
			base.InsertItem(index, item);
			this.OnAddingItemComplete(item);
			this.NotifyChange(ListChangedType.ItemAdded, -1, index);
		}


		/// <summary>
		/// Removes the item at the index passed in, calling the removing hooks around it, and raises ElementRemoved.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			T item = this[index];
			this.OnRemovingItem(item);
			base.RemoveItem(index);
			this.OnRemovingItemComplete(item);
			this.NotifyChange(ListChangedType.ItemDeleted, index, index);
			this.RaiseElementRemoved(item);
		}


		/// <summary>
		/// Replaces the item at the index passed in: the old item is removed and the new item added, with the hooks of both.
		/// </summary>
		protected override void SetItem(int index, T item)
		{
			T oldItem = this[index];
			this.OnRemovingItem(oldItem);
			this.OnAddingItem(item);
			base.SetItem(index, item);
			this.OnRemovingItemComplete(oldItem);
			this.OnAddingItemComplete(item);
			this.NotifyChange(ListChangedType.ItemChanged, index, index);
			this.RaiseElementRemoved(oldItem);
		}


		/// <summary>
		/// Clears the list, calling the clearing hooks around it.
		/// </summary>
		protected override void ClearItems()
		{
			this.OnClearing();
			base.ClearItems();
			this.OnClearingComplete();
			this.NotifyChange(ListChangedType.Reset, -1, -1);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Determines whether T can be created with a public parameterless constructor.
		/// </summary>
		private static bool HasParameterlessConstructor()
		{
			return !typeof(T).IsAbstract && (typeof(T).IsValueType || (typeof(T).GetConstructor(Type.EmptyTypes) != null));
		}


		/// <summary>
		/// Raises ElementRemoved for the item passed in, unless SuppressEvents is set.
		/// </summary>
		private void RaiseElementRemoved(T item)
		{
			if(!this.SuppressEvents)
			{
				this.ElementRemoved.RaiseEvent(this, new CollectionElementRemovedEventArgs<T>(item));
			}
		}
		#endregion

		#region IBindingList members without sorting and searching support
		bool IBindingList.SupportsChangeNotification { get { return true; } }
		bool IBindingList.SupportsSearching { get { return false; } }
		bool IBindingList.SupportsSorting { get { return false; } }
		bool IBindingList.IsSorted { get { return false; } }
		PropertyDescriptor IBindingList.SortProperty { get { return null; } }
		ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
		void IBindingList.AddIndex(PropertyDescriptor property) { }
		void IBindingList.RemoveIndex(PropertyDescriptor property) { }
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
		void IBindingList.RemoveSort() { throw new NotSupportedException(); }
		int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets whether ListChanged and ElementRemoved are not raised.
		/// </summary>
		public bool SuppressEvents { get; set; }


		/// <summary>
		/// Gets whether AddNew can add elements: true if T has a public parameterless constructor.
		/// </summary>
		public virtual bool AllowNew
		{
			get { return HasParameterlessConstructor(); }
		}


		/// <summary>
		/// Gets whether the elements can be edited. Default: true.
		/// </summary>
		public virtual bool AllowEdit
		{
			get { return true; }
		}


		/// <summary>
		/// Gets whether elements can be removed. Default: true.
		/// </summary>
		public virtual bool AllowRemove
		{
			get { return true; }
		}
		#endregion
	}
}
