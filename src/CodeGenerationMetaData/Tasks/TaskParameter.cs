using System;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// REpresents a parameter for a task.
	/// </summary>
	public class TaskParameter : INotifyAsChanged
	{
		#region Class Events
		/// <summary>
		/// Event which is raised when a property has been changed.
		/// </summary>
		public event EventHandler HasBeenChanged;
		#endregion

		#region Class Member Declarations
		private string _value;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public TaskParameter()
		{
			this.Name = string.Empty;
			_value = string.Empty;
			this.IsOptional = true;
			this.Description = string.Empty;
			this.ValueType = TaskParameterValueType.String;
			this.IsChanged = false;
		}

		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the type of the value of this parameter.
		/// </summary>
		public TaskParameterValueType ValueType
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the description of this parameter.
		/// </summary>
		public string Description
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the name of this parameter.
		/// </summary>
		public string Name
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the value of this parameter. Setting a different value raises the changed event.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				string oldValue = _value;
				_value = value;
				if(oldValue != value)
				{
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this parameter is optional. True if optional, otherwise false.
		/// </summary>
		public bool IsOptional
		{
			get;
			set;
		}


		/// <summary>
		/// Gets a value indicating whether this instance is changed since the last save.
		/// </summary>
		public bool IsChanged
		{
			get;
			internal set;
		}
		#endregion


		/// <summary>
		/// Raises the changed event and sets IsChanged to true;
		/// </summary>
		protected virtual void OnChanged()
		{
			this.IsChanged = true;
			HasBeenChanged.RaiseEvent(this);
		}


		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public TaskParameter Clone()
		{
			TaskParameter toReturn = new TaskParameter() { Name = this.Name, Description = this.Description, IsOptional = this.IsOptional, ValueType = this.ValueType };
			toReturn.SetValueInternal(_value);
			return toReturn;
		}


		/// <summary>
		/// Alters the value on this instance without raising events
		/// </summary>
		/// <param name="newValue">The new value.</param>
		internal void SetValueInternal(string newValue)
		{
			_value = newValue;
		}
	}
}
