namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	///  MessageType enumeration
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// A normal (non error, non warning) message
		/// </summary>
		NormalMessage = 0,
		/// <summary>
		/// A warning message
		/// </summary>
		WarningMessage,
		/// <summary>
		/// An error message
		/// </summary>
		ErrorMessage
	};
}
