using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.DBDriverCore;
using System.Data.SqlClient;
using SD.Tools.BCLExtensions;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.Graphs;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses {
	/// <summary>
	/// Class which controls one project.
	/// </summary>
	public partial class ProjectController {
		/// <summary>
		/// Handles the MappingDataChanged event of the MappingData control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{MappingDataChangeType, DatabaseMappingData}"/> instance containing the event data.</param>
		private void MappingData_MappingDataChanged(object sender, ElementChangedEventArgs<MappingDataChangeType, DatabaseMappingData> e)
		{
			this._controlledProject.IsChanged=true;
			this.MappingDataChanged.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Called when the ProjectChanged event of the controlled project was raised.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _controlledProject_ProjectChanged(object sender, EventArgs e)
		{
			this.ProjectChanged.RaiseEvent(sender);
		}


		/// <summary>
		/// Called when the TargetFrameworkChanged event of the controlled project was raised.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _controlledProject_TargetFrameworkChanged(object sender, EventArgs e)
		{
			this.TargetFrameworkChanged.RaiseEvent(sender);
		}


		/// <summary>
		/// Handles the EdgeRemoved event of the EntityModel control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{RelationshipEdge}"/> instance containing the event data.</param>
		private void EntityModel_EdgeRemoved(object sender, GraphChangeEventArgs<RelationshipEdge> e)
		{
			this._controlledProject.IsChanged = true;
			this.RelationshipRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<RelationshipEdge>(e.InvolvedElement, false));
			if(!e.InvolvedElement.StartVertex.SuppressEvents)
			{
				this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.StartVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.StartVertex));
			}
			if(!e.InvolvedElement.EndVertex.SuppressEvents)
			{
				this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.EndVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.EndVertex));
			}
		}


		/// <summary>
		/// Handles the EdgeAdded event of the EntityModel control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{RelationshipEdge}"/> instance containing the event data.</param>
		private void EntityModel_EdgeAdded(object sender, GraphChangeEventArgs<RelationshipEdge> e)
		{
			this._controlledProject.IsChanged = true;
			this.RelationshipAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<RelationshipEdge>(e.InvolvedElement, true));
			if(!e.InvolvedElement.StartVertex.SuppressEvents)
			{
				this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.StartVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.StartVertex));
			}
			if(!e.InvolvedElement.EndVertex.SuppressEvents)
			{
				this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.EndVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.EndVertex));
			}
		}


		/// <summary>
		/// Handles the RelationshipChanged event of the EntityModel control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{RelationshipEdgeChangeType, RelationshipEdge}"/> instance containing the event data.</param>
		private void EntityModel_RelationshipChanged(object sender, ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge> e)
		{
			this._controlledProject.IsChanged=true;
			this.RelationshipChanged.RaiseEvent(this, e);

			NormalRelationshipEdge edge = e.InvolvedElement as NormalRelationshipEdge;
			// this is done to prevent the FK fields to be changed during serialization.		
			if(edge != null)
			{ 
				switch(e.TypeOfChange)
				{
					case RelationshipEdgeChangeType.EndEntityNavigator:
						// only the start entity name is used, otherwise we would rename a fk field name back into the original
						// name.
						if(edge.StartEntityIsPkSide)
						{
							edge.EntityFkSide.AddForeignKeyFieldsForRelationship(edge);
						}
						break;
					case RelationshipEdgeChangeType.StartEntityNavigator:
						if(!edge.StartEntityIsPkSide)
						{
							edge.EntityFkSide.AddForeignKeyFieldsForRelationship(edge);
						}
						break;
				}
			}

			this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.StartVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.StartVertex));
			this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement.EndVertex, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.Relationships, e.InvolvedElement.EndVertex));
		}


		/// <summary>
		/// Handles the EdgeRemoving event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{InheritanceEdge}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_EdgeRemoving(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			this.InheritanceEdgeRemoving.RaiseEvent(sender, e);
			// remove orphaned inheritance based fkey fields.
			this._controlledProject.CleanUpOrphanedInheritanceBasedForfs(e.InvolvedElement);
		}
		

		/// <summary>
		/// Handles the EdgeAdding event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{InheritanceEdge}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_EdgeAdding(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			this.InheritanceEdgeAdding.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the VertexRemoved event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{EntityDefinition}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_VertexRemoved(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.InheritanceHierarchy, e.InvolvedElement));
		}


		/// <summary>
		/// Handles the VertexAdded event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{EntityDefinition}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_VertexAdded(object sender, GraphChangeEventArgs<EntityDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.EntityDefinitionChanged.RaiseEvent(e.InvolvedElement, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(GroupableModelElementChangeType.InheritanceHierarchy, e.InvolvedElement));
		}


		/// <summary>
		/// Handles the EdgeRemoved event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{InheritanceEdge}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_EdgeRemoved(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			this._controlledProject.IsChanged=true;
			this.InheritanceEdgeRemoved.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the EdgeAdded event of the InheritanceHierarchies control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs{InheritanceEdge}"/> instance containing the event data.</param>
		private void InheritanceHierarchies_EdgeAdded(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			this._controlledProject.IsChanged=true;
			this.InheritanceEdgeAdded.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ValueTypeDefinitionChanged event of the ValueTypes control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{GroupableModelElementChangeType, GroupableModelElement}"/> instance containing the event data.</param>
		private void ValueTypes_ValueTypeDefinitionChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this._controlledProject.IsChanged=true;
			this.ValueTypeDefinitionChanged.RaiseEvent(sender, e);
			if(e.TypeOfChange == GroupableModelElementChangeType.GroupName)
			{
				// if a vertex moves from 1 group to another, the group is added. Notify observers that the groups changed.
				this.GroupNamesInvalidated.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Handles the ElementRemoved event of the ValueTypes control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{ValueTypeDefinition}"/> instance containing the event data.</param>
		private void ValueTypes_ElementRemoved(object sender, CollectionElementRemovedEventArgs<ValueTypeDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.ValueTypeDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<ValueTypeDefinition>(e.InvolvedElement, false));
			this.GroupNamesInvalidated.RaiseEvent(this);
			// go through the entities and remove all fields which use the valuetype.
			this._controlledProject.RemoveFieldElementsBasedOnFieldType(e.InvolvedElement);

		}


		/// <summary>
		/// Handles the ListChanged event of the ValueTypes control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void ValueTypes_ListChanged(object sender, ListChangedEventArgs e)
		{
			this._controlledProject.IsChanged=true;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					this.ValueTypeDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<ValueTypeDefinition>(this._controlledProject.ValueTypes[e.NewIndex], true));
					break;
			}
			this.GroupNamesInvalidated.RaiseEvent(this);
		}




		/// <summary>
		/// Handles the TypedViewDefinitionChanged event of the TypedViews control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{GroupableModelElementChangeType, GroupableModelElement}"/> instance containing the event data.</param>
		private void TypedViews_TypedViewDefinitionChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this._controlledProject.IsChanged=true;
			this.TypedViewDefinitionChanged.RaiseEvent(sender, e);
			switch(e.TypeOfChange)
			{
				case GroupableModelElementChangeType.GroupName:
					// if a vertex moves from 1 group to another, the group is added. Notify observers that the groups changed.
					this.GroupNamesInvalidated.RaiseEvent(this);
					break;
				case GroupableModelElementChangeType.Name:
					this._controlledProject.PerformPostGroupableModelElementRenameAction(e.InvolvedElement, this._preferences);
					break;
			}
		}


		/// <summary>
		/// Handles the ElementRemoved event of the TypedViews control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{TypedViewDefinition}"/> instance containing the event data.</param>
		private void TypedViews_ElementRemoved(object sender, CollectionElementRemovedEventArgs<TypedViewDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.TypedViewDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TypedViewDefinition>(e.InvolvedElement, false));
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the ListChanged event of the TypedViews control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void TypedViews_ListChanged(object sender, ListChangedEventArgs e)
		{
			this._controlledProject.IsChanged=true;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					this.TypedViewDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TypedViewDefinition>(this._controlledProject.TypedViews[e.NewIndex], true));
					break;
			}
			this.GroupNamesInvalidated.RaiseEvent(this);
		}




		/// <summary>
		/// Handles the SPCallDefinitionChanged event of the SPCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{GroupableModelElementChangeType, GroupableModelElement}"/> instance containing the event data.</param>
		private void SPCalls_SPCallDefinitionChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this._controlledProject.IsChanged=true;
			this.SPCallDefinitionChanged.RaiseEvent(sender, e);
			if(e.TypeOfChange == GroupableModelElementChangeType.GroupName)
			{
				// if a vertex moves from 1 group to another, the group is added. Notify observers that the groups changed.
				this.GroupNamesInvalidated.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Handles the ElementRemoved event of the SPCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{SPCallDefinition}"/> instance containing the event data.</param>
		private void SPCalls_ElementRemoved(object sender, CollectionElementRemovedEventArgs<SPCallDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.SPCallDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<SPCallDefinition>(e.InvolvedElement, false));
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the ListChanged event of the SPCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void SPCalls_ListChanged(object sender, ListChangedEventArgs e)
		{
			this._controlledProject.IsChanged=true;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					this.SPCallDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<SPCallDefinition>(this._controlledProject.SPCalls[e.NewIndex], true));
					break;
			}
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the ListChanged event of the TvfCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void TvfCalls_ListChanged(object sender, ListChangedEventArgs e)
		{
			this._controlledProject.IsChanged=true;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// raise the event.
					this.TvfCallDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TvfCallDefinition>(this._controlledProject.TvfCalls[e.NewIndex], true));
					break;
			}
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the TvfCallDefinitionChanged event of the TvfCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{GroupableModelElementChangeType, GroupableModelElement}"/> instance containing the event data.</param>
		private void TvfCalls_TvfCallDefinitionChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this._controlledProject.IsChanged=true;
			this.TvfCallDefinitionChanged.RaiseEvent(sender, e);
			switch(e.TypeOfChange)
			{
				case GroupableModelElementChangeType.GroupName:
					// if a vertex moves from 1 group to another, the group is added. Notify observers that the groups changed.
					this.GroupNamesInvalidated.RaiseEvent(this);
					break;
				case GroupableModelElementChangeType.ReturnElement:
					break;
			}
		}


		/// <summary>
		/// Handles the ElementRemoved event of the TvfCalls control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{TvfCallDefinition}"/> instance containing the event data.</param>
		private void TvfCalls_ElementRemoved(object sender, CollectionElementRemovedEventArgs<TvfCallDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.TvfCallDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TvfCallDefinition>(e.InvolvedElement, false));
			this.GroupNamesInvalidated.RaiseEvent(this);
		}



		/// <summary>
		/// Handles the ElementRemoved event of the TypedLists control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{TypedListDefinition}"/> instance containing the event data.</param>
		private void TypedLists_ElementRemoved(object sender, CollectionElementRemovedEventArgs<TypedListDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.TypedListDefinitionRemoved.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TypedListDefinition>(e.InvolvedElement, false));
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the ListChanged event of the TypedLists control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void TypedLists_ListChanged(object sender, ListChangedEventArgs e)
		{
			this._controlledProject.IsChanged=true;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// raise the event.
					this.TypedListDefinitionAdded.RaiseEvent(this, new ProjectElementAddedRemovedEventArgs<TypedListDefinition>(this._controlledProject.TypedLists[e.NewIndex], true));
					break;
			}
			this.GroupNamesInvalidated.RaiseEvent(this);
		}


		/// <summary>
		/// Handles the TypedListDefinitionChanged event of the TypedLists control.
		/// </summary>
		/// <param name="sender">The object sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{TypedListChangeType, TypedListDefinition}"/> instance containing the event data.</param>
		private void TypedLists_TypedListDefinitionChanged(object sender, ElementChangedEventArgs<TypedListChangeType, TypedListDefinition> e)
		{
			this._controlledProject.IsChanged=true;
			this.TypedListDefinitionChanged.RaiseEvent(sender, e);
			if(e.TypeOfChange == TypedListChangeType.GroupName)
			{
				// if a vertex moves from 1 group to another, the group is added. Notify observers that the groups changed.
				this.GroupNamesInvalidated.RaiseEvent(this);
			}
		}
	}
}
