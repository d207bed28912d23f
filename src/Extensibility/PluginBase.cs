using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// BaseClass for plugins.
	/// </summary>
	public abstract class PluginBase
	{
		#region Class Member Declarations
		private Hashtable _callBacks;
		#endregion

		#region Events
		
		/// <summary>
		/// Event which is raised when a result plugin wants to open a new dockable window. The window is expected to implement the IPluginWindow interface.
		/// </summary>
		public event System.EventHandler<PluginOpenWindowEventArgs> OpenWindow;

		/// <summary>
		/// Event which is raised when a result plugin wants to show the log viewer.
		/// </summary>
		public event System.EventHandler<PluginShowLogViewerEventArgs> ShowLogViewer;
		#endregion


		/// <summary>
		/// Ctor. Uses the Init() call to initialize class
		/// </summary>
		protected PluginBase()
		{
			InitClass();
		}

		
		/// <summary>
		/// Called by the PluginManager before new plugins are executed e.g. after a model update, so the plugins are called to 
		/// work with the new model and not the old model as it was present during a previous plugin execution. It's implemented
		/// so plugins don't have to perform model querying (like obtaining an entity definition) directly on the project, but can
		/// rely on their own local data (assigned by the pluginmanager to the plugin).
		/// <br/><br/>
		/// Will also re-init the local variables used by the plugins as they can't be trusted after a model update.
		/// </summary>
		public virtual void Reset()
		{
			InitClass();
		}


		/// <summary>
		/// Describe the plugin instance. Is called by the PluginManager when loading the plugin.
		/// </summary>
		/// <returns>An instance of PluginDescription with the description set to describe to plugin instance.</returns>
		public virtual PluginDescription Describe()
		{
			return new PluginDescription();
		}

		
		/// <summary>
		/// Return an instance of Control which will information in the PluginOptionsDialog to configure the plugin if applicable. If no configuration
		/// combo is applicable, it'll return a new un-initialzed instance of System.Windows.Forms.Control.
		/// </summary>
		/// <returns>Instance of Control with configuration options for the plugin</returns>
		public virtual System.Windows.Forms.Control GetConfigurationControl()
		{
			return new System.Windows.Forms.Control();
		}
		
		
		/// <summary>
		/// Execute the plugin. Will be called by a PluginManager instance after it has called all pre-plugin phase events. Should be overrided by the 
		/// plugin which does the actual processing.
		/// </summary>
		public virtual void Execute()
		{
		}

		
		/// <summary>
		/// Called by a PluginManager before it calls Execute(). Can be implemented by a plugin to handle specific cases e.g. a result plugin which
		/// is being called after a refresh but only if microsoft access is the target database. Returns true if the plugin can continue. Called before each
		/// call to Execute after a model update.
		/// </summary>
		/// <returns>
		/// true if the 'round of plugin calls' should continue, false if it should stop immediately. 
		/// </returns>
		public virtual bool BeforeExecute()
		{
			return true;
		}


		/// <summary>
		/// Returns the description of this plugin as a string.
		/// </summary>
		/// <returns>the string form of the plugin's description</returns>
		public override string ToString()
		{
			return Describe().ToString();
		}


		/// <summary>
		/// Gets the Project instance which is targeted by this plugin
		/// </summary>
		public Project ProjectToTarget
		{
			get;
			set;
		}

		
		/// <summary>
		/// Sets the callbacks reference of this class. Should be set by the SD.EldeRia.Pro.ApplicationCore.Extensibility.PluginManager class only.
		/// </summary>
		public Hashtable Callbacks
		{
			set
			{
				_callBacks = value;
			}
		}


		/// <summary>
		/// The application configuration as instance of SD.EldeRia.Pro.ApplicationCore.Configuration.ApplicationConfiguration. Assigned by the PluginManager. If not available, it's
		/// set to null
		/// </summary>
		public ApplicationConfiguration ConfigurationSettings
		{
			get;
			set;
		}


		/// <summary>
		/// The user configuration as instance of SD.EldeRia.Pro.ApplicationCore.Configuration.UserConfiguration, assigned by the PluginManager. If not available, it's set to null
		/// </summary>
		public UserConfiguration Preferences
		{
			get;
			set;
		}


		/// <summary>
		/// FullPathPluginFolder property. Gets or sets the full path of the plugin root folder assigned by the PluginManager.
		/// </summary>
		public string FullPathPluginRootFolder
		{
			get;
			set;
		}


		/// <summary>
		/// Entities list containing entity definitions of the entities selected for the plugin execution, could target all entities as well.
		/// Only available when PluginType is DatabaseDependent.
		/// </summary>
		public List<EntityDefinition> Entities
		{
			get;
			set;
		}


		/// <summary>
		/// TypedLists list containing typedlist definitions selected for the plugin execution.
		/// </summary>
		public List<TypedListDefinition> TypedLists
		{
			get;
			set;
		}


		/// <summary>
		/// TypedViews list containing typedview definitions selected for the plugin execution.
		/// </summary>
		public List<TypedViewDefinition> TypedViews
		{
			get;
			set;
		}


		/// <summary>
		/// SPCalls list containing SP call definitions selected for the plugin execution.
		/// </summary>
		public List<SPCallDefinition> SPCalls
		{
			get;
			set;
		}


		/// <summary>
		/// TvfCalls list containing Tvf call definitions selected for the plugin execution.
		/// </summary>
		public List<TvfCallDefinition> TvfCalls
		{
			get;
			set;
		}


		/// <summary>
		/// ValueType list containing value type definitions selected for the plugin execution.
		/// </summary>
		public List<ValueTypeDefinition> ValueTypes
		{
			get;
			set;
		}
		
		
		/// <summary>
		/// TargetValue property. This is the value of the 'singular' model element which is targeted by the plugin, for instance an entity for an Entity specific
		/// plugin. If not SingleAndMultiElementPlugin or a descendant of that type, the value set will be ignored. The value should be cast to the right type.
		/// Is assigned by the PluginManager for singular/dedicated elements plugins only. For database wide plugins, this is always null.
		/// </summary>
		public Object TargetValue
		{
			get;
			set;
		}
		
		
		/// <summary>
		/// ExecutionResult property. This property should be used to set the execution result of the plugin execution, if applicable. It's get-only, so plugins
		/// can read the result of other plugin executions. It'll be cleared by a call to Reset() prior a new model update. The execution result object's type is dependent
		/// on the type of plugin.
		/// </summary>
		public object ExecutionResult
		{
			get;
			protected set;
		}

		
		/// <summary>
		/// Called by Open[..]Window methods to open a managed dock window to show, adjust or verify data coming from the plugin.
		/// </summary>
		/// <param name="formToOpen">The form to open in a dockable window. Should implement IPluginWindow. If not, an ArgumentException is thrown</param>
		protected void OpenDockedWindow(Form formToOpen)
		{
			if(!(formToOpen is IPluginWindow))
			{
				throw new ArgumentException("formToOpen doesn't implement IPluginWindow", "formToOpen");
			}
			OpenWindow.RaiseEvent(this, new PluginOpenWindowEventArgs(formToOpen));
		}



		/// <summary>
		/// Called by plugins which open diagram windows with logviewer instances in them. This method will open the logviewer dockable window
		/// for the provided log node tree. 
		/// </summary>
		/// <param name="toView">the loglist to show in the logviewer</param>
		/// <param name="description">the 'description' of the logged data</param>
		/// <param name="caption">the 'caption' (defines what was logged)</param>
		/// <param name="title">the title of the tab page which will be used to show the logviewer.</param>
		/// <param name="showChangesTextBox">if set to true, a separate panel with the changes in the log is shown</param>
		protected void OpenLogViewerWindow(LogNode toView, string description, string caption, string title, bool showChangesTextBox)
		{
			if(ShowLogViewer != null)
			{
				if(showChangesTextBox)
				{
					ShowLogViewer(this, new PluginShowLogViewerEventArgs(toView, description, caption, title, LogViewerContext.CustomWithChanges));
				}
				else
				{
					ShowLogViewer(this, new PluginShowLogViewerEventArgs(toView, description, caption, title, LogViewerContext.Custom));
				}
			}
		}


		/// <summary>
		/// Outputs an application output line.
		/// </summary>
		/// <param name="lineToLog">The line to log.</param>
		/// <param name="source">The source.</param>
		protected void LogLineToApplicationOutput(string lineToLog, string source)
		{
			this.LogLineToApplicationOutput(lineToLog, source, true, true);
		}


		/// <summary>
		/// Outputs an application output line.
		/// </summary>
		/// <param name="lineToLog">The line to log.</param>
		/// <param name="source">The source.</param>
		/// <param name="appendNewLine">if set to <c>true</c> a newline sequence will appended after this line.</param>
		protected void LogLineToApplicationOutput(string lineToLog, string source, bool appendNewLine)
		{
			this.LogLineToApplicationOutput(lineToLog, source, true, appendNewLine);
		}


		/// <summary>
		/// Outputs an application output line.
		/// </summary>
		/// <param name="lineToLog">The line to log.</param>
		/// <param name="source">The source.</param>
		/// <param name="appendNewLine">if set to <c>true</c> a newline sequence will appended after this line.</param>
		/// <param name="isVerboseMessage">if set to <c>true</c>, the message is a verbose message. The outputwindow will filter verbose and normal messages.</param>
		protected virtual void LogLineToApplicationOutput(string lineToLog, string source, bool isVerboseMessage, bool appendNewLine)
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.ApplicationOutput))
			{
				LogLineInApplicationOutputCallBack applOutputCallBack = (LogLineInApplicationOutputCallBack)_callBacks[ProgressCallBack.ApplicationOutput];
				applOutputCallBack(lineToLog, source, isVerboseMessage, appendNewLine);
			}
		}

		
		/// <summary>
		/// Reports a number of tasks to complete to the ProgressForm. Call this first.
		/// </summary>
		/// <param name="numberOfTasksToComplete">The number of tasks to complete.</param>
		protected void ProgressTaskInit(int numberOfTasksToComplete)
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.TaskInit))
			{
				Action<int> numbCallBack = (Action<int>)_callBacks[ProgressCallBack.TaskInit];
				numbCallBack(numberOfTasksToComplete);
			}
		}


		/// <summary>
		/// Reports a tasks start to the ProgressForm.
		/// </summary>
		/// <param name="taskDescription">The task description.</param>
		protected void ProgressTaskStart(string taskDescription)
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.TaskStart))
			{
				Action<string> strCallBack = (Action<string>)_callBacks[ProgressCallBack.TaskStart];
				strCallBack(taskDescription);
			}
		}


		/// <summary>
		/// Reports a task is complete to the ProgressForm.
		/// </summary>
		protected void ProgressTaskComplete()
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.TaskComplete))
			{
				Action voidCallBack = (Action)_callBacks[ProgressCallBack.TaskComplete];
				voidCallBack();
			}
		}


		/// <summary>
		/// Reports the number of subtasks to complete to the ProgressForm. Call this first.
		/// </summary>
		/// <param name="numberOfSubtasksToComplete">The number of subtasks to complete.</param>
		protected void ProgressSubtaskInit(int numberOfSubtasksToComplete)
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.SubTaskInit))
			{
				Action<int> numbCallBack = (Action<int>)_callBacks[ProgressCallBack.SubTaskInit];
				numbCallBack(numberOfSubtasksToComplete);
			}
		}


		/// <summary>
		/// Reports a subtasks start to the progress form.
		/// </summary>
		/// <param name="subTaskDescription">The subtask description.</param>
		protected void ProgressSubtaskStart(string subTaskDescription)
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.SubTaskStart))
			{
				Action<string> strCallBack = (Action<string>)_callBacks[ProgressCallBack.SubTaskStart];
				strCallBack(subTaskDescription);
			}
		}


		/// <summary>
		/// Reports a subtask is complete to the progress form.
		/// </summary>
		protected void ProgressSubtaskComplete()
		{
			if(_callBacks == null || _callBacks.Count <= 0)
			{
				return;
			}
			if(_callBacks.ContainsKey(ProgressCallBack.SubTaskComplete))
			{
				Action voidCallBack = (Action)_callBacks[ProgressCallBack.SubTaskComplete];
				voidCallBack();
			}
		}
		
		
		/// <summary>
		/// Create and log a correctable message
		/// </summary>
		/// <param name="error">if set to true, an ErrorMessage will be created and dispatched, otherwise a warning</param>
		/// <param name="warningID">The warning ID of the message</param>
		/// <param name="messageText">The message text to pass to a message instance</param>
		/// <param name="messageTextArgs">Variable argument list, can be used to supply argumetns for the messagetext format</param>
		protected void CreateAndDispatchCorrectableMessage(bool error, string warningID, string messageText, params string[] messageTextArgs)
		{
			MessageManagerSingleton.GetInstance().DispatchMessage(CreateCorrectableMessage(error, warningID, false, messageText,  messageTextArgs));
		}


		/// <summary>
		/// Create a correctable message
		/// </summary>
		/// <param name="error">if set to true, an ErrorMessage will be created and dispatched, otherwise a warning</param>
		/// <param name="warningID">The warning ID of the message</param>
		/// <param name="correctionsAreChoices">if set to true, the corrections of the message are choices</param>
		/// <param name="messageText">The message text to pass to a message instance</param>
		/// <param name="messageTextArgs">Variable argument list, can be used to supply argumetns for the messagetext format</param>
		/// <returns></returns>
		protected CorrectableMessage CreateCorrectableMessage(bool error, string warningID, bool correctionsAreChoices, string messageText, params string[] messageTextArgs)
		{
			if(error)
			{
				return new ErrorMessage(MessageSourceConstants.ProjectValidation, correctionsAreChoices, messageText,  messageTextArgs);
			}
			else
			{
				return new WarningMessage(MessageSourceConstants.ProjectValidation, warningID, correctionsAreChoices, messageText,  messageTextArgs);
			}

		}
		

		/// <summary>
		/// Create and log a normal (e.g. info) message
		/// </summary>
		/// <param name="messageText">The message text to pass to a message instance</param>
		/// <param name="messageTextArgs">Variable argument list, can be used to supply argumetns for the messagetext format</param>
		protected void CreateAndDispatchNormalMessage(string messageText, params string[] messageTextArgs)
		{
			MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectValidation, messageText, messageTextArgs);
		}


		/// <summary>
		/// Dispatches a correctable message
		/// </summary>
		/// <param name="toDispatch">To dispatch.</param>
		protected void DispatchCorrectableMessage(CorrectableMessage toDispatch)
		{
			if(toDispatch==null)
			{
				return;
			}
			MessageManagerSingleton.GetInstance().DispatchMessage(toDispatch);
		}


		/// <summary>
		/// Inits all localclass variables
		/// </summary>
		private void InitClass()
		{
			// initialize all collections which hold entity models
			Entities = new List<EntityDefinition>();
			TypedLists = new List<TypedListDefinition>();
			TypedViews = new List<TypedViewDefinition>();
			SPCalls = new List<SPCallDefinition>();
			ValueTypes = new List<ValueTypeDefinition>();
			TvfCalls = new List<TvfCallDefinition>();
			
			TargetValue = null;
			ExecutionResult = null;
		}
	}
}
