// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// A pair of two values which can be changed.
	/// </summary>
	/// <typeparam name="T1">The type of the first value.</typeparam>
	/// <typeparam name="T2">The type of the second value.</typeparam>
	[Serializable]
	public class Pair<T1, T2>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public Pair()
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		public Pair(T1 value1, T2 value2)
		{
			this.Value1 = value1;
			this.Value2 = value2;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the first value.
		/// </summary>
		public T1 Value1 { get; set; }
		/// <summary>
		/// Gets or sets the second value.
		/// </summary>
		public T2 Value2 { get; set; }
		#endregion
	}
}
