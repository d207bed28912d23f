using System;
using SD.EldeRia.Pro.Core.EventArguments;

namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for elements which report the additions, changes and removals of the elements they contain.
	/// </summary>
	public interface INotifyContainedElementAction
	{
		/// <summary>
		/// Raised when an element was added to this element or to an element contained in it.
		/// </summary>
		event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;
		/// <summary>
		/// Raised when an element contained in this element changed.
		/// </summary>
		event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;
		/// <summary>
		/// Raised when an element was removed from this element or from an element contained in it.
		/// </summary>
		event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;

		/// <summary>
		/// Gets the kind of this element, reported when this element itself is added, changed or removed.
		/// </summary>
		ContainedElementType TypeOfContainedElement { get; }
	}
}
