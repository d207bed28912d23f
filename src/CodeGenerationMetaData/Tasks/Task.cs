/*
 * Describes one code-generation task: the performer assembly and class to load, named parameters,
 * and an optional element selection rule. LoadTaskPerformerAssembly must run before
 * PerformElement, because execution needs the loaded Performer. When the task runs it narrows the
 * generator's element sets if the rule is enabled, calls the performer with or without the
 * parameters, restores the sets, and returns the performer's result. Changes to parameters or to
 * the selection rule are passed on to OnChanged, and presets fill in values through
 * ApplyParametersOnTask and SetElementValuesFromTaskPreset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Task group element specialization for a single task.
	/// </summary>
	public class Task : TaskGroupElement, ITask
	{
		#region Class Member Declarations
		/// <summary>
		/// Keyed by parameter name; the same key is used to match preset values in
		/// ApplyParametersOnTask and cloned parameters in CloneMembers.
		/// </summary>
		private readonly Dictionary<string, TaskParameter> _parameters;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public Task() : base(TaskGroupElementType.Task)
		{
			_parameters = new Dictionary<string, TaskParameter>();
			this.AssemblyFilename = string.Empty;
			this.TaskPerformerClass = string.Empty;
            this.ElementSelectionRuleToUse = new ElementSelectionRule();
			// Subscribed once here because the rule instance is never replaced, only overwritten
			// through CopyValues.
			this.ElementSelectionRuleToUse.HasBeenChanged += ElementSelectionRule_HasBeenChanged;
		}



		#region Class Property Definitions

		/// <summary>
		/// The assembly filename of the task performer to use
		/// </summary>
		public string AssemblyFilename { get; set; }


		/// <summary>
		/// Gets or sets the task performer class.
		/// </summary>
		/// <value>The task performer class.</value>
		public string TaskPerformerClass { get; set; }


		/// <summary>
		/// Gets a reference to the dictionary which contains all the parameters
		/// </summary>
		public Dictionary<string, TaskParameter> Parameters
		{
			get { return _parameters; }
		}


		/// <summary>
		/// Gets the performer instance
		/// </summary>
		public ITaskPerformer Performer { get; set; }

		/// <summary>
		/// The element selection rule to use for this task. Optional, can be disabled.
		/// </summary>
		public ElementSelectionRule ElementSelectionRuleToUse { get; private set; }
		#endregion


		/// <summary>
		/// Executes the task. Is called by the containing generator only, and not intended to be called by the
		/// user itself
		/// </summary>
		/// <param name="executingGenerator">The generator instance which called this method</param>
		/// <param name="parentNode">The parent node, either the root node or a node from a task group, adding children here</param>
		/// <returns>
		/// true if execution succeeded, false otherwise
		/// </returns>
		protected override bool PerformElement(IGenerator executingGenerator, LogNode parentNode)
		{
			// A null Performer also results when the named class isn't found in the loaded
			// assembly, since Assembly.CreateInstance then returns null.
			if(this.Performer==null)
			{
				throw new Exceptions.GeneratorAbortException("No performer is specified for this task. Aborting generator.", this);
			}

			// set the element sets if applicable
			if(this.ElementSelectionRuleToUse.IsEnabled)
			{
				// The current sets are saved before the rule narrows them, so the pop after the
				// perform gives later tasks the full sets again.
				executingGenerator.PushElementSets();
				executingGenerator.ApplyElementSelectionRule(this.ElementSelectionRuleToUse);
			}

		    this.ElementLogNode = new LogNode("Task: "+NameToUseForLogging, LogNodeType.GroupNode | LogNodeType.Task);
			parentNode.Nodes.Add(Guid.NewGuid().ToString(), this.ElementLogNode);
	
			// pass along logline handler
			this.Performer.LogLineHandlerToUse = this.LogLineHandler;			
			LogLine("Executing task.", NameToUseForLogging);
			LogLine("Using class '"+this.TaskPerformerClass+"' in assembly '"+this.AssemblyFilename+"'.", NameToUseForLogging, true);
			// use the performance method with the parameters dictionary, as we got those already stored
			if(_parameters.Count <= 0)
			{
				this.Performer.Perform(executingGenerator, this);
			}
			else
			{
				this.Performer.Perform(executingGenerator, this, _parameters);
			}
			if(this.ElementSelectionRuleToUse.IsEnabled)
			{
				// Matches the push above; the IsEnabled check must give the same answer both
				// times, or the stacks get out of step.
				executingGenerator.PopElementSets();
			}
			LogLine("Execution task done.", Name);

			// Success depends only on what the performer reports after its run.
			return Performer.PerformResult;
		}


		/// <summary>
		/// Subscribes to parameter events
		/// </summary>
		internal void SubscribeToParameterEvents()
		{
			// Parameters put straight into the Parameters dictionary raise no change until this is
			// called, as CloneMembers does after filling a clone.
			foreach(TaskParameter parameter in _parameters.Values)
			{
				parameter.HasBeenChanged += OnParameterChanged;
			}
		}


		/// <summary>
		/// Loads the task performer assembly referenced with AssemblyFilename, and the type defined with TaskPerformerClass
		/// </summary>
		/// <param name="fullTaskPerformersPath">The full task performers path.</param>
		/// <param name="additionalTaskPerformersPath">The additional task performers path. The name of this path is relative to the project path, so prepended before loading
		/// the assembly, if specified.</param>
		/// <remarks>Called before execution</remarks>
		public void LoadTaskPerformerAssembly(string fullTaskPerformersPath, string additionalTaskPerformersPath)
		{
			// The main performers root wins. The additional folder is tried only when no file
			// exists there, and the fallback is loaded without its own existence check.
			string taskPerformerPathFilename = Path.Combine(fullTaskPerformersPath, AssemblyFilename);
			if(!File.Exists(taskPerformerPathFilename))
			{
				taskPerformerPathFilename = Path.Combine(additionalTaskPerformersPath, AssemblyFilename);
			}
			// Assembly.LoadFrom throws when the file can't be loaded, so a missing assembly fails
			// here rather than later at execution.
			Assembly assembly = Assembly.LoadFrom(taskPerformerPathFilename);
			// The cast throws InvalidCastException when the class exists but doesn't implement
			// ITaskPerformer.
			this.Performer = (ITaskPerformer)assembly.CreateInstance(TaskPerformerClass);
		}


		/// <summary>
		/// Applies the settings of this instance to the clone specified
		/// </summary>
		/// <param name="clone">The clone.</param>
		protected override void CloneMembers(object clone)
		{
			var targetTask = (Task)clone;
			base.CloneMembers(clone);
			targetTask.AssemblyFilename = this.AssemblyFilename;
			targetTask.TaskPerformerClass = this.TaskPerformerClass;
			// The clone shares the original's performer instance rather than loading a new one.
			targetTask.Performer = this.Performer;
			foreach(var p in _parameters.Values)
			{
				var clonedValue = p.Clone();
				// Parameters are cloned one by one, so changing a cloned parameter doesn't affect
				// the original task.
				targetTask.Parameters.Add(clonedValue.Name, clonedValue);
			}
			// Subscription happens after all parameters are added, so filling the clone raises no
			// change events.
			targetTask.SubscribeToParameterEvents();
		}


		/// <summary>
		/// Initializes a task with the values of the task element presetElement.
		/// </summary>
		/// <param name="presetElement">The preset element.</param>
		internal void ApplyParametersOnTask(TaskPreset presetElement)
		{
			this.DisplayName = presetElement.DisplayName;
			this.IsEnabled = presetElement.IsEnabled;
			this.RequiresCleanCache = presetElement.RequiresClearCache;
			this.ForSpecificDatabase = presetElement.ForSpecificDatabase;
			this.PerformRuleToUse.CopyValues(presetElement.PerformRuleToUse);

			// for parameters, setting the value internally only (not raising the event, as we're cloning)
			foreach(KeyValuePair<string, string> pair in presetElement.Parameters)
			{
				// Only parameters this task already defines take a preset value; preset keys the
				// task doesn't know are ignored.
				if(this.Parameters.ContainsKey(pair.Key))
				{
					// SetValueInternal sets the value without the parameter change event, so
					// loading a preset doesn't mark the task as changed through its parameters.
					this.Parameters[pair.Key].SetValueInternal(pair.Value);
				}
			}
		}

		/// <summary>
		/// Sets values from the taskPreset instance specified to this instance.
		/// </summary>
		/// <param name="taskPreset">The task preset.</param>
		internal void SetElementValuesFromTaskPreset(TaskPreset taskPreset)
		{
			ApplyParametersOnTask(taskPreset);
			// Applies the shared settings first, then the selection rule, which
			// ApplyParametersOnTask leaves untouched.
			this.ElementSelectionRuleToUse.CopyValues(taskPreset.ElementSelectionRuleToUse);
		}


		/// <summary>
		/// Clones this instance and returns it as a new instance
		/// </summary>
		/// <returns>
		/// clone of this task group element
		/// </returns>
		public override TaskGroupElement Clone()
		{
			var clone = new Task();
			CloneMembers(clone);
			return clone;
		}

		#region Event handlers

		/// <summary>
		/// Called when a parameter of this task instance has changed
		/// </summary>
		private void OnParameterChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		/// <summary>
		/// Selection rule edits count as task changes, so the containing group and any run queue
		/// see them too.
		/// </summary>
		private void ElementSelectionRule_HasBeenChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		#endregion
	}
}
