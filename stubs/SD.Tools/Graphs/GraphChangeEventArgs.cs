// Replaces SD.Tools.Algorithmia (Graphs): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.Graphs
{
	/// <summary>
	/// Event arguments of the change events of a graph: the vertex or edge which is added or removed.
	/// </summary>
	/// <typeparam name="T">The type of the element involved, a vertex or an edge.</typeparam>
	public class GraphChangeEventArgs<T> : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="involvedElement">The element which is added or removed.</param>
		public GraphChangeEventArgs(T involvedElement)
		{
			this.InvolvedElement = involvedElement;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the element which is added or removed.
		/// </summary>
		public T InvolvedElement { get; private set; }
		#endregion
	}
}
