using System;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.WorkBroker
{
	/// <summary>
	/// Base class for work items placed in the workbroker. 
	/// </summary>
	public abstract class WorkItemBase
	{
		#region Abstract methods impelemted in subclasses
		/// <summary>
		/// Performs work with the (abstract) data in this instance
		/// </summary>
		/// <param name="currentProject">Project which is currently loaded and is the scope of the work broker task to process this work item</param>
		public abstract void Do(Project currentProject);
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		protected WorkItemBase()
			: this(false)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="isSingleton">True if this instance will be used as a singleton object</param>
		protected WorkItemBase(bool isSingleton)
		{
			this.IsSingleton = isSingleton;
		}

		#region Public methods
		/// <summary>
		/// Merges the current data in this instance with the data stored in the toMerge instance. Should only be implemented by work items which are merge capable.
		/// By default, this method has no implementation.
		/// </summary>
		/// <param name="toMerge">To merge.</param>
		public virtual void Merge(WorkItemBase toMerge)
		{
		}
		#endregion

		/// <summary>
		/// Gets or sets the description of this unit of work.
		/// </summary>
		public string Description
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the SubTaskProgressInit delegate.
		/// </summary>
		public Action<int> SubTaskProgressInitHandler
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the SubTaskProgressTaskStart delegat
		/// </summary>
		public Action<string> SubTaskProgressTaskStartHandler
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the SubTaskProgressTaskCompleted delegate.
		/// </summary>
		public Action SubTaskProgressTaskCompletedHandler
		{
			get;
			set;
		}


		/// <summary>
		/// Indicates whether this instance of work items is a singleton implementation. If yes, all operations are merged into a resident instance of the work item 
		/// inside the work item queue.
		/// </summary>
		public bool IsSingleton
		{
			get;
			private set;
		}
	}
}
