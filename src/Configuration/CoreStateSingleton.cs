using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Class which maintains the core state instances per id and the current core state.
	/// </summary>
	public static class CoreStateSingleton
	{
		private static readonly Dictionary<Guid, CoreState> _instancesPerId;
		private static readonly object _semaphore;
		private static CoreState _current;

		/// <summary>
		/// Static CTor
		/// </summary>
		static CoreStateSingleton()
		{
			_instancesPerId = new Dictionary<Guid, CoreState>();
			_semaphore = new object();
			_current = new CoreState();
		}
		

		/// <summary>
		/// Gets the current core state instance.
		/// </summary>
		/// <returns>an instance of the CoreState class which is the current core state</returns>
		[DebuggerHidden]
		public static CoreState GetInstance()
		{
			return _current;
		}


		/// <summary>
		/// Sets the current CoreState to the CoreState identified by argument id. If no CoreState object is available for this
		/// id, a new one is created. 
		/// </summary>
		/// <param name="id">Id.</param>
		internal static void SetCurrentState(Guid id)
		{
			CoreState cs = null;
			lock(_semaphore)
			{
				cs = null;
				if(!_instancesPerId.TryGetValue(id, out cs))
				{
					cs = new CoreState(id);
					_instancesPerId.Add(id, cs);
				}
				_current = cs;
			}
		}
	}
}
