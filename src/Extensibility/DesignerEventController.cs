using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Controller class for the designer events and plugins
	/// </summary>
	public static class DesignerEventController
	{
		#region Class Member Declarations
	    private static readonly Dictionary<Guid, DesignerEventControllerData> _dataPerId = new Dictionary<Guid, DesignerEventControllerData>();
	    private static DesignerEventControllerData _currentData = new DesignerEventControllerData();
	    private static object _semaphore = new object();
		#endregion
		#region Class Property Declarations

	    /// <summary>
	    /// Sets the func to use with Run Plugin events
	    /// </summary>
	    static public Action<PluginBase, RunPluginEventArgs> RunPluginFunc
	    {
	        set { _currentData.RunPluginFunc = value; }
	    }

	    /// <summary>
	    /// Gets the list of bindings between designer events and registered plugins
	    /// </summary>
	    static public List<DesignerEventPluginBinding> DesignerEventPluginBindings
	    {
	        get { return _currentData.DesignerEventPluginBindings; }
	    }
	    #endregion
		#region Class Methods

        /// <summary>
        /// Sets the data tied to the passed in id
        /// </summary>
        /// <param name="id">Id of the data to tie the next action to</param>
	    internal static void SetCurrentState(Guid id)
	    {
	        lock(_semaphore)
	        {
	            DesignerEventControllerData dataToUse = null;
	            if(!_dataPerId.TryGetValue(id, out dataToUse))
	            {
	                dataToUse = new DesignerEventControllerData();
	                _dataPerId.Add(id, dataToUse);
	            }
	            _currentData = dataToUse;
	        }
	    }

		/// <summary>
		/// Adds a new subscription between an event and a plugin.
		/// </summary>
		/// <param name="plugin">The plugin.</param>
        /// <param name="eventToSubscribeTo">The event to subscribe to.</param>
		public static void SubscribePluginToEvent(PluginBase plugin, DesignerEvent eventToSubscribeTo)
		{
			SubscribePluginToEvent(plugin, eventToSubscribeTo, true);
		}

		
		/// <summary>
		/// Adds a new subscription between an event and a plugin
		/// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="eventToSubscribeTo">The event to subscribe to.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
		public static void SubscribePluginToEvent(PluginBase plugin, DesignerEvent eventToSubscribeTo, bool isEnabled)
		{
			var existingBinding = GetExistingBindingForParameters(eventToSubscribeTo, plugin);
			if(existingBinding == null)
			{
				_currentData.DesignerEventPluginBindings.Add(new DesignerEventPluginBinding(eventToSubscribeTo, plugin, isEnabled));
			}
			else
			{
				existingBinding.IsEnabled = isEnabled;
			}
		}


		/// <summary>
		/// Unsubscribes a plugin from an event
		/// </summary>
		/// <param name="plugin">The plugin.</param>
        /// <param name="eventToSubscribeFrom">The event to subscribe from.</param>
		public static void UnsubscribePluginFromEvent(PluginBase plugin, DesignerEvent eventToSubscribeFrom)
		{
			var existingBinding = GetExistingBindingForParameters(eventToSubscribeFrom, plugin);
			if(existingBinding == null)
			{
				return;
			}
			_currentData.DesignerEventPluginBindings.Remove(existingBinding);
		}


		/// <summary>
		/// Clears all subscriptions
		/// </summary>
		public static void ClearSubscriptions()
		{
            _currentData.DesignerEventPluginBindings.Clear();
		}


        /// <summary>
        /// When a project is loaded from file and the project is entirely loaded into the designer, this event is raised. It's done in such
        /// a way that a plugin can safely access the project (in contrast to when a project is being loaded, which can't be performed using
	    /// a plugin)
        /// </summary>
        /// <param name="projectLoaded">The project which has been loaded</param>
        public static void OnProjectAfterLoad(Project projectLoaded)
        {
            ExecutePluginsOnData(DesignerEvent.ProjectAfterLoad, projectLoaded, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
        }


        /// <summary>
        /// When a plugin has subscribed to the 'Project Before Save' Designer event and the user initialized project save logic from the Designer, this event is raised.
        /// This event is raised from before the file is actually being saved to disk.
        /// </summary>
        /// <param name="projectToSave">The project which is about to be saved, but prior to that.</param>
        /// <remarks>The return value of this method determines whether the save is going to proceed or not. Upon receiving a 'false' value,
        /// save will be aborted.</remarks>
        /// <returns>True if saving may proceed, otherwise false.</returns>
		public static bool OnProjectBeforeSave(Project projectToSave)
		{
			return ExecutePluginsOnData(DesignerEvent.ProjectBeforeSave, projectToSave, RunPluginEventArgumentType.Project, PluginExecutionType.BeforeAction);
		}


        /// <summary>
        /// When a project has been saved to file, this event is raised. It's done in such
        /// a way that a plugin can safely access the project (in contrast to when a project is being saved, which can't be performed using
	    /// a plugin)
        /// </summary>
        /// <param name="projectSaved">The project which has been saved</param>
		public static void OnProjectAfterSave(Project projectSaved)
		{
			ExecutePluginsOnData(DesignerEvent.ProjectAfterSave, projectSaved, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}

		
		/// <summary>
		/// Raised before the project opened in the designer is going to be closed.
		/// </summary>
		/// <param name="projectToClose">The project which is about to be closed.</param>
		/// <returns>True if project close may proceed, false otherwise</returns>
		public static bool OnProjectBeforeClose(Project projectToClose)
		{
			return ExecutePluginsOnData(DesignerEvent.ProjectBeforeClose, projectToClose, RunPluginEventArgumentType.Project, PluginExecutionType.BeforeAction);
		}


        /// <summary>
        /// When a project has been closed, this event is raised. It's done in such
        /// a way that a plugin can safely access the project (in contrast to when a project is being closed, which can't be performed using
	    /// a plugin)
        /// </summary>
        /// <param name="projectClosed">The project which has been closed</param>
		public static void OnProjectAfterClose(Project projectClosed)
		{
			ExecutePluginsOnData(DesignerEvent.ProjectAfterClose, projectClosed, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after the passed in entities have been added to the project. 
		/// </summary>
		/// <param name="entitiesAdded">List of entities which have been added.</param>
		public static void OnEntitiesAfterAdd(IList entitiesAdded)
		{
			ExecutePluginsOnData(DesignerEvent.EntitiesAfterAdd, entitiesAdded, RunPluginEventArgumentType.Entities, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised before an entity is going to get added to the current project. 
		/// </summary>
		/// <param name="entityToAdd">Entity which is about to be added.</param>
		/// <returns>True if entity add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the entity prior to adding it to the project.
		/// The entity will be added as soon as this event returns.</remarks>
		public static bool OnEntityBeforeAdd(EntityDefinition entityToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.EntityBeforeAdd, entityToAdd, RunPluginEventArgumentType.EntityDefinition, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised after an entity has been added to the current project. 
		/// </summary>
		/// <param name="entityAdded">Entity which has been added.</param>
		public static void OnEntityAfterAdd(EntityDefinition entityAdded)
		{
			ExecutePluginsOnData(DesignerEvent.EntityAfterAdd, entityAdded, RunPluginEventArgumentType.EntityDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised before an entity is going to get deleted from the current project.
		/// </summary>
		/// <param name="entityToDelete">Entity which is about to be deleted.</param>
		/// <returns>True if entity deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the entity prior to deleting it.
		/// The entity will be deleted as soon as this event returns.</remarks>
		public static bool OnEntityBeforeDelete(EntityDefinition entityToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.EntityBeforeDelete, entityToDelete, RunPluginEventArgumentType.EntityDefinition, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised after an entity has been deleted from the current project.
		/// </summary>
		/// <param name="entityDeleted">Entity which has been deleted.</param>
		public static void OnEntityAfterDelete(EntityDefinition entityDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.EntityAfterDelete, entityDeleted, RunPluginEventArgumentType.EntityDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised before a value type is going to get added to the project.
		/// </summary>
		/// <param name="entityToAdd">Value type which is about to be added.</param>
		/// <returns>True if valueType add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the valueType prior to adding it to the project.
		/// The valueType will be added as soon as this event returns.</remarks>
		public static bool OnValueTypeBeforeAdd(ValueTypeDefinition entityToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.ValueTypeBeforeAdd, entityToAdd, RunPluginEventArgumentType.ValueTypeDefinition, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised after the passed in value type has been added to the project. 
		/// </summary>
		/// <param name="entityAdded">Value type which has been added.</param>
		public static void OnValueTypeAfterAdd(ValueTypeDefinition entityAdded)
		{
			ExecutePluginsOnData(DesignerEvent.ValueTypeAfterAdd, entityAdded, RunPluginEventArgumentType.ValueTypeDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised before a value type is going to get deleted from the current project.
		/// </summary>
		/// <param name="entityToDelete">Value type which is about to be deleted.</param>
		/// <returns>True if valueType deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the valueType prior to deleting it.
		/// The value type will be deleted as soon as this event returns.</remarks>
		public static bool OnValueTypeBeforeDelete(ValueTypeDefinition entityToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.ValueTypeBeforeDelete, entityToDelete, RunPluginEventArgumentType.ValueTypeDefinition, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised after an valueType has been deleted from the current project.
		/// </summary>
		/// <param name="entityDeleted">ValueType which has been deleted.</param>
		public static void OnValueTypeAfterDelete(ValueTypeDefinition entityDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.ValueTypeAfterDelete, entityDeleted, RunPluginEventArgumentType.ValueTypeDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after the passed in typedViews have been added to the project. 
		/// </summary>
		/// <param name="typedViewsAdded">List of typedViews which have been added.</param>
		public static void OnTypedViewsAfterAdd(IList typedViewsAdded)
		{
			ExecutePluginsOnData(DesignerEvent.TypedViewsAfterAdd, typedViewsAdded, RunPluginEventArgumentType.TypedViews, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a typedView is going to get added to the project.
		/// </summary>
		/// <param name="typedViewToAdd">TypedView which is about to be added.</param>
		/// <returns>True if typedView add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the typedView prior to adding it to the project.
		/// The typedView will be added as soon as this event returns.</remarks>
		public static bool OnTypedViewBeforeAdd(TypedViewDefinition typedViewToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.TypedViewBeforeAdd, typedViewToAdd, RunPluginEventArgumentType.TypedViewDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after typedView has been added to the current project.
		/// </summary>
		/// <param name="typedViewAdded">TypedView which has been added.</param>
		public static void OnTypedViewAfterAdd(TypedViewDefinition typedViewAdded)
		{
			ExecutePluginsOnData(DesignerEvent.TypedViewAfterAdd, typedViewAdded, RunPluginEventArgumentType.TypedViewDefinition, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a typedView is going to get deleted from the current project.
		/// </summary>
		/// <param name="typedViewToDelete">TypedView which is about to be deleted.</param>
		/// <returns>True if typedView deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the typedView prior to deleting it.
		/// The typedView will be deleted as soon as this event returns.</remarks>
		public static bool OnTypedViewBeforeDelete(TypedViewDefinition typedViewToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.TypedViewBeforeDelete, typedViewToDelete, RunPluginEventArgumentType.TypedViewDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after an typedView has been deleted from the current project.
		/// </summary>
		/// <param name="typedViewDeleted">TypedView which has been deleted.</param>
		public static void OnTypedViewAfterDelete(TypedViewDefinition typedViewDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.TypedViewAfterDelete, typedViewDeleted, RunPluginEventArgumentType.TypedViewDefinition, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a typedList is going to get added to the current project.
		/// </summary>
		/// <param name="typedListToAdd">TypedList which is about to be added.</param>
		/// <returns>True if typedList add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the typedList prior to adding it to the project.
		/// The typedList will be added as soon as this event returns.</remarks>
		public static bool OnTypedListBeforeAdd(TypedListDefinition typedListToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.TypedListBeforeAdd, typedListToAdd, RunPluginEventArgumentType.TypedListDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after typedList has been added to the current project.
		/// </summary>
		/// <param name="typedListAdded">TypedList which has been added.</param>
		public static void OnTypedListAfterAdd(TypedListDefinition typedListAdded)
		{
			ExecutePluginsOnData(DesignerEvent.TypedListAfterAdd, typedListAdded, RunPluginEventArgumentType.TypedListDefinition, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a typedList is going to get deleted from the current project.
		/// </summary>
		/// <param name="typedListToDelete">TypedList which is about to be deleted.</param>
		/// <returns>True if typedList deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the typedList prior to deleting it.
		/// The typedList will be deleted as soon as this event returns.</remarks>
		public static bool OnTypedListBeforeDelete(TypedListDefinition typedListToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.TypedListBeforeDelete, typedListToDelete, RunPluginEventArgumentType.TypedListDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after an typedList has been deleted from the current project.
		/// </summary>
		/// <param name="typedListDeleted">TypedList which has been deleted.</param>
		public static void OnTypedListAfterDelete(TypedListDefinition typedListDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.TypedListAfterDelete, typedListDeleted, RunPluginEventArgumentType.TypedListDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after the passed in spCalls have been added to the project. 
		/// </summary>
		/// <param name="spCallsAdded">List of spCalls which have been added.</param>
		public static void OnSPCallsAfterAdd(IList spCallsAdded)
		{
			ExecutePluginsOnData(DesignerEvent.SPCallsAfterAdd, spCallsAdded, RunPluginEventArgumentType.SPCalls, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a spCall is going to get added to the project.
		/// </summary>
		/// <param name="spCallToAdd">SPCall which is about to be added.</param>
		/// <returns>True if spCall add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the spCall prior to adding it to the project.
		/// The spCall will be added as soon as this event returns.</remarks>
		public static bool OnSPCallBeforeAdd(SPCallDefinition spCallToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.SPCallBeforeAdd, spCallToAdd, RunPluginEventArgumentType.SPCallDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after spCall has been added to the current project.
		/// </summary>
		/// <param name="spCallAdded">SPCall which has been added.</param>
		public static void OnSPCallAfterAdd(SPCallDefinition spCallAdded)
		{
			ExecutePluginsOnData(DesignerEvent.SPCallAfterAdd, spCallAdded, RunPluginEventArgumentType.SPCallDefinition, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a spCall is going to get deleted from the current project.
		/// </summary>
		/// <param name="spCallToDelete">SPCall which is about to be deleted.</param>
		/// <returns>True if spCall deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the spCall prior to deleting it.
		/// The spCall will be deleted as soon as this event returns.</remarks>
		public static bool OnSPCallBeforeDelete(SPCallDefinition spCallToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.SPCallBeforeDelete, spCallToDelete, RunPluginEventArgumentType.SPCallDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after an spCall has been deleted from the current project.
		/// </summary>
		/// <param name="spCallDeleted">SPCall which has been deleted.</param>
		public static void OnSPCallAfterDelete(SPCallDefinition spCallDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.SPCallAfterDelete, spCallDeleted, RunPluginEventArgumentType.SPCallDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after the passed in tvfCalls have been added to the project. 
		/// </summary>
		/// <param name="tvfCallsAdded">List of tvfCalls which have been added.</param>
		public static void OnTvfCallsAfterAdd(IList tvfCallsAdded)
		{
			ExecutePluginsOnData(DesignerEvent.TvfCallsAfterAdd, tvfCallsAdded, RunPluginEventArgumentType.TvfCalls, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a tvfCall is going to get added to the project.
		/// </summary>
		/// <param name="tvfCallToAdd">TvfCall which is about to be added.</param>
		/// <returns>True if tvfCall add may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes to the tvfCall prior to adding it to the project.
		/// The tvfCall will be added as soon as this event returns.</remarks>
		public static bool OnTvfCallBeforeAdd(TvfCallDefinition tvfCallToAdd)
		{
			return ExecutePluginsOnData(DesignerEvent.TvfCallBeforeAdd, tvfCallToAdd, RunPluginEventArgumentType.TvfCallDefinition, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after tvfCall has been added to the current project.
		/// </summary>
		/// <param name="tvfCallAdded">TvfCall which has been added.</param>
		public static void OnTvfCallAfterAdd(TvfCallDefinition tvfCallAdded)
		{
			ExecutePluginsOnData(DesignerEvent.TvfCallAfterAdd, tvfCallAdded, RunPluginEventArgumentType.TvfCallDefinition, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after an tvfCall has been deleted from the current project.
		/// </summary>
		/// <param name="tvfCallDeleted">TvfCall which has been deleted.</param>
		public static void OnTvfCallAfterDelete(TvfCallDefinition tvfCallDeleted)
		{
			ExecutePluginsOnData(DesignerEvent.TvfCallAfterDelete, tvfCallDeleted, RunPluginEventArgumentType.TvfCallDefinition, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before a tvfCall is going to get deleted from the current project.
		/// </summary>
		/// <param name="tvfCallToDelete">TvfCall which is about to be deleted.</param>
		/// <returns>True if tvfCall deletion may proceed, false otherwise</returns>
		/// <remarks>Plugins can use this method to perform changes related to the tvfCall prior to deleting it.
		/// The tvfCall will be deleted as soon as this event returns.</remarks>
		public static bool OnTvfCallBeforeDelete(TvfCallDefinition tvfCallToDelete)
		{
			return ExecutePluginsOnData(DesignerEvent.TvfCallBeforeDelete, tvfCallToDelete, RunPluginEventArgumentType.TvfCallDefinition, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised before catalogs are going to get refreshed. If the event raising is cancelled, no refresh is done.
		/// </summary>
		/// <param name="projectToRefresh">The project for which catalogs are going to be refreshed.</param>
		/// <returns>True if the refresh may proceed, false otherwise</returns>
		public static bool OnCatalogsBeforeRefresh(Project projectToRefresh)
		{
			return ExecutePluginsOnData(DesignerEvent.CatalogsBeforeRefresh, projectToRefresh, RunPluginEventArgumentType.Project, PluginExecutionType.BeforeAction);
		}


		/// <summary>
		/// Raised after the catalogs have been refreshed.
		/// </summary>
		/// <param name="projectRefreshed">The project which has had all catalogs refreshed.</param>
		public static void OnCatalogsAfterRefresh(Project projectRefreshed)
		{
			ExecutePluginsOnData(DesignerEvent.CatalogsAfterRefresh, projectRefreshed, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Raised before code generation, in the designer, starts, for the passed in project.
		/// </summary>
		/// <param name="projectToGenerate">Project for which it is about to start generating code.</param>
		/// <returns>True if the code generation may proceed, false otherwise</returns>
		public static bool OnCodeGenerationBeforeStart(Project projectToGenerate)
		{
			return ExecutePluginsOnData(DesignerEvent.CodeGenerationBeforeStart, projectToGenerate, RunPluginEventArgumentType.Project, PluginExecutionType.BeforeAction);
		}
		

		/// <summary>
		/// Raised after code generation, as started from the designer, has started for the passed in project.
		/// </summary>
		/// <param name="projectToGenerate">Project which is currently being generated.</param>
		public static void OnCodeGenerationAfterStart(Project projectToGenerate)
		{
			ExecutePluginsOnData(DesignerEvent.CodeGenerationAfterStart, projectToGenerate, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after code generation, as started from the designer, has finished for the passed in project.
		/// </summary>
		/// <param name="projectGenerated">Project which is generated.</param>
		public static void OnCodeGenerationAfterFinish(Project projectGenerated)
		{
			ExecutePluginsOnData(DesignerEvent.CodeGenerationAfterFinish, projectGenerated, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}
		
		
		/// <summary>
		/// Raised when the designer needs to convert a singular name into a plural variant. If no plugin is active for this event,
		/// the passed in value will returned unaltered. If this is not desired, a plugin should be subscribed to this designer event
		/// which can execute custom logic. If more than one plugin is subscribed, the plugin added first is used.
		/// </summary>
		/// <param name="toProcess">The value to process.</param>
		/// <returns>The plural variant of the singular name.</returns>
		public static string OnNameSingularToPluralConversion(string toProcess)
		{
			var subscribedPlugins = GetSubscribedPlugins(DesignerEvent.NameSingularToPluralConversion);
			string toReturn = toProcess;
			if(subscribedPlugins.Count > 0)
			{
				object runResult;
				ExecutePassedInPlugin(subscribedPlugins.First(), toProcess, PluginExecutionType.Normal, out runResult);
				toReturn = (runResult as string) ?? toProcess;
			}
			return toReturn;
		}


		/// <summary>
		/// Raised when the designer needs to convert a plural name into a singular variant. If no plugin is active for this event,
		/// the passed in value will returned unaltered. If this is not desired, a plugin should be subscribed to this designer event
		/// which can execute custom logic. If more than one plugin is subscribed, the plugin added first is used.
		/// </summary>
		/// <param name="toProcess">The value to process.</param>
		/// <returns>The singular variant of the plural name.</returns>
		public static string OnNamePluralToSingularConversion(string toProcess)
		{
			var subscribedPlugins = GetSubscribedPlugins(DesignerEvent.NamePluralToSingularConversion);
			string toReturn = toProcess;
			if(subscribedPlugins.Count > 0)
			{
				object runResult;
				ExecutePassedInPlugin(subscribedPlugins.First(), toProcess, PluginExecutionType.Normal, out runResult);
				toReturn = (runResult as string) ?? toProcess;
			}
			return toReturn;
		}
		

		/// <summary>
		/// Raised before project validation starts. The <see cref="OnProjectValidationAfterFinish"/> event is raised after validation.
		/// </summary>
		/// <param name="involvedProject">Project which is involved in the validation.</param>
		public static void OnProjectValidationBeforeStart(Project involvedProject)
		{
			ExecutePluginsOnData(DesignerEvent.ProjectValidationBeforeStart, involvedProject, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after project validation. Each subscribed plugin can return a boolean result which is combined into the return value.
		/// </summary>
		/// <param name="projectToValidate">The project to validate.</param>
		/// <returns>True if all subscribed plugins which returned a result returned true, false otherwise.</returns>
		public static bool OnProjectValidationAfterFinish(Project projectToValidate)
		{
			var subscribedPlugins = GetSubscribedPlugins(DesignerEvent.ProjectValidationAfterFinish);
			bool toReturn = true;
			object runResult;
			foreach(var plugin in subscribedPlugins)
			{
				ExecutePassedInPlugin(plugin, projectToValidate, RunPluginEventArgumentType.Project, PluginExecutionType.Normal, out runResult);
				if(runResult != null)
				{
					toReturn &= (bool)runResult;
				}
			}
			return toReturn;
		}
		

		/// <summary>
		/// Raised before metadata adjustment is started for the project passed in. After adjustment is finished, 
		/// the <see cref="OnMetaDataAdjustmentAfterFinish"/> event is raised.
		/// </summary>
		/// <param name="involvedProject">Project which is going to have its metadata adjusted</param>
		public static void OnMetaDataAdjustmentBeforeStart(Project involvedProject)
		{
			ExecutePluginsOnData(DesignerEvent.MetaDataAdjustmentBeforeStart, involvedProject, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}


		/// <summary>
		/// Raised after metadata adjustment has been performed for the project passed in.
		/// </summary>
		/// <param name="involvedProject">Project which has had its metadata adjusted</param>
		public static void OnMetaDataAdjustmentAfterFinish(Project involvedProject)
		{
			ExecutePluginsOnData(DesignerEvent.MetaDataAdjustmentAfterFinish, involvedProject, RunPluginEventArgumentType.Project, PluginExecutionType.Normal);
		}
		

		/// <summary>
		/// Gets the list of plugins which are currently subscribed to a specific event and are active.
		/// </summary>
		/// <param name="subscribedEvent">The type of event to get the subscribed plugins for.</param>
		/// <returns>List of subscribed plugins to the passed event, which are active for the passed in event</returns>
		public static HashSet<PluginBase> GetSubscribedPlugins(DesignerEvent subscribedEvent)
		{
			return new HashSet<PluginBase>(_currentData.DesignerEventPluginBindings.Where(b => b.BoundEvent == subscribedEvent && b.IsEnabled).Select(b => b.BoundPlugin));
		}
		
		
		/// <summary>
		/// Executes all plugins registered for the passed in event.
		/// </summary>
		/// <param name="forEvent">The event to raise for which to execute all plugins.</param>
		/// <param name="data">The data to pass to the run plugin event arguments, i.e. the project element that is being processed.</param>
		/// <param name="runArgument">The type of the data argument being passed into the event.</param>
		/// <param name="executionType">type of execution to execute the plugin in</param>
		/// <returns>True if canceled event wasn't raised (and reset) for a before-something event, false otherwise</returns>
		private static bool ExecutePluginsOnData(DesignerEvent forEvent, object data, RunPluginEventArgumentType runArgument, PluginExecutionType executionType)
		{
			var subscribedPlugins = GetSubscribedPlugins(forEvent);
			bool toReturn = true;
			foreach(var plugin in subscribedPlugins)
			{
				toReturn &= ExecutePassedInPlugin(plugin, data, runArgument, executionType);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Executes the passed in plugin on the passed in value.
		/// </summary>
		/// <param name="plugin">Plugin to execute</param>
		/// <param name="projectElementArgument">The project element to pass on to the plugin</param>
		/// <param name="elementType">Type of the argument.</param>
		/// <param name="executionType">type of execution to execute the plugin in</param>
		/// <returns>True if canceled event wasn't raised (and reset) for a before-something event, false otherwise</returns>
		private static bool ExecutePassedInPlugin(PluginBase plugin, object projectElementArgument, RunPluginEventArgumentType elementType,
													PluginExecutionType executionType)
		{
			object unused;
			return ExecutePassedInPlugin(plugin, projectElementArgument, elementType, executionType, out unused);
		}
		

		/// <summary>
		/// Executes the passed in plugin on the passed in value.
		/// </summary>
		/// <param name="plugin">Plugin to execute</param>
		/// <param name="projectElementArgument">The project element to pass on to the plugin</param>
		/// <param name="elementType">Type of the argument.</param>
		/// <param name="executionType">type of execution to execute the plugin in</param>
		/// <param name="outputValue">The output value obtained by executing the plugin on the data.</param>
		/// <returns>True if canceled event wasn't raised (and reset) for a before-something event, false otherwise</returns>
		private static bool ExecutePassedInPlugin(PluginBase plugin, object projectElementArgument, RunPluginEventArgumentType elementType, 
													PluginExecutionType executionType, out object outputValue)
		{
			plugin.Reset();
			switch(elementType)
			{
				case RunPluginEventArgumentType.Project:
					plugin.ProjectToTarget = (Project)projectElementArgument;
					break;
				case RunPluginEventArgumentType.SPCallDefinition:
					plugin.SPCalls.Add((SPCallDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.SPCalls:
					plugin.SPCalls.AddRange((IEnumerable<SPCallDefinition>)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TvfCallDefinition:
					plugin.TvfCalls.Add((TvfCallDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TvfCalls:
					plugin.TvfCalls.AddRange((IEnumerable<TvfCallDefinition>)projectElementArgument);
					break;
				case RunPluginEventArgumentType.Entities:
					plugin.Entities.AddRange((IEnumerable<EntityDefinition>)projectElementArgument);
					break;
				case RunPluginEventArgumentType.EntityDefinition:
					plugin.Entities.Add((EntityDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.ValueTypeDefinition:
					plugin.ValueTypes.Add((ValueTypeDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.ValueTypes:
					plugin.ValueTypes.AddRange((IEnumerable<ValueTypeDefinition>)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TypedListDefinition:
					plugin.TypedLists.Add((TypedListDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TypedLists:
					plugin.TypedLists.AddRange((IEnumerable<TypedListDefinition>)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TypedViewDefinition:
					plugin.TypedViews.Add((TypedViewDefinition)projectElementArgument);
					break;
				case RunPluginEventArgumentType.TypedViews:
					plugin.TypedViews.AddRange((IEnumerable<TypedViewDefinition>)projectElementArgument);
					break;
			}
			var eventToRaise = new RunPluginEventArgs(projectElementArgument, elementType, plugin.Describe(), false, executionType);
			_currentData.RunPluginFunc(plugin, eventToRaise);
			outputValue = plugin.ExecutionResult;
			return (executionType != PluginExecutionType.BeforeAction) || (!eventToRaise.Cancel);
		}

		
		/// <summary>
		/// Executes the passed in plugin on the passed in parameter.
		/// </summary>
		/// <param name="plugin">Plugin to execute</param>
		/// <param name="inputValue">Value to use for the run plugin event</param>
		/// <param name="executionType">type of execution to execute the plugin in</param>
		/// <param name="outputValue">The output value obtained by executing the plugin on the data.</param>
		/// <returns>True if canceled event wasn't raised (and reset) for a before something event, false otherwise</returns>
		private static bool ExecutePassedInPlugin(PluginBase plugin, object inputValue, PluginExecutionType executionType, out object outputValue)
		{
			plugin.Reset();
			var eventToRaise = new RunPluginEventArgs(inputValue, RunPluginEventArgumentType.TargetValue, plugin.Describe(), false, executionType);
			plugin.TargetValue = inputValue;
			_currentData.RunPluginFunc(plugin, eventToRaise);
			outputValue = plugin.ExecutionResult;
			return (executionType != PluginExecutionType.BeforeAction) || (!eventToRaise.Cancel);
		}

	    /// <summary>
		/// Finds the existing binding between the passed in event and plugin
		/// </summary>
		/// <param name="boundEvent">The event to bind.</param>
		/// <param name="boundPlugin">The plugin bound plugin.</param>
		/// <returns>Bound event if found, otherwise null</returns>
		private static DesignerEventPluginBinding GetExistingBindingForParameters(DesignerEvent boundEvent, PluginBase boundPlugin)
		{
			return _currentData.DesignerEventPluginBindings.Where(b => ReferenceEquals(b.BoundPlugin, boundPlugin) && b.BoundEvent == boundEvent).FirstOrDefault();
		}


		#endregion
	}
}
