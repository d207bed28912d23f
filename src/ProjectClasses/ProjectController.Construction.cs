/*
 * Builds the controller for one project and wires it to every event source it follows, so later
 * edits to the project reach the controller's handlers. The constructor checks and stores the
 * project and the user preferences, then subscribes all handlers in one pass. Subscriptions cover
 * the entity model graph, value types, inheritance hierarchies, meta-data, mapping data, typed
 * lists, typed views, stored procedure calls, table-valued function calls and model views. They
 * also cover events from application-wide singletons. Reset is the counterpart to construction: it
 * detaches the handlers and drops the project reference, after which the controller no longer
 * follows that project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using MappingDataChangeType = SD.EldeRia.Pro.ApplicationCore.MappingDataChangeType;
using GroupableModelElementMappingChangeType = SD.EldeRia.Pro.ApplicationCore.GroupableModelElementMappingChangeType;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using MetaDataChangeType = SD.EldeRia.Pro.ApplicationCore.MetaDataChangeType;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.Core.EventArguments;
using TypedListChangeType = SD.EldeRia.Pro.ApplicationCore.TypedListChangeType;
using SD.Tools.Algorithmia.GeneralDataStructures;


namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Controller class for a Project. Reacts on changes in this object and reflects the project state to the related projects.
	/// </summary>
	public partial class ProjectController
	{
		#region Events
		/// <summary>
		/// Fires when a ModelView was added.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<ModelView>> ModelViewAdded;

		/// <summary>
		/// Fires when a ModelView was removed.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<ModelView>> ModelViewRemoved;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectController"/> class.
		/// </summary>
		/// <param name="controlledProject">The controlled project.</param>
		/// <param name="preferences">The preferences of the app.</param>
		public ProjectController(Project controlledProject, UserConfiguration preferences)
		{
			// Both arguments are checked before anything is stored or bound, because BindEvents
			// dereferences the project and its sub-containers straight away.
			ArgumentVerifier.CantBeNull(controlledProject, "controlledProject");
			ArgumentVerifier.CantBeNull(preferences, "preferences");
			_controlledProject = controlledProject;
			_preferences = preferences;
			// Binding must come after the assignments above, since BindEvents reads
			// _controlledProject for every subscription.
			BindEvents();
		}


		/// <summary>
		/// Resets this instance: resets the project reference so all events will be unbound etc.
		/// </summary>
		public void Reset()
		{
			// Handlers are detached while the project reference is still set.
			UnbindEvents();
			// Once this is null, any call that reads _controlledProject, BindEvents included,
			// fails with a NullReferenceException, so a reset controller cannot be rebound to the
			// same field without assigning a project again.
			_controlledProject = null;
		}

		#region Class Private Methods

		/// <summary>
		/// Binds to the events of the project's elements and of the application-wide event dispatchers.
		/// </summary>
		private void BindEvents()
		{
			// The entity model is followed as a graph: vertex and edge add/remove events here,
			// plus the entity and relationship change events below.
			_controlledProject.EntityModel.VertexAdded += EntityModel_VertexAdded;
			_controlledProject.EntityModel.VertexRemoved += EntityModel_VertexRemoved;
			_controlledProject.EntityModel.EntityDefinitionChanged += EntityModel_EntityDefinitionChanged;
			_controlledProject.EntityModel.EdgeAdded += EntityModel_EdgeAdded;
			_controlledProject.EntityModel.EdgeRemoved += EntityModel_EdgeRemoved;
			_controlledProject.EntityModel.RelationshipChanged += EntityModel_RelationshipChanged;
			// For this BindingList-style collection, ListChanged reports only an index on
			// deletion, which no longer points at the removed item. ElementRemoved is bound as
			// well so the handler receives the removed value type itself.
			_controlledProject.ValueTypes.ListChanged += ValueTypes_ListChanged;
			_controlledProject.ValueTypes.ElementRemoved += ValueTypes_ElementRemoved;
			_controlledProject.ValueTypes.ValueTypeDefinitionChanged += ValueTypes_ValueTypeDefinitionChanged;
			// Inheritance hierarchies are graphs too. Both the Adding/Removing events and the
			// Added/Removed events are bound, so handlers can react to the state before an edge
			// changes as well as after.
			_controlledProject.InheritanceHierarchies.EdgeAdded += InheritanceHierarchies_EdgeAdded;
			_controlledProject.InheritanceHierarchies.EdgeRemoved += InheritanceHierarchies_EdgeRemoved;
			_controlledProject.InheritanceHierarchies.VertexAdded += InheritanceHierarchies_VertexAdded;
			_controlledProject.InheritanceHierarchies.VertexRemoved += InheritanceHierarchies_VertexRemoved;
			_controlledProject.InheritanceHierarchies.EdgeAdding += InheritanceHierarchies_EdgeAdding;
			_controlledProject.InheritanceHierarchies.EdgeRemoving += InheritanceHierarchies_EdgeRemoving;
			// The explicit new EventHandler(...) form used from here on is equivalent to the
			// method-group form above; the subscription is the same.
			_controlledProject.ProjectChanged += new EventHandler(_controlledProject_ProjectChanged);
			_controlledProject.DefaultsPerTargetElementTypeChanged += new EventHandler(_controlledProject_DefaultsPerTargetElementTypeChanged);
			_controlledProject.TargetFrameworkChanged += new EventHandler(_controlledProject_TargetFrameworkChanged);
			// Meta-data is followed at two levels: changes to the meta-data as a whole, and adds,
			// changes and removals of elements contained in it.
			_controlledProject.MetaData.MetaDataChanged += new EventHandler<ElementChangedEventArgs<MetaDataChangeType, DatabaseMetaData>>(MetaData_MetaDataChanged);
			_controlledProject.MetaData.ContainedElementChanged += new EventHandler<ContainedElementActionEventArgs>(MetaData_ContainedElementChanged);
			_controlledProject.MetaData.ContainedElementAdded += new EventHandler<ContainedElementActionEventArgs>(MetaData_ContainedElementAdded);
			_controlledProject.MetaData.ContainedElementRemoved += new EventHandler<ContainedElementActionEventArgs>(MetaData_ContainedElementRemoved);
			// Mapping data follows the same pattern: one event for the mapping data as a whole,
			// plus add, remove and change events for individual groupable element mappings.
			_controlledProject.MappingData.MappingDataChanged += new EventHandler<ElementChangedEventArgs<MappingDataChangeType, DatabaseMappingData>>(MappingData_MappingDataChanged);
			_controlledProject.MappingData.GroupableModelElementMappingAdded += new EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>>(MappingData_GroupableModelElementMappingAdded);
			_controlledProject.MappingData.GroupableModelElementMappingRemoved += new EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>>(MappingData_GroupableModelElementMappingRemoved);
			_controlledProject.MappingData.GroupableModelElementMappingChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>>(MappingData_GroupableModelElementMappingChanged);
			_controlledProject.TypeShortcutsInvalidated += new EventHandler(_controlledProject_TypeShortcutsInvalidated);
			// Typed lists, typed views, stored procedure calls and table-valued function calls are
			// each bound with the same trio. These are ListChanged, ElementRemoved to get the
			// removed instance, and a definition-changed event.
			_controlledProject.TypedLists.ListChanged += new ListChangedEventHandler(TypedLists_ListChanged);
			_controlledProject.TypedLists.ElementRemoved += new EventHandler<CollectionElementRemovedEventArgs<TypedListDefinition>>(TypedLists_ElementRemoved);
			_controlledProject.TypedLists.TypedListDefinitionChanged += new EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>>(TypedLists_TypedListDefinitionChanged);
			_controlledProject.TypedViews.ListChanged += new ListChangedEventHandler(TypedViews_ListChanged);
			_controlledProject.TypedViews.ElementRemoved += new EventHandler<CollectionElementRemovedEventArgs<TypedViewDefinition>>(TypedViews_ElementRemoved);
			// Here the change event carries the base type GroupableModelElement rather than
			// TypedViewDefinition, so the handler receives elements typed as the base class.
			_controlledProject.TypedViews.ContainedElementDefinitionChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(TypedViews_TypedViewDefinitionChanged);
			_controlledProject.SPCalls.ListChanged += new ListChangedEventHandler(SPCalls_ListChanged);
			_controlledProject.SPCalls.ElementRemoved += new EventHandler<CollectionElementRemovedEventArgs<SPCallDefinition>>(SPCalls_ElementRemoved);
			_controlledProject.SPCalls.ContainedElementDefinitionChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(SPCalls_SPCallDefinitionChanged);
			_controlledProject.TvfCalls.ListChanged += new ListChangedEventHandler(TvfCalls_ListChanged);
			_controlledProject.TvfCalls.ElementRemoved += new EventHandler<CollectionElementRemovedEventArgs<TvfCallDefinition>>(TvfCalls_ElementRemoved);
			_controlledProject.TvfCalls.ContainedElementDefinitionChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(TvfCalls_TvfCallDefinitionChanged);
			// Model views bind the same three kinds of events, with the change event listed first.
			_controlledProject.ModelViews.ModelViewChanged += new EventHandler<ElementChangedEventArgs<ModelViewChangeType, ModelView>>(ModelViews_ModelViewChanged);
			_controlledProject.ModelViews.ElementRemoved += new EventHandler<CollectionElementRemovedEventArgs<ModelView>>(ModelViews_ElementRemoved);
			_controlledProject.ModelViews.ListChanged += new ListChangedEventHandler(ModelViews_ListChanged);

			// bind to singleton event redispatcher.
			EventRedispatcherSingleton.GetInstance().FieldMappingChanged += new EventHandler<ElementChangedEventArgs<FieldMappingChangeType, FieldMapping>>(ProjectController_FieldMappingChanged);
			// These singletons outlive any one project. Because a .NET event keeps a reference to
			// each subscriber, the controller stays reachable from them until the handlers are
			// removed again.
			EventRedispatcherSingleton.GetInstance().SettingValueChanged += new EventHandler(ProjectController_SettingValueChanged);
			EventRedispatcherSingleton.GetInstance().TvfCallReturnElementChanged += new EventHandler<ContainerEventArgs<GroupableModelElement>>(ProjectController_TvfCallReturnElementChanged);
			EventRedispatcherSingleton.GetInstance().TvfCallReturnElementMappingOrphaned += new EventHandler<ContainerEventArgs<GroupableModelElement>>(ProjectController_TvfCallReturnElementMappingOrphaned);
			// Changes to the set of ignored warning IDs come from the message manager singleton
			// rather than the project.
			MessageManagerSingleton.GetInstance().IgnoredWarningIDsChanged += new EventHandler(ProjectController_IgnoredWarningIDsChanged);
		}
		#endregion
	}
}
