using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO.Compression;
using System.ComponentModel.Design;

using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Collections;

using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;




using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.DBDriverCore;

using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;



namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
    /// <summary>
    /// Class which is in fact the model acting as the root object in the ApplicationCore. This model contains all data model related information and can be intialized  from a driver.
    /// Do not create an instance of this class using new, but use DataModel for setup purposes using the available methods and leave persistence up to this class.
    /// </summary>
    public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
    {
        #region Methods        
        /// <summary>
        /// Gets all unique model element names, i.e. entity, typed list, typed view, sp call and tvf call names. 
        /// </summary>
        /// <returns>HashSet of unique names as they're in use in the current model.</returns>
        public HashSet<string> GetAllUniqueGroupableModelElementNames()
        {
            Func<IGroupableElement, string> nameRetrieverFunc = e => e.Name.ToLowerInvariant();
            if(this.Properties.GroupUsage == GroupUsageType.AsSeparateProjects)
            {
                nameRetrieverFunc = e => e.FullName.ToLowerInvariant();
            }

            var toReturn = new HashSet<string>(this.EntityModel.Vertices.Select(e => nameRetrieverFunc(e)));
            toReturn.AddRange(this.TypedLists.Select(tl => nameRetrieverFunc(tl)));
            toReturn.AddRange(this.TypedViews.Select(tv => nameRetrieverFunc(tv)));
            toReturn.AddRange(this.SPCalls.Select(sp => nameRetrieverFunc(sp)));
            toReturn.AddRange(this.TvfCalls.Select(tvf => nameRetrieverFunc(tvf)));
            toReturn.AddRange(this.ValueTypes.Select(vt => nameRetrieverFunc(vt)));
            return toReturn;
        }



        /// <summary>
        /// Creates new entities added to the model based on the raw definitions passed in. The elements of the returned collection are already added to the model. 
        /// </summary>
        /// <remarks>This method is called from CreateNewEntitiesFromRawDefinitions, which is the preferred method.</remarks>
        /// <param name="rawEntityDefinitions">The raw entity definitions to produce the entities from.</param>
        /// <returns>Collection of entities which are created and added to the model, in order of creation.</returns>
        /// <exception cref="DriverSupportException">Thrown, when the currently configured driver doesn't have the required support for some operations producing this method</exception>
        public List<EntityDefinition> CreateNewEntityDefinitionsFromRawDefinitions(List<RawElementDefinition> rawEntityDefinitions)
        {
            if(rawEntityDefinitions.Count <= 0)
            {
                return new List<EntityDefinition>();
            }

            MultiValueDictionary<Type, TypeShortcut> availableTypeShortcutsByType = this.GetAllTypeShortcutsByType();
            HashSet<EntityDefinition> newEntities = new HashSet<EntityDefinition>();

            // first create the list of new entities and do phase 1 producing for each.
            HashSet<DBCatalog> involvedCatalogs = new HashSet<DBCatalog>();
            MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> entitiesToRawDefinitionsForSchemaElements = new MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition>();
            string driverID = rawEntityDefinitions[0].Target.ContainingSchema.ParentCatalog.UsedDriverID;
            List<EntityMapping> entityMappings = new List<EntityMapping>();		// list needed for suppressing events in mappings again.
            foreach(RawElementDefinition rawDef in rawEntityDefinitions)
            {
                EntityDefinition newEntityToAdd = this.CreateNewEntityDefinition(rawDef.GroupName, rawDef.ElementName);
                if(newEntityToAdd != null)
                {
                    newEntityToAdd.SuppressEvents = true;
                    EntityMapping newEntityMapping = this.ProducePhase1DataForNewEntity(newEntityToAdd, rawDef.Target, availableTypeShortcutsByType);
                    entityMappings.Add(newEntityMapping);

                    newEntities.Add(newEntityToAdd);
                    involvedCatalogs.Add(rawDef.Target.ContainingSchema.ParentCatalog);
                    entitiesToRawDefinitionsForSchemaElements.Add(rawDef.Target, newEntityToAdd);
                }
            }

            // then, walk through all catalogs involved, retrieve all foreign key constraints for all driverIDs. Use that to find the relationships for this entity and 
            // re-create the relationships. At the same time gather the unique constraint info for the unique constraints in the target entities.
            HashSet<DBUniqueConstraint> uniqueConstraintsToPrepareForRelationships;
            MultiValueDictionary<EntityDefinition, string> relationshipsNamesToAvoidByEntity;
            MultiValueDictionary<string, DBForeignKeyConstraint> allAvailableForeignKeyConstraints = this.GetAllForeignKeyConstraintsTargetedByModelRelationships(driverID);
            List<NormalRelationshipEdge> normalRelationships = this.ReverseEngineerNormalRelationships(involvedCatalogs, newEntities, entitiesToRawDefinitionsForSchemaElements, driverID, 
                allAvailableForeignKeyConstraints, out uniqueConstraintsToPrepareForRelationships, out relationshipsNamesToAvoidByEntity);
            this.ReverseEngineerUniqueConstraints(entitiesToRawDefinitionsForSchemaElements, uniqueConstraintsToPrepareForRelationships, driverID);

            // now we have the normal relationships, we can create the indirect relationships.
            List<IndirectRelationshipEdge> indirectRelationships = this.ReverseEngineerIndirectRelationships(normalRelationships, relationshipsNamesToAvoidByEntity);

            // now add entities and its normal and indirect relationships to the model. First to the model itself so any new unique constraints are available, then the relationships.
            foreach(EntityDefinition entity in newEntities)
            {
                entity.SuppressEvents = false;
                this.AddNewEntityToModel(entity);
            }
            foreach(NormalRelationshipEdge normalRelationship in normalRelationships)
            {
                this.AddRelationship(normalRelationship);
            }
            foreach(IndirectRelationshipEdge indirectRelationship in indirectRelationships)
            {
                this.AddRelationship(indirectRelationship);
            }

            // re-enable events in the entities mappings again.
            foreach(EntityMapping mapping in entityMappings)
            {
                mapping.SuppressEvents = false;
            }
            List<EntityDefinition> toReturn = newEntities.ToList();
            DesignerEventController.OnEntitiesAfterAdd(toReturn);
            return toReturn;
        }
        


        /// <summary>
        /// Creates new typed views added to the model based on the raw definitions passed in. The elements of the returned collection are already added to the model. 
        /// </summary>
        /// <remarks>This method is called from CreateNewTypedViewsFromRawDefinitions, which is the preferred method.</remarks>
        /// <param name="rawTypedViewDefinitions">The raw typed view definitions to produce the typed views from.</param>
        /// <returns>Collection of typed views which are created and added to the model.</returns>
        /// <exception cref="DriverSupportException">Thrown when the used driver doesn't support typed views.</exception>
        public List<TypedViewDefinition> CreateNewTypedViewDefinitionsFromRawDefinitions(List<RawElementDefinition> rawTypedViewDefinitions)
        {
            if(rawTypedViewDefinitions.Count <= 0)
            {
                return new List<TypedViewDefinition>();
            }

            MultiValueDictionary<Type, TypeShortcut> availableTypeShortcutsByType = this.GetAllTypeShortcutsByType();
            HashSet<TypedViewDefinition> newTypedViews = new HashSet<TypedViewDefinition>();
            foreach(RawElementDefinition rawDef in rawTypedViewDefinitions)
            {
                TypedViewDefinition newTypedViewToAdd = this.CreateNewTypedViewDefinition(rawDef.GroupName, rawDef.ElementName);
                if(newTypedViewToAdd != null)
                {
                    newTypedViewToAdd.SuppressEvents = true;
                    this.TypedViews.Add(newTypedViewToAdd);

                    // phase 2 of the typed view: the data and the mapping.
                    this.PopulateAndMapNewTypedView(newTypedViewToAdd, rawDef.Target, availableTypeShortcutsByType);
					newTypedViews.Add(newTypedViewToAdd);
                    newTypedViewToAdd.SuppressEvents = false;
                    DesignerEventController.OnTypedViewAfterAdd(newTypedViewToAdd);
                }
            }
			List<TypedViewDefinition> toReturn = newTypedViews.ToList();
			DesignerEventController.OnTypedViewsAfterAdd(toReturn);
			return toReturn;
        }


        /// <summary>
        /// Creates new SP calls added to the model based on the raw definitions passed in. The elements of the returned collection are already added to the model. 
        /// </summary>
        /// <remarks>This method is called from CreateNewSPCallsFromRawDefinitions, which is the preferred method.</remarks>
        /// <param name="rawSPCallDefinitions">The raw SP call definitions to produce the SP calls from.</param>
        /// <returns>Collection of SP calls which are created and added to the model.</returns>
        /// <exception cref="DriverSupportException">Thrown when the used driver doesn't support stored procedures.</exception>
        public List<SPCallDefinition> CreateNewSPCallDefinitionsFromRawDefinitions(List<RawElementDefinition> rawSPCallDefinitions)
        {
            if(rawSPCallDefinitions.Count <= 0)
            {
                return new List<SPCallDefinition>();
            }

            MultiValueDictionary<Type, TypeShortcut> availableTypeShortcutsByType = this.GetAllTypeShortcutsByType();
            HashSet<SPCallDefinition> newSPCalls = new HashSet<SPCallDefinition>();
            foreach(RawElementDefinition rawDef in rawSPCallDefinitions)
            {
                SPCallDefinition newSPCallToAdd = this.CreateNewSPCallDefinition(rawDef.GroupName, rawDef.ElementName);
                if(newSPCallToAdd != null)
                {
                    newSPCallToAdd.SuppressEvents = true;
                    this.SPCalls.Add(newSPCallToAdd);

                    // phase 2 of the sp call: the data and the mapping.
                    this.PopulateAndMapNewSPCall(newSPCallToAdd, rawDef.Target, availableTypeShortcutsByType);
					newSPCalls.Add(newSPCallToAdd);

                    newSPCallToAdd.SuppressEvents = false;
                    DesignerEventController.OnSPCallAfterAdd(newSPCallToAdd);
                }
            }
			List<SPCallDefinition> toReturn = newSPCalls.ToList();
			DesignerEventController.OnSPCallsAfterAdd(toReturn);
			return toReturn;
        }



        /// <summary>
        /// Creates new Tvf calls added to the model based on the raw definitions passed in. The elements of the returned collection are already added to the model.Typed view definitions for the tvfs
        /// are created as well. These are also added to the model.
        /// </summary>
        /// <param name="rawTvfCallDefinitions">The raw tvf call definitions to produce the tvf calls from.</param>
        /// <returns>Collection of tvf calls which are created and added to the model.</returns>
        /// <exception cref="DriverSupportException">Thrown when the used driver doesn't support table valued functions.</exception>
        public List<TvfCallDefinition> CreateNewTvfCallDefinitionsFromRawDefinitions(List<RawElementDefinition> rawTvfCallDefinitions)
        {
            if(rawTvfCallDefinitions.Count <= 0)
            {
                return new List<TvfCallDefinition>();
            }

            MultiValueDictionary<Type, TypeShortcut> availableTypeShortcutsByType = this.GetAllTypeShortcutsByType();
            HashSet<TvfCallDefinition> newTvfCalls = new HashSet<TvfCallDefinition>();
            // to avoid duplicate type names be yielded when we pass the event of new typed views, we create a new set of AllUniqueGroupableModelElementNames, which we update
            // with each new TypedView we add, so each one gets a unique name.
            HashSet<string> allModelNames = this.GetAllUniqueGroupableModelElementNames();
			HashSet<string> currentlyUsedTypedViewNames = new HashSet<string>(allModelNames);

            // first iterate over the raw definitions and find all Tvf's with a return element name which is not the default one. For these tvfs, a typed view has to be added 
            // based on the resultset of the tvf
            foreach(RawElementDefinition rawDef in rawTvfCallDefinitions)
            {
                DBTableValuedFunction tableValuedFunction = rawDef.Target as DBTableValuedFunction;
                if(tableValuedFunction == null)
                {
                    // sanity check
                    continue;
                }

                string returnElementNameToUse = rawDef.ReturnElementName;
                // if the name is the default one, create a new one based on the available model names.
                if(rawDef.ReturnElementName == RawElementDefinition.DefaultReturnElementName)
                {
                    // name the return type after the tvf. Try to be indentical to the tv name. 
                    var typedViewNameCreator = new Func<IProjectElementMapTargetElement, string>(t=>ApplicationUtils.CreateTypedViewName(t, Properties));
					// create a unique name for the typed view of the tvf's resultset.
					string uniqueTypedViewName = ApplicationUtils.CreateUniqueElementName(typedViewNameCreator, currentlyUsedTypedViewNames, tableValuedFunction.Resultset, rawDef.GroupName,
						Properties, false, out returnElementNameToUse);

					// based on that, create the typed view for the resultset.
					RawElementDefinition tvfTypedViewDefinition = new RawElementDefinition(tableValuedFunction.Resultset, rawDef.GroupName, uniqueTypedViewName, false, 
						new List<RawElementDefinition>(), this, false, new HashSet<string>(), string.Empty);
					this.CreateNewTypedViewDefinitionsFromRawDefinitions(new List<RawElementDefinition>() { tvfTypedViewDefinition });
				}

                TvfCallDefinition newTvfCallToAdd = this.CreateNewTvfCallDefinition(rawDef.GroupName, rawDef.ElementName, returnElementNameToUse);
                if(newTvfCallToAdd != null)
                {
                    newTvfCallToAdd.SuppressEvents = true;
                    this.TvfCalls.Add(newTvfCallToAdd);

                    // phase 2 of the tvf call: the data and the mapping.
                    this.PopulateAndMapNewTvfCall(newTvfCallToAdd, rawDef.Target, availableTypeShortcutsByType, returnElementNameToUse);
					newTvfCalls.Add(newTvfCallToAdd);

                    newTvfCallToAdd.SuppressEvents = false;
                    DesignerEventController.OnTvfCallAfterAdd(newTvfCallToAdd);
                }
            }
			List<TvfCallDefinition> toReturn = newTvfCalls.ToList();
			DesignerEventController.OnTvfCallsAfterAdd(toReturn);
			return toReturn;
        }


        /// <summary>
        /// Finds an element with the name specified in the group with the name specified. Only matches model elements, not framework elements, not custom elements and not non-added model elements.
        /// Is case insensitive.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>Element with the name and the group.</returns>
        public EntityBaseElement FindEntityBaseElement(string groupName, string elementName)
        {
            string groupNameToUse = groupName.ToLowerInvariant();
            string elementNameToUse = elementName.ToLowerInvariant();
            EntityBaseElement toReturn = this.EntityModel.Vertices.FirstOrDefault(v => (v.GroupName.ToLowerInvariant() == groupNameToUse) && (v.Name.ToLowerInvariant() == elementNameToUse));
            if(toReturn == null)
            {
                toReturn = this.ValueTypes.FirstOrDefault(v => (v.GroupName.ToLowerInvariant() == groupNameToUse) && (v.Name.ToLowerInvariant() == elementNameToUse));
            }
            return toReturn;
        }


        /// <summary>
        /// Finds a groupable model element with the name specified in the group with the name specified. Only matches model elements, not framework elements, not custom elements and not non-added
        /// model elements. Is case insensitive.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>Element with the name and the group.</returns>
        public GroupableModelElement FindGroupableModelElement(string groupName, string elementName)
        {
            string groupNameToUse = groupName.ToLowerInvariant();
            string elementNameToUse = elementName.ToLowerInvariant();
            GroupableModelElement toReturn = this.FindEntityBaseElement(groupName, elementName);
            if(toReturn == null)
            {
                toReturn = this.TypedViews.Cast<GroupableModelElement>().FirstOrDefault(v => (v.GroupName.ToLowerInvariant() == groupNameToUse) && (v.Name.ToLowerInvariant() == elementNameToUse));
            }
            return toReturn;
        }


        /// <summary>
        /// Gets the groupable model element mapping of the driverID specified for the element specified
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>found mapping, null if no mapping was found for the driver ID.</returns>
        public GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID)
        {
            return this.MappingData.GetGroupableModelElementMapping(element, driverID);
        }


        /// <summary>
        /// Gets the groupable model element mapping of the driverID specified for the element specified based on the desiredIsAutoCreatedFlagValue. If the driverID specified cannot be found, null is returned.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="desiredIsAutoCreatedFlagValue">if set to <c>true</c> [only auto created].</param>
        /// <returns>found mapping, null if no mapping was found for the driver ID.</returns>
        public GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID, bool desiredIsAutoCreatedFlagValue)
        {
            return this.MappingData.GetGroupableModelElementMapping(element, driverID, desiredIsAutoCreatedFlagValue);
        }


        /// <summary>
        /// Gets the groupable model sub element mapping of the property element specified, residing in the model element specified, bound to the driver specified
        /// </summary>
        /// <param name="subElement">The callee element.</param>
        /// <param name="containingElement">The model element containing the field.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>Found mapping, null if not found</returns>
        public FieldMapping GetGroupableModelSubElementMapping(IFieldElementCore subElement, GroupableModelElement containingElement, string driverID)
        {
            if(subElement == null)
            {
                return null;
            }

            GroupableModelElementMapping elementMapping = this.GetGroupableModelElementMapping(containingElement, driverID);
            if(elementMapping == null)
            {
                return null;
            }
            return elementMapping.GetFieldMappingOfField(subElement);
        }



        /// <summary>
        /// Gets or creates a groupable model element mapping for the element specified mapped onto the 
        /// passed in driver element (IProjectElementMapTargetElement).
        /// </summary>
        /// <param name="element">The model element to search the element mapping</param>
        /// <param name="mappedTarget">The database element which is the target of the mapping.
        /// </param>
        /// <param name="onlyAutoCreated">if true and the passed in element can't be found, an autocreated element mapping is returned.</param>
        /// <returns>The found element mapping or a new one</returns>
        /// <exception cref="ArgumentNullException">When mappedTarget is null</exception>
        public GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement element, IProjectElementMapTargetElement mappedTarget, bool onlyAutoCreated)
        {
            ArgumentVerifier.CantBeNull(mappedTarget, "mappedTarget");
            return this.MappingData.GetOrCreateGroupableModelElementMapping(element, mappedTarget, onlyAutoCreated);
        }


        /// <summary>
        /// Gets or creates a groupable model element mapping for the element specified mapped onto the element with
        /// the specified driver ID. If the found or created mapping has a mapped target, that target is set on the mapping as the existing target.
        /// </summary>
        /// <param name="element">The model element to search the element mapping</param>
        /// <param name="selectedDriverID">The driver ID of the element to search the element mapping of</param>
        /// <param name="onlyAutoCreated">if true and the passed in element can't be found, an autocreated element mapping is returned.</param>
        /// <returns>The found element mapping or a new one</returns>
        public GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement element, string selectedDriverID, bool onlyAutoCreated)
        {
            GroupableModelElementMapping toReturn = this.MappingData.GetOrCreateGroupableModelElementMapping(element, selectedDriverID, onlyAutoCreated);
            if(toReturn.MappedTarget != null)
            {
                // make sure the existing target is set on the mapping.
                MapperCore.SetExistingTargetOnGroupableModelElementMapping(toReturn, toReturn.MappedTarget, this);
            }
            return toReturn;
        }



        /// <summary>
        /// Gets the field type instance of the type represented by the string representation passed in, used by the designer.
        /// </summary>
        /// <param name="fieldTypeAsString">The field type as string.</param>
        /// <returns>IFieldType instance for the string representation passed in. If not found, null is returned</returns>
        public IFieldType GetFieldTypeInstance(string fieldTypeAsString)
        {
            IFieldType toReturn;
            string[] fragments = fieldTypeAsString.Split(':');
            if(fragments.Length == 1)
            {
                // typeshortcut in use (no groupname)
                toReturn = this.TypeShortcuts.Where(sc => sc.Shortcut == fragments[0]).FirstOrDefault();
            }
            else
            {
                toReturn = this.ValueTypes.Where(vt => (vt.GroupName == fragments[0]) && (vt.Name == fragments[1])).FirstOrDefault();
            }
            return toReturn;
        }


        /// <summary>
        /// Gets a multidict with type shortcuts grouped by their represented type
        /// </summary>
        /// <returns>Multidict with type shortcuts grouped by their type as keys</returns>
        public MultiValueDictionary<Type, TypeShortcut> GetAllTypeShortcutsByType()
        {
            return this.TypeShortcuts.ToMultiValueDictionary(tc=>tc.RepresentedType);
        }

