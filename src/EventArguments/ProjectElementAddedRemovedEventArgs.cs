using System;

namespace SD.EldeRia.Pro.ApplicationCore.EventArguments
{
	/// <summary>
	/// Encapsulates arguments for events raised when a project element is added or removed.
	/// </summary>
	[Serializable()]
	public class ProjectElementAddedRemovedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="involvedElement">The involved project element</param>
		/// <param name="addition">If true, the element was added, otherwise, the element was removed.</param>
		public ProjectElementAddedRemovedEventArgs(T involvedElement, bool addition)
		{
			this.InvolvedElement = involvedElement;
			this.Addition = addition;
		}


		/// <summary>
		/// gets or sets the involved element
		/// </summary>
		public T InvolvedElement { get; set; }

		/// <summary>
		/// gets or sets if the element was added. If false, the element was removed.
		/// </summary>
		public bool Addition { get; set; }
	}
}
