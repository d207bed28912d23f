using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.WorkBroker
{
	/// <summary>
	/// Class which is used as a prepared task dispatcher from the UI to the application core. It collects objects of type
	/// WorkItemBase, prepared by the UI, which need to be done in the application core, in the same order,
	/// though tasks which can be merged are merged. A task which is a singleton (like the task for name construction:
	/// it is dispatched each time the names need to be updated if a setting changes) is merged and the original task is
	/// removed. All other tasks have an associated execute-once semantics and are executed in order.
	/// 
	/// Warning: This class is not threadsafe.
	/// </summary>
	public class WorkCollector
	{
		#region Class Member Declarations
		private Queue<WorkItemBase> _collectedWork;
		private Dictionary<Type, WorkItemBase> _workItemSingletonPerType;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public WorkCollector()
		{
			_collectedWork = new Queue<WorkItemBase>();
			_workItemSingletonPerType = new Dictionary<Type, WorkItemBase>();
		}


		/// <summary>
		/// Adds a new work item to the queue of work items to perform. If the work item is a singleton item (like
		/// a compiler request) and an item of the same type is already in the collection, this one is merged into
		/// that one and no new work is collected.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		public void AddWork(WorkItemBase toAdd)
		{
			if(toAdd == null)
			{
				return;
			}

			if(toAdd.IsSingleton)
			{
				WorkItemBase existingItem = _workItemSingletonPerType.GetValue(toAdd.GetType());
				if(existingItem != null)
				{
					existingItem.Merge(toAdd);
					return;
				}
				else
				{
					_workItemSingletonPerType.Add(toAdd.GetType(), toAdd);
				}
			}

			// enqueue the item, either it's not a singleton or it's not in the system yet
			_collectedWork.Enqueue(toAdd);
		}


		/// <summary>
		/// Performs the work queued up. 
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		public void PerformWork(Project currentProject)
		{
			if(this._collectedWork.Count <= 0)
			{
				return;
			}
			if(this.TaskProgressInitHandler == null)
			{
				throw new InvalidOperationException("No task progress handlers set");
			}

			this.TaskProgressInitHandler(this._collectedWork.Count);
			while(_collectedWork.Count > 0)
			{
				WorkItemBase toPerform = _collectedWork.Dequeue();
				if(toPerform.IsSingleton)
				{
					_workItemSingletonPerType.Remove(toPerform.GetType());
				}
				// set progress information
				toPerform.SubTaskProgressInitHandler = SubTaskProgressInitHandler;
				toPerform.SubTaskProgressTaskCompletedHandler = SubTaskProgressTaskCompletedHandler;
				toPerform.SubTaskProgressTaskStartHandler = SubTaskProgressTaskStartHandler;

				this.TaskProgressTaskStartHandler(toPerform.Description);
				toPerform.Do(currentProject);
				this.TaskProgressTaskCompletedHandler();
			}
		}


		/// <summary>
		/// Sets the callbacks into the set.
		/// </summary>
		/// <param name="callBacks">The call backs.</param>
		public void SetCallBacks(Dictionary<ProgressCallBack, object> callBacks)
		{
			this.TaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.TaskInit);
			this.TaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.TaskStart);
			this.TaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.TaskComplete);
			this.SubTaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.SubTaskInit);
			this.SubTaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.SubTaskStart);
			this.SubTaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.SubTaskComplete);
		}
		
		#region Class Property Declarations
		public Action<int> TaskProgressInitHandler { get; set;}
		public Action<string> TaskProgressTaskStartHandler { get; set;}
		public Action TaskProgressTaskCompletedHandler { get; set;}
		public Action<int> SubTaskProgressInitHandler{ get; set;}
		public Action<string> SubTaskProgressTaskStartHandler{ get; set;}
		public Action SubTaskProgressTaskCompletedHandler{ get; set;}
		
		
		/// <summary>
		/// Gets the number of tasks collected.
		/// </summary>
		public int Count
		{
			get { return this._collectedWork.Count; }
		}
		#endregion
	}
}
