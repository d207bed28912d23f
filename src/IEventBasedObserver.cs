namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Object which observes others through their events.
	/// </summary>
	public interface IEventBasedObserver
	{
		/// <summary>Binds the event handlers.</summary>
		void BindEvents();
		/// <summary>Unbinds the event handlers.</summary>
		void UnbindEvents();
	}
}
