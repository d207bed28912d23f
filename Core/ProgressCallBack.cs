namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// The keys of the progress callbacks the host passes in to report progress and output.
	/// </summary>
	public enum ProgressCallBack
	{
		/// <summary>Action&lt;int&gt;: the number of tasks to complete.</summary>
		TaskInit,
		/// <summary>Action&lt;string&gt;: a task starts.</summary>
		TaskStart,
		/// <summary>Action: a task completed.</summary>
		TaskComplete,
		/// <summary>Action&lt;int&gt;: the number of sub tasks to complete.</summary>
		SubTaskInit,
		/// <summary>Action&lt;string&gt;: a sub task starts.</summary>
		SubTaskStart,
		/// <summary>Action: a sub task completed.</summary>
		SubTaskComplete,
		/// <summary>The callback which logs a line in the application output.</summary>
		ApplicationOutput
	}
}
