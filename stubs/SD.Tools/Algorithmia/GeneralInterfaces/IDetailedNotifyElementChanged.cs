// Replaces SD.Tools.Algorithmia (GeneralInterfaces): stand-in written from its callers.
using System;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.Tools.Algorithmia.GeneralInterfaces
{
	/// <summary>
	/// Interface for objects which signal in detail what kind of change they went through.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type.</typeparam>
	/// <typeparam name="TElement">The type of the element which changed.</typeparam>
	public interface IDetailedNotifyElementChanged<TChangeType, TElement>
	{
		/// <summary>
		/// Raised when the implementing object has been changed.
		/// </summary>
		event EventHandler<ElementChangedEventArgs<TChangeType, TElement>> DetailedElementChanged;
	}
}
