using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.EventArguments;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which controls a project. Manipulating the project instance is only legal through this controller. The controller manages the original state
	/// of the project, using events sent by the project to keep the original state properly updated.
	/// </summary>
	public partial class ProjectController
	{
		/// <summary>
		/// Handles the EntityAdded event of the EntityModel collection in the project. This event is raised when the vertex for an
		/// entity has been added to the graph.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The instance containing the event data.</param>
		private void EntityModel_VertexAdded(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			_controlledProject.IsChanged = true;
			EntityDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<EntityDefinition>(e.InvolvedElement, true));
			GroupNamesInvalidated.RaiseEvent(this);
		}



		/// <summary>
		/// Handles the EntityRemoved event of the EntityModel collection in the project. This event is raised when a vertex from the graph has been
		/// removed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The instance containing the event data.</param>
		private void EntityModel_VertexRemoved(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			_controlledProject.IsChanged = true;
			EntityDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<EntityDefinition>(e.InvolvedElement, false));
			GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the EntityChanged event of the entities in the project. This event is raised when the setting for an entity has been changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The instance containing the event data.</param>
		private void EntityModel_EntityDefinitionChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			_controlledProject.IsChanged = true;
			EntityDefinition involvedEntity = (EntityDefinition)e.InvolvedElement;
			EntityDefinitionChanged.RaiseEvent(sender, e);
			switch(e.TypeOfChange)
			{
				case GroupableModelElementChangeType.GroupName:
					//this can influence the tree structure
					GroupNamesInvalidated.RaiseEvent(this);
					break;
				case GroupableModelElementChangeType.InheritanceType:
					//this influences the inheritance hierarchy of the entity and its hierarchy. Mark all entities in the hierarchy as
					//changed if the inheritance type of the entity is changed.
					UpdateInheritanceInfoForEntityAndHierarchy(involvedEntity);
					break;
				case GroupableModelElementChangeType.IdentifyingFields:
					//this influences subtypes of this entity if this entity is a target-per-entity parent entity
					if(involvedEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntity && involvedEntity.IsHierarchyRoot)
					{
						List<EntityDefinition> subTypes = _controlledProject.GetAllSubtypesForEntity(involvedEntity).ToList();
						foreach(EntityDefinition subtype in subTypes)
						{
							subtype.MarkElementAsChanged(GroupableModelElementChangeType.InheritanceHierarchy);
						}
					}
					break;
				case GroupableModelElementChangeType.Name:
					_controlledProject.PerformPostGroupableModelElementRenameAction(involvedEntity, _preferences);
					break;
			}
		}


		/// <summary>
		/// Reflects the rename of a table or a table field in the constraints of the project.
		/// </summary>
		/// <param name="e">The instance containing the event data.</param>
		private void RenameConstraintsIfNecessary(ContainedElementActionEventArgs e)
		{
			if(_controlledProject == null)
			{
				return;
			}

			switch(e.TypeOfContainedElement)
			{
				case ContainedElementType.Table:
					ElementChangedEventArgs<DBTableChangeType, DBTable> tableArgs = e.RelatedEventArgs as ElementChangedEventArgs<DBTableChangeType, DBTable>;
					if(tableArgs != null)
					{
						switch(tableArgs.TypeOfChange)
						{
							case DBTableChangeType.Name:
								_controlledProject.ReflectTableRenameInConstraints(e.DriverID, tableArgs.InvolvedElement);
								break;
						}
					}
					break;
				case ContainedElementType.TableField:
					ElementChangedEventArgs<DBTableFieldChangeType, DBTableField> fieldArgs = e.RelatedEventArgs as ElementChangedEventArgs<DBTableFieldChangeType, DBTableField>;
					if(fieldArgs != null)
					{
						switch(fieldArgs.TypeOfChange)
						{
							case DBTableFieldChangeType.Name:
								_controlledProject.ReflectTableFieldRenameInConstraints(e.DriverID, fieldArgs.InvolvedElement);
								break;
						}
					}
					break;
			}
		}

		#region Class Properties

		/// <summary>
		/// Gets the project controled by this ProjectController instance.
		/// </summary>
		public Project ControlledProject
		{
			get {return _controlledProject;}
		}
		#endregion
	}
}
