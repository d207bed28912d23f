namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which implements the singleton pattern for the event re-dispatcher component.
	/// </summary>
	public class EventRedispatcherSingleton
	{
		private static readonly EventRedispatcher _instance = new EventRedispatcher();
		
		/// <summary>
		/// Gets the singleton instance of this <see cref="EventRedispatcher"/> controller
		/// </summary>
		/// <returns></returns>
		public static EventRedispatcher GetInstance()
		{
			return _instance;
		}
	}
}