#if RELATED_FIELDS_API // both overloads rest on an entity API (IsRelatedFieldsReadOnly, GetAllRelatedFieldElements) that no file has; nothing calls them
        /// <summary>
        /// Gets all related field elements for the entity specified. If the entity has subtypes, the related field elements of subtypes are returned as well.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>Collection of RelatedFieldElements</returns>
        public IEnumerable<RelatedFieldElement> GetAllRelatedFieldElementsForEntity(EntityDefinition entity)
        {
            return GetAllRelatedFieldElementsForEntity(entity, false);
        }

        /// <summary>
        /// Gets all related field elements for the entity specified. If the entity has subtypes, the related field elements of subtypes are returned as well. forForeignKeyFields can be passed to
        /// only retrieve the related field elements for fields which are foreign key field in the entity passed in.
        /// Method uses deferred execution.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="forForeignKeyFields">if true, it only reutrns related field elements which are expected to be foreign key fields in the entity.</param>
        /// <returns>
        /// Collection of RelatedFieldElements
        /// </returns>
        public IEnumerable<RelatedFieldElement> GetAllRelatedFieldElementsForEntity(EntityDefinition entity, bool forForeignKeyFields)
        {
            if(entity.IsRelatedFieldsReadOnly)
            {
                // return the once read/generated list iteratively from the entity object
                foreach(RelatedFieldElement element in entity.RelatedFieldsReadOnly)
                {
                    if(forForeignKeyFields && !element.IsForeignKey)
                    {
                        // skip non-foreign key fields.
                        continue;
                    }
                    yield return element;
                }
            }
            else
            {
                // start: key = relatedFieldElement, value = String.Empty if no more info is available afterwards, otherwise the relationship
                // name continues or is added to it.
                Dictionary<RelatedFieldElement, string> fieldsToInvestigate = new Dictionary<RelatedFieldElement, string>();
                // add current entity related fields and the subtypes related fields. They're all generated together when read only is set on.
                fieldsToInvestigate.AddRange(entity.GetAllRelatedFieldElements().Select(v => new KeyValuePair<RelatedFieldElement, string>(v, string.Empty)));
                EntityDefinition[] allSubTypes = this.GetAllSubtypesForEntity(entity).ToArray();
                foreach(EntityDefinition subTypeEntity in allSubTypes)
                {
                    fieldsToInvestigate.AddRange(subTypeEntity.GetAllRelatedFieldElements().Select(v => new KeyValuePair<RelatedFieldElement, string>(v, string.Empty)));
                }
                HashSet<RelatedFieldElement> investigatedFields = new HashSet<RelatedFieldElement>();
                while(fieldsToInvestigate.Count > 0)
                {
                    KeyValuePair<RelatedFieldElement, string> toInvestigate = fieldsToInvestigate.First();
                    RelatedFieldElement toReturn = toInvestigate.Key;
                    yield return toReturn;
                    
                    // remove field to investigate, is now reachable.
                    fieldsToInvestigate.Remove(toReturn);
                    investigatedFields.Add(toReturn);
                    NormalRelationshipEdge relationship = (NormalRelationshipEdge)toReturn.Container;
                    string currentRelationshipName = relationship.RelationName + toInvestigate.Value;

                    var subEntity = relationship.InvolvedEntity1 == entity ? relationship.InvolvedEntity2 : relationship.InvolvedEntity1;
                    var newFields = subEntity.GetAllRelatedFieldElements().Where(v => !investigatedFields.Contains(v) && !fieldsToInvestigate.ContainsKey(v))
                        .Select(v => new KeyValuePair<RelatedFieldElement, string>(v, "+" + currentRelationshipName)).ToList();
                    fieldsToInvestigate.AddRange(newFields);
                }
            }
        }
