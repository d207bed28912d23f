using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// TaskGroupElement is a base class for a task or a taskgroup. 
	/// </summary>
	public abstract class TaskGroupElement : ITaskGroupElement, ISupportedAspectsInfo, INotifyAsChanged
	{
		#region Class Member Declarations
		private string _displayName;
		private List<string> _supportedPlatforms;
		private List<string> _supportedTemplateGroups;
		private List<string> _supportedFrameworks;
		private readonly List<string> _dependencies;
		private bool _requiresCleanCache;
		private bool _isEnabled;
		private readonly TaskGroupElementType _type;
		private string _forSpecificDatabase;
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// CTor
		/// </summary>
		protected TaskGroupElement()
			: this(TaskGroupElementType.Task)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="type">The task type.</param>
		protected TaskGroupElement(TaskGroupElementType type)
		{
			_supportedPlatforms = new List<string>();
			_supportedTemplateGroups = new List<string>();
			_dependencies = new List<string>();
			_supportedFrameworks = new List<string>();
			Name = string.Empty;
			Description = string.Empty;
			_requiresCleanCache = false;
			LogLineHandler = null;
			_type = type;
			ElementLogNode = null;
			_isEnabled = true;
			IsChanged = false;
			_displayName = string.Empty;
			ContainingGroup = null;
			IsOptional = false;
			ForSpecificDatabase = string.Empty;
			PerformRuleToUse = new PerformRule();
			PerformRuleToUse.HasBeenChanged += PerformRuleToUse_HasBeenChanged;
		}
		#endregion

		#region Events
		/// <summary>
		/// Notification event raised when this object has been changed. Used by parent objects
		/// </summary>
		public event EventHandler HasBeenChanged;
		#endregion


		/// <summary>
		/// Compares the elements in the member SupportedAspectsInfo against the filter in the parameters (platform name, templateGroup name and framework name). If it returns true, this taskgroupelement
		/// supports the filter combination provided. Uses equals (case sensitive!) because it's assumed the casing uses the casing of the distinct items obtained from everywhere, which is used to build the filter params
		/// passed into this method. 
		/// </summary>
		/// <param name="platformName">The name of the platform to filter on.</param>
		/// <param name="templateGroupName">The template group name to filter on.</param>
		/// <param name="frameworkName">The name of the framework to filter on.</param>
		/// <returns>true if all three filter values are supported, false otherwise</returns>
		internal bool MatchesFilter(string platformName, string templateGroupName, string frameworkName)
		{
			return (_supportedPlatforms.Contains(platformName) &&
					_supportedTemplateGroups.Contains(templateGroupName) &&
					_supportedFrameworks.Contains(frameworkName));
		}


		/// <summary>
		/// Called when this element has changed. 
		/// </summary>
		protected virtual void OnChanged()
		{
			IsChanged = true;
			if(HasBeenChanged != null)
			{
				HasBeenChanged(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Copies the members of this very instance into the specified clone. Used by the Clone() implementations of deriving classes to correctly clone 
		/// nested hierarchies in a class hierarchy.
		/// </summary>
		/// <param name="clone">The clone to copy the members into.</param>
		protected virtual void CloneMembers(object clone)
		{
			TaskGroupElement tgClone = (TaskGroupElement)clone;
			tgClone.Name = Name;
			tgClone.Description = Description;
			tgClone.RequiresCleanCache = _requiresCleanCache;
			tgClone.DisplayName = _displayName;
			foreach(string platformName in _supportedPlatforms)
			{
				tgClone.SupportedPlatforms.Add(platformName);
			}
			foreach(string templateGroupName in _supportedTemplateGroups)
			{
				tgClone.SupportedTemplateGroups.Add(templateGroupName);
			}
			foreach(string frameworkName in _supportedFrameworks)
			{
				tgClone.SupportedFrameworks.Add(frameworkName);
			}
			tgClone.IsOptional = IsOptional;
			tgClone.ForSpecificDatabase = ForSpecificDatabase;
			tgClone.RequiresCleanCache = RequiresCleanCache;
			tgClone.Dependencies.AddRange(_dependencies);
		}


		/// <summary>
		/// Performs this element, using the generator object provided. Deriving classes are required to implement PerformElement. 
		/// If IsEnabled is false, the element isn't performed.
		/// </summary>
		/// <param name="executingGenerator">The generator to use for generation.</param>
		/// <param name="parentNode">Log node which is used as a parent for a log node for this executing element</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool Perform(IGenerator executingGenerator, LogNode parentNode)
		{
			if(!IsEnabled)
			{
				return true;
			}
			if(!PerformRuleToUse.Evaluate(executingGenerator.ProjectDefinition))
			{
				// perform rule resolved to false, skip execution.
				parentNode.Nodes.Add(Guid.NewGuid().ToString(), new LogNode(string.Format("TaskGroupElement '{0}' was skipped because its Perform Rule resolved to false.", NameToUseForLogging), LogNodeType.WarningDescription));
				LogLine("Execution was skipped because Perform Rule of element resolved to false.", NameToUseForLogging, false, true);
				return true;
			}

			string originalDriverID = executingGenerator.DriverID;
			bool returnValue = true;
			foreach(string driverID in GetListOfDriverIDsToProcess(executingGenerator))
			{
				executingGenerator.DriverID = driverID;
				// if we have to clean the cache, do so.
				if(RequiresCleanCache)
				{
					executingGenerator.TaskCache.Clear();
				}

				returnValue &= PerformElement(executingGenerator, parentNode);
			}
			executingGenerator.DriverID = originalDriverID;
			return returnValue;
		}


		/// <summary>
		/// Actually encapsulates the code to perform this element. When this method is called, the element is enabled, the dependencies are met. 
		/// </summary>
		/// <param name="executingGenerator">The generator to use for generation.</param>
		/// <param name="parentNode">Log node which is used as a parent for a log node for this executing element</param>
		/// <returns>true if succeeded, false otherwise</returns>
		protected abstract bool PerformElement(IGenerator executingGenerator, LogNode parentNode);


		/// <summary>
		/// This method clones this very instance fully, that is, all members, endpoints, child elements.
		/// </summary>
		/// <returns> a fully cloned instance with the same type as this very instance, i.e. if ClassA.Clone() is called, a ClassA object is returned. 
		/// The returned object shouldn't reference any of its members with the member with this very instance.</returns>
		public abstract TaskGroupElement Clone();


		/// <summary>
		/// Creates the description for ForSpecificDatabase property.
		/// </summary>
		/// <param name="propertyValue">The property value.</param>
		/// <returns></returns>
		public static string CreateDescriptionForForSpecificDatabaseProperty(string propertyValue)
		{
			if(propertyValue == null)
			{
				return string.Empty;
			}

			string toReturn = propertyValue;
			switch(propertyValue)
			{
				case "":
				case "Once":
					toReturn = "Not specified (task/taskgroup will run once)";
					break;
				case "All":
					toReturn = "All (task/taskgroup will run once for each database in the project)";
					break;
				default:
					DatabaseDriverConfiguration driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(propertyValue);
					if(driverConfiguration != null)
					{
						toReturn = driverConfiguration.ShortName;
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Logs the line, it uses the LogLineHandler member to do that.
		/// </summary>
		/// <param name="lineToLog">The line to log.</param>
		/// <param name="source">The source of the message.</param>
		/// <param name="isVerboseMessage">a verbose message, will be ignored when EldeRia Pro is used as a library.</param>
		/// <param name="appendNewLine">If set to <c>true</c> will ensure the line is appended with an EOL</param>
		protected void LogLine(string lineToLog, string source, bool isVerboseMessage = false, bool appendNewLine = true)
		{
			if(LogLineHandler != null)
			{
				LogLineHandler(lineToLog, source, isVerboseMessage, appendNewLine);
			}
		}


		/// <summary>
		/// Gets the list of driver IDs which represent the databases to generated code for, based on ForSpecificDatabase
		/// </summary>
		/// <param name="executingGenerator">The executing generator.</param>
		/// <returns></returns>
		protected internal List<string> GetListOfDriverIDsToProcess(IGenerator executingGenerator)
		{
			List<string> toReturn = new List<string>();
			if(executingGenerator == null || executingGenerator.ProjectDefinition == null)
			{
				return toReturn;
			}

			IEnumerable<string> driverIDsOfSourceProject = executingGenerator.ProjectDefinition.GetAllDriverIDsOfDatabasesWithMetaDataInProject();
			if(string.IsNullOrEmpty(ForSpecificDatabase) || ForSpecificDatabase == "Once")
			{
				// run it once. If no driver id was previously set, get the first driver which has metadata in the project.
				if(string.IsNullOrEmpty(executingGenerator.DriverID))
				{
					string firstDriverID = driverIDsOfSourceProject.FirstOrDefault();
					if(!string.IsNullOrEmpty(firstDriverID))
					{
						toReturn.Add(firstDriverID);
					}
				}
				else
				{
					toReturn.Add(executingGenerator.DriverID);
				}
			}
			else
			{
				if(ForSpecificDatabase.ToLowerInvariant() == "all")
				{
					toReturn.AddRange(driverIDsOfSourceProject.Where(s => !string.IsNullOrEmpty(s)));
				}
				else
				{
					if(driverIDsOfSourceProject.Contains(ForSpecificDatabase))
					{
						toReturn.Add(ForSpecificDatabase);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Handles the HasBeenChanged event of the PerformRuleToUse control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void PerformRuleToUse_HasBeenChanged(object sender, EventArgs e)
		{
			OnChanged();
		}


		#region Class Property Definitions
		/// <summary>
		/// Gets a value indicating whether the ContainerForcedEnableFlagState is true
		/// </summary>
		[XmlSaveIgnore]
		public bool ContainerForcedEnableFlagState
		{
			get
			{
				if(ContainingGroup == null)
				{
					return IsEnabled;
				}
				else
				{
					return ContainingGroup.ContainerForcedEnableFlagState && ContainingGroup.IsEnabled;
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance has been changed.
		/// </summary>
		[XmlSaveIgnore]
		public bool IsChanged { get; set; }


		/// <summary>
		/// Gets or sets the value indicating wheter this taskgroup element (a task or taskgroup) is optional.
		/// </summary>
		public bool IsOptional { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether this task is enabled or not.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				bool oldValue = _isEnabled;
				_isEnabled = value;
				if(oldValue != value)
				{
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets the type.
		/// </summary>
		public TaskGroupElementType Type
		{
			get { return _type; }
		}


		/// <summary>
		/// Delegate property definition: used by parent objects to pass in a log line handler so logging proceeds. See LogLineInApplicationOutputCallBack definition for more
		/// information.
		/// </summary>
		[XmlSaveIgnore]
		public LogLineInApplicationOutputCallBack LogLineHandler { get; set; }


		/// <summary>
		/// Gets or sets the name. Names have to be unique within a container task group
		/// </summary>
		public string Name { get; set; }


		/// <summary>
		/// Gets or sets the supported platforms. This collection can be empty. 
		/// </summary>
		public List<string> SupportedPlatforms
		{
			get { return _supportedPlatforms; }
			internal set { _supportedPlatforms = new List<string>(value); }
		}


		/// <summary>
		/// Gets the supported template groups. This collection can be empty.
		/// </summary>
		public List<string> SupportedTemplateGroups
		{
			get { return _supportedTemplateGroups; }
			internal set { _supportedTemplateGroups = new List<string>(value); }
		}


		/// <summary>
		/// Gets the supported frameworks. This collection can be empty.
		/// </summary>
		public List<string> SupportedFrameworks
		{
			get { return _supportedFrameworks; }
			internal set { _supportedFrameworks = new List<string>(value); }
		}


		/// <summary>
		/// Gets the dependencies. Dependencies are names of other elements which need to be executed successfully before this element will execute.
		/// The dependencies are used by the parent TaskGroup which is containing this element.
		/// </summary>
		public List<string> Dependencies
		{
			get { return _dependencies; }
		}


		/// <summary>
		/// Gets or sets a value indicating whether the cache should be clean at beginning of the element's execution.
		/// The default value is false.
		/// </summary>
		public bool RequiresCleanCache
		{
			get { return _requiresCleanCache; }
			set
			{
				bool oldValue = _requiresCleanCache;
				_requiresCleanCache = value;
				if(oldValue != value)
				{
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public string Description { get; set; }


		/// <summary>
		/// Gets or sets the element log node. This one is the parent for the node which logs the element's name and if it succeeded. Use this log node as
		/// the parent in Perform(). Is used by the user interface to show the log for this element only. Will be null until a generation process starts.
		/// </summary>
		[XmlSaveIgnore]
		public LogNode ElementLogNode { get; set; }


		/// <summary>
		/// Gets or sets the display name. If not set, Name is returned.
		/// </summary>
		public virtual string DisplayName
		{
			get { return _displayName.Length <= 0 ? Name : _displayName; }
			set
			{
				var oldValue = _displayName;
				_displayName = value;
				if(_displayName != oldValue)
				{
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the containing group.
		/// </summary>
		[XmlSaveIgnore]
		public TaskGroup ContainingGroup { get; set; }


		/// <summary>
		/// Gets the name to use for logging. A name for logging is always constructed of the DisplayName + Name to avoid ambiguity.
		/// </summary>
		public string NameToUseForLogging
		{
			get
			{
				string toreturn = DisplayName;
				if(DisplayName != Name)
				{
					toreturn = string.Format("{0} ({1})", DisplayName, Name);
				}
				return toreturn;
			}
		}


		/// <summary>
		/// Gets or sets the name of the database driver to perform this element for. One of the following values is possible:
		/// - empty: element will perform once.
		/// - All: element will perform for all databases in the project, on all DBs it is supported on.
		/// - DriverID: element will run once for the database with this driver ID, if supported. 
		/// </summary>
		public string ForSpecificDatabase
		{
			get { return _forSpecificDatabase; }
			set
			{
				var oldValue = _forSpecificDatabase;
				_forSpecificDatabase = value;
				if(_forSpecificDatabase != oldValue)
				{
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets the perform rule to use to see if this element should be executed or not.
		/// </summary>
		public PerformRule PerformRuleToUse { get; private set; }
		#endregion
	}
}
