// Replaces SD.Tools.Algorithmia (GeneralInterfaces): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralInterfaces
{
	/// <summary>
	/// Interface for objects which signal that they have been removed.
	/// </summary>
	public interface INotifyAsRemoved
	{
		/// <summary>
		/// Raised when the implementing object has been removed.
		/// </summary>
		event EventHandler HasBeenRemoved;
	}
}
