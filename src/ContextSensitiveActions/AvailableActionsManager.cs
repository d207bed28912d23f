using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.SystemRelated;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.ContextSensitiveActions
{
	/// <summary>
	/// Singleton to share one AvailableActionsManager class instance with all UI classes which would need it. UI classes can't access singletons
	/// and thus would use this singleton. 
	/// </summary>
	public static class AvailableActionsManagerSingleton
	{
		private static readonly Dictionary<Guid, AvailableActionsManager> _instancesPerId = new Dictionary<Guid, AvailableActionsManager>();
		private static readonly object _semaphore = new object();
		private static AvailableActionsManager _current = new AvailableActionsManager();
		
		/// <summary>
		/// Gets the AvailableActionsManager instance.
		/// </summary>
		/// <returns>AvailableActionsManager instance</returns>
		public static AvailableActionsManager GetInstance()
		{
			return _current;
		}

		internal static void SetCurrentState(Guid id)
		{
			lock(_semaphore)
			{
				AvailableActionsManager toUse = null;
				if(!_instancesPerId.TryGetValue(id, out toUse))
				{
					toUse = new AvailableActionsManager();
					_instancesPerId.Add(id, toUse);
				}

				_current = toUse;
			}
		}
	}
	

	/// <summary>
	/// Class for availabe actions manager. It manages a collection of all available actions and contains the currently active context sensitive state(s)
	/// which is used to determine which actions are active at certain moments. 
	/// </summary>
	public class AvailableActionsManager
	{
		#region Events
		/// <summary>
		/// Raised when the available actions change
		/// </summary>
		public event EventHandler AvailableActionsChanged;
		#endregion

		#region Class Member Declarations
		private List<AvailableAction> _allAvailableActions;
		private MultiValueDictionary<ContextSensitiveState, AvailableAction> _availableActionsPerContextSensitiveState;
		private HashSet<ContextSensitiveState> _activeContextSensitiveStates;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public AvailableActionsManager()
		{
			_activeContextSensitiveStates = new HashSet<ContextSensitiveState>();
			_allAvailableActions = new List<AvailableAction>();
			_availableActionsPerContextSensitiveState = new MultiValueDictionary<ContextSensitiveState, AvailableAction>();
		}
		
		
		/// <summary>
		/// Adds the passed in AvailableAction instance to the list of possible available actions. 
		/// </summary>
		/// <param name="toAdd">the available action to add</param>
		/// <param name="relatedStates">the related ContextSensitiveStates which active this availableaction</param>
		public void AddAvailableAction(AvailableAction toAdd, List<ContextSensitiveState> relatedStates)
		{
			foreach(var state in relatedStates)
			{
				_availableActionsPerContextSensitiveState.Add(state, toAdd);
			}
		}

		
		/// <summary>
		/// Resets the system to its initial state, by clearing all currently active context sensitive states. 
		/// </summary>
		public void Reset()
		{
			_activeContextSensitiveStates.Clear();
			this.AvailableActionsChanged.RaiseEvent(this);
		}

		
		/// <summary>
		/// Sets the state of the currently to use context sensitive state. This resets the active context sensitive states collection by removing all other
		/// context sensitive states. If fires AvailableActionsChanged event.
		/// </summary>
		/// <param name="toEnable">To enable.</param>
		public void SetCurrentContextSensitiveState(ContextSensitiveState toEnable)
		{
			this.SetCurrentContextSensitiveState(toEnable, false);
		}


		/// <summary>
		/// Sets the state of the currently to use context sensitive state. If append is true, toEnable is added to the active states collection,
		/// otherwise the current states collection is cleared and replaced with toEnable.
		/// </summary>
		/// <param name="toEnable">To enable.</param>
		public void SetCurrentContextSensitiveState(ContextSensitiveState toEnable, bool append)
		{
			// add it or clear and add it, so all previous ones are no longer available. 
			if(!_activeContextSensitiveStates.Contains(toEnable) || (!append && _activeContextSensitiveStates.Count > 1))
			{
				if(!append)
				{
					this._activeContextSensitiveStates.Clear();
				}
				_activeContextSensitiveStates.Add(toEnable);
				this.AvailableActionsChanged.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Removes the specified context senstive state from the active context sensitive states collection
		/// </summary>
		/// <param name="toRemove">context sensitive state to remove</param>
		public void LeaveCurrentContextSensitiveState(ContextSensitiveState toRemove)
		{
			if(_activeContextSensitiveStates.Contains(toRemove))
			{
				_activeContextSensitiveStates.Remove(toRemove);
				this.AvailableActionsChanged.RaiseEvent(this);
			}
		}

		#region Properties
		/// <summary>
		/// Gets the active available actions.
		/// </summary>
		/// <value>The active available actions.</value>
		public List<AvailableAction> ActiveAvailableActions
		{
			get
			{
				// gather all actions related to the active states. Ok, not really efficient but works.
				return _availableActionsPerContextSensitiveState.Where(kvp => _activeContextSensitiveStates.Contains(kvp.Key)).SelectMany(kvp => kvp.Value, (kvp, a) => a).Distinct().ToList();
			}
		}

		#endregion
	}
}
