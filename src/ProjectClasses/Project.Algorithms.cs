using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Frameworks;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Root class of the actual project. It's the root of the graph which contains model information, mappings of the model to the physical level (source: model graph, target: physical element, being a part of a physical model)
	/// and the mapping of features to the framework being targeted.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Algorithms

		// Pseudo code:
		//
		//		Assign field of pk side to fk side if the relationship present in db is the same
		//		as the one which is mentioned in this class. Therefore, check if the fk field is in the target field pk
		//		side target field list. From there retrieve the field on the fk side of the relationship. If there
		//		is a match, assign them.
		//
		//		Create a pair of field of entity pk side belonging to the entity mapping and field 
		//		of entity fk side. Fill the pair with the current mapping of the fk side entity of the
		//		pk side field containing the field of the fk side of the pk side field.
		//		
		//		Function: Assign FK Fields to PK Fields:
		//		--------------------------------------
		//						For each identifying field on the entity pk side:
		//							1. Retrieve FieldMapping of the PK field, get the target,
		//							which has been retrieved from the normal DB relationship.
		//							2. Get fk constraint of the DB relationship.
		//							3. Retrieve fk field from the constraint using the pk field as input.
		//							4. Get all mapped fields for the given target in the entity mapping 
		//							of the FK side entity
		//							5. Select field referred by the mapped field.
		//							6. If there is a field and target present, use the passed in pk field to obtain which fk field
		//							we should assign from the en side. This field is then assigned to the pk field
		//							by passing it back to the caller, who will assign it, after optionally removing
		//							the previously associated fk field
		//
		//						Do the reverse order, using pk fields in the target belonging to the
		//									identifying fields of pk side
		//								Normal
		//								fk -> pk
		//								assume the pk target (table) is released.
		//								retrieve the landing table of the FSK, using our pk as the index in 
		//								the Fk - > Pk indexer.
		//								Then for the found fk target, retrieve the field(s) on the entity 
		//								side by index using the Fk->Field indexer
		//								return these fields as pair: first is the pk field on the entity side,
		//								the seconds the fk field on the entity side, to the caller.
		//								The caller will assign the pk to the fk.

		#endregion

		/// <summary>
		/// Gets the field pairs for inheritance edge. Namely, the pairs of Pk side identifying fields / fk side 
		/// identifying fields of two entities which are involved in an inheritance relationship
		/// </summary>
		/// <param name="edge">Inheritance edge.</param>
        /// <param name="driverID">DriverId for which mappings should be available</param>
		private List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> GetFieldPairsForInheritanceEdge(InheritanceEdge edge, string driverID)
		{
			var toReturn = new List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>>();
			GroupableModelElementMapping startEntityMapping = this.MappingData.GetGroupableModelElementMapping(edge.StartVertex, driverID);
			GroupableModelElementMapping endEntityMapping = this.MappingData.GetGroupableModelElementMapping(edge.EndVertex, driverID);
			if(endEntityMapping == null || startEntityMapping == null)
			{
				// at least one of the mappings is null, meaning one of the entities isn't mapped, can't produce pairs.
				return toReturn;
			}
			if(startEntityMapping.MappedTarget == null || startEntityMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table
				|| endEntityMapping.MappedTarget == null || endEntityMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table)
			{
				// inheritance edges within tables must have a table as the mapped target.					
				return toReturn;
			}
			var targetPkPerEntityPkMapping = startEntityMapping.GetFieldTargetMappingPairs(edge.StartVertex.IdentifyingFields.Cast<IFieldElementCore>());
			var targetFkPerEntityPkMapping = endEntityMapping.GetFieldTargetMappingPairs(edge.EndVertex.IdentifyingFields.Cast<IFieldElementCore>());
			// pair the pair up properly
			return CoreUtils.CreatePairsFromSubSetDictionaries<IFieldElementCore, IProjectElementFieldMapTargetElement>(targetPkPerEntityPkMapping, targetFkPerEntityPkMapping);
		}


        /// <summary>
        /// Validates the complete model and mapping data.
        /// </summary>
		private bool ValidateModelAndMappingData()
		{
			bool validationSucceeded = true;
			// model
			DesignerEventController.OnProjectValidationBeforeStart(this);
			// validate the value types
			validationSucceeded &= this.ValueTypes.Validate();
			validationSucceeded &= this.EntityModel.Validate();
			validationSucceeded &= this.InheritanceHierarchies.Validate();
			validationSucceeded &= this.TypedLists.Validate(this);
			validationSucceeded &= this.TypedViews.Validate();
			validationSucceeded &= this.SPCalls.Validate();
			validationSucceeded &= this.TvfCalls.Validate();
			if((this.EntityModel.VertexCount > 0) || (this.TypedViews.Count > 0) || (this.SPCalls.Count > 0))
			{
				// validate mapping data. Only if at least one entity/typedview or spcall is present
				// typedlists don't have mapping.
				validationSucceeded &= this.MappingData.Validate();
				if(validationSucceeded)
				{
					// Validate framework.
					Framework frameworkDefinition = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey(this.TargetFrameworkName);
					if(frameworkDefinition == null)
					{
						MessageManagerSingleton.GetInstance().DispatchMessage(
							new ErrorMessage(
								MessageSourceConstants.ProjectValidation, 
								false,
								"The defined target framework '{0}' is not present in the list of loaded framework definitions. Can't continue",
								this.TargetFrameworkName));
						validationSucceeded = false;
					}
					else
					{
						if(frameworkDefinition.ValidatorInstance != null)
						{
							validationSucceeded &= frameworkDefinition.ValidatorInstance.Validate(this);
						}
					}
				}
			}
			validationSucceeded &= DesignerEventController.OnProjectValidationAfterFinish(this);
			return validationSucceeded;
		}


        /// <summary>
        /// Populates the new typed view with elements and maps it to the given target
        /// </summary>
        /// <param name="newTypedView">The new typed view for which the mapping has to be made</param>
        /// <param name="target">The target to map the TV to</param>
        /// <param name="typeShortcutsPerType">cache containing the types mapped to their actual TypeShortcuts</param>
        /// <returns>Newly created mapping</returns>
        private TypedViewMapping PopulateAndMapNewTypedView(TypedViewDefinition newTypedView, IProjectElementMapTargetElement target,
                                                            MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType)
        {
            // Create and fetch a new mapping object from the mapping data for this TypedView and the given target element. If the target element 
            // is a queryexpression target, a new mapping is created and set.
            TypedViewMapping newMapping = (TypedViewMapping)this.GetOrCreateGroupableModelElementMapping(newTypedView, target, target != null && target.ElementType == ProjectElementMapTargetElementType.TableValuedFunctionResultset);
            newMapping.SuppressEvents = true;
            newTypedView.PopulateAndMap(newMapping, target, typeShortcutsPerType, true);
            newMapping.SuppressEvents = false;
            return newMapping;
        }


		/// <summary>
		/// Populates the new SP call with fields.
		/// </summary>
		/// <param name="newSPCall">The new SP call to populate.</param>
        /// <param name="target">target for the SP call.</param>
		/// <param name="typeShortcutsPerType">cache containing the types mapped to their actual TypeShortcuts</param>
        /// <returns></returns>
        private SPCallMapping PopulateAndMapNewSPCall(SPCallDefinition newSPCall, IProjectElementMapTargetElement target, 
													  MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType)
		{
            // Create and fetch a new mapping object from the mapping data for this SPCall and the given target element. 
            SPCallMapping newMapping = (SPCallMapping)this.GetOrCreateGroupableModelElementMapping(newSPCall, target, false);
            newMapping.SuppressEvents = true;
            newSPCall.PopulateAndMap(newMapping, target, typeShortcutsPerType, false);
            newMapping.SuppressEvents = false;
            return newMapping;
		}


        /// <summary>
        /// Populates the new TVF call with fields.
        /// </summary>
        /// <param name="newTvfCall">The new TVF call to populate.</param>
        /// <param name="target">target for the TVF call.</param>
        /// <param name="typeShortcutsPerType">cache containing the types mapped to their actual TypeShortcuts</param>
        /// <param name="returnElementName">Name of the return element to map.</param>
        /// <returns></returns>
        private TvfCallMapping PopulateAndMapNewTvfCall(TvfCallDefinition newTvfCall, IProjectElementMapTargetElement target,
                                                        MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType, string returnElementName)
        {
            ArgumentVerifier.CantBeNull(newTvfCall, "newTvfCall");
            ArgumentVerifier.CantBeNull(target, "target");
            
            DBTableValuedFunction targetAsTvf = target as DBTableValuedFunction;
            if(targetAsTvf == null)
            {
                throw new InternalErrorException(MethodInfo.GetCurrentMethod(), string.Format("Target is of type '{0}' but has to be a DBTableValuedFunction!", target.GetType().FullName));
            }

            // Create and fetch a new mapping object from the mapping data for this TVFCall and the given target element.
            TvfCallMapping newMapping = (TvfCallMapping)this.GetOrCreateGroupableModelElementMapping(newTvfCall, target, false);
            newMapping.SuppressEvents = true;
            newTvfCall.PopulateAndMap(newMapping, target, typeShortcutsPerType, false);
            // Map returnelement, if it is set.
            MapperCore.MapReturnElement(this, newMapping);
            newMapping.SuppressEvents = false;
            return newMapping;
        }


        /// <summary>
        /// Produces the phase1 data for new entity. Phase1 data is the data which has been defined outside this project before the project started, meaning
        /// this data are the new entity, the target and finally the mapping between these two elements in this project.
        /// </summary>
        /// <param name="newEntity">The new entity.</param>
        /// <param name="target">The target.</param>
        /// <param name="typeShortcutsPerType">cache containing the types mapped to their actual TypeShortcuts</param>
        /// <returns></returns>
        private EntityMapping ProducePhase1DataForNewEntity(EntityDefinition newEntity, IProjectElementMapTargetElement target,
															MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType)
		{
			// start with the entity: get or create the mapping and cast it to the right type after retrieving it
			EntityMapping newEntityMapping = (EntityMapping)this.GetOrCreateGroupableModelElementMapping(newEntity, target, false);
			newEntityMapping.SuppressEvents = true;
			newEntity.PopulateAndMap(newEntityMapping, target, typeShortcutsPerType, true);
			return newEntityMapping;
		}


		/// <summary>
		/// Assigns the FK fields to PK fields based on mapping data of the passed in entities.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
        /// <param name="dbRelationship">DB relationship to base the new the fields in the entity on</param>
        /// <param name="driverID">ID of the driver to use to lookup the mapping</param>
		private void AssignFkFieldsToPkFieldsBasedOnMapping(NormalRelationshipEdge relationship, NormalDBRelationshipEdge dbRelationship, string driverID)
		{
			// Get both entity mappings.
			EntityMapping pkEntityMapping = (EntityMapping)this.MappingData.GetGroupableModelElementMapping(relationship.EntityPkSide, driverID);
			EntityMapping fkEntityMapping = (EntityMapping)this.MappingData.GetGroupableModelElementMapping(relationship.EntityFkSide, driverID);
			if(pkEntityMapping == null || fkEntityMapping == null)
			{
				return;
			}
			bool fkSideIsNullable = true;
			foreach(IIdentifyingField pkField in relationship.EntityPkSide.IdentifyingFields)
			{
				FieldMapping pkFieldMapping = pkEntityMapping.GetFieldMappingOfField(pkField);
				// 1. Retrieve the mapped target of the pkfield and the fk constraint:
				IProjectElementFieldMapTargetElement pkFieldTarget = pkEntityMapping.GetMappedTargetOfField(pkField);
				DBForeignKeyConstraint fkConstraint = dbRelationship.FkConstraint;
				IProjectElementFieldMapTargetElement fkFieldTarget = fkConstraint.GetFkFieldRelatedToPkField(pkFieldTarget);
				var mappedFieldsForFk = fkEntityMapping.GetAllMappedFieldsForGivenTargets(new[] { fkFieldTarget });
				FieldElement mappableField = (FieldElement)mappedFieldsForFk.Select(mf => mf.ReferredField).FirstOrDefault();
				if(mappableField != null && pkFieldTarget != null)
				{
					mappableField.IsOptional = fkFieldTarget.IsNullable;
					fkSideIsNullable &= fkFieldTarget.IsNullable;
					mappableField.IsPartOfIdentifyingFields = fkFieldTarget.IsPrimaryKey;
					// a fk field related to a pk field has been found. Also set the type converter to use to the converter
					// in use in the pkfield. This is an optimization to avoid validation errors and the need to configure
					// the other field with the same converter as well. We don't set the ConverterClassName property, merely
					// the already loaded converter. The mapping Serialization class will create a class name for this converter
					// and output it as the ConverterClassName attribute (by saving the whole project)
					if(pkFieldMapping.TypeConverterToUse != null)
					{
						// Only if the pk side field has a converter to use, set the converter of the pk field in use in the fk field in use.
						FieldMapping fkFieldMapping = fkEntityMapping.GetFieldMappingOfField(mappableField);
						fkFieldMapping.TypeConverterToUse = pkFieldMapping.TypeConverterToUse;
					}
					relationship.AssignFkFieldToPkField(pkField, mappableField);
				}
			}
			if(relationship.StartEntityIsPkSide)
			{
				relationship.StartEntityIsOptional = fkSideIsNullable;
			}
			else
			{
				relationship.EndEntityIsOptional = fkSideIsNullable;
			}
		}


		private void MapFKFieldsInEntity(NormalRelationshipEdge relationship, Dictionary<IIdentifyingField, FieldElement> newFkFieldsPerPkField, 
										 NormalDBRelationshipEdge dbRelationship, string driverID)
		{
			EntityMapping pkEntityMapping = (EntityMapping)this.MappingData.GetGroupableModelElementMapping(relationship.EntityPkSide, driverID);
			EntityMapping fkEntityMapping = (EntityMapping)this.MappingData.GetGroupableModelElementMapping(relationship.EntityFkSide, driverID);
			if(pkEntityMapping == null || fkEntityMapping == null)
			{
				return;
			}

			foreach(IIdentifyingField pkField in relationship.EntityPkSide.IdentifyingFields)
			{
				// get the new field rel'ed to the pk field from the map.
				FieldElement correspondingFkField = newFkFieldsPerPkField.GetValue(pkField);
				if(correspondingFkField != null)
				{
					FieldMapping sourceFkFieldMapping = pkEntityMapping.GetFieldMappingOfField(pkField);
					IProjectElementFieldMapTargetElement pkFieldTarget = pkEntityMapping.GetMappedTargetOfField(pkField);
					DBForeignKeyConstraint fkConstraint = dbRelationship.FkConstraint;
					IProjectElementFieldMapTargetElement fkFieldTarget = fkConstraint.GetFkFieldRelatedToPkField(pkFieldTarget);

					// by default correspondingFkField already has the name derived from the actual table FK field name, we'll change it to be similar to the field it targets.
					if(Properties.FkFieldsAreNamedAfterTargetField)
					{
						string newName = CoreUtils.MakeCLSCompliantName(CoreUtils.StripName(fkFieldTarget.FieldName, Properties.EntityFieldNameStripPattern), Properties.Abbreviations, true,
																		this.Properties.MakeElementNamePascalCasing, this.Properties.RemoveUnderscoresFromElementName);
						if(newName != correspondingFkField.Name)
						{
							newName = CoreUtils.MakeUniqueName(new FieldNameValidator(relationship.EntityFkSide, this), newName);
							correspondingFkField.Name = newName;
						}
					}
					correspondingFkField.IsOptional = fkFieldTarget.IsNullable;
					correspondingFkField.IsPartOfIdentifyingFields = fkFieldTarget.IsPrimaryKey;
					// look up the mapping for this field of the given fk side and target. If not present, add it
					var fieldMapping = fkEntityMapping.GetFieldMappingOfMappableField(new MappableFieldWrapper(correspondingFkField));
					if(fieldMapping == null)
					{
						fkEntityMapping.CreateNewFieldMapping(correspondingFkField, fkFieldTarget, this, sourceFkFieldMapping.TypeConverterToUse);
					}
				}
			}
		}
        

        /// <summary>
        /// Autos the add type shortcuts for udt, if the udtshortcut type isn't in the project yet.
        /// </summary>
        /// <param name="netTypesFound">The assembly path net types found.</param>
        private void AutoAddTypeShortcutsForNETTypes(IEnumerable<Type> netTypesFound)
        {
            if(netTypesFound == null)
            {
                return;
            }
            var existingTypeCodenames = new HashSet<string>(this.TypeShortcuts.Select(tcs => tcs.Shortcut));
            var typesWhichAreNotShortcutted = netTypesFound.Except(this.TypeShortcuts.Select(tcs => tcs.RepresentedType));
            List<TypeShortcut> newShortcuts = this.TypeShortcuts.Where(tcs => !tcs.IsSystemTypeShortcut).ToList();
            foreach(var newType in typesWhichAreNotShortcutted)
            {
                var possiblyNewCodeName = newType.Name;
                int addedNumber = 1;
                // keep adding a number to the name until the codename is unique
                while(existingTypeCodenames.Contains(possiblyNewCodeName))
                {
                    possiblyNewCodeName = newType.Name + addedNumber;
                    addedNumber++;
                }
                existingTypeCodenames.Add(possiblyNewCodeName);
                newShortcuts.Add(new TypeShortcut(possiblyNewCodeName, newType, false));
            }
            ManageTypeShortcuts(newShortcuts);
        }
        

		/// <summary>
		/// Switches the super type for the entity specified. This method takes into account an existing one to one relationship between the new supertype
		/// and the subtype if present. Method is used for creating supertype entities over existing subtype entities within flat DB hierarchies.
		/// </summary>
		/// <param name="subType">Type of the sub.</param>
		/// <param name="newSuperType">New type of the super.</param>
		/// <param name="hierarchyTypePreference">The hierarchy type to set on the new and old supertype if the inheritancetype is set to 'none' for these entities.
		/// TPH and TPC are possible. Normally the inheritance type should be set via the 'Design Inheritance Hierarchies' form, but this value can be used here to supersede the choice from the form.</param>
		private void SwitchSuperTypeForEntity(EntityDefinition subType, EntityDefinition newSuperType, InheritanceHierarchyType hierarchyTypePreference)
		{
			// Remove entity as subtype
			RemoveEntityAsSubtype(subType);
			// Fetch a possible existing one to one relationship between the two entities.
			NormalRelationshipEdge pkPkRelationship = this.GetPkPkRelationshipBetweenSuperAndSubType(subType, newSuperType);

			// get existing inheritance types.
			if(newSuperType.InheritanceType == InheritanceHierarchyType.None)
			{
				newSuperType.InheritanceType = hierarchyTypePreference;
			}
			if(subType.InheritanceType == InheritanceHierarchyType.None)
			{
				subType.InheritanceType = hierarchyTypePreference;
			}

			this.InheritanceHierarchies.Add(new InheritanceEdge(subType, newSuperType));
			if(pkPkRelationship != null)
			{
				this.EntityModel.UpdateFkSideFieldsInFieldRelationships(pkPkRelationship);
				this.EntityModel.Remove(pkPkRelationship);
			}
			subType.FinalizeSupertypeSwitch(pkPkRelationship);
		}


		/// <summary>
		/// Tries to find a pk-pk relationship between the two types passed in. This method is used to find out if there's a
		/// one to one relationship between two entities and if it is the case, return that relationship.
		/// </summary>
		/// <param name="subType">Type of the sub.</param>
		/// <param name="superType">Type of the super.</param>
		/// <returns>a relationship object if a pk-pk relationship is present between the subtype and its supertype, null otherwise.</returns>
		private NormalRelationshipEdge GetPkPkRelationshipBetweenSuperAndSubType(EntityDefinition subType, EntityDefinition superType)
		{
			// fetch edges
			var toReturn = from r in this.EntityModel.GetEdges(subType, superType).Where(r => r.RelationshipType == EntityRelationshipType.OneToOne).Cast<NormalRelationshipEdge>()
							where r.IsTargetPerEntityCandidate
							select r;
			return toReturn.FirstOrDefault();
		}


		// from here on the rename functions
		private void PerformRenameGroup(string oldName, string newName)
		{
			// check if the oldname and newname are equal. If so, there's nothing to rename. Case insensitive
			if(oldName.ToLowerInvariant()==newName.ToLowerInvariant())
			{
				return;
			}

			// next get the group matching the new name, if present
			string newNameToUse = newName;
			string newNameLowerCase = newName.ToLowerInvariant();
			foreach(string groupName in GetAllGroupNames())
			{
				// if we find a group entry which lowercase variant is equal to the newNameLowerCase var, the new name to use isn't
				// the newName passed in, but the found one, which is the same apart from the case. 
				if(groupName.ToLowerInvariant()==newNameLowerCase)
				{
					newNameToUse = groupName;
					break;
				}
			}

			// entity model
			var targetEntities = this.GetAllEntitiesByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetEntities is null, there are no entities which have the name oldname
			if(targetEntities!=null)
			{
				foreach(EntityDefinition entity in targetEntities)
				{
					entity.GroupName = newNameToUse;
				}
			}
			var targetValueTypes = this.GetAllValueTypesByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetValueTypes is null, there are no valuetypes which have the name oldname
			if(targetValueTypes!=null)
			{
				foreach(ValueTypeDefinition valueType in targetValueTypes)
				{
					valueType.GroupName = newNameToUse;
				}
			}
			var targetTypedLists = this.GetAllTypedListsByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetTypedLists is null, there are no typedlists which have the name oldname
			if(targetTypedLists!=null)
			{
				foreach(TypedListDefinition typedList in targetTypedLists)
				{
					typedList.GroupName = newNameToUse;
				}
			}
			var targetTypedViews = this.GetAllTypedViewsByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetTypedViews is null, there are no typedviews which have the name oldname
			if(targetTypedViews!=null)
			{
				foreach(TypedViewDefinition typedView in targetTypedViews)
				{
					typedView.GroupName = newNameToUse;
				}
			}
			var targetSPCalls = this.GetAllSPCallsByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetSPCalls is null, there are no spcalls which have the name oldname
			if(targetSPCalls!=null)
			{
				foreach(SPCallDefinition spCall in targetSPCalls)
				{
					spCall.GroupName = newNameToUse;
				}
			}
			var targetTvfCalls = this.GetAllTvfCallsByGroupName().Where(g => g.Key==oldName).FirstOrDefault();
			// if targetTvfCalls is null, there are no tvfcalls which have the name oldname
			if(targetTvfCalls!=null)
			{
				foreach(TvfCallDefinition tvfCall in targetTvfCalls)
				{
					tvfCall.GroupName = newNameToUse;
				}
			}
		}


		private void RemoveEntityAsSubtype(EntityDefinition subType)
		{
			// fetch the inheritance edge, in case of an establised superentity there should be one inheritanceedge from startvertex.
            var edgesToRemove = InheritanceHierarchies.GetEdgesFromStartVertex(subType);
            // this shouldn't happen but to be sure, check it. An entity can have only one super type.
            if(edgesToRemove.Count > 1)
            {
                throw new InternalErrorException("RemoveEntityAsSubtype", "Project", string.Format("The entity '{0}' has two or more inheritance edges!", subType.FullName));
            }
            // there will be one edge found or none when the entity isn't a subtype.
            foreach(var inheritanceEdge in edgesToRemove)
            {
                // found the existing inheritance edge with the subType in it, remove this edge.
                InheritanceHierarchies.Remove(inheritanceEdge);
            }
		}
    }
}
