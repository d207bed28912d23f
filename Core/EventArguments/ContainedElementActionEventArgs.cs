using System;

namespace SD.EldeRia.Pro.Core.EventArguments
{
	/// <summary>
	/// Event arguments of an action (add, change, remove) on an element contained in another element.
	/// </summary>
	public class ContainedElementActionEventArgs : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfContainedElement">The kind of the element acted upon.</param>
		/// <param name="relatedEventArgs">The event arguments of the action on the element, e.g. the change event arguments.</param>
		public ContainedElementActionEventArgs(ContainedElementType typeOfContainedElement, EventArgs relatedEventArgs)
		{
			this.TypeOfContainedElement = typeOfContainedElement;
			this.RelatedEventArgs = relatedEventArgs;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the ID of the driver of the meta-data the element belongs to.
		/// </summary>
		public string DriverID { get; set; }
		/// <summary>
		/// Gets the kind of the element acted upon.
		/// </summary>
		public ContainedElementType TypeOfContainedElement { get; private set; }
		/// <summary>
		/// Gets the event arguments of the action on the element.
		/// </summary>
		public EventArgs RelatedEventArgs { get; private set; }
		#endregion
	}
}
