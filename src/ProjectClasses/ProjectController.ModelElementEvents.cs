namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	using System;
	using System.Data.Common;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
	using SD.EldeRia.Pro.ApplicationCore.EventArguments;
	using SD.EldeRia.Pro.ApplicationCore.Licensing;
	using SD.EldeRia.Pro.DBDriverCore;
	using SD.Tools.Algorithmia.GeneralDataStructures;
	using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

	/// <summary>
	/// Controller class for the project. Manages a model and the visual representation of it. 
	/// </summary>
	public partial class ProjectController
	{
		#region Events
		/// <summary>
		/// Fires when a value type definition is removed from the model
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<ValueTypeDefinition>> ValueTypeDefinitionRemoved;

		/// <summary>
		/// Fired when an Entity definition is added to the model
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<EntityDefinition>> EntityDefinitionAdded;

		/// <summary>
		/// Fired when an Entity definition is removed from the model
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<EntityDefinition>> EntityDefinitionRemoved;
		
		/// <summary>
		/// Fired when a typed list definition is added.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<TypedListDefinition>> TypedListDefinitionAdded;

		/// <summary>
		/// Fired when a typed list definition is removed.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<TypedListDefinition>> TypedListDefinitionRemoved;
		

		/// <summary>
		/// Fired when a relationship is added to the model
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<RelationshipEdge>> RelationshipAdded;

		/// <summary>
		/// Fired when a relationship is removed from the model
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<RelationshipEdge>> RelationshipRemoved;

		/// <summary>
		/// Fired when a relationship in the model was changed, for example a prefetch path was added
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>> RelationshipChanged;

		/// <summary>
		/// Fired when a typed view definition was changed, for example the name of the typed view was changed. 
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> TypedViewDefinitionChanged;
		#endregion
	}
}
