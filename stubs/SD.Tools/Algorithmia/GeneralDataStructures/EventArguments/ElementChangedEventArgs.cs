// Replaces SD.Tools.Algorithmia (EventArguments): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments for the event that an element has been changed.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type.</typeparam>
	/// <typeparam name="TElement">The type of the element.</typeparam>
	public class ElementChangedEventArgs<TChangeType, TElement> : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="involvedElement">The element which changed.</param>
		public ElementChangedEventArgs(TChangeType typeOfChange, TElement involvedElement)
		{
			this.TypeOfChange = typeOfChange;
			this.InvolvedElement = involvedElement;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the type of change.
		/// </summary>
		public TChangeType TypeOfChange { get; private set; }
		/// <summary>
		/// Gets the element which changed.
		/// </summary>
		public TElement InvolvedElement { get; private set; }
		#endregion
	}
}
