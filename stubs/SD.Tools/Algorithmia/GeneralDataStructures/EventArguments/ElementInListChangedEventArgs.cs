// Replaces SD.Tools.Algorithmia (EventArguments): stand-in written from its callers.
namespace SD.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments for the event that an element in a list has been changed.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type.</typeparam>
	/// <typeparam name="TElement">The type of the element.</typeparam>
	public class ElementInListChangedEventArgs<TChangeType, TElement> : ElementChangedEventArgs<TChangeType, TElement>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="involvedElement">The element which changed.</param>
		public ElementInListChangedEventArgs(TChangeType typeOfChange, TElement involvedElement)
			: base(typeOfChange, involvedElement)
		{
		}
		#endregion
	}
}
