using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Schema;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	///<summary>
	/// Class which represents a project with settings, an entity model, typed views and stored procedure calls
	///</summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
        #region Add to model/action methods
		/// <summary>
		/// Adds the entities to model view. If the view doesn't exist, it is created.
		/// </summary>
		/// <param name="modelViewName">Name of the model view.</param>
		/// <param name="entitiesToAdd">The entities to add.</param>
		public void AddEntitiesToModelView(string modelViewName, IEnumerable<EntityDefinition> entitiesToAdd)
		{
			ModelView view = ModelViews.FirstOrDefault(v => v.Name == modelViewName) ?? CreateNewModelView(modelViewName);
			view.AddEntities(entitiesToAdd);
		}


		/// <summary>
		/// Removes the entities from the model view. If the view isn't found, nothing is done.
		/// </summary>
		/// <param name="modelViewName">Name of the model view.</param>
		/// <param name="entities">The entities to remove.</param>
		public void RemoveEntitiesFromModelView(string modelViewName, IEnumerable<EntityDefinition> entities)
		{
			ModelView view = ModelViews.FirstOrDefault(v => v.Name == modelViewName);
			if(view == null)
			{
				return;
			}
			view.RemoveEntities(entities);
		}


        /// <summary>
        /// Creates a new TypedViewDefinition instance.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="typedViewName">Name of the typed view.</param>
        /// <returns>new TypedViewDefinition instance, or null if the creation was cancelled. If null is returned, the caller must not use the object further on or
        /// use the references in that object. </returns>
        public TypedViewDefinition CreateNewTypedViewDefinition(string groupName, string typedViewName)
        {
            TypedViewDefinition toAdd = new TypedViewDefinition(groupName, typedViewName);
            if(!this._deserializing && !DesignerEventController.OnTypedViewBeforeAdd(toAdd))
            {
                return null;
            }
            toAdd.CreateValidators(this);
            toAdd.IsChanged = true;
            return toAdd;
        }
        

        /// <summary>
        /// Creates a new SPCallDefinition instance.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="spCallName">Name of the sp call.</param>
        /// <returns>new SPCallDefinition instance, or null if the creation was cancelled. If null is returned, the caller must not use the object further on or
        /// use the references in that object. </returns>
        public SPCallDefinition CreateNewSPCallDefinition(string groupName, string spCallName)
        {
            SPCallDefinition toAdd = new SPCallDefinition(groupName, spCallName);
            if(!this._deserializing && !DesignerEventController.OnSPCallBeforeAdd(toAdd))
            {
                return null;
            }
            toAdd.CreateValidators(this);
            toAdd.IsChanged = true;
            return toAdd;
        }


        /// <summary>
        /// Creates a new TvfCallDefinition instance.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="tvfCallName">Name of the tvf call.</param>
        /// <param name="returnElementName">Name of the element the tvf call returns, optionally prefixed with its group name and a '.'.</param>
        public TvfCallDefinition CreateNewTvfCallDefinition(string groupName, string tvfCallName, string returnElementName)
        {
            string[] returnElementNameSplit = (returnElementName??string.Empty).Split('.');
            GroupableModelElement returnElement = this.FindGroupableModelElement(returnElementNameSplit.Length==1 ? string.Empty : returnElementNameSplit[0],
                                                                         returnElementNameSplit.Length == 1 ? returnElementNameSplit[0] : returnElementNameSplit[1]);
            return this.CreateNewTvfCallDefinition(groupName, tvfCallName, returnElement);
        }


		/// <summary>
		/// Adds the new entity definition to the model.
		/// </summary>
		/// <param name="toAdd">The entity definition to add.</param>
		public void AddNewEntityToModel(EntityDefinition toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			Command<EntityDefinition>.DoNow(() => this.EntityModel.Add(toAdd), null, string.Format("Add new EntityDefinition '{0}.{1}'", toAdd.GroupName, toAdd.Name));
		}

		///<summary>
		/// Adds the relationship to the model
		///</summary>
		///<param name="newRelationship">The relationship to add.</param>
		public void AddRelationship(RelationshipEdge newRelationship)
		{
			ArgumentVerifier.CantBeNull(newRelationship, "newRelationship");
			newRelationship.CreateValidators(this);
			this.EntityModel.Add(newRelationship);
		}


		/// <summary>
		/// Removes the relationship.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveRelationship(RelationshipEdge toRemove)
		{
			this.EntityModel.Remove(toRemove);
		}
		
		
		/// <summary>
		///  Removes the entity definition passed in from the project
        /// </summary>
        /// <param name="toRemove"></param>
        public void RemoveEntityDefinition(EntityDefinition toRemove)
        {
            if(!DesignerEventController.OnEntityBeforeDelete(toRemove))
            {
                return;
            }

            Command<EntityDefinition>.DoNow(
                () =>
                    {
                        this.InheritanceHierarchies.Remove(toRemove);
                        this.EntityModel.Remove(toRemove);
                        this.MappingData.RemoveGroupableModelElementMappings(toRemove);
                    }, null, string.Format("Remove EntityDefinition '{0}'", toRemove.FullName));
            DesignerEventController.OnEntityAfterDelete(toRemove);
        }


		/// <summary>
		/// Removes the field elements based on field type. All EntityElements and value types are walked. The fields using the field type are removed 
		/// from their containing element.
		/// </summary>
		/// <param name="fieldType">Type of the field.</param>
		public void RemoveFieldElementsBasedOnFieldType(IFieldType fieldType)
		{
			Command<EntityBaseElement>.DoNow(() =>
				{
                    List<FieldElement> fieldsToRemove = this.EntityModel.Vertices.Cast<EntityBaseElement>().Union(this.ValueTypes.Cast<EntityBaseElement>())
                                                                                                      .SelectMany(e => e.Fields, (e, f) => new { e, f })
                                                                                                      .Where(a => a.f.FieldType == fieldType)
                                                                                                      .Select(a => a.f).ToList();
					foreach(FieldElement field in fieldsToRemove)
					{
						field.ContainingElement.Fields.Remove(field);
					}
				}, null, string.Format("Remove one or more fields which have as field type '{0}'", fieldType.TypeName));
		}
		

		/// <summary>
		/// Removes the value type definition.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveValueTypeDefinition(ValueTypeDefinition toRemove)
		{
			if(!DesignerEventController.OnValueTypeBeforeDelete(toRemove))
			{
				return;
			}
			this.ValueTypes.Remove(toRemove);
			DesignerEventController.OnValueTypeAfterDelete(toRemove);
		}
		

		/// <summary>
		/// Removes the model view.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveModelView(ModelView toRemove)
		{
			this.ModelViews.Remove(toRemove);
		}
		
		
		/// <summary>
		/// Removes the TypedListDefinition passed in from the project
		/// </summary>
		/// <param name="toRemove">definition to remove</param>
        public void RemoveTypedListDefinition(TypedListDefinition toRemove)
		{
			if(!DesignerEventController.OnTypedListBeforeDelete(toRemove))
			{
				return;
			}
			this.TypedLists.Remove(toRemove);
			DesignerEventController.OnTypedListAfterDelete(toRemove);
		}


		/// <summary>
		/// Removes the typed view definition.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveTypedViewDefinition(TypedViewDefinition toRemove)
		{
            if (!DesignerEventController.OnTypedViewBeforeDelete(toRemove))
            {
                return;
            }
			Command<EntityDefinition>.DoNow(
				() =>
					{
						this.TypedViews.Remove(toRemove);
						this.MappingData.RemoveGroupableModelElementMappings(toRemove);
					}, null, string.Format("Remove TypedView Definition '{0}'", toRemove.FullName));
            DesignerEventController.OnTypedViewAfterDelete(toRemove);
		}


		/// <summary>
		/// Removes the sp call definition.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveSPCallDefinition(SPCallDefinition toRemove)
		{
			if(!DesignerEventController.OnSPCallBeforeDelete(toRemove))
			{
				return;
			}
			Command<SPCallDefinition>.DoNow(
				() =>
					{
						this.SPCalls.Remove(toRemove);
						this.MappingData.RemoveGroupableModelElementMappings(toRemove);
					}, null, string.Format("Remove SPCall Definition '{0}'", toRemove.FullName));
			DesignerEventController.OnSPCallAfterDelete(toRemove);
		}
		
		
		/// <summary>
		/// Removes the tvf call definition.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveTvfCallDefinition(TvfCallDefinition toRemove)
        {
	        if(!DesignerEventController.OnTvfCallBeforeDelete(toRemove))
            {
                return;
            }
	        Command<TvfCallDefinition>.DoNow(
		        () =>
			        {
				        this.TvfCalls.Remove(toRemove);
				        this.MappingData.RemoveGroupableModelElementMappings(toRemove);
			        }, null, string.Format("Remove TvfCall Definition '{0}'", toRemove.FullName));
	        DesignerEventController.OnTvfCallAfterDelete(toRemove);
        }
		

		/// <summary>
		/// Replaces the relationship passed in (in the model) with the new one. This is typically used for replacing a normal relationship to a many:many relationship. 
		/// </summary>
		/// <param name="toReplace">To replace.</param>
		/// <param name="replacement">The replacement.</param>
		public void ReplaceRelationship(RelationshipEdge toReplace, RelationshipEdge replacement)
		{
			ArgumentVerifier.CantBeNull(toReplace, "toReplace");
			ArgumentVerifier.CantBeNull(replacement, "replacement");
			CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(new Command<RelationshipEdge>(() =>
						{
							this.EntityModel.Remove(toReplace);
							this.EntityModel.Add(replacement);
						}, () =>
						{
							this.EntityModel.Remove(replacement);
							this.EntityModel.Add(toReplace);
						}, "Replace relationship with new one"));
		}
		
		
		/// <summary>
		///  Makes the entities abstract.
		/// </summary>
		/// <param name="selectedElements">The selected elements.</param>
		public void MakeEntitiesAbstract(IEnumerable<EntityDefinition> selectedElements)
		{
			foreach(EntityDefinition definition in selectedElements)
			{
				this.ToggleIsAbstractFlag(definition);
			}
		}
		
		
		/// <summary>
		/// Make the passed in relationships ModelOnly
		/// </summary>
		/// <param name="relationships">relationships which have then to be MOd</param>
		public void MakeRelationshipsModelOnly(IEnumerable<RelationshipEdge> relationships)
		{
			foreach(RelationshipEdge edge in relationships)
			{
				this.ToggleModelOnlyFlag(edge);
			}
		}


		/// <summary>
		/// Constructs the target per entity hierarchies for entities. The method follows all valid 1:1 relationships under the order their given 
		/// and always uses the first one valid to make constructing hierarchies from there deterministic.
		/// </summary>
		/// <param name="entities">The entities to construct the hierarchies for.</param>
		public void ConstructTargetPerEntityHierarchiesForEntities(IEnumerable<EntityDefinition> entities)
		{
			// first exclude all entities which are already in a hierarchy
			HashSet<EntityDefinition> entitiesToConsider = new HashSet<EntityDefinition>(entities.Except(this.InheritanceHierarchies.Vertices));
			if(entitiesToConsider.Count <= 0)
			{
				return;
			}
			// now we have the entities we can consider when constructing target per entity hierarchies. Now get all valid 1:1 relationships: all 1:1 relationships
			// which have the FK side equal to an entity in the entitiesToConsider hashset.
			List<NormalRelationshipEdge> relationships = this.EntityModel.Edges.Where(r => r.RelationshipType == EntityRelationshipType.OneToOne)
																	.Cast<NormalRelationshipEdge>()
																	.Where(relationship => relationship.IsTargetPerEntityCandidate && entitiesToConsider.Contains(relationship.EntityFkSide)).ToList();
			// we now have a list of relationships we can use to construct a target per entity hierarchy. We first create a dictionary off this list with the 
			// FK-side as keys. This is to speed up getting the right relationship in the topological sorted list of entities later on.
			Dictionary<EntityDefinition, NormalRelationshipEdge> relationshipDictionary = relationships.GroupBy(r=>r.EntityFkSide).ToDictionary(g=>g.Key, g=>g.First());
			DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>> fromTargetSideHierarchies = new DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>>();
			foreach(NormalRelationshipEdge r in relationships)
			{
				fromTargetSideHierarchies.Add(new DirectedEdge<EntityDefinition>(r.EntityFkSide, r.EntityPkSide));
			}
			// the graph can now be topologically sorted so we can walk it from target to source to create the valid graph.
			TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>> sorter = new TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>>(fromTargetSideHierarchies);
			// topologicalsort is influenced by the order of the vertices and edges, so we can safely walk the result from target to source so we create valid graphs
			sorter.Sort();
			foreach(EntityDefinition targetSide in sorter.SortResults)
			{
				NormalRelationshipEdge relation = relationshipDictionary.GetValue(targetSide);
				if(relation != null)
				{
					// set it up as subtype of target
					this.SetSuperTypeForEntity(relation.EntityFkSide, relation.EntityPkSide, InheritanceHierarchyType.TargetPerEntity);
				}
			}
		}
		

		/// <summary>
		/// Makes the entities subtype of the supertype passed in. Will follow the same rules as Undo/Redo commands defined in this class 
		/// (relationships are only made if they are not already a relationship)
		/// </summary>
		/// <param name="subtypes">entities which have to be subtypes</param>
		/// <param name="supertype">entity which the elements become a subtype of</param>
		/// <param name="hierarchyTypePreference">The preference on hierarchy implementation for the entities passed in</param>
		public void MakeEntitiesSubtypeOf(IEnumerable<EntityDefinition> subtypes, EntityDefinition supertype, InheritanceHierarchyType hierarchyTypePreference)
		{
			foreach(EntityDefinition subtype in subtypes)
			{
				this.SetSuperTypeForEntity(subtype, supertype, hierarchyTypePreference);
			}
		}
		

		/// <summary>
		/// Destroys the hierarchies for the entities specified. This method will always use the entities passed in as supertypes and will remove
		/// all selected subclassing from them with their entire hierarchy.
		/// </summary>
		/// <param name="entities">The entities to destroy the hierarchies for.</param>
		public void DestroyHierarchies(IEnumerable<EntityDefinition> entities)
		{
			HashSet<EntityDefinition> entitiesAll = new HashSet<EntityDefinition>();
			foreach(EntityDefinition entity in entities)
			{
				entitiesAll.Add(entity);
				entitiesAll.AddRange(this.GetAllSubtypesForEntity(entity));
			}
			foreach(EntityDefinition entity in entitiesAll)
			{
				this.SetSuperTypeForEntity(entity, null, InheritanceHierarchyType.None);
			}
		}
		

		/// <summary>
		/// Sets the super type for entity passed in with the new supertype passed in. This method can be used for normal elements and generic elements. 
		/// If newSuperType is null (nothing) the current supertype is removed.<br/>
		/// This is an undoable action event. 
		/// </summary>
		/// <param name="subType">Element which will become a new subtype</param>
		/// <param name="newSuperType">Element which will become the new supertype. If a supertype is found, the relationship will be removed. If nothing (null) the subtype will become a real stand-alone entity again.</param>
		/// <param name="hierarchyTypePreference">The preference on hierarchy implementation with which the new subtype will be setup</param>
		public void SetSuperTypeForEntity(EntityDefinition subType, EntityDefinition newSuperType, InheritanceHierarchyType hierarchyTypePreference)
		{
			ArgumentVerifier.CantBeNull(subType, "subType");

			if(newSuperType == null)
			{
				// no supertype, so the only action is removing the current supertype. 
				if(this.IsSubType(subType))
				{
					Command<EntityDefinition>.DoNow(() => this.RemoveEntityAsSubtype(subType), null, string.Format("Remove entity '{0}' as subtype of its current supertype", subType.FullName));
				}
			}
			else
			{
				// currentSupertype can be null if there's no supertype set
				EntityDefinition currentSupertype = this.GetSupertypeForEntity(subType);
				if(newSuperType == currentSupertype)
				{
					// no use changing the current supertype for the same supertype.
					return;
				}
				Command<EntityDefinition>.DoNow(() => this.SwitchSuperTypeForEntity(subType, newSuperType, hierarchyTypePreference), null, 
								string.Format("Set entity '{0}' as a subtype of supertype '{1}'", subType.FullName, newSuperType.FullName));
			}
		}


		/// <summary>
		/// Gets a clone list of the custom type shortcuts
		/// </summary>
		/// <returns>list with clones of the type shortcuts which aren't system type shortcuts</returns>
		public List<TypeShortcut> GetCustomTypeShortcutClones()
		{
			return this.TypeShortcuts.Where(tcs=>!tcs.IsSystemTypeShortcut).Select(toClone => toClone.Clone()).ToList();
		}


		/// <summary>
		/// Adds a new custom type shortcut to this project
		/// </summary>
		/// <param name="toAdd">The new custom type shortcut.</param>
		public void AddNewCustomTypeShortcut(TypeShortcut toAdd)
		{
			if((toAdd == null) || toAdd.IsSystemTypeShortcut)
			{
				return;
			}
			if(!this.TypeShortcuts.Any(ts => ts.ID == toAdd.ID))
			{
				this.TypeShortcuts.Add(toAdd);
			}
		}
		#endregion
	}
}
