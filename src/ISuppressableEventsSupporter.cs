namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Interface which should be implemented on objects which support suppressing events
	/// </summary>
	internal interface ISuppressableEventsSupporter
	{
		/// <summary>
		/// Gets or sets whether events for this object should be suppressed
		/// </summary>
		bool SuppressEvents { get; set; }
	}
}
