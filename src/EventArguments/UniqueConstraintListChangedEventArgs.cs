using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;

namespace SD.EldeRia.Pro.ApplicationCore.EventArguments
{
	/// <summary>
	/// Encapsulates arguments for the UniqueConstraintListChanged event.
	/// </summary>
	[Serializable()]
	public class UniqueConstraintListChangedEventArgs : EventArgs
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="involvedUniqueConstraint">The unique constraint involved</param>
		public UniqueConstraintListChangedEventArgs(UniqueConstraint involvedUniqueConstraint)
		{
			this.InvolvedUniqueConstraint = involvedUniqueConstraint;
		}


		/// <summary>
		/// gets or sets the involved unique constraint
		/// </summary>
		public UniqueConstraint InvolvedUniqueConstraint { get; set; }
	}
}
