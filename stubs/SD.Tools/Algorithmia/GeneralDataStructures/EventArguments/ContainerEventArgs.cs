// Replaces SD.Tools.Algorithmia (EventArguments): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments which carry a single value.
	/// </summary>
	/// <typeparam name="T">The type of the value.</typeparam>
	public class ContainerEventArgs<T> : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="value">The value to carry.</param>
		public ContainerEventArgs(T value)
		{
			this.Value = value;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the carried value.
		/// </summary>
		public T Value { get; private set; }
		#endregion
	}
}
