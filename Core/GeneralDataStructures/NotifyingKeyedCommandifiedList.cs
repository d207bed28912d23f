using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core.EventArguments;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// Keyed commandified list which reports the additions, removals and changes of its elements, and of the elements contained in them,
	/// through ContainedElementAdded, ContainedElementRemoved and ContainedElementChanged.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TChangeType">The type of the change type of the elements' change events.</typeparam>
	public class NotifyingKeyedCommandifiedList<T, TKey, TChangeType> : ChangeAwareKeyedCommandifiedList<T, TKey, TChangeType>
		where T : IDetailedNotifyElementChanged<TChangeType, T>, INotifyContainedElementAction
	{
		#region Class Member Declarations
		private List<T> _elementsBeingCleared;
		#endregion

		#region Events
		/// <summary>
		/// Raised when an element was added to this list or to an element in this list.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;
		/// <summary>
		/// Raised when an element in this list, or an element contained in it, changed.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;
		/// <summary>
		/// Raised when an element was removed from this list or from an element in this list.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="keyProducerFunc">The function which produces the key of an element.</param>
		/// <param name="keyPropertyName">The name of the element's property the key is read from.</param>
		public NotifyingKeyedCommandifiedList(Func<T, TKey> keyProducerFunc, string keyPropertyName)
			: base(keyProducerFunc, keyPropertyName)
		{
			this.DetailedElementInListChanged += this.List_DetailedElementInListChanged;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Subscribes to the contained-element events of the item added and reports the addition.
		/// </summary>
		protected override void OnAddingItemComplete(T item)
		{
			base.OnAddingItemComplete(item);
			this.BindContainedElementEvents(item);
			this.RaiseListEvent(this.ContainedElementAdded, item, new ContainerEventArgs<T>(item));
		}


		/// <summary>
		/// Unsubscribes from the contained-element events of the item removed and reports the removal.
		/// </summary>
		protected override void OnRemovingItemComplete(T item)
		{
			base.OnRemovingItemComplete(item);
			this.UnbindContainedElementEvents(item);
			this.RaiseListEvent(this.ContainedElementRemoved, item, new ContainerEventArgs<T>(item));
		}


		/// <summary>
		/// Unsubscribes from the contained-element events of all items.
		/// </summary>
		protected override void OnClearing()
		{
			_elementsBeingCleared = this.ToList();
			_elementsBeingCleared.ForEach(this.UnbindContainedElementEvents);
			base.OnClearing();
		}


		/// <summary>
		/// Reports the removal of all items cleared.
		/// </summary>
		protected override void OnClearingComplete()
		{
			base.OnClearingComplete();
			foreach(T item in _elementsBeingCleared)
			{
				this.RaiseListEvent(this.ContainedElementRemoved, item, new ContainerEventArgs<T>(item));
			}
			_elementsBeingCleared = null;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Raises the event specified for the item specified, unless events are suppressed.
		/// </summary>
		private void RaiseListEvent(EventHandler<ContainedElementActionEventArgs> handler, T item, EventArgs relatedEventArgs)
		{
			if(!this.SuppressEvents && (item != null))
			{
				handler.RaiseEvent(this, new ContainedElementActionEventArgs(item.TypeOfContainedElement, relatedEventArgs));
			}
		}


		/// <summary>
		/// Subscribes to the contained-element events of the item specified.
		/// </summary>
		private void BindContainedElementEvents(T item)
		{
			if(item != null)
			{
				item.ContainedElementAdded += this.Element_ContainedElementAdded;
				item.ContainedElementChanged += this.Element_ContainedElementChanged;
				item.ContainedElementRemoved += this.Element_ContainedElementRemoved;
			}
		}


		/// <summary>
		/// Unsubscribes from the contained-element events of the item specified.
		/// </summary>
		private void UnbindContainedElementEvents(T item)
		{
			if(item != null)
			{
				item.ContainedElementAdded -= this.Element_ContainedElementAdded;
				item.ContainedElementChanged -= this.Element_ContainedElementChanged;
				item.ContainedElementRemoved -= this.Element_ContainedElementRemoved;
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Reports the change of an element in this list.
		/// </summary>
		private void List_DetailedElementInListChanged(object sender, ElementInListChangedEventArgs<TChangeType, T> e)
		{
			this.RaiseListEvent(this.ContainedElementChanged, e.InvolvedElement, new ElementChangedEventArgs<TChangeType, T>(e.TypeOfChange, e.InvolvedElement));
		}


		/// <summary>
		/// Passes on the addition reported by an element in this list.
		/// </summary>
		private void Element_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementAdded.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Passes on the change reported by an element in this list.
		/// </summary>
		private void Element_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementChanged.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Passes on the removal reported by an element in this list.
		/// </summary>
		private void Element_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementRemoved.RaiseEvent(sender, e);
		}
		#endregion
	}
}
