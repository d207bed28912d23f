/*
 * Holds an ordered tree of code-generation tasks and nested task groups, and runs it against a
 * generator. Elements are kept both in execution order and in a by-name lookup; Insert and Remove
 * keep the two in step, set each child's containing group and subscribe to its change event so any
 * change in the tree surfaces as this group's OnChanged. Before a run, FilterContents prunes
 * elements that don't match the chosen platform, template group and framework, and
 * LoadTaskPerformerAssemblies loads every task's performer. PerformElement then pushes this
 * group's extra destination folder and root namespace onto the generator, runs the children in
 * order, and always pops those values again.
 */
namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
	using SD.EldeRia.Pro.Core;
	using SD.EldeRia.Pro.Core.Xml;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using SD.Tools.BCLExtensions.SystemRelated;

	/// <summary>
	/// Task group element specialization for a task group. A task group contains other task group elements. 
	/// </summary>
	public class TaskGroup : TaskGroupElement, ITaskGroup, IEnumerable<TaskGroupElement>
	{
		#region Class Member Declarations
		/// <summary>
		/// Execution order of the contained elements; PerformElement, GetNumberOfTasks and the
		/// enumerators all walk this list front to back.
		/// </summary>
		private readonly List<TaskGroupElement> _contents;
		/// <summary>
		/// Name lookup over the same elements as _contents; one name can map to several elements,
		/// and the pair (name, instance) is what Insert and Remove use to detect membership.
		/// </summary>
		private readonly MultiValueDictionary<string, TaskGroupElement> _contentsByName;
		private string _additionalRootNamespace;
		private string _additionalDestinationFolder;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public TaskGroup() : base(TaskGroupElementType.TaskGroup)
		{
			_contents = new List<TaskGroupElement>();	
			_contentsByName = new MultiValueDictionary<string, TaskGroupElement>();
			_additionalDestinationFolder = string.Empty;
			_additionalRootNamespace = string.Empty;
		}


		#region Class Property Definitions

		/// <summary>
		/// Gets and sets the additional root namespace
		/// </summary>
		public string AdditionalRootNamespace
		{
			get { return _additionalRootNamespace; }
			set
			{
				// Only a real change raises OnChanged, so setting the same value twice doesn't
				// mark the tree as changed.
				if(_additionalRootNamespace!=value)
				{
					_additionalRootNamespace = value;
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets the full additional root namespace. All additional root namespaces in the 
		/// parent hierarchy of this element and the additional root namespace of this element
		/// are joined using '.' to represent a full root namespace.
		/// </summary>
		public static string GetFullAdditionalRootNamespace(TaskGroup toExamine)
		{
			// Recursion stops above the root group; the empty result here is what lets the root's
			// own namespace come back unprefixed.
			if(toExamine == null)
			{
				return string.Empty;
			}
			// Builds the parent chain's namespace first, so segments run from the root down.
			// Example: root 'A', middle group with no namespace, this group 'B' gives 'A', then
			// 'A', then 'A.B'.
			string toReturn = GetFullAdditionalRootNamespace(toExamine.ContainingGroup);
			if(toReturn.Length > 0)
			{
				// An empty namespace on this level is skipped rather than producing a doubled dot.
				return toExamine.AdditionalRootNamespace.Length > 0 ? string.Format("{0}.{1}", toReturn, toExamine.AdditionalRootNamespace) : toReturn;
			}
			return toExamine.AdditionalRootNamespace;
		}


		/// <summary>
		/// Gets and sets the additional destination folder
		/// </summary>
		public string AdditionalDestinationFolder
		{
			get { return _additionalDestinationFolder; }
			set 
			{
				string valueToSet = value;
				// Rooted paths are dropped silently: the field keeps its old value and no change
				// is raised, because PerformElement combines this value with the generator's
				// current destination folder.
				if(Path.IsPathRooted(valueToSet))
				{
					// value can't be a full path, not allowed. Use a relative path. Skip this value.
					return;
				}
				if(_additionalDestinationFolder!=valueToSet)
				{
					_additionalDestinationFolder = valueToSet;
					OnChanged();
				}
			}
		}


		/// <summary>
		/// Gets the full additional destination folder. All additional destination folders in the
		/// parent hierarchy (and the additional destination folders of this element) are joined
		/// using Path.Combine to represent a full destination folder.
		/// </summary>
		public static string GetFullAdditionalDestinationFolder(TaskGroup toExamine)
		{
			if(toExamine == null)
			{
				return string.Empty;
			}
			// Same root-first recursion as the namespace version. Example: root 'Out', child with
			// no folder, grandchild 'Sub' gives 'Out', 'Out', then 'Out' combined with 'Sub' by
			// Path.Combine.
			string toReturn = GetFullAdditionalDestinationFolder(toExamine.ContainingGroup);
			if(toReturn.Length > 0)
			{
				return toExamine.AdditionalDestinationFolder.Length > 0 ? Path.Combine(toReturn, toExamine.AdditionalDestinationFolder) : toReturn;
			}
			return toExamine.AdditionalDestinationFolder;
		}


		/// <summary>
		/// Indexer
		/// </summary>
		ITaskGroupElement ITaskGroup.this[int index]
		{
			get { return this[index]; }
		}


		/// <summary>
		/// Indexer
		/// </summary>
		public TaskGroupElement this[int index]
		{
			get { return _contents[index]; }
			set
			{
				// Drops the name-map entry of the element being replaced so the lookup doesn't
				// keep a name that is no longer in the list.
				if(_contents.Count > index)
				{
					_contentsByName.Remove(_contents[index].Name, _contents[index]);
					_contents[index].HasBeenChanged -= OnContainedElementChanged;
					_contents[index].ContainingGroup = null;
				}
				_contents[index] = value;
				value.ContainingGroup = this;
				_contentsByName.Add(value.Name, value);
				value.HasBeenChanged += OnContainedElementChanged;
			}
		}


		/// <summary>
		/// Gets the number of task items containd in this group
		/// </summary>
		public int Count
		{
			get { return _contents.Count; }
		}

		#endregion


		/// <summary>
		/// Removes all elements which don't match the filter. These are removed, including sub elements in contained groups.
		/// </summary>
		/// <param name="platformName">Name of the supported platform to verify.</param>
		/// <param name="templateGroupName">Name of the supported template group to verify.</param>
		/// <param name="frameworkName">Name of the supported framework to verify.</param>
		public void FilterContents(string platformName, string templateGroupName, string frameworkName)
		{
			var toRemoveList = new List<TaskGroupElement>();

			// Removals are collected first and done after the loop, because Remove changes
			// _contents and a List can't be changed while a foreach is walking it.
			foreach(TaskGroupElement element in _contents)
			{
				if(!element.MatchesFilter(platformName, templateGroupName, frameworkName))
				{
					toRemoveList.Add(element);
					continue;
				}
				
				// Only groups that passed the filter are descended into; a removed group takes its
				// whole subtree with it.
				if(element.Type==TaskGroupElementType.TaskGroup)
				{
					((TaskGroup)element).FilterContents(platformName, templateGroupName, frameworkName);
				}
			}

			// now proces to remove list
			foreach(TaskGroupElement elementToRemove in toRemoveList)
			{
				// Remove also clears the element's containing group and unsubscribes its change
				// event.
				Remove(elementToRemove);
			}
		}


		#region Public methods

		/// <summary>
		/// Gets the index of the element specified or -1 if not found
		/// </summary>
		/// <param name="element">Element to get index of.</param>
		/// <returns>index of the element or -1 if not found</returns>
		public int IndexOf(TaskGroupElement element)
		{
			return _contents.IndexOf(element);
		}


		/// <summary>
		/// Adds the specified element to the task group. The element's containing group property is set automatically,
		/// and the child element is added at the top level of the container
		/// </summary>
		/// <param name="elementToAdd">element to add to the end of the group</param>
		public void Add(TaskGroupElement elementToAdd)
		{
			// Appends by inserting at Count, so Add gets the same duplicate check, event wiring
			// and change notification as Insert.
			Insert(this.Count, elementToAdd);
			elementToAdd.ContainingGroup = this;
		}


		/// <summary>
		/// Inserts the specified element to the task group. The element's containing group property is set automatically,
		/// and the child element is added at the top level of the container
		/// </summary>
		/// <param name="index">index of the position to insert the new element</param>
		/// <param name="elementToAdd">element to insert</param>
		public void Insert(int index, TaskGroupElement elementToAdd)
		{
			// An element already held under its name is ignored, so adding the same instance twice
			// leaves the list unchanged and raises no change.
			if(_contentsByName.ContainsValue(elementToAdd.Name, elementToAdd)) return;

			_contents.Insert(index, elementToAdd);
			elementToAdd.ContainingGroup = this;
			_contentsByName.Add(elementToAdd.Name, elementToAdd);
			// Subscribing here is what lets a change deep in the tree reach this group, and from
			// there its own containing group.
			elementToAdd.HasBeenChanged += OnContainedElementChanged;
			OnChanged();
		}


		/// <summary>
		/// Removes the specified element from the task group. 
		/// </summary>
		/// <param name="elementToRemove">element to remove</param>
		public void Remove(TaskGroupElement elementToRemove)
		{
			// Elements not held by this group are ignored, so removing twice or removing a foreign
			// element is a no-op.
			if(!_contentsByName.ContainsValue(elementToRemove.Name, elementToRemove)) return;
			
			_contents.Remove(elementToRemove);
			elementToRemove.ContainingGroup = null;
			_contentsByName.Remove(elementToRemove.Name, elementToRemove);
			// Unsubscribing keeps a removed element from still marking this group as changed.
			elementToRemove.HasBeenChanged -= OnContainedElementChanged;
			OnChanged();
		}


		/// <summary>
		/// Executes the task group. Is called by the containing generator only, and not intended to be called by the
		/// user itself
		/// </summary>
		/// <param name="executingGenerator">The generator instance which called this method</param>
		/// <param name="parentNode">The parent node, either the root node of the log, or another group.</param>
		/// <returns>
		/// true if execution succeeded, false otherwise
		/// </returns>
		protected override bool PerformElement(IGenerator executingGenerator, LogNode parentNode)
		{
			// Each run gets its own log node, labelled with the driver's short name and ID, and
			// hangs it under the caller's node; the child elements log under this node.
			ElementLogNode = new LogNode("Task group: {0}. For database: {1} ({2}).".AsFormatted(NameToUseForLogging, executingGenerator.GetDriverShortNameForDriverID(), executingGenerator.DriverID), LogNodeType.GroupNode | LogNodeType.TaskGroup);
			// A fresh GUID is used as the key so repeated runs of the same group, e.g. once per
			// database, never collide in the parent's node collection.
			parentNode.Nodes.Add(Guid.NewGuid().ToString(), ElementLogNode);
			LogLine("Executing task group for database: {0} ({1}).".AsFormatted(executingGenerator.GetDriverShortNameForDriverID(), executingGenerator.DriverID), NameToUseForLogging);

			// The two flags record which generator stacks were actually pushed, so the finally
			// block pops exactly those and nothing else.
			bool allOk = true;
			bool destFolderChanged = false;
			bool rootNsChanged = false;
			try
			{
				if(_additionalDestinationFolder.Length > 0)
				{
					// Nests the folder under whatever destination the generator currently has,
					// which may already include folders pushed by outer groups.
					executingGenerator.PushNewDestinationRootFolder(Path.Combine(executingGenerator.DestinationRootFolder, _additionalDestinationFolder));
					destFolderChanged = true;
				}
				string additionalRootNamespace = string.Empty;
				// An empty generator root namespace is allowed, in which case this group's
				// namespace is used on its own instead of being prefixed.
				if(_additionalRootNamespace.Length > 0)
				{
					// check if root is empty, that's allowed in a generator
					additionalRootNamespace = string.IsNullOrEmpty(executingGenerator.RootNamespaceToUse) 
												? _additionalRootNamespace : string.Format("{0}.{1}", executingGenerator.RootNamespaceToUse, _additionalRootNamespace);
				}

				// special case for the 'all' database filter, which can be set only on a task group element.
				if((ForSpecificDatabase.ToLowerInvariant()=="all") && (executingGenerator.ProjectDefinition.GetAllDriverIDsOfDatabasesWithMetaDataInProject().Count() > 1))
				{
					// we have to grab e.g. 'sqlServer' or 'oracle' to put it in a namespace for commonality of generated code per task
					string driverShortName = CoreUtils.MakeCLSCompliantName(executingGenerator.GetDatabaseShortNameForDriverID(), true);
					// With the 'all' filter and more than one database in the project, the
					// CLS-compliant database short name is appended so each database's output
					// lands in its own namespace. Example: root 'R', extra 'X', short name 'D'
					// gives 'R.X.D'; with no extra namespace it gives 'R.D'.
					additionalRootNamespace = string.Format("{0}.{1}", additionalRootNamespace.Length > 0 ? additionalRootNamespace : executingGenerator.RootNamespaceToUse, driverShortName);
				}
				// The namespace is pushed only when something was computed; otherwise the children
				// keep the generator's current root namespace.
				if(!string.IsNullOrEmpty(additionalRootNamespace))
				{
					executingGenerator.PushNewRootNamespaceToUse(additionalRootNamespace);
					rootNsChanged = true;
				}
				// Children run in list order; elements of any other type are skipped.
				foreach(TaskGroupElement element in _contents)
				{
					// Children inherit this group's log line handler so the whole run writes to
					// one log.
					element.LogLineHandler = this.LogLineHandler;
					switch(element.Type)
					{
						case TaskGroupElementType.Task:
							// A task is one sub-step: the sub-task bar is set to one step, started
							// and completed around the call, and the overall task progress
							// advances once.
							executingGenerator.SubTaskProgressInitHandler(1);
							executingGenerator.SubTaskProgressTaskStartHandler("Executing task: "+element.NameToUseForLogging);
							// '&=' always evaluates the right side, so a failing task doesn't stop
							// later elements from running; the group just reports false at the
							// end.
							allOk &= element.Perform(executingGenerator, this.ElementLogNode);
							executingGenerator.SubTaskProgressTaskCompletedHandler();
							executingGenerator.TaskProgressTaskCompletedHandler();
							break;
						case TaskGroupElementType.TaskGroup:
							// Nested groups report their own tasks' progress, so nothing is
							// advanced here for the group itself.
							allOk &= element.Perform(executingGenerator, this.ElementLogNode);
							break;
					}
				}
			}
			finally
			{
				// Runs even when a child throws, so the generator's destination folder and
				// namespace stacks are back to their state before this group ran.
				if(destFolderChanged)
				{
					executingGenerator.PopDestinationRootFolder();
				}
				if(rootNsChanged)
				{
					executingGenerator.PopRootNamespaceToUse();
				}
			}
			LogLine("Execution task group for DriverID '{0}' done.".AsFormatted(executingGenerator.DriverID), Name);
			
			return allOk;
		}


		/// <summary>
		/// Gets the number of tasks contained in this task group, including the tasks contained in sub task groups.
		/// </summary>
		/// <returns>
		/// an integer representing the number of tasks in this and other task group elements
		/// </returns>
		public int GetNumberOfTasks()
		{
			// Counts leaf tasks only; group nodes add nothing themselves but contribute their own
			// task count recursively.
			int toReturn = 0;
			for(int i=0; i<_contents.Count; i++)
			{
				TaskGroupElement element = _contents[i];
				switch(element.Type)
				{
					case TaskGroupElementType.Task:
						toReturn++;
						break;
					case TaskGroupElementType.TaskGroup:
						toReturn+= ((TaskGroup)element).GetNumberOfTasks();
						break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the number of steps this generator would perform for this task, when all is set correctly in the project file, including
		/// the elements with multiple database selection.
		/// </summary>
		/// <param name="executingGenerator"></param>
		/// <returns></returns>
		public int GetNumberOfStepsToPerform(IGenerator executingGenerator)
		{
			// This group's driver list is the multiplier for everything it contains, since the
			// whole group is run once per database.
			int amountDriversInProject = GetListOfDriverIDsToProcess(executingGenerator).Count;

			// count the number of single tasks, which terminate in a number of steps equal to the amount of databases to make
			int toReturn = _contents.Where(te => te.Type == TaskGroupElementType.Task).Count() * amountDriversInProject;
			foreach(TaskGroupElement te in _contents)
			{
				switch(te.Type)
				{
					case TaskGroupElementType.Task:
						// A task whose own driver list holds n databases adds n-1 further steps.
						// Example: group with 2 drivers, 3 tasks, one of them with 3 drivers, and
						// a subgroup worth 4 steps gives 3*2 + 2 + 4*2 = 16.
						int amountOfDriversForTask = te.GetListOfDriverIDsToProcess(executingGenerator).Count;
						if(amountOfDriversForTask > 1)
						{
							toReturn += (amountOfDriversForTask - 1);
						}
						break;
					case TaskGroupElementType.TaskGroup:
						// A nested group's total is itself multiplied by this group's database
						// count.
						toReturn += ((TaskGroup)te).GetNumberOfStepsToPerform(executingGenerator) * amountDriversInProject;
						break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Loads the task performer assemblies which are referenced by all contained tasks.
		/// </summary>
		/// <remarks>This is done beforehand, so all task performers are available, whether or not they perform 
		/// before other task performers which have settings referring to the sub settings of. If that could
		/// be done in one pass, all tasks could be handled in a nicer way, however that's not possible</remarks>
		public void LoadTaskPerformerAssemblies(IGenerator executingGenerator)
		{
			for(int i=0; i<_contents.Count; i++)
			{
				TaskGroupElement element = _contents[i];
                switch (element.Type)
                {
                    case TaskGroupElementType.Task:
                        Task task = (Task)element;
						executingGenerator.SubTaskProgressTaskStartHandler("Loading task performer assembly for task: "+task.Name);
						// A missing setting becomes an empty string so the StartsWith checks below
						// never see null.
						string additionalTaskPerformerPath = executingGenerator.ProjectDefinition.Properties.AdditionalTaskPerformerFolder ?? string.Empty;
						// Only paths starting with '.\' or '..\' are resolved against the project
						// file's directory; any other value is passed through unchanged.
						if(additionalTaskPerformerPath.StartsWith(@".\") || additionalTaskPerformerPath.StartsWith(@"..\"))
						{
							// make it relative to the project file dir
							additionalTaskPerformerPath = Path.Combine(Path.GetDirectoryName(executingGenerator.ProjectDefinition.Properties.ProjectLocationPathFilename), additionalTaskPerformerPath);
						}
						// Each task first looks in the configured performers root and falls back
						// to the additional folder.
						task.LoadTaskPerformerAssembly(executingGenerator.ConfigurationSettings.FullPathTaskPerformersRootFolder, additionalTaskPerformerPath);
						executingGenerator.SubTaskProgressTaskCompletedHandler();
						break;
					case TaskGroupElementType.TaskGroup:
						((TaskGroup)element).LoadTaskPerformerAssemblies(executingGenerator);
						break;
				}
			}
		}


		/// <summary>
		/// Moves the element specified up in the current container
		/// </summary>
		/// <param name="toMove">The element to move</param>
		/// <returns>
		/// true if the element was moved, false otherwise
		/// </returns>
		public bool MoveElementUp(TaskGroupElement toMove)
		{
			int index = _contents.IndexOf(toMove);
			// Returns false both for the first element and for an element that isn't in this
			// group.
			if(index <= 0)
			{
				// it's already at the top
				return false;
			}

			// now move up
			_contents.Remove(toMove);
			// After the Remove, index-1 is the slot just above the old position. Example: [a,b,c]
			// moving c (2) gives [a,b] and then [a,c,b].
			_contents.Insert(index-1, toMove);
			OnChanged();
			return true;
		}


		/// <summary>
		/// Moves the element specified down in the current container
		/// </summary>
		/// <param name="toMove">The element to move</param>
		/// <returns>
		/// true if the element was moved, false otherwise
		/// </returns>
		public bool MoveElementDown(TaskGroupElement toMove)
		{
			int index = _contents.IndexOf(toMove);
			// Returns false for the last element and also for an element that isn't in this group.
			if(index < 0 || index >= this.Count - 1)
			{
				// it's already at the bottom
				return false;
			}
			// now move down
			_contents.Remove(toMove);
			// After the Remove the list is one shorter, so index+1 lands one past the old
			// position. Example: [a,b,c] moving a (0) gives [b,c] and then [b,a,c].
			_contents.Insert(index+1, toMove);
			OnChanged();
			return true;
		}


		/// <summary>
		/// Clones this instance, without the contained elements.
		/// </summary>
		/// <returns>clone of this task group element</returns>
		public override TaskGroupElement Clone()
		{
			// The parameterless clone copies only this group's own settings; callers that need the
			// subtree use Clone(true).
			return this.Clone(false);
		}


		/// <summary>
		/// Clone the taskgroup, optionally including the contained elements
		/// </summary>
		/// <param name="includingContents">if set to true, contained elements are cloned and added as well, otherwise
		/// contained elements are not cloned and added</param>
		/// <returns>new taskgroup instance</returns>
		public TaskGroupElement Clone(bool includingContents)
		{
			var clone = new TaskGroup();
			this.CloneMembers(clone, includingContents);
			return clone;
		}


		/// <summary>
		/// Gets all elements with the name specified
		/// </summary>
		/// <param name="name">name of elements to get</param>
		/// <returns>
		///   HashSet with elements found with the name specified. The hashset is empty if no elements are found
		///   with the name specified.
		/// </returns>
		public HashSet<TaskGroupElement> GetElementByName(string name)
		{
			return _contentsByName.GetValues(name);
		}


		/// <summary>
		/// Gets an enumerator over the elements contained in this task group.
		/// </summary>
		IEnumerator<TaskGroupElement> IEnumerable<TaskGroupElement>.GetEnumerator()
		{
			// Yields straight from _contents, so adding or removing elements while enumerating
			// throws like any List enumeration.
			foreach(TaskGroupElement element in _contents)
			{
				yield return element;
			}
		}


		/// <summary>
		/// Gets an enumerator over the elements contained in this task group.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<TaskGroupElement>)this).GetEnumerator();
		}

		#endregion


		#region Class Members

		/// <summary>
		/// Applies the settings of this instance to the clone specified
		/// </summary>
		protected override void CloneMembers(object clone)
		{
			// A clone made through the base CloneMembers path always includes the contained
			// elements, unlike the parameterless Clone above.
			CloneMembers(clone, true);
		}


		/// <summary>
		/// Applies the settings of this instance to the clone specified, optionally also the elements
		/// contained in this task group.
		/// </summary>
		/// <param name="clone">The clone.</param>
		/// <param name="includingContents">if set to true, the elements contained in this task group are also cloned.</param>
		private void CloneMembers(object clone, bool includingContents)
		{
			base.CloneMembers(clone);
			// Children are copied through Add, so each copy gets the clone as its containing group
			// and is wired to the clone's change event.
			if(includingContents)
			{
				// cloned elements are owned by this instance, so no need to set the containing group.
				var targetGroup = (TaskGroup)clone;
				for(int i=0; i<this.Count; i++)
				{
					switch(this[i].Type)
					{
						case TaskGroupElementType.Task:
							// Tasks are cloned with their own Clone, which copies their
							// parameters.
							targetGroup.Add(this[i].Clone());
							break;
						case TaskGroupElementType.TaskGroup:
							// Nested groups are cloned with their contents, so the whole subtree
							// is copied recursively.
							targetGroup.Add(((TaskGroup)this[i]).Clone(true));
							break;
					}
				}
			}
		}


		/// <summary>
		/// Relays any change in a child to this group's OnChanged, so the change keeps moving up
		/// toward the root.
		/// </summary>
		private void OnContainedElementChanged(object sender, EventArgs e)
		{
			OnChanged();
		}
		#endregion
	}
}
