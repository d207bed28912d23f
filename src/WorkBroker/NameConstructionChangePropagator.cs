using System;
using System.Collections.Generic;
using Algorithmia = SD.Tools.Algorithmia.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.WorkBroker
{
	/// <summary>
	/// Task which propagates name construction changes into the in-memory model, for example from entities to
	/// typed views. Task is prepared with the changes, otherwise 2 identical name construction
	/// configured element sets are in memory, which produces duplicate names. 
	/// </summary>
	public class NameConstructionChangePropagator : WorkItemBase
	{
		public NameConstructionChangePropagator()
			: base(true)
		{
		}


		/// <summary>
		/// Prepare this task, like resuming compilation by merging given task into this task. Must be called
		/// from thread of the creator.
		/// </summary>
		/// <param name="toMerge"></param>
		public override void Merge(WorkItemBase toMerge)
		{
			NameConstructionChangePropagator nccToMerge = toMerge as NameConstructionChangePropagator;
			if(nccToMerge == null)
			{
				return;
			}

			this.GeneralNameConstructionSettingChanged |= nccToMerge.GeneralNameConstructionSettingChanged;
			this.ForeignKeyPatternChanged |= nccToMerge.ForeignKeyPatternChanged;
			this.ForfPatternChanged |= nccToMerge.ForfPatternChanged;
			this.NavigatorManyToManyPatternChanged |= nccToMerge.NavigatorManyToManyPatternChanged;
			this.NavigatorOneManyToOnePatternChanged |= nccToMerge.NavigatorOneManyToOnePatternChanged;
			this.NavigatorOneToManyPatternChanged |= nccToMerge.NavigatorOneToManyPatternChanged;
		}


		/// <summary>
		/// Change CLS compliant names etc. of all items in the passed in project. Entities are done first as most other
		/// objects rely on element names of the entity.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		public override void Do(Project currentProject)
		{
			// first rename all elements which don't rely on underlying elements, namely all elements
			// which don't interplay with any level (e.g. entity, typed view) with another level (e.g. entity).
			// Then go level by level.
			if(this.GeneralNameConstructionSettingChanged)
			{
				this.ReprocessProjectElementNames(currentProject);
			}

			// Now start from the entities. Topologically sorted means entity hierarchies are followed. This is collected now rather than
			// processing the entity sorted so the dictionary with padding counters can already be initialized
			var topoSortedEntities = currentProject.EntityModel.GetEntitiesTopologicalSortedBasedOnInheritance();
			
			// initialize the number paddings dictionary for entities. This needs to be done once for all to ensure unique names
			// in the project: all entities can be a direct target of a relationship.
			Dictionary<EntityDefinition, int> entityNumericPaddings = new Dictionary<EntityDefinition, int>();
			foreach(var currentEntity in topoSortedEntities)
			{
				entityNumericPaddings[currentEntity] = 0;
			}

			// first process the normal fields and the navigators, these are owned by the entities.
			foreach(var currentEntity in topoSortedEntities)
			{
				this.ReprocessEntityNormalFieldsNavigators(currentProject, currentEntity, entityNumericPaddings);
			}

			// process all other elements which have entities involved. We do this first for the entities, then for the other elements.
			// start with the fields which are FK fields, these are fields owned by the entities and need to be processed first.
			var topoSortedEntitiesDirectedEdgeOnly = currentProject.EntityModel.GetEntitiesTopologicalSortedBasedOnNormalRelationships();

			// create a list with tracked FK fields, as all FK fields must come from the relationships via FieldRelationship elements
			// (M:N is always two relationships). Therefore we track the fields we processed via the relationships.
			HashSet<FieldElement> processedFkFields = new HashSet<FieldElement>();
			foreach(var currentEntity in topoSortedEntitiesDirectedEdgeOnly)
			{
				this.ReprocessEntityFkFields(currentProject, processedFkFields, currentEntity, entityNumericPaddings);
			}

			// process all forfs of the entities (FieldsMappedOntoRelatedField elements)
			foreach(var currentEntity in topoSortedEntities)
			{
				this.ReprocessEntityForfs(currentProject, currentEntity, entityNumericPaddings);
			}

			// A name only used in an element O can have the same name as a name used in element S as neither entity members nor
			// entity definitions can share the same name. For each element we need all names in use plus all names in use in the elements
			// owned by the element (which is why entities have to be processed)

			foreach(var currentTypedView in currentProject.TypedViews)
			{
				this.ReprocessGroupableModelElement(currentProject, currentTypedView);
			}
			foreach(var currentTypedList in currentProject.TypedLists)
			{
				this.ReprocessTypedList(currentProject, currentTypedList);
			}
			foreach(var currentTvfCall in currentProject.TvfCalls)
			{
				this.ReprocessGroupableModelElement(currentProject, currentTvfCall);
			}
			foreach(var currentSpCall in currentProject.SPCalls)
			{
				this.ReprocessGroupableModelElement(currentProject, currentSpCall);
			}
		}


		/// <summary>
		/// Reprocesses the name of the fields of the typed list passed in. Prepare with names of all
		/// fields.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="toProcess">To process.</param>
		private void ReprocessTypedList(Project currentProject, TypedListDefinition toProcess)
		{
			if(!this.GeneralNameConstructionSettingChanged)
			{
				return;
			}

			HashSet<string> existingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			int paddingCounter=0;
			foreach(TypedListFieldDefinition tlf in toProcess.Fields)
			{
				string newName = this.CreateNewFieldName(currentProject, existingNames, ref paddingCounter, tlf.FieldAlias);
				tlf.FieldAlias = newName;
				existingNames.Add(newName);
			}
		}


		/// <summary>
		/// Reprocesses the name of the fields of the groupable element passed in. Prepare with names of all
		/// fields.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="toProcess">To process.</param>
		private void ReprocessGroupableModelElement(Project currentProject, GroupableModelElement toProcess)
		{
			if(!this.GeneralNameConstructionSettingChanged)
			{
				return;
			}

			HashSet<string> existingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			int paddingCounter=0;
			foreach(FieldElement field in toProcess.Fields)
			{
				string newName = this.CreateNewFieldName(currentProject, existingNames, ref paddingCounter, field.Name);
				field.Name = newName;
				existingNames.Add(newName);
			}
		}


		/// <summary>
		/// Processes all fieldsMappedOntoRelatedField (forfs) of the entity passed in. Prepare with names of all fields and relationships in the entity
		/// and all FieldMappedOntoRelatedField objects found so far if forfs pattern changed else prepare with names of all entities in the project.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="toProcess">To process.</param>
		/// <param name="paddingCounters">The padding counters.</param>
		/// <remarks>All forfs are reprocessed, because of a) conflicts can arise due to FK field generation
		/// but also b) name prototypes can have changed which can led to a conflicting forf name</remarks>
		private void ReprocessEntityForfs(Project currentProject, EntityDefinition toProcess, Dictionary<EntityDefinition, int> paddingCounters)
		{
			if(!this.GeneralNameConstructionSettingChanged && !this.ForfPatternChanged)
			{
				return;
			}
			if((toProcess.FieldsMappedOntoRelatedFields.Count <= 0))
			{
				return;
			}

			HashSet<string> existingNames = ProduceNamesInUseForEntity(currentProject, toProcess, false);

			int paddingCounter= paddingCounters.GetValue(toProcess);
			foreach(var mappedField in toProcess.FieldsMappedOntoRelatedFields)
			{
				existingNames.Remove(mappedField.Name);
			}

			foreach(var mappedField in toProcess.FieldsMappedOntoRelatedFields)
			{
				string newName = this.CreateNewFieldName(currentProject, existingNames, ref paddingCounter, this.ForfPatternChanged ? ApplicationUtils.CreateForfName(mappedField.MappedField, currentProject.Properties) : mappedField.Name);
				mappedField.Name = newName;
				existingNames.Add(newName);
			}
		}


		/// <summary>
		/// Processes all fields with the IsForeignKeyField=true of the entity passed in. Prepare with names of all fields and relationships in the entity.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="processedFkFields">The processed fk fields.</param>
		/// <param name="toProcess">To process.</param>
		/// <param name="paddingCounters">The padding counters.</param>
		private void ReprocessEntityFkFields(Project currentProject, HashSet<FieldElement> processedFkFields, EntityDefinition toProcess, 
												Dictionary<EntityDefinition, int> paddingCounters)
		{
			if(!this.GeneralNameConstructionSettingChanged && !this.ForeignKeyPatternChanged)
			{
				return;
			}

			var allRelationships = currentProject.GetAllRelationshipsForEntity(toProcess, false);
			int paddingCounter = paddingCounters.GetValue(toProcess);

			// FK names are created on entities only, not on elements which aren't entities. If that's the case, an exception is thrown by generation already. 
			HashSet<string> existingNames = ProduceNamesInUseForEntity(currentProject, toProcess, false);
			
			foreach(var relationship in allRelationships)
			{
				// if the fk side is toProcess, we have to rename the FK fields, set the names everywhere and prepare existing names for the other elements.
				NormalRelationshipEdge normalRelationship = relationship as NormalRelationshipEdge;
				if((normalRelationship != null) && (normalRelationship.EntityFkSide == toProcess))
				{
					foreach(var fieldRelationship in normalRelationship.FieldRelationships)
					{
						if(null == fieldRelationship.FkField)
						{
							// no FK field, field used in another entity. Can happen for sub-entities
							continue;
						}
						if(!processedFkFields.Contains(fieldRelationship.FkField))
						{
							// not yet processed, process. 
							processedFkFields.Add(fieldRelationship.FkField);
							existingNames.Remove(fieldRelationship.FkField.Name);
							string newName = this.ForeignKeyPatternChanged ? ApplicationUtils.CreateForeignKeyFieldName(fieldRelationship.PkField, normalRelationship.NavigatorFkSide, currentProject.Properties) : fieldRelationship.FkField.Name;
							newName = this.CreateNewFieldName(currentProject, existingNames, ref paddingCounter, newName);
							existingNames.Add(newName);
							fieldRelationship.FkField.Name = newName;
							// names done
						}
					}
				}
			}
			paddingCounters[toProcess] = paddingCounter;
		}


		private void ReprocessEntityNormalFieldsNavigators(Project currentProject, EntityDefinition toProcess, Dictionary<EntityDefinition, int> paddingCounters)
		{
			if(!this.GeneralNameConstructionSettingChanged && !this.NavigatorManyToManyPatternChanged && !this.NavigatorOneManyToOnePatternChanged && !this.NavigatorOneToManyPatternChanged)
			{
				return;
			}

			// Remove all fields which are FK fields, those will be renamed by every relationship, as relationships always dominate 
			// based on their type (containers go first).
			HashSet<string> existingNames = ProduceNamesInUseForEntity(currentProject, toProcess, true);
			int paddingCounter = paddingCounters.GetValue(toProcess);

			// FKs we will redo in any case as the conflict generation algo must have run before this rename phase and will resolve 
			// those conflicts on the name prototypes used.
			foreach(var field in toProcess.Fields)
			{
				// don't process FK fields here.
				if(!field.IsForeignKeyField)
				{
					string newName = this.CreateNewFieldName(currentProject, existingNames, ref paddingCounter, field.Name);
					field.Name = newName;
					existingNames.Add(newName);
				}
			}
			
			var allRelationships = currentProject.GetAllRelationshipsForEntity(toProcess, false);
			foreach(var relationship in allRelationships)
			{
				bool renameStartNavigator = false;
				bool renameEndNavigator = false;
				switch(relationship.RelationshipType)
				{
					case EntityRelationshipType.ManyToMany:
						renameEndNavigator = ((relationship.EndVertex == toProcess) && this.NavigatorManyToManyPatternChanged);
						renameStartNavigator = ((relationship.StartVertex == toProcess) && this.NavigatorManyToManyPatternChanged);
						break;
					case EntityRelationshipType.OneToOne:
						renameEndNavigator = ((relationship.EndVertex == toProcess) && this.NavigatorOneManyToOnePatternChanged);
						renameStartNavigator = ((relationship.StartVertex == toProcess) && this.NavigatorOneManyToOnePatternChanged);
						break;
					case EntityRelationshipType.OneToMany:
						if(relationship.EndVertex == toProcess)
						{
							renameEndNavigator = this.NavigatorOneManyToOnePatternChanged;
						}
						if(relationship.StartVertex == toProcess)
						{
							// pk side
							renameStartNavigator = ((relationship.StartVertex == toProcess) && this.NavigatorOneToManyPatternChanged);
						}
						break;
					case EntityRelationshipType.ManyToOne:
						if(relationship.EndVertex == toProcess)
						{
							renameEndNavigator = this.NavigatorOneToManyPatternChanged;
						}
						if(relationship.StartVertex == toProcess)
						{
							// pk side
							renameStartNavigator = ((relationship.StartVertex == toProcess) && this.NavigatorOneManyToOnePatternChanged);
						}
						break;
				}
				// don't process empty navigator names
				renameEndNavigator &= !string.IsNullOrEmpty(relationship.EndEntityNavigator);
				renameStartNavigator &= !string.IsNullOrEmpty(relationship.StartEntityNavigator);

				string startNavigatorPrototype;
				string endNavigatorPrototype;
				ApplicationUtils.CreateNavigatorNames(relationship, currentProject.Properties, out startNavigatorPrototype, out endNavigatorPrototype);

				// start navigator first, the end navigator comes later.
				string newName = relationship.StartEntityNavigator;
				if(renameStartNavigator)
				{
					// rename it.
					newName = MakeUniqueName(existingNames, ref paddingCounter, startNavigatorPrototype);
					relationship.StartEntityNavigator = newName;
				}
				// add it, even unrenamed to avoid duplicates for end navigator naming
				existingNames.Add(newName);

				// now the end navigator
				newName = relationship.EndEntityNavigator;
				if(renameEndNavigator)
				{
					// rename it.
					newName = MakeUniqueName(existingNames, ref paddingCounter, endNavigatorPrototype);
					relationship.EndEntityNavigator = newName;
				}
				// again, add it even empty to avoid duplicates
				existingNames.Add(newName);
			}
			// names set, store counter.
			paddingCounters[toProcess] = paddingCounter;
		}


		/// <summary>
		/// Produces the names in scope to use for an entity. This is a list of all names of all fields in the entity and its
		/// relationships and fields of sub-entities who use that entity as the supertype (so a change in supertype-subtype will result
		/// in proper naming conflict analysis)
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="toProcess">To process.</param>
		/// <param name="excludeDirectlyOwnedNames">if set to true, directly owned names of teh entity are excluded.</param>
		/// <returns></returns>
		private static HashSet<string> ProduceNamesInUseForEntity(Project currentProject, EntityDefinition toProcess, bool excludeDirectlyOwnedNames)
		{
			HashSet<string> existingNames = currentProject.GetAllNamesInUseByOwnedElementsInCompleteHierarchy(toProcess).ToHashSet();

			IEnumerable<string> directlyOwned = existingNames;
			if(excludeDirectlyOwnedNames)
			{
				directlyOwned = directlyOwned.Except(toProcess.GetAllNamesOfDirectlyOwnedObjects());
			}
			HashSet<string> toReturn = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach(var name in directlyOwned)
			{
				toReturn.Add(name.ToLowerInvariant());
			}
			return toReturn;
		}


		/// <summary>
		/// Change CLS compliant names etc. The names of all project level elements depend on the following settings:
		/// - group usage: how group names are separated
		/// - pascal casing: how element names are made pascal cased.
		/// - underscore removal: if underscores are removed or not
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		private void ReprocessProjectElementNames(Project currentProject)
		{
			if(!this.GeneralNameConstructionSettingChanged)
			{
				return;
			}

			HashSet<string> existingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach(IGroupableElement el in currentProject.GetAllGroupableElements())
			{
				int paddingCounter=0;
				string groupingAndSeparatorString = String.Empty;
				string currentName = CoreUtils.MakeCLSCompliantName(el.Name, currentProject.Properties.MakeElementNamePascalCasing, currentProject.Properties.RemoveUnderscoresFromElementName);
				if((currentProject.Properties.GroupUsage == GroupUsageType.AsSeparateProjects) && (!string.IsNullOrEmpty(el.GroupName)))
				{
					groupingAndSeparatorString = el.GroupName.ToLowerInvariant() + ".";
				}
				while(existingNames.Contains(groupingAndSeparatorString + currentName.ToLowerInvariant() + paddingCounter.PaddingCounterToString()))
				{
					paddingCounter++;
				}
				string newName = currentName + paddingCounter.PaddingCounterToString();
				el.Name = newName;
				existingNames.Add(groupingAndSeparatorString + newName);
			}
		}


		/// <summary>
		/// Makes the name sent in unique based on the names in use and the name sent in. Sets the passed in paddingCounter
		/// back to 0 and leaves it at the counter the name got.
		/// </summary>
		/// <param name="existingNames">The existing names.</param>
		/// <param name="paddingCounter">The padding counter.</param>
		/// <param name="newName">The new name.</param>
		/// <returns>input name if no conflict found, otherwise name + padding counter (counter increased if
		/// needed.</returns>
		private static string MakeUniqueName(HashSet<string> existingNames, ref int paddingCounter, string newName)
		{
			paddingCounter = 0;
			while(existingNames.Contains(newName.ToLowerInvariant() + paddingCounter.PaddingCounterToString()))
			{
				paddingCounter++;
			}
			return newName + paddingCounter.PaddingCounterToString();
		}


		/// <summary>
		/// Creates a new field name based on the existing names, the passed in padding counter and the name which currently is used. Uses data from the current project object
		/// to make the name CLS compliant. The new name is unique within the set of existing names and has no conflicts with the existing names.
		/// </summary>
		/// <param name="currentProject">The current project.</param>
		/// <param name="existingNames">The existing names.</param>
		/// <param name="paddingCounter">The padding counter.</param>
		/// <param name="currentName">The current name.</param>
		/// <returns></returns>
		private string CreateNewFieldName(Project currentProject, HashSet<string> existingNames, ref int paddingCounter, string currentName)
		{
			// n, from which always starts from a blank slate, so perform CLS compliance rules and casing rules as well.
			string newName = this.GeneralNameConstructionSettingChanged ? CoreUtils.MakeCLSCompliantName(currentName, currentProject.Properties.MakeElementNamePascalCasing, currentProject.Properties.RemoveUnderscoresFromElementName) : currentName;
			newName = MakeUniqueName(existingNames, ref paddingCounter, newName);
			return newName;
		}
		
		public bool GeneralNameConstructionSettingChanged { get; set; }
		public bool ForfPatternChanged { get; set; }
		public bool ForeignKeyPatternChanged { get; set; }
		public bool NavigatorManyToManyPatternChanged { get; set; }
		public bool NavigatorOneManyToOnePatternChanged { get; set; }
		public bool NavigatorOneToManyPatternChanged { get; set; }
	}
}
