/*
 * Keeps one message manager per state ID and tracks which one is current, so each state has its
 * own messages and ignored warning IDs. A manager is created lazily the first time its ID is set
 * current and is kept from then on, so switching back to an ID restores that same manager. Until
 * the first switch, GetInstance returns a manager that belongs to no ID.
 */
using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Singleton class which holds the current MessageManager instance (singleton).
	/// </summary>
    public static class MessageManagerSingleton
    {
        #region Class Member Declarations
        /// <summary>
        /// List of instances per ID
        /// </summary>
        private static readonly Dictionary<Guid, MessageManager> _instancesPerId = new Dictionary<Guid, MessageManager>();
        private static readonly object _semaphore = new object();
        private static MessageManager _current = new MessageManager();
        #endregion


        #region GetInstance and SetCurrentState method
        /// <summary>
        /// Gets the current instance of the message manager.
        /// </summary>
        /// <returns>the message manager instance which is currently set as current.</returns>
        public static MessageManager GetInstance()
        {
            return _current;
        }


		/// <summary>
		/// Sets the current state to the one represented by the ID specified.
		/// </summary>
		/// <param name="id">The id.</param>
		internal static void SetCurrentState(Guid id)
		{
			MessageManager toReturn;
			lock(_semaphore)
			{
				toReturn = null;
				if(!_instancesPerId.TryGetValue(id, out toReturn))
				{
					// no state for this ID yet, create one, bind to ID, set as current and return.
                    toReturn = new MessageManager();
					// Lookup, creation and the switch of current happen under one lock, so two
					// calls with the same new ID create only one manager for it.
					_instancesPerId.Add(id, toReturn);
				}
				// set to current
				_current = toReturn;
			}
		}
        #endregion
    }
}
