using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.Graphs;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Project controller class to facilitate easy and unified access to the various parts of a project. 
	/// </summary>
	public partial class ProjectController
	{
		#region Events
		/// <summary>
		/// Occurs when a stored procedure call definition has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> SPCallDefinitionChanged;
		/// <summary>
		/// Occurs when a table valued function call definition has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> TvfCallDefinitionChanged;
		/// <summary>
		/// Occurs when a value type definition has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> ValueTypeDefinitionChanged;
		/// <summary>
		/// Occurs when an entity definition has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> EntityDefinitionChanged;
		/// <summary>
		/// Occurs when a typed list definition has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>> TypedListDefinitionChanged;
		/// <summary>
		/// Occurs when the group names are invalidated. This can occur in case of modifications of the name of a group (which causes a child group
		/// to get a new name as well) or it can occur in case of the name format for groups is changed in a model element or in the value type manager.
		/// </summary>
		public event EventHandler GroupNamesInvalidated;
		/// <summary>
		/// Occurs when an Inheritance Edge was added to the inheritance graph and cleanup was done.
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeAdded;
		/// <summary>
		/// Occurs when an Inheritance Edge was removed to the inheritance graph and cleanup was done.
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeRemoved;
		/// <summary>
		/// Occurs when an Inheritance Edge is about to be added
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeAdding;
		/// <summary>
		/// Occurs when an Inheritance Edge is about to be removed
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeRemoving;
		/// <summary>
		/// Occurs when the project changed.
		/// </summary>
		public event EventHandler ProjectChanged;
		
		#endregion
	}
}
