namespace BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	using System;
	using System.Data.Common;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.Algorithms;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.Visualization;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.Visualization.Layout;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EntityModel.XmlSerializationStrategies;
	using BRINENOR.EldeRia.Pro.ApplicationCore.EventArguments;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Licensing;
	using BRINENOR.EldeRia.Pro.ApplicationCore.Presenters;
	using BRINENOR.EldeRia.Pro.ApplicationCore.ProjectClasses.ExtensionHandling;
	using BRINENOR.EldeRia.Pro.ApplicationCore.TemplateBindings;
	using BRINENOR.EldeRia.Pro.DBDriverCore;
	using BRINENOR.Tools.Algorithmia.GeneralDataStructures;
	using BRINENOR.Tools.Algorithmia.GeneralDataStructures.EventArguments;
	using BRINENOR.Tools.BCLExtensions.StringRelated;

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
