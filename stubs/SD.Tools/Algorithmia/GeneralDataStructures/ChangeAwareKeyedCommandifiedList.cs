// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// KeyedCommandifiedList which forwards the detailed change events of its elements as DetailedElementInListChanged.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TChangeType">The type of the change type of the elements' change events.</typeparam>
	public class ChangeAwareKeyedCommandifiedList<T, TKey, TChangeType> : KeyedCommandifiedList<T, TKey>
		where T : IDetailedNotifyElementChanged<TChangeType, T>
	{
		#region Events
		/// <summary>
		/// Raised when an element in this list has changed.
		/// </summary>
		public event EventHandler<ElementInListChangedEventArgs<TChangeType, T>> DetailedElementInListChanged;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="keyProducerFunc">The function which produces the key of an element.</param>
		/// <param name="keyPropertyName">The name of the element's property the key is read from.</param>
		public ChangeAwareKeyedCommandifiedList(Func<T, TKey> keyProducerFunc, string keyPropertyName)
			: base(keyProducerFunc, keyPropertyName)
		{
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Subscribes to the change event of the item to add.
		/// </summary>
		protected override void OnAddingItem(T item)
		{
			if(item != null)
			{
				item.DetailedElementChanged += this.Element_DetailedElementChanged;
			}
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Unsubscribes from the change event of the item to remove.
		/// </summary>
		protected override void OnRemovingItem(T item)
		{
			if(item != null)
			{
				item.DetailedElementChanged -= this.Element_DetailedElementChanged;
			}
			base.OnRemovingItem(item);
		}


		/// <summary>
		/// Unsubscribes from the change events of all items.
		/// </summary>
		protected override void OnClearing()
		{
			foreach(T item in this)
			{
				if(item != null)
				{
					item.DetailedElementChanged -= this.Element_DetailedElementChanged;
				}
			}
			base.OnClearing();
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Forwards the change of an element as DetailedElementInListChanged.
		/// </summary>
		private void Element_DetailedElementChanged(object sender, ElementChangedEventArgs<TChangeType, T> e)
		{
			this.DetailedElementInListChanged.RaiseEvent(this, new ElementInListChangedEventArgs<TChangeType, T>(e.TypeOfChange, e.InvolvedElement));
		}
		#endregion
	}
}
