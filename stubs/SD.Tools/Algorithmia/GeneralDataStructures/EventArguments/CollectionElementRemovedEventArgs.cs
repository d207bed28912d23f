// Replaces SD.Tools.Algorithmia (EventArguments): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments for the event that an element has been removed from a collection.
	/// </summary>
	/// <typeparam name="T">The type of the element.</typeparam>
	public class CollectionElementRemovedEventArgs<T> : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="involvedElement">The removed element.</param>
		public CollectionElementRemovedEventArgs(T involvedElement)
		{
			this.InvolvedElement = involvedElement;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the removed element.
		/// </summary>
		public T InvolvedElement { get; private set; }
		#endregion
	}
}
