using System;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Controller class for Project classes. This class initializes Project, LoadProject() and CreateNewProject() start these changes and Project actions will 
	/// cause the different events fire. Each event has its own eventargs subclass, which can be checked by casting e.EventArgs to the specialized type. 
	/// </summary>
	public partial class ProjectController
	{
		/// <summary>event signaling a metadata change</summary>
		public event EventHandler<ElementChangedEventArgs<MetaDataChangeType, MetaData.DatabaseMetaData>> MetaDataChanged;

		/// <summary>event signaling a mapping data change</summary>
		public event EventHandler<ElementChangedEventArgs<MappingDataChangeType, Mapping.DatabaseMappingData>> MappingDataChanged;

		/// <summary>Event to signal a contained metadata element was changed</summary>
		public event EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs> MetaDataElementChanged;

		/// <summary>Event to signal a contained metadata element was added</summary>
		public event EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs> MetaDataElementAdded;

		/// <summary>Event to signal a contained metadata element was removed</summary>
		public event EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs> MetaDataElementRemoved;

		/// <summary>event signaling a groupable model element mapping was added.</summary>
		public event EventHandler<EventArguments.ProjectElementAddedRemovedEventArgs<Mapping.GroupableModelElementMapping>> GroupableModelElementMappingAdded;

		/// <summary>event signaling a groupable model element mapping was removed</summary>
		public event EventHandler<EventArguments.ProjectElementAddedRemovedEventArgs<Mapping.GroupableModelElementMapping>> GroupableModelElementMappingRemoved;

		/// <summary>Event to signal a GroupableModelElementMapping of any subtype had a change, which is specified using the enum</summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementMappingChangeType, Mapping.GroupableModelElementMapping>> GroupableModelElementMappingChanged;

		/// <summary>Event to signal a cross project element function invalidated the target set</summary>
		public event EventHandler<ContainerEventArgs<string>> GroupableModelElementMappingTargetSetInvalidated;

		/// <summary>Event to signal a cross project element function invalidated the sequence</summary>
		public event EventHandler<ContainerEventArgs<string>> SequenceSetInvalidated;

		/// <summary>Event to signal the type shortcuts were invalidated</summary>
		public event EventHandler TypeShortcutsInvalidated;

		/// <summary>Event to signal the target framework was changed.</summary>
		public event EventHandler TargetFrameworkChanged;

		/// <summary>Event to signal the defaults per target element type were changed</summary>
		public event EventHandler DefaultsPerTargetElementTypeChanged;

		/// <summary>event signaling a modelview change</summary>
		public event EventHandler<ElementChangedEventArgs<ModelViewChangeType, EntityModel.ModelViews.ModelView>> ModelViewChanged;
	}
}
