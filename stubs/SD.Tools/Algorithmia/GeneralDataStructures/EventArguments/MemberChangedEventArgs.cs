// Replaces SD.Tools.Algorithmia (EventArguments): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralDataStructures.EventArguments
{
	/// <summary>
	/// Event arguments for the event that the value of a member has been changed.
	/// </summary>
	/// <typeparam name="TChangeType">The type of the change type.</typeparam>
	/// <typeparam name="TValue">The type of the member value.</typeparam>
	public class MemberChangedEventArgs<TChangeType, TValue> : EventArgs
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="originalValue">The value before the change.</param>
		/// <param name="newValue">The value after the change.</param>
		public MemberChangedEventArgs(TChangeType typeOfChange, TValue originalValue, TValue newValue)
		{
			this.TypeOfChange = typeOfChange;
			this.OriginalValue = originalValue;
			this.NewValue = newValue;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the type of change.
		/// </summary>
		public TChangeType TypeOfChange { get; private set; }
		/// <summary>
		/// Gets the value before the change.
		/// </summary>
		public TValue OriginalValue { get; private set; }
		/// <summary>
		/// Gets the value after the change.
		/// </summary>
		public TValue NewValue { get; private set; }
		#endregion
	}
}
