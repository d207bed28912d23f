using System;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.WorkBroker
{
	/// <summary>
	/// Work item which combines Action/Func calls into one item for executing via the WorkBroker. This work item is optimized for simple actions to
	/// be executed in background. 
	/// </summary>
	public class LambdaRunnerWorkItem : WorkItemBase
	{
		/// <summary>
		/// Performs work with the (abstract) data in this instance
		/// </summary>
		/// <param name="currentProject">Project which is currently loaded and is the scope of the work broker task to process this work item</param>
		public override void Do(Project currentProject)
		{
			if(currentProject == null || this.DoFunc == null)
			{
				return;
			}
			this.DoFunc(currentProject);
		}


		/// <summary>
		/// Gets or sets the delegate containing the code to execute
		/// </summary>
		public Action<Project> DoFunc { get; set; }
	}
}