#endif

        /// <summary>
        /// Gets all directly related entities of the entity specified.
        /// </summary>
        /// <param name="involvedEntity">The involved entity.</param>
        /// <returns>entities directly connected to the entity specified</returns>
        public IEnumerable<EntityDefinition> GetAllDirectlyRelatedEntitiesOfEntity(EntityDefinition involvedEntity)
        {
            return this.EntityModel.GetAdjacencyListForVertex(involvedEntity).Keys.AsEnumerable();
        }


        /// <summary>
        /// Gets all names which are in use by elements which are owned by any element in the hierarchy of the element passed in, excluding the owner of the element passed in. If the element
        /// passed in is an entity which is part of a type hierarchy, all elements in the entire type hierarchy are returned, excluding the owner of the element
        /// passed in.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>List with all names of elements in the hierarchy, excluding the owner.</returns>
        public List<string> GetAllNamesInUseByOwnedElementsInCompleteHierarchy(GroupableModelElement element)
        {
            EntityDefinition asEntity = element as EntityDefinition;
            if(asEntity == null || asEntity.InheritanceType == InheritanceHierarchyType.None)
            {
                // not related to an entity in an inheritance hierarchy, so return the names in use by the element itself.
                return new List<string>(element.GetAllNamesInUseByOwnedElements());
            }
            // it's an entity in an inheritance hierarchy. So we have to retrieve all super types and all sub types for the entity, including the entity itself, 
            // and create one list with all names from all elements.
            List<EntityDefinition> allSuperTypes = this.GetAllSuperTypesForEntities(new[] { asEntity });        // gets all upwards the hierarchy
            List<EntityDefinition> allSubTypes = this.GetAllSubtypesForEntity(asEntity).ToList();
            List<string> toReturnNames = new List<string>();

            foreach(EntityDefinition e in allSuperTypes.Union(allSubTypes))
            {
                toReturnNames.AddRange(e.GetAllNamesInUseByOwnedElements());
            }
            return toReturnNames;
        }
        #endregion
    }
}
