// Replaces SD.Tools.Algorithmia (GeneralInterfaces): stand-in written from its callers.
using System;

namespace SD.Tools.Algorithmia.GeneralInterfaces
{
	/// <summary>
	/// Interface for objects which signal that they have been changed.
	/// </summary>
	public interface INotifyAsChanged
	{
		/// <summary>
		/// Raised when the implementing object has been changed.
		/// </summary>
		event EventHandler HasBeenChanged;
	}
}
