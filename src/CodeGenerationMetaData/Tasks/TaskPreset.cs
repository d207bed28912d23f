using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Class which represent a task scheduled in a preset.
	/// </summary>
	public class TaskPreset : TaskGroupPresetElement
	{
		private readonly Dictionary<string, string> _parameters;

		/// <summary>
		/// CTor
		/// </summary>
		public TaskPreset() : base(TaskGroupElementType.Task)
		{
			_parameters = new Dictionary<string, string>();
			this.ElementSelectionRuleToUse = new ElementSelectionRule();
		}

		/// <summary>
		/// Gets the parameters to use with this task.
		/// </summary>
		public Dictionary<string, string> Parameters
		{
			get
			{
				return _parameters;
			}
		}



		/// <summary>
		/// Gets the element selection rule to use with this task instance.
		/// </summary>
		public ElementSelectionRule ElementSelectionRuleToUse
		{
			get;
			private set;
		}
	}
}
