using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
    /// <summary>
    /// Class which holds the mapping definitions for a project / database target.
    /// </summary>
    public class DatabaseMappingData : ISerializableToXml
    {
        #region Class Member Declarations
        private readonly ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType> _entityMappings;
        private readonly ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType> _typedViewMappings;
        private readonly ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType> _spCallMappings;
        private readonly ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType> _tvfCallMappings;
        private readonly string _driverID;
        private readonly List<TypeConversionDefinition> _typeConversionDefinitions;
        private bool _deserializing;
        private bool _eventsBound;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a <see cref="GroupableModelElementMapping"/> was added.
        /// </summary>
        public event EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>> GroupableModelElementMappingAdded;
        
        /// <summary>
        /// Occurs when a <see cref="GroupableModelElementMapping"/> was removed.
        /// </summary>
        public event EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>> GroupableModelElementMappingRemoved;

        /// <summary>
        /// Occurs when a <see cref="GroupableModelElementMapping"/> was changed.
        /// </summary>
        public event EventHandler<ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>> GroupableModelElementMappingChanged;

        #endregion

        #region Constructors
        /// <summary>
        /// CTor. Defines an instance for the database driver with the specified ID. 
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        public DatabaseMappingData(string driverID)
        {
            _driverID = driverID;
            _entityMappings = new ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType>(m => m.MappedElement, "MappedElement");
            _typedViewMappings = new ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType>(m => m.MappedElement, "MappedElement");
            _spCallMappings = new ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType>(m => m.MappedElement, "MappedElement");
            _tvfCallMappings = new ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType>(m => m.MappedElement, "MappedElement");
            _typeConversionDefinitions = new List<TypeConversionDefinition>();
            BindEvents();
         }
        #endregion

        #region Class Property Declarations
        /// <summary>
        /// Gets the entity mappings.
        /// </summary>
        public IList EntityMappings
        {
            get { return _entityMappings; }
        }

        /// <summary>
        /// Gets the typed view mappings.
        /// </summary>
        public IList TypedViewMappings
        {
            get { return _typedViewMappings; }
        }

        /// <summary>
        /// Gets the SP call mappings.
        /// </summary>
        public IList SPCallMappings
        {
            get { return _spCallMappings; }
        }

        /// <summary>
        /// Gets the tvf call mappings.
        /// </summary>
        public IList TvfCallMappings
        {
            get { return _tvfCallMappings; }
        }

        /// <summary>
        /// Gets the driver ID associated with this instance. 
        /// </summary>
        public string DriverID
        {
            get { return _driverID; }
        }

        /// <summary>
        /// Gets the type conversions stored in this mapping store
        /// </summary>
        public List<TypeConversionDefinition> TypeConversionDefinitions
        {
            get { return _typeConversionDefinitions; }
        }
        #endregion

        #region ISerializableToXml Members

        /// <summary>
        /// Serializes this instance to Xml using the writer of the serializer passed in
        /// </summary>
        /// <param name="serializer">The serializer holding the writer to serialize the data to</param>
        public void SerializeToWriter(ISerializer serializer)
        {
            // open tag. Reading implementations requires it.
            serializer.Writer.WriteStartElement("MappingStore");
            serializer.Writer.WriteAttributeString("Type", this.DriverID);

            this.SerializeEntityMappings(serializer);
            this.SerializeTypedViewMappings(serializer);
            this.SerializeSPCallMappings(serializer);
            this.SerializeTvfCallMappings(serializer);
            this.SerializeTypeConversionDefinitions(serializer);

            // close
            serializer.Writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes the Xml data to this instance, using the reader passed in. 
        /// </summary>
        /// <param name="reader">The reader holding the Xml data to deserialize to this instance</param>
        /// <param name="containingProject">The project the deserialized result will be part of.</param>
        /// <remarks>uses a subtreereader of the reader passed in.</remarks>
        public void DeserializeFromReader(XmlReader reader, Project containingProject)
        {
            try
            {
                _deserializing = true;
                this.UnbindEvents();
                using(var subReader = reader.GetSubtreeReader())
                {
                    while(subReader.ReadNext())
                    {
                        switch(subReader.LocalName)
                        {
                            case "EntityMappings":
                                this.DeserializeEntityMappings(subReader, containingProject);
                                break;
                            case "TypedViewMappings":
                                this.DeserializeTypedViewMappings(subReader, containingProject);
                                break;
                            case "SPCallMappings":
                                this.DeserializeSPCallMappings(subReader, containingProject);
                                break;
                            case "TvfCallMappings":
                                this.DeserializeTvfCallMappings(subReader, containingProject);
                                break;
                            case "TypeConversionDefinitions":
                                this.DeserializeTypeConversionDefinitions(subReader, containingProject);
                                break;
                        }
                    }
                }
                this.BindEvents();
            }
            finally
            {
                _deserializing = false;
            }
        }
        #endregion

        #region Class Public Methods
        /// <summary>
        /// Gets all the elements mapped, per target element mapped upon. 
        /// </summary>
        /// <returns>a keyed collection by target element mapped; the value is a true lookup so multiple entities can be returned as values</returns>
        public MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> GetAllMappedEntitiesPerTarget()
        {
            var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition>();
            foreach(var mapping in _entityMappings.Where(m=>m.MappedTarget != null).Cast<EntityMapping>())
            {
                toReturn.Add(mapping.MappedTarget, mapping.MappedEntity);
            }
            return toReturn;
        }


        /// <summary>
        /// Gets all the elements mapped, per target element mapped upon. 
        /// </summary>
        /// <returns>a keyed collection by target element mapped; the value is a true lookup so multiple typedviews can be returned as values</returns>
        public MultiValueDictionary<IProjectElementMapTargetElement, TypedViewDefinition> GetAllMappedTypedViewsPerTarget()
        {
            var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, TypedViewDefinition>();
            foreach(var mapping in _typedViewMappings.Where(m=>m.MappedTarget != null).Cast<TypedViewMapping>())
            {
                toReturn.Add(mapping.MappedTarget, (TypedViewDefinition)mapping.MappedElement);
            }
            return toReturn;
        }


        /// <summary>
        /// Gets all the elements mapped, per target element mapped upon. 
        /// </summary>
        /// <returns>a keyed collection by target element mapped; the value is a true lookup so multiple sp calls can be returned as values</returns>
        public MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition> GetAllMappedSPCallsPerTarget()
        {
            var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition>();
            foreach(var mapping in _spCallMappings.Where(m=>m.MappedTarget != null).Cast<SPCallMapping>())
            {
                toReturn.Add(mapping.MappedTarget, (SPCallDefinition)mapping.MappedElement);
            }
            return toReturn;
        }


        /// <summary>
        /// Gets all the elements mapped, per target element mapped upon. 
        /// </summary>
        /// <returns>a keyed collection by target element mapped; the value is a true lookup so multiple tvf calls can be returned as values</returns>
        public MultiValueDictionary<IProjectElementMapTargetElement, TvfCallDefinition> GetAllMappedTvfCallsPerTarget()
        {
            var toReturn = new MultiValueDictionary<IProjectElementMapTargetElement, TvfCallDefinition>();
            foreach(var mapping in _tvfCallMappings.Where(m=>m.MappedTarget != null).Cast<TvfCallMapping>())
            {
                toReturn.Add(mapping.MappedTarget, mapping.MappedTvfCall);
            }
            return toReturn;
        }


        /// <summary>
        /// Gets or creates a mapping for the specified element
        /// </summary>
        /// <param name="elementToMap">The element to map.</param>
        /// <param name="desiredIsAutoCreatedFlagValue">If set to true, the mapping returned is neccesarily an auto created mapping for the element specified.</param>
        /// <param name="initialActionCombination">The initial action combination to use. Only applied when the mapping is newly created</param>
        /// <returns>
        /// The mapping for the element specified
        /// </returns>
        public GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement elementToMap, bool desiredIsAutoCreatedFlagValue, ActionCombinationType initialActionCombination)
        {
            return this.GetOrCreateGroupableModelElementMapping(elementToMap, null, desiredIsAutoCreatedFlagValue, initialActionCombination);
        }
        
        /// <summary>
        /// Finds the mapping object used for the element specified
        /// </summary>
        /// <param name="element">The element to search the mapping for.</param>
        /// <param name="desiredIsAutoCreatedFlagValue">If set to true, the mapping returned is neccesarily an auto created mapping for the element specified.</param>
        /// <returns>
        /// The mapping for the element specified, or null if not found
        /// </returns>
        public GroupableModelElementMapping FindMappingByElement(GroupableModelElement element, bool desiredIsAutoCreatedFlagValue)
        {
            if(element == null)
            {
                return null;
            }
            if(element is EntityDefinition)
            {
                return this.FindEntityMappingByEntity(element as EntityDefinition, desiredIsAutoCreatedFlagValue);
            }
            if(element is TypedViewDefinition)
            {
                return this.FindTypedViewMappingByTypedView(element as TypedViewDefinition, desiredIsAutoCreatedFlagValue);
            }
            if(element is SPCallDefinition)
            {
                return this.FindSPCallMappingBySPCall(element as SPCallDefinition);
            }
            if(element is TvfCallDefinition)
            {
                return this.FindTvfCallMappingByTvfCall(element as TvfCallDefinition);
            }
            return null;
        }

        /// <summary>
        /// Finds the entity mapping object used for the entity specified
        /// </summary>
        /// <param name="mappedEntity">The entity to search the mapping for.</param>
        /// <param name="desiredIsAutoCreatedFlagValue">If set to true, the mapping returned is neccesarily an auto created mapping for the element specified.</param>
        /// <returns>
        /// The mapping for the element specified, or null if not found
        /// </returns>
        public EntityMapping FindEntityMappingByEntity(EntityDefinition mappedEntity, bool desiredIsAutoCreatedFlagValue)
        {
            var toReturn = (EntityMapping)_entityMappings.FindFirstByKey(mappedEntity);
            if((toReturn != null) && (toReturn.IsAutoCreated != desiredIsAutoCreatedFlagValue))
            {
                // take first mapping which has the desired auto-created flag value
                toReturn = _entityMappings.Cast<EntityMapping>().FirstOrDefault(m => (m.IsAutoCreated == desiredIsAutoCreatedFlagValue) && (m.MappedElement == mappedEntity));
            }
            return toReturn;
        }


        /// <summary>
        /// Finds the typedview mapping object used for the typedview specified
        /// </summary>
        /// <param name="mappedTypedView">The typedview to search the mapping for.</param>
        /// <param name="desiredIsAutoCreatedFlagValue">If set to true, the mapping returned is neccesarily an auto created mapping for the element specified.</param>
        /// <returns>
        /// The mapping for the element specified, or null if not found
        /// </returns>
        public TypedViewMapping FindTypedViewMappingByTypedView(TypedViewDefinition mappedTypedView, bool desiredIsAutoCreatedFlagValue)
        {
            var toReturn = (TypedViewMapping)_typedViewMappings.FindFirstByKey(mappedTypedView);
            if((toReturn != null) && (toReturn.IsAutoCreated != desiredIsAutoCreatedFlagValue))
            {
                // take first mapping which has the desired auto-created flag value
                toReturn = _typedViewMappings.Cast<TypedViewMapping>().FirstOrDefault(m => (m.IsAutoCreated == desiredIsAutoCreatedFlagValue) && (m.MappedElement == mappedTypedView));
            }
            return toReturn;
        }

        /// <summary>
        /// Finds the SPcall mapping object used for the SPCall specified
        /// </summary>
        /// <param name="mappedSPCall">The SPCall to search the mapping for.</param>
        /// <returns>
        /// The mapping for the element specified, or null if not found
        /// </returns>
        public SPCallMapping FindSPCallMappingBySPCall(SPCallDefinition mappedSPCall)
        {
            return (SPCallMapping)_spCallMappings.FindFirstByKey(mappedSPCall);
        }


        /// <summary>
        /// Finds the tvf mapping object used for the tvf call specified
        /// </summary>
        /// <param name="mappedTvfCall">The tvfcall to search the mapping for.</param>
        /// <returns>
        /// The mapping for the element specified, or null if not found
        /// </returns>
        public TvfCallMapping FindTvfCallMappingByTvfCall(TvfCallDefinition mappedTvfCall)
        {
            return (TvfCallMapping)_tvfCallMappings.FindFirstByKey(mappedTvfCall);
        }


        /// <summary>
        /// Removes a mapping element for the specified element
        /// </summary>
        /// <param name="element">The element to search for and remove</param>
        [Obsolete("Use overload with onlyAutoCreated instead.")]
        public void RemoveGroupableModelElementMapping(GroupableModelElement element)
        {
            this.RemoveGroupableModelElementMapping(element, false);
        }

        
        /// <summary>
        /// Removes a mapping element for the specified element
        /// </summary>
        /// <param name="element">The element to search for and remove</param>
        /// <param name="desiredIsAutoCreatedFlagValue">if set to true only the mapping created as part of the autodiscovery process will be removed, otherwise regular mappings are handled. Useful 
        /// for removal of mappings created as part of the autocreation process while still having mappings in the model. </param>
        public void RemoveGroupableModelElementMapping(GroupableModelElement element, bool desiredIsAutoCreatedFlagValue)
        {
            if(element is EntityDefinition)
            {
                this.RemoveEntityMapping(element as EntityDefinition, desiredIsAutoCreatedFlagValue);
                return;
            }
            if(element is TypedViewDefinition)
            {
                this.RemoveTypedViewMapping(element as TypedViewDefinition, desiredIsAutoCreatedFlagValue);
                return;
            }
            if(element is SPCallDefinition)
            {
                this.RemoveSPCallMapping(element as SPCallDefinition);
                return;
            }
            if(element is TvfCallDefinition)
            {
                this.RemoveTvfCallMapping(element as TvfCallDefinition);
            }
        }


        /// <summary>
        /// Removes the SP call mapping.
        /// </summary>
        /// <param name="spCall">The sp call.</param>
        private void RemoveSPCallMapping(SPCallDefinition spCall)
        {
            SPCallMapping foundMapping = this.FindSPCallMappingBySPCall(spCall);
            if(foundMapping != null)
            {
                foundMapping.UnbindEvents();
                _spCallMappings.Remove(foundMapping);
            }
        }
        

        /// <summary>
        /// Removes the TVF call mapping.
        /// </summary>
        /// <param name="tvfCall">The TVF call.</param>
        private void RemoveTvfCallMapping(TvfCallDefinition tvfCall)
        {
            TvfCallMapping mappingToRemove = this.FindTvfCallMappingByTvfCall(tvfCall);
            if(mappingToRemove != null)
            {
                mappingToRemove.UnbindEvents();

                // check if we need to remove the return element mapping as well, if it was auto-created
                if(tvfCall.ReturnElement != null)
                {
                    var asEntity = tvfCall.ReturnElement as EntityDefinition;
                    if(asEntity == null)
                    {
                        var asTypedView = tvfCall.ReturnElement as TypedViewDefinition;
                        if(asTypedView != null)
                        {
                            this.RemoveTypedViewMapping(asTypedView, true);
                        }
                    }
                    else
                    {
                        this.RemoveEntityMapping(asEntity, true);
                    }
                }

                // finally remove the mapping for the tvf itself                
                _tvfCallMappings.Remove(mappingToRemove);
            }
        }
        

        /// <summary>
        /// Removes a mapping element for the specified entity
        /// </summary>
        /// <param name="entity">The entity to search for and remove</param>
        [Obsolete("Use overload with onlyAutoCreated instead.")]
        public void RemoveEntityMapping(EntityDefinition entity)
        {
            this.RemoveEntityMapping(entity, false);
        }


        /// <summary>
        /// Removes a mapping element for the specified entity
        /// </summary>
        /// <param name="entity">The entity to search for and remove</param>
        /// <param name="onlyAutoCreated">If true, only the automcreated mapping is removed, if found.</param>
        public void RemoveEntityMapping(EntityDefinition entity, bool onlyAutoCreated)
        {
            EntityMapping entityMapping = this.FindEntityMappingByEntity(entity, onlyAutoCreated);
            if(entityMapping != null)
            {
                entityMapping.UnbindEvents();
                _entityMappings.Remove(entityMapping);
            }
        }


        /// <summary>
        /// Removes a mapping element for the specified typedview
        /// </summary>
        /// <param name="typedView">The typedview to search for and remove</param>
        [Obsolete("Use overload with onlyAutoCreated instead.")]
        public void RemoveTypedViewMapping(TypedViewDefinition typedView)
        {
            this.RemoveTypedViewMapping(typedView, false);
        }


        /// <summary>
        /// Removes a mapping element for the specified typedview
        /// </summary>
        /// <param name="typedView">The typedview to search for and remove</param>
        /// <param name="onlyAutoCreated">If true, only the automcreated mapping is removed, if found.</param>
        public void RemoveTypedViewMapping(TypedViewDefinition typedView, bool onlyAutoCreated)
        {
            TypedViewMapping typedViewMapping = this.FindTypedViewMappingByTypedView(typedView, onlyAutoCreated);
            if(typedViewMapping != null)
            {
                typedViewMapping.UnbindEvents();
                _typedViewMappings.Remove(typedViewMapping);
            }
        }


        /// <summary>
        /// Validates the data in this mapping data object, especially on project load
        /// </summary>
        /// <param name="containingProject">The project the mapping data is used for</param>
        /// <returns>
        /// true if succeeded, false otherwise
        /// </returns>
        internal bool Validate(Project containingProject)
        {
            bool toReturn = true;
            DatabaseDriverConfiguration configurationData = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(this.DriverID);
            string dbDescription = string.Empty;
            if(configurationData != null)
            {
                dbDescription = configurationData.Name;
            }
            toReturn &= this.ValidateEntityMappingSpecifics(containingProject, dbDescription);
            toReturn &= this.ValidateTypedViewMappingSpecifics(containingProject, dbDescription);
            toReturn &= this.ValidateSPCallMappingSpecifics(containingProject, dbDescription);
            toReturn &= this.ValidateTvfCallMappingSpecifics(containingProject, dbDescription);
            return toReturn;
        }
        
        /// <summary>
        /// Checks if there are catalog/schema combinations which aren't mapped or otherwise
        /// check him for orphaned tables, which will be autodeleted/excluded if required.
        /// </summary>
        /// <param name="containingProject">The project the mapping data is used for</param>
        /// <returns>false if something failed, true otherwise</returns>
        internal bool CheckAndApplyActionForOrphanedMetaDataElements(Project containingProject)
        {
            bool toReturn = true;
            DatabaseMetaData metaData = containingProject.MetaData.GetMetaDataForDriverID(this._driverID);

            IEnumerable<IGrouping<ProjectElementMapTargetElementType, IProjectElementMapTargetElement>> elementsGroupedByTypeByOrphans = this.GetAllOrphanedTargetsGroupedByElement(metaData);
            if(containingProject.Properties.ExcludableOrphanedElementDetectedAction != ExcludableOrphanedElementDetectedActionType.DoNothing)
            {
                // perform action on orphans, which are excludable elements.
                foreach(var group in elementsGroupedByTypeByOrphans)
                {
                    var elementType = group.Key;
                    ExcludableOrphanedElementDetectedActionType actionToApply;
                    switch(elementType)
                    {
                        case ProjectElementMapTargetElementType.View:
                        case ProjectElementMapTargetElementType.StoredProcedure:
                        case ProjectElementMapTargetElementType.TableValuedFunction:
                            actionToApply = containingProject.Properties.ExcludableOrphanedElementDetectedAction;
                            if(actionToApply == ExcludableOrphanedElementDetectedActionType.MarkForDeletion)
                            {
                                // we can't mark views, SPs or TVFs for deletion, so let's exclude them.
                                actionToApply = ExcludableOrphanedElementDetectedActionType.ExcludeFromProject;
                            }
                            foreach(var element in group)
                            {
                                toReturn &= HandleDetectedOrphanedExcludableElement(element, containingProject, actionToApply);
                            }
                            break;
                        case ProjectElementMapTargetElementType.Table:
                            // tables can be excluded as well as marked for deletion, so the action is applied as-is.
                            foreach(var element in group)
                            {
                                toReturn &= HandleDetectedOrphanedExcludableElement(element, containingProject, containingProject.Properties.ExcludableOrphanedElementDetectedAction);
                            }
                            break;
                    }
                }
            }

            // now we can check the other items in our mapping stores. These are all elements which have been somehow mapped, but aren't
            // excludable. So we use a different action. If the action is DoNothing, we're obviously done, otherwise we have to have a look
            // at the orphans and check if they can be handled with an empty element reference. This is the case for parameters in stored
            // procedure which are all mapped by the mappings in the mapping store.
            IEnumerable<IProjectElementMapTargetElement> mappedTargetsAsList = this.GetAllMappedTargets();
            if(containingProject.Properties.NonExcludableOrphanedElementDetectedAction != NonExcludableOrphanedElementDetectedActionType.Ignore)
            {
                IEnumerable<IGrouping<ProjectElementMapTargetElementType, IProjectElementMapTargetElement>> orphansPerElementType =
                    (from t in mappedTargetsAsList
                     orderby t.FullNameWithCatalog
                     group t by t.ElementType into g
                     select g);

                var mappingsPerTarget = new MultiValueDictionary<IProjectElementMapTargetElement, GroupableModelElementMapping>();
                mappingsPerTarget.Merge(_entityMappings.Where(m => m.MappedTarget != null).ToMultiValueDictionary(m => m.MappedTarget));
                mappingsPerTarget.Merge(_typedViewMappings.Where(m => m.MappedTarget != null).ToMultiValueDictionary(m => m.MappedTarget));
                mappingsPerTarget.Merge(_spCallMappings.Where(m => m.MappedTarget != null).ToMultiValueDictionary(m => m.MappedTarget));
                mappingsPerTarget.Merge(_tvfCallMappings.Where(m => m.MappedTarget != null).ToMultiValueDictionary(m => m.MappedTarget));
                foreach(var orphanGroup in orphansPerElementType)
                {
                    var actionToUse = containingProject.Properties.NonExcludableOrphanedElementDetectedAction;
                    switch(orphanGroup.Key)
                    {
                        case ProjectElementMapTargetElementType.Table:
                            break;
                        case ProjectElementMapTargetElementType.View:
                        case ProjectElementMapTargetElementType.StoredProcedureResultset:
                        case ProjectElementMapTargetElementType.StoredProcedure:
                        case ProjectElementMapTargetElementType.TableValuedFunction:
                            if(actionToUse == NonExcludableOrphanedElementDetectedActionType.MarkForDeletion)
                            {
                                // we can't mark elements of views, SPs or TVFs for deletion, so raise error message.
                                actionToUse = NonExcludableOrphanedElementDetectedActionType.RaiseError;
                            }
                            break;
                        default:
                            continue;
                    }
                    toReturn &= FindAndHandleOrphanedSubElement(mappingsPerTarget, orphanGroup, actionToUse);
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Gets all orphaned targets in the database, grouped by ElementType
        /// </summary>
        /// <param name="metaData">The Metadata.</param>
        /// <returns>unmapped targets, in an orderd list, grouped by type of target</returns>
        internal IEnumerable<IGrouping<ProjectElementMapTargetElementType, IProjectElementMapTargetElement>> GetAllOrphanedTargetsGroupedByElement(DatabaseMetaData metaData)
        {
            var mappedTargetsAsList = this.GetAllMappedTargets();
            return from t in metaData.GetAllMappableTargets().Except(mappedTargetsAsList)
                   orderby t.FullNameWithCatalog
                   group t by t.ElementType into g
                   select g;
        }
        

        /// <summary>
        /// Gets all mapped targets as an enumerable
        /// </summary>
        /// <returns>enumerable with all mapped targets</returns>
        internal IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargets()
        {
            return (from em in _entityMappings
                   where em.MappedTarget != null
                   select em.MappedTarget).Union(
                   (from tvm in _typedViewMappings
                   where tvm.MappedTarget != null
                   select tvm.MappedTarget)).Union(
                   (from spm in _spCallMappings
                   where spm.MappedTarget != null
                   select spm.MappedTarget)).Union(
                   (from tvfm in _tvfCallMappings
                   where tvfm.MappedTarget != null
                   select tvfm.MappedTarget)).Union(
                   (from tvm in _typedViewMappings
                   where tvm.MappedTarget != null && tvm.MappedTarget.ElementType == ProjectElementMapTargetElementType.StoredProcedureResultset
                   select ((DBStoredProcedureResultset)tvm.MappedTarget).OwningStoredProcedure).Cast<IProjectElementMapTargetElement>());
        }


        /// <summary>
        /// Gets a dictionary which contains all mapped entities and their mapping info. Only returns elements which aren't auto-created
        /// </summary>
        /// <returns>dictionary to use</returns>
        internal Dictionary<EntityDefinition, GroupableModelElementMapping> GetAllEntitiesWithTheirMappings()
        {
            return GetAllElementsWithTheirMappings<EntityDefinition>(_entityMappings.Where(m => !m.IsAutoCreated));
        }


        /// <summary>
        /// Gets a dictionary which contains all mapped typedviews and their mapping info. Only returns elements which aren't auto-created
        /// </summary>
        /// <returns>dictionary to use</returns>
        internal Dictionary<TypedViewDefinition, GroupableModelElementMapping> GetAllTypedViewsWithTheirMappings()
        {
            return GetAllElementsWithTheirMappings<TypedViewDefinition>(_typedViewMappings.Where(m => !m.IsAutoCreated));
        }


        /// <summary>
        /// Gets a dictionary which contains all spcalls and their mapping info.
        /// </summary>
        /// <returns>dictionary to use</returns>
        internal Dictionary<SPCallDefinition, GroupableModelElementMapping> GetAllSPCallsWithTheirMappings()
        {
            return GetAllElementsWithTheirMappings<SPCallDefinition>(_spCallMappings);
        }


        /// <summary>
        /// Gets a dictionary which contains all tvf calls and their mapping info. The value in the pair 
        /// is a mapping for the tvfcall and a (possibly null) value for the typed view or entity the tvf 
        /// has as the return element. The latter can be null if the user hasn't specified a return element
        /// or hasn't created a mapping for the element, so a mapping isn't necessary yet. 
        /// </summary>
        /// <returns>dictionary to use</returns>
        internal Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallsWithTheirMappings()
        {
            var toReturn = new Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>>();
            foreach(TvfCallMapping groupableModelElementMapping in _tvfCallMappings)
            {
                var newPair = new Pair<GroupableModelElementMapping, GroupableModelElementMapping>
                    {
                        Value1 = groupableModelElementMapping,
                        Value2 = this.FindMappingByElement(groupableModelElementMapping.MappedTvfCall.ReturnElement, true)
                    };
                toReturn.Add(groupableModelElementMapping.MappedTvfCall, newPair);
            }

            return toReturn;
        }


        /// <summary>
        /// Gets the all target elements which are the mapping targets for the element specified
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>enumerable with mapped target element</returns>
        internal IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargetsForElement(EntityDefinition entity)
        {
            return (from m in _entityMappings
                    where m.MappedElement == entity
                    select m.MappedTarget);
        }


        /// <summary>
        /// Gets all elements of the type specified and returns those which aren't mapped.
        /// </summary>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="allExistingElements">All existing elements of the type TElement.</param>
        /// <param name="typeOfMappingToCheck">The type of the mapping to check.</param>
        /// <returns>elements of TElement type which aren't mapped</returns>
        public IEnumerable<TElement> GetUnmappedElements<TElement>(IEnumerable<TElement> allExistingElements, MappingType typeOfMappingToCheck)
        {
            bool filterOutAutoCreated = false;
            IEnumerable<GroupableModelElementMapping> mappingsToCheck;
            switch(typeOfMappingToCheck)
            {
                case MappingType.EntityMapping:
                    mappingsToCheck = _entityMappings;
                    filterOutAutoCreated = true;
                    break;
                case MappingType.SPCallMapping:
                    mappingsToCheck = _spCallMappings;
                    break;
                case MappingType.TvfCallMapping:
                    mappingsToCheck = _tvfCallMappings;
                    break;
                case MappingType.TypedViewMaping:
                    mappingsToCheck = _typedViewMappings;
                    break;
                default:
                    return new List<TElement>();
            }
            return allExistingElements.Except((from m in mappingsToCheck
                                              where (m.MappedTarget != null) && (!filterOutAutoCreated || (filterOutAutoCreated && !m.IsAutoCreated))
                                              select m.MappedElement).Cast<TElement>());
        }


        /// <summary>
        /// Gets all entity mappings.
        /// </summary>
        /// <returns>All existing entity mappings</returns>
        internal IEnumerable<EntityMapping> GetAllEntityMappings()
        {
            return _entityMappings.Cast<EntityMapping>();
        }

        #endregion

        #region Class Private Methods
        /// <summary>
        /// Gets all elements with their mappings.
        /// </summary>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="mappings">The mappings.</param>
        /// <returns>all elements of type TElement with their mappings</returns>
        private static Dictionary<TElement, GroupableModelElementMapping> GetAllElementsWithTheirMappings<TElement>(IEnumerable<GroupableModelElementMapping> mappings) where TElement : GroupableModelElement
        {
            return mappings.ToDictionary(mapping => (TElement)mapping.MappedElement);
        }
        

        /// <summary>
        /// Finds the orphaned sub element for the field mappings specified.
        /// </summary>
        /// <param name="mappingsPerTarget">The mappings per target.</param>
        /// <param name="targetsOfGroup">The targets of group.</param>
        /// <param name="actionTypeToApply">The action type to apply.</param>
        /// <returns>false if the action has been applied and an error was raised</returns>
        private static bool FindAndHandleOrphanedSubElement(MultiValueDictionary<IProjectElementMapTargetElement, GroupableModelElementMapping> mappingsPerTarget, IEnumerable<IProjectElementMapTargetElement> targetsOfGroup, NonExcludableOrphanedElementDetectedActionType actionTypeToApply)
        {
            bool toReturn = true;
            foreach(var target in targetsOfGroup)
            {
                // we retrieve all fields mapped for the corresponding target element from extant mappings.
                // we do this by examining all elements having a mapping and searching for the target
                // element specified. We get all unmapped target field elements of all fields target mappings
                // and we intersect all these sets to get the fields for the corresponding target element that
                // are not mapped by any element.
                var unmappedFieldsPerMapping = new List<List<IProjectElementFieldMapTargetElement>>();
                bool earlyExitCondition = false;
                foreach(var mapping in mappingsPerTarget.GetValues(target, true))
                {
                    var unmappedFields = mapping.GetAllUnmappedTargetElements().ToList();
                    unmappedFieldsPerMapping.Add(unmappedFields);
                    earlyExitCondition = unmappedFields.Count == 0;
                    if(earlyExitCondition)
                    {
                        break;
                    }
                }
                if(earlyExitCondition)
                {
                    continue;
                }

                // intersect all sets
                bool firstElementToUse = true;
                IEnumerable<IProjectElementFieldMapTargetElement> intersectedFields = null;
                foreach(List<IProjectElementFieldMapTargetElement> currentSet in unmappedFieldsPerMapping)
                {
                    if(firstElementToUse)
                    {
                        firstElementToUse = false;
                        intersectedFields = currentSet;
                    }
                    else
                    {
                        intersectedFields = intersectedFields.Intersect(currentSet);
                    }
                }

                // if there are elements left, they are orphans which are unmapped by any element
                if(intersectedFields != null)
                {
                    var elementList = intersectedFields.ToList();
                    foreach(var element in elementList)
                    {
                        MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectMetaDataAdjustment, "The element '{0}' can be considered orphaned (no project element is mapped onto it). Action taken: {1}", element.FullName, actionTypeToApply.ToString());
                        switch(actionTypeToApply)
                        {
                            case NonExcludableOrphanedElementDetectedActionType.MarkForDeletion:
                                ((DBElementBase)element).MarkedForDeletion = true;
                                break;
                            case NonExcludableOrphanedElementDetectedActionType.RaiseError:
                            case NonExcludableOrphanedElementDetectedActionType.RaiseWarning:
                                CorrectableMessage messageToUse;
                                if(actionTypeToApply == NonExcludableOrphanedElementDetectedActionType.RaiseError)
                                {
                                    messageToUse = new ErrorMessage(MessageSourceConstants.ProjectMetaDataAdjustment, true, "The element '{0}' can be considered orphaned (no project element is mapped onto it)", element.FullName);
                                    toReturn = false;
                                }
                                else
                                {
                                    messageToUse = new WarningMessage(MessageSourceConstants.ProjectMetaDataAdjustment, "DZ0011", true, "The element '{0}' can be considered orphaned (no project element is mapped onto it)", element.FullName);
                                }

                                // if the element can be marked for deletion, add a correction
                                var targetElement = element;
                                int leaveAsIsCorrectionNumber = 1;
                                if(targetElement.Parent.ElementType == ProjectElementMapTargetElementType.Table)
                                {
                                    messageToUse.AddCorrection("Mark the element for deletion", 1, () =>
                                    {
                                        ((DBElementBase)targetElement).MarkedForDeletion = true;
                                        return true;
                                    });
                                    leaveAsIsCorrectionNumber = 2;
                                }
                                
                                if(actionTypeToApply == NonExcludableOrphanedElementDetectedActionType.RaiseWarning)
                                {
                                    // add a correction to leave as-is, so the user can skip this warning
                                    messageToUse.AddCorrection("Leave as-is", leaveAsIsCorrectionNumber, () => true);
                                }
                                MessageManagerSingleton.GetInstance().DispatchMessage(messageToUse);
                                break;
                            case NonExcludableOrphanedElementDetectedActionType.LogRemarkOnly:
                                break;
                        }
                    }
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Handles a detected orphaned excludable element.
        /// </summary>
        /// <param name="orphanedElement">The orphaned element.</param>
        /// <param name="containingProject">The containing project.</param>
        /// <param name="actionType">Type of the action to apply.</param>
        /// <returns>false if an action was taken which causes further processing to fail (like an error being raised)</returns>
        private static bool HandleDetectedOrphanedExcludableElement(IProjectElementMapTargetElement orphanedElement, Project containingProject, ExcludableOrphanedElementDetectedActionType actionType)
        {
            bool toReturn = true;
            if((actionType == ExcludableOrphanedElementDetectedActionType.DoNothing) || (orphanedElement == null))
            {
                return true;
            }

            // dispatch a message, it's by default a 'remark', logged only, no user interaction needed.
            MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectMetaDataAdjustment, "The {0} '{1}' can be considered orphaned (no project element is mapped onto it). Action taken: {2}", orphanedElement.ElementType.ToString(), orphanedElement.FullNameWithCatalog, actionType.ToString());

            switch(actionType)
            {
                case ExcludableOrphanedElementDetectedActionType.ExcludeFromProject:
                    containingProject.ExcludeElementFromProject(orphanedElement as IExcludable);
                    break;
                case ExcludableOrphanedElementDetectedActionType.MarkForDeletion:
                    ((DBElementBase)orphanedElement).MarkedForDeletion = true;
                    break;
                case ExcludableOrphanedElementDetectedActionType.RaiseError:
                case ExcludableOrphanedElementDetectedActionType.RaiseWarning:
                    CorrectableMessage messageToUse;
                    if(actionType == ExcludableOrphanedElementDetectedActionType.RaiseError)
                    {
                        messageToUse = new ErrorMessage(MessageSourceConstants.ProjectMetaDataAdjustment, true, "The {0} '{1}' can be considered orphaned (no project element is mapped onto it)", orphanedElement.ElementType.ToString(), orphanedElement.FullNameWithCatalog);
                        toReturn = false;
                    }
                    else
                    {
                        messageToUse = new WarningMessage(MessageSourceConstants.ProjectMetaDataAdjustment, "DZ0011", true, "The {0} '{1}' can be considered orphaned (no project element is mapped onto it)", orphanedElement.ElementType.ToString(), orphanedElement.FullNameWithCatalog);
                    }
                    
                    messageToUse.AddCorrection("Exclude the element from the project", 1, () =>
                    {
                        containingProject.ExcludeElementFromProject(orphanedElement as IExcludable);
                        return true;
                    });
                    messageToUse.AddCorrection("Mark the element for deletion", 2, () =>
                    {
                        ((DBElementBase)orphanedElement).MarkedForDeletion = true;
                        return true;
                    });
                    messageToUse.AddCorrection("Leave as-is", 3, () => true);
                    
                    MessageManagerSingleton.GetInstance().DispatchMessage(messageToUse);
                    break;
                case ExcludableOrphanedElementDetectedActionType.LogRemarkOnly:
                    break;
            }
            return toReturn;
        }


        /// <summary>
        /// Validates Sprocs specific items.
        /// </summary>
        private bool ValidateSPCallMappingSpecifics(Project containingProject, string dbDescription)
        {
            bool toReturn = true;
            toReturn &= ValidateElementMappings(containingProject.SPCalls, this._spCallMappings, dbDescription, "stored procedure call", containingProject, _driverID);
            foreach(SPCallMapping mapping in this._spCallMappings.Where(m => m.MappedTarget != null))
            {
                var mappingToUseInCorrection = mapping;
                int amountOfParameters = mapping.MappedElement.GetAllMappableFields().Count();
                if(amountOfParameters != mapping.MappedTarget.Fields.Count)
                {
                    toReturn = false;
                    MessageManagerSingleton.GetInstance().DispatchMessage(
                        new ErrorMessage(
                            "{0} mapping".AsFormatted(mapping.MappedElement.FullName), 
                            true, 
                            "For the database with driver '{0}', the stored procedure call '{1}' has a different number of parameters ({2}) than the target '{3}' ({4}) it is mapped on.", 
                            dbDescription, 
                            mapping.MappedElement.FullName, 
                            amountOfParameters, 
                            mapping.MappedTarget.FullNameWithCatalog, 
                            mapping.MappedTarget.Fields.Count)
                        .AddCorrection("Remove stored procedure call '{0}' from the project.".AsFormatted(mapping.MappedElement.FullName),  1, () => containingProject.SPCalls.Remove((SPCallDefinition)mappingToUseInCorrection.MappedElement)));
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates Tvfs specific items.
        /// </summary>
        private bool ValidateTvfCallMappingSpecifics(Project containingProject, string dbDescription)
        {
            bool toReturn = true;
            toReturn &= ValidateElementMappings(containingProject.TvfCalls, this._tvfCallMappings, dbDescription, "table valued function call", containingProject, _driverID);
            foreach(TvfCallMapping mapping in this._tvfCallMappings.Where(m => m.MappedTarget != null))
            {
                var mappingToUseInCorrection = mapping;
                int amountOfParameters = mapping.MappedElement.GetAllMappableFields().Count();
                if(amountOfParameters != mapping.MappedTarget.Fields.Count)
                {
                    toReturn = false;
                    MessageManagerSingleton.GetInstance().DispatchMessage(
                        new ErrorMessage(
                            "{0} mapping".AsFormatted(mapping.MappedElement.FullName), 
                            true, 
                            "For the database with driver '{0}', the table valued function call '{1}' has a different number of parameters ({2}) than the target '{3}' ({4}) it is mapped on.", 
                            dbDescription, 
                            mapping.MappedElement.FullName, 
                            amountOfParameters, 
                            mapping.MappedTarget.FullNameWithCatalog, 
                            mapping.MappedTarget.Fields.Count)
                            .AddCorrection("Remove table valued function call '{0}' from the project.".AsFormatted(mapping.MappedElement.FullName), 1,() => containingProject.TvfCalls.Remove((TvfCallDefinition)mappingToUseInCorrection.MappedElement)));
                }
                var returnElementMapping=this.FindMappingByElement(mappingToUseInCorrection.MappedTvfCall.ReturnElement, true);
                if((returnElementMapping == null) || (returnElementMapping.MappedTarget == null))
                {
                    toReturn = false;
                    MessageManagerSingleton.GetInstance().DispatchMessage(
                        new ErrorMessage(
                            "{0} mapping".AsFormatted(mapping.MappedElement.FullName), 
                            true, 
                            "For the database with driver '{0}', the table valued function call '{1}' has no mapping defined for the return element.",
                            dbDescription, 
                            mapping.MappedElement.FullName)
                            .AddCorrection(string.Format("Open '{0}' in its editor and manually correct the problem.", mapping.MappedElement.FullName), 1, ()=>
                                MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(mapping.MappedElement.CreateSourceLocationDataObject())));
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates TypedView specific items.
        /// </summary>
        private bool ValidateTypedViewMappingSpecifics(Project containingProject, string dbDescription)
        {
            bool toReturn = true;
            toReturn &= ValidateElementMappings(containingProject.TypedViews, this._typedViewMappings, dbDescription, "typed view", containingProject, _driverID);
            foreach(var mapping in this._typedViewMappings.Where(m => m.MappedTarget != null))
            {
                int amountOfFields = mapping.MappedElement.GetAllMappableFields().Count();
                if(amountOfFields < mapping.MappedTarget.Fields.Count)
                {
                    MessageManagerSingleton.GetInstance().DispatchMessage(
                        new WarningMessage(
                            "{0} mapping".AsFormatted(mapping.MappedElement.FullName), 
                            "DZ0014", 
                            false, 
                            "For the database with driver '{0}', the typed view '{1}' has a smaller number of fields ({2}) than the target '{3}' ({4}) it is mapped on.", 
                            dbDescription, 
                            mapping.MappedElement.FullName, 
                            amountOfFields, 
                            mapping.MappedTarget.FullNameWithCatalog, 
                            mapping.MappedTarget.Fields.Count));
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates entity specific items
        /// </summary>
        private bool ValidateEntityMappingSpecifics(Project containingProject, string dbDescription)
        {
            bool toReturn = true;
            var allEntities = containingProject.GetAllEntities().ToList();
            toReturn &= ValidateElementMappings(allEntities, this._entityMappings, dbDescription, "entity", containingProject, _driverID);
            var hierarchyFinder = new InheritanceHierarchiesFinder(containingProject.InheritanceHierarchies);
            hierarchyFinder.FindHierarchies();
            toReturn &= this.ValidateInheritanceHierarchyMappings(dbDescription, hierarchyFinder);
            toReturn &= this.ValidateTargetPerEntityHierarchyMappings(allEntities, dbDescription, containingProject);
            toReturn &= this.ValidateActionCombinationsInHierarchyMappings(allEntities, dbDescription);
            if(toReturn)
            {
                toReturn = this.ValidateMultipleEntitiesMappedOnSameTarget(dbDescription);
            }
            return toReturn;
        }


        /// <summary>
        /// Validates if the entities which are mapped onto the same table, are valid combinations. Rule: PkFields should be the same
        /// </summary>
        /// <param name="dbDescription">The description of the database to add to the error message</param>
        /// <returns>false if tests fail</returns>
        private bool ValidateMultipleEntitiesMappedOnSameTarget(string dbDescription)
        {
            bool toReturn = true;
            // group all entitymappings, but exclude supertype/subtype based mappings for this purpose. This is 
            // to prevent hierarchies which are all mapped onto the same table to be matched erronously.
            var mappingsPerTarget = _entityMappings.Cast<EntityMapping>().Where(em=>em.MappedTarget != null && em.MappedEntity.InheritanceType == InheritanceHierarchyType.None).ToMultiValueDictionary(em=>em.MappedTarget);
            foreach(var keyValuePair in mappingsPerTarget.Where(kvp=>kvp.Value.Count > 1 && kvp.Key.ElementType == ProjectElementMapTargetElementType.Table))
            {
                // check the entity mappings mapped upon this target and examine the PK fields. These have to be the same between the mappings.
                var firstMapping = keyValuePair.Value.First();
                
                // PKs of the first entity mapped onto the target
                var pkFieldsFirstMapping = firstMapping.GetAllIdentifyingFieldMappings(false).Select(m => m.MappedTarget);

                // Find all entity mappings mapped onto the current target which are not equal to the field mappings
                // of the first mapping. If there are none, everything is OK, if there are some, we have a case
                // where entities are mapped onto the same target but have different pk fields. 
                var mappingsPerTargetHavingDifferentPrimaryKeys = keyValuePair.Value.Where(m => m != firstMapping && firstMapping.MappedEntity.IdentifyingFields.Any() && m.MappedEntity.IdentifyingFields.Any() && !m.GetAllIdentifyingFieldMappings(false).Select(em => em.MappedTarget).SetEqual(pkFieldsFirstMapping)).ToList();
                if(mappingsPerTargetHavingDifferentPrimaryKeys.Count > 0)
                {
                    // we have at least 1 mismatch, log errors for every element involved
                    foreach(var mapping in keyValuePair.Value)
                    {
                        var involvedEntity = mapping.MappedEntity;
                        var involvedTarget = mapping.MappedTarget;
                        MessageManagerSingleton.GetInstance().DispatchMessage(
                            new ErrorMessage(
                                "{0} mapping".AsFormatted(involvedEntity.FullName), 
                                true, 
                                "For the database with driver '{0}', the entity '{1}' is mapped onto target '{2}' however at least one other entity mapped onto this same target has its identifying field(s) mapped onto different fields in the target. These other entities are reported as errors as well.", 
                                dbDescription, 
                                involvedEntity.FullName, 
                                involvedTarget.FullName)
                                .AddCorrection("Open entity '{0}' in its editor and verify it has indeed the correct identifying field(s) mapped onto the right target fields, and correct the other entities mapped onto the same target as well".AsFormatted(involvedEntity.FullName), 1, () =>
                                    MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(involvedEntity.CreateSourceLocationDataObject())));
                    }
                    toReturn = false;
                }
            }
            return toReturn;
        }
        
        
        /// <summary>
        /// Gets all target (= 'base table') entities which are to be split off from a target entity by detecting entities which share an entity 1:1 relation between their identifying fields. The key
        /// is a top-level entity while the hashset contains the other entities of the same group.
        /// </summary>
        /// <param name="containingProject">The containing project.</param>
        /// <returns>Enumerable with all split off entities per target entity</returns>
        internal MultiValueDictionary<EntityDefinition, EntityDefinition> GetAllSplitOffEntities(Project containingProject)
        {
            // get all pk side entities of the 1:1 relations
            var allPkEntitiesOfLink = containingProject.EntityModel.Edges.Where(e => e.RelationshipType == EntityRelationshipType.OneToOne).Cast<NormalRelationshipEdge>().Where(e=>e.FkFieldsFormPkOfFkSide);

            // The common target
            var allRelationshipsWhereFkSideAndPkSideAreSplitOff = allPkEntitiesOfLink.Where(e=>_entityMappings.FindFirstByKey(e.EntityPkSide).MappedTarget == _entityMappings.FindFirstByKey(e.EntityFkSide).MappedTarget).ToHashSet();
            
            var groupFinderSourceGraph = new NonDirectedGraph<EntityDefinition, NonDirectedEdge<EntityDefinition>>();
            foreach(var edge in allRelationshipsWhereFkSideAndPkSideAreSplitOff)
            {
                groupFinderSourceGraph.Add(new NonDirectedEdge<EntityDefinition>(edge.EntityFkSide, edge.EntityPkSide));
            }

            var groupFinder = new DisconnectedGraphsFinder<EntityDefinition, NonDirectedEdge<EntityDefinition>>(() => new SubGraphView<EntityDefinition, NonDirectedEdge<EntityDefinition>>(groupFinderSourceGraph), groupFinderSourceGraph);
            groupFinder.FindDisconnectedGraphs();
            
            // return a graph per entity which has to be split on top of its hierarchy, so the key is an entity which is the 'top-level' entity, and the hashset the next entities which are
            // in hierarchy.
            var toReturn = new MultiValueDictionary<EntityDefinition, EntityDefinition>(); 
            foreach(var disconnectedGraph in groupFinder.FoundDisconnectedGraphs)
            {
                // if the graph has one or more cycles, we skip them here.
                try
                {
                    var directedGraphToUse = new DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>>();
                    foreach(var edge in disconnectedGraph.Edges)
                    {
                        directedGraphToUse.Add(new DirectedEdge<EntityDefinition>(edge.StartVertex, edge.EndVertex));
                    }
                    var sorter = new TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>>(directedGraphToUse);
                    sorter.Sort();
                    
                    // the first item in the sort result is the 'root/top'.
                    toReturn.Add(sorter.SortResults[0], new HashSet<EntityDefinition>(sorter.SortResults.Skip(1)));
                }
                catch(InvalidOperationException)
                {
                    // a cycle was found, the graph is skipped.
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates the action combinations in hierarchy mappings, especially the mappings of supertype/subtypes.
        /// </summary>
        private bool ValidateActionCombinationsInHierarchyMappings(IEnumerable<EntityDefinition> allEntities, string dbDescription)
        {
            bool toReturn = true;
            foreach(var subTypeEntity in allEntities.Where(e => e.IsSubType))
            {
                var superType = subTypeEntity.GetSuperType();
                if(superType != null)
                {
                    GroupableModelElementMapping superTypeMapping = this.FindEntityMappingByEntity(superType, false);
                    GroupableModelElementMapping subTypeMapping = this.FindEntityMappingByEntity(subTypeEntity, false);

                    // this can be null in case of a TargetPerHierarchy inheritance, where there's just one entity mapped for hierarchies.
                    if((superTypeMapping != null) && (subTypeMapping != null))
                    {
                        // check if both mappings have a target. Otherwise they can't be equal, and the error is already in place
                        if(((subTypeMapping.MappedTarget != null) && (superTypeMapping.MappedTarget != null)) && (subTypeMapping.ActionCombination != superTypeMapping.ActionCombination))
                        {
                            toReturn = false;
                            var subTypeToUseForSource = subTypeEntity;
                            var subTypeMappingForSource = subTypeMapping;
                            var superTypeMappingActionCombinationForSource = superTypeMapping.ActionCombination;
                            MessageManagerSingleton.GetInstance().DispatchMessage(
                                new ErrorMessage(
                                    "{0} mapping".AsFormatted(subTypeEntity.FullName), 
                                    true, 
                                    "For the database with driver '{0}', the sub-type entity '{1}' has for its mapping onto target '{2}' as allowed actions '{3}' which is different from the allowed actions defined on the mapping of its super-type '{4}', which are '{5}'. Sub-types must have the same actions allowed as their super-types.", 
                                    dbDescription, 
                                    subTypeEntity.FullName, 
                                    subTypeMapping.MappedTarget.FullNameWithCatalog, 
                                    subTypeMapping.ActionCombination, 
                                    superType.FullName, 
                                    superTypeMapping.ActionCombination)
                                    .AddCorrection("Open entity '{0}' in its editor and correct the actions allowed on its mapping manually.".AsFormatted(subTypeEntity.FullName), 1, () =>
                                        MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(subTypeToUseForSource.CreateSourceLocationDataObject()))
                                    .AddCorrection("Set the allowed actions of entity '{0}' equal to the allowed actions of its super-type '{1}', which are '{2}'".AsFormatted(subTypeEntity.FullName, superType.FullName, superTypeMapping.ActionCombination), 2, () =>
                                        {
                                            subTypeMappingForSource.ActionCombination = superTypeMappingActionCombinationForSource;
                                            return true;
                                        }));
                        }
                    }
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates the target per entity hierarchy mappings, especially the mappings of supertype/subtypes.
        /// </summary>
        private bool ValidateTargetPerEntityHierarchyMappings(IEnumerable<EntityDefinition> allEntities, string dbDescription, Project containingProject)
        {
            bool toReturn = true;
            foreach(var subTypeEntity in allEntities.Where(e => e.IsSubType && e.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
            {
                // get the super type definition
                var superType = subTypeEntity.GetSuperType();
                if(superType != null)
                {
                    EntityMapping superTypeMapping = this.FindEntityMappingByEntity(superType, false);
                    EntityMapping subTypeMapping = this.FindEntityMappingByEntity(subTypeEntity, false);

                    // both mappings have to have a target. Otherwise they can't be equal, and the error is already in place
                    if((superTypeMapping != null) && (subTypeMapping != null) && (subTypeMapping.MappedTarget != null) && (superTypeMapping.MappedTarget != null))
                    {
                        // sub-type and super-type which are both in a TargetPerEntityHierarchy have to be mapped onto the same target.
                        if((subTypeMapping.MappedTarget != superTypeMapping.MappedTarget) && (superType.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy) && (subTypeEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
                        {
                            toReturn = false;
                            var subTypeToUseForSource = subTypeEntity;
                            MessageManagerSingleton.GetInstance().DispatchMessage(
                                new ErrorMessage(
                                    "{0} mapping".AsFormatted(subTypeEntity.FullName), 
                                    true, 
                                    "For the database with driver '{0}', the entity '{1}' is mapped onto target '{2}' while its super-type '{3}' is mapped onto target '{4}' however they're in an inheritance hierarchy of type 'TargetPerEntityHierarchy' which means they have to be mapped onto the same target.", 
                                    dbDescription,
                                    subTypeEntity.FullName, 
                                    subTypeMapping.MappedTarget.FullNameWithCatalog, 
                                    superType.FullName, 
                                    superTypeMapping.MappedTarget.FullNameWithCatalog)
                                    .AddCorrection("Open entity '{0}' in its editor and manually map it onto the target '{1}'.".AsFormatted(subTypeEntity.FullName, superTypeMapping.MappedTarget.FullNameWithCatalog), 1, () => 
                                        MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(subTypeToUseForSource.CreateSourceLocationDataObject())));
                        }

                        if(toReturn)
                        {
                            // check if a target field mapped by the sub type is also mapped by its super-types or sub-types.
                            var allMappedSubTypeAndRelatedFieldsInTargetPerEntitySubTypeAndRelatedTypes = containingProject.GetAllTargetFieldsMappedBySuperTypesSubTypes(subTypeEntity, this.DriverID);
                            var inclusionIntersectionSet = subTypeMapping.GetAllMappedFieldTargets().Intersect(allMappedSubTypeAndRelatedFieldsInTargetPerEntitySubTypeAndRelatedTypes);
                            if(inclusionIntersectionSet.Count() > 0)
                            {
                                // the fields mapped onto these targets are overlapping.
                                var overlappingMappedFields = subTypeMapping.GetAllMappedFieldsForGivenTargets(inclusionIntersectionSet);
                                string fieldNames = string.Join(", ", overlappingMappedFields.Select(f => f.PathAsString).ToArray());
                                string areIs = "are";
                                if(overlappingMappedFields.Count() == 1)
                                {
                                    areIs = "is";
                                }
                                var entityToUseForSource = subTypeEntity;
                                MessageManagerSingleton.GetInstance().DispatchMessage(
                                    new ErrorMessage(
                                        "{0} mapping".AsFormatted(subTypeEntity.FullName),
                                        true,
                                        "For the database with driver '{0}', the field(s) '{1}' of entity '{2}' {3} mapped onto target field(s) which {3} already mapped in one ore more super-type(s) or sub-type(s). This isn't allowed because entity '{2}' is in an inheritance hierarchy of type 'TargetPerEntityHierarchy'.",
                                        dbDescription,
                                        fieldNames,
                                        subTypeEntity.FullName,
                                        areIs)
                                        .AddCorrection("Open entity '{0}' in its editor and manually map the field(s) mentioned onto target field(s) which aren't mapped by super-type(s) or sub-type(s). The fields given in the editor are valid fields.".AsFormatted(subTypeEntity.FullName), 1, () =>
                                            MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToUseForSource.CreateSourceLocationDataObject())));
                            }
                        }
                    }
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Validates the inheritance hierarchy mappings 
        /// </summary>
        private bool ValidateInheritanceHierarchyMappings(string dbDescription, InheritanceHierarchiesFinder finder)
        {
            bool toReturn = true;
            var mappedEntitiesPerTarget = this.GetAllMappedEntitiesPerTarget();
            foreach(var subHierarchy in finder.HierarchyPerEntity.Values.Distinct())
            {
                var myHierarchyMappingsPerTarget = new MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition>();
                bool earlyExitCondition = false;
                foreach(var entity in subHierarchy.Vertices)
                {
                    var mapping = _entityMappings.FindByKey(entity).FirstOrDefault() as EntityMapping;
                    if((mapping == null) || (mapping.MappedTarget == null))
                    {
                        earlyExitCondition = true;
                        break;
                    }
                    myHierarchyMappingsPerTarget.Add(mapping.MappedTarget, mapping.MappedEntity);
                }

                if(!earlyExitCondition)
                {
                    // check all targets and whether all entities mapped onto this target are also part of this sub hierarchy using TPH. If not, something is wrong,
                    // we've found a hierarchy where a target of TPH is being mapped upon by a set of entities which aren't all in the same hierarchy
                    foreach(var targetMapping in myHierarchyMappingsPerTarget)
                    {
                        var allEntitiesMappedOnTarget = mappedEntitiesPerTarget.GetValues(targetMapping.Key, true);
                        if(allEntitiesMappedOnTarget.Count != 1)
                        {
                            if(targetMapping.Value.Count > 1)
                            {
                                // there are entities in a hierarchy but they're not all using TargetPerEntityHierarchy, and there are at least 2 entities in the same hierarchy mapped
                                // onto the same target. This isn't valid. 
                                foreach(var invalidEntity in targetMapping.Value.Where(e => e.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy))
                                {
                                    var definition = invalidEntity;
                                    string entitiesAsString = string.Join(", ", targetMapping.Value.Where(e => e != definition).Select(e => e.FullName).ToArray());
                                    var entityToUseForSource = invalidEntity;
                                    MessageManagerSingleton.GetInstance().DispatchMessage(
                                        new ErrorMessage(
                                            "{0} mapping".AsFormatted(invalidEntity.FullName),
                                            true, 
                                            "For the database with driver '{0}', the entity '{1}' is mapped onto target '{2}' while this target is also the target of the entity/entities '{3}' which are in the same inheritance hierarchy however the entity '{1}' is not in an inheritance hierarchy of TargetPerEntityHierarchy, so this mapping creates a foreign key cycle.",
                                            dbDescription, 
                                            invalidEntity.FullName, 
                                            targetMapping.Key.FullNameWithCatalog,
                                            entitiesAsString)
                                            .AddCorrection("Open entity '{0}' in its editor and manually map it onto a different target or remove it from the inheritance hierarchy by making it a subtype of another entity not in the current hierarchy or not a subtype of anything at all.".AsFormatted(invalidEntity.FullName), 1, () => 
                                                MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToUseForSource.CreateSourceLocationDataObject())));
                                    toReturn = false;
                                }

                                // we have more than one entity of the 1 hierarchy mapped onto the same target. Now we have to check the entities which are TargetPerEntityHierarchy and
                                // see if all entities mapped onto the same target are in the same subhierarchy. Only those will make the hierarchy be invalid.
                                var invalidEntitiesThatAreTargetPerEntityHierarchy = targetMapping.Value.Where(e => e.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy);
                                foreach(var invalidEntity in invalidEntitiesThatAreTargetPerEntityHierarchy)
                                {
                                    // find the subhierarchy for this entity and check whether it contains exactly the TargetPerEntityHierarchy entities mapped onto this target.
                                    var subHierarchyOfEntity = finder.SubHierarchyPerEntity.GetValue(invalidEntity);
                                    if(!subHierarchyOfEntity.Vertices.SetEqual(invalidEntitiesThatAreTargetPerEntityHierarchy))
                                    {
                                        // we have a mismatch. We report the entities in the set difference between the sub hierarchy entities and the set of TargetPerEntityHierarchy entities. 
                                        string entitiesAsString = string.Join(", ", subHierarchyOfEntity.Vertices.Except(invalidEntitiesThatAreTargetPerEntityHierarchy).Union(invalidEntitiesThatAreTargetPerEntityHierarchy.Except(subHierarchyOfEntity.Vertices)).Select(e => e.FullName).ToArray());
                                        var entityToUseForSource = invalidEntity;
                                        MessageManagerSingleton.GetInstance().DispatchMessage(
                                            new ErrorMessage(
                                                "{0} mapping".AsFormatted(invalidEntity.FullName),
                                                true, 
                                                "For the database with driver '{0}', the entity '{1}' is mapped onto target '{2}' while this target is also the target of the entity/entities '{3}' in the same overall inheritance hierarchy and although the entity '{1}' is in an inheritance hierarchy of TargetPerEntityHierarchy, at least one or more of the mentioned other entities mapped onto target '{2}' isn't in the same sub-hierarchy (so the hierarchy is split by a supertype mapped onto another target).",
                                                dbDescription, 
                                                invalidEntity.FullName, 
                                                targetMapping.Key.FullNameWithCatalog,
                                                entitiesAsString)
                                                .AddCorrection("Open entity '{0}' in its editor and manually map it onto a different target or remove it from the inheritance hierarchy by making it a subtype of another entity not in the current hierarchy or not a subtype of anything at all.".AsFormatted(invalidEntity.FullName), 1, () => 
                                                    MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToUseForSource.CreateSourceLocationDataObject())));
                                        toReturn = false;
                                    }
                                }
                            }
                            if(!targetMapping.Value.SetEquals(allEntitiesMappedOnTarget))
                            {
                                string entitiesMappedOnTargetAsString = string.Join(", ", allEntitiesMappedOnTarget.Select(e => e.FullName).ToArray());
                                var target = targetMapping.Key;
                                var errorMessage = new WarningMessage(
                                    "Mapping on target {0}".AsFormatted(target.FullNameWithCatalog),
                                    "DZ0015", 
                                    true, 
                                    "For the database with driver '{0}', the target '{1}' is used as a mapping target for the entity/entities '{2}' which are not in the same inheritance hierarchy of type TargetPerEntityHierarchy or aren't in an inheritance hierarchy at all. If a target is the mapping target of two or more entities, either all of the entities mapped onto this target have to be in the same inheritance hierarchy of type TargetPerEntityHierarchy or none of them is allowed to be in an inheritance hierarchy and they have to share a 1:1 relationship between their identifying fields ('horizontal partitioning' or 'entity splitting'). If you keep this mapping, be aware that saving either entity will likely affect the other entities mapped onto the same table while that might not be your intention.", 
                                    dbDescription, 
                                    target.FullNameWithCatalog, 
                                    entitiesMappedOnTargetAsString);

                                int correctionNumber = 1;
                                foreach(var entity in allEntitiesMappedOnTarget)
                                {
                                    var entityToUseForSource = entity;
                                    errorMessage.AddCorrection("Open entity '{0}' in its editor and manually map it onto a different target or remove it from the inheritance hierarchy it is in (if applicable) by making it a subtype of another entity not in the current hierarchy or not a subtype of anything at all.".AsFormatted(entity.FullName), correctionNumber, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToUseForSource.CreateSourceLocationDataObject()));
                                    correctionNumber++;
                                }

                                MessageManagerSingleton.GetInstance().DispatchMessage(errorMessage);
                                // don't set validation to false, this is a warning, not an error.
                            }
                        }
                    }
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Gets the or create groupable model element mapping for the element specified
        /// </summary>
        /// <param name="elementToMap">The element to map.</param>
        /// <param name="mappedTarget">The mapped target. Can be null, will then default to an empty target</param>
        /// <param name="onlyAutoCreated">if set to true the returned element is one using the automapping feature</param>
        /// <param name="initialActionCombination">Initial action combination, only applied if the mapping is newly created</param>
        /// <returns>Existing mapping, or a new one if no existing mapping is available</returns>
        internal GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement elementToMap, IProjectElementMapTargetElement mappedTarget, bool onlyAutoCreated, ActionCombinationType initialActionCombination)
        {
            GroupableModelElementMapping toReturn = null;
            if(elementToMap is EntityDefinition)
            {
                var entityToMap = (EntityDefinition)elementToMap;
                var targetToUse = mappedTarget;
                Command<EntityMapping>.DoNow(() =>
                    {
                        toReturn = this.FindEntityMappingByEntity(entityToMap, onlyAutoCreated);
                        var initialActionCombinationToUse = initialActionCombination;
                        if(toReturn == null)
                        {
                            if(entityToMap.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy && targetToUse==null)
                            {
                                // it's a TPH subtype and we've no target specified. Check the supertype if it's a TPH supertype, if so, retrieve the mapping, if present, for the supertype
                                // and use the target of the supertype.
                                var superType = entityToMap.GetSuperType();
                                if(superType != null && superType.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
                                {
                                    var superTypeMapping = this.FindEntityMappingByEntity(superType, false);
                                    if(superTypeMapping != null)
                                    {
                                        targetToUse = superTypeMapping.MappedTarget;
                                        initialActionCombinationToUse = superTypeMapping.ActionCombination;
                                    }
                                }
                            }
                            
                            // not found, create
                            toReturn = new EntityMapping(entityToMap, targetToUse, _driverID, mappedTarget == null, initialActionCombinationToUse);
                            toReturn.IsAutoCreated = onlyAutoCreated;
                            _entityMappings.Add(toReturn);
                        }
                    }, null, string.Format("Get or create mapping for entity '{0}' in DatabaseMappingData", elementToMap.FullName));
            }
            else if(elementToMap is TypedViewDefinition)
            {
                var typedViewToMap = (TypedViewDefinition)elementToMap;
                Command<TypedViewMapping>.DoNow(() =>
                    {
                        toReturn = this.FindTypedViewMappingByTypedView(typedViewToMap, onlyAutoCreated);
                        if(toReturn == null)
                        {
                            // not found, create
                            toReturn = new TypedViewMapping(typedViewToMap, mappedTarget, _driverID, mappedTarget == null);
                            toReturn.IsAutoCreated = onlyAutoCreated;
                            _typedViewMappings.Add(toReturn);
                        }
                    }, null, string.Format("Get or create mapping for typedview '{0}' in DatabaseMappingData", typedViewToMap.FullName));
            }
            else if(elementToMap is SPCallDefinition)
            {
                var spCallToMap = (SPCallDefinition)elementToMap;
                Command<SPCallMapping>.DoNow(() =>
                    {
                        toReturn = this.FindSPCallMappingBySPCall(spCallToMap);
                        if(toReturn == null)
                        {
                            // not found, create
                            toReturn = new SPCallMapping(spCallToMap, mappedTarget, _driverID, mappedTarget == null);
                            _spCallMappings.Add(toReturn);
                        }
                    }, null, string.Format("Get or create mapping for spcall '{0}' in DatabaseMappingData", spCallToMap.FullName));
            }
            else if(elementToMap is TvfCallDefinition)
            {
                var tvfCallToMap = (TvfCallDefinition)elementToMap;
                Command<TvfCallMapping>.DoNow(() =>
                    {
                        toReturn = this.FindTvfCallMappingByTvfCall(tvfCallToMap);
                        if(toReturn == null)
                        {
                            // not found, create
                            toReturn = new TvfCallMapping(tvfCallToMap, mappedTarget, _driverID, mappedTarget == null);
                            _tvfCallMappings.Add(toReturn);
                        }
                    }, null, string.Format("Get or create mapping for tvf call '{0}' in DatabaseMappingData", tvfCallToMap.FullName));
            }
            return toReturn;
        }
        

        /// <summary>
        /// Updates the edited type conversion definitions with the element passed in if they're different.
        /// </summary>
        /// <param name="editedTypeConversions">The edited type conversions.</param>
        /// <returns>true if the list was different, false otherwise.</returns>
        internal bool UpdateEditedTypeConversionDefinitions(List<TypeConversionDefinition> editedTypeConversions)
        {
            bool hasChanges = this.TypeConversionDefinitions.Count != editedTypeConversions.Count;
            hasChanges |= editedTypeConversions.Any(tc => tc.IsChanged);
            if(hasChanges)
            {
                _typeConversionDefinitions.Clear();
                _typeConversionDefinitions.AddRange(editedTypeConversions);
                foreach(var tc in _typeConversionDefinitions)
                {
                    tc.IsChanged = false;
                }
            }
            return hasChanges;
        }


        /// <summary>
        /// Finds the best match for a type conversion definition
        /// </summary>
        /// <param name="modelDotNetType">Runtime Type of the model.</param>
        /// <param name="dbTypeDefinition">The database type definition.</param>
        /// <returns>The best matching type conversion definition for the model type / db type combination or null if none found</returns>
        internal TypeConversionDefinition FindMatchingTypeConversion(Type modelDotNetType, DBTypeDefinition dbTypeDefinition)
        {
            TypeConversionDefinition candidate = null;
            int currentWinningLevel = 0;

            foreach(var definition in _typeConversionDefinitions)
            {
                int matchingLevel = 0;
                if((modelDotNetType == null) || (definition.ConverterCoreType == modelDotNetType))
                {
                    matchingLevel++;
                    // core type is fine, check the rest
                    if(dbTypeDefinition != null)
                    {
                        if(definition.DbDotNetType != dbTypeDefinition.DBTypeAsNETType)
                        {
                            // not compatible.
                            continue;
                        }
                        matchingLevel++;
                        if(definition.FilterDbTypeSet)
                        {
                            if(dbTypeDefinition.DBType != definition.FilterDbType)
                            {
                                continue;
                            }
                            matchingLevel++;
                        }
                        if(definition.FilterLengthSet)
                        {
                            if(dbTypeDefinition.Length != definition.FilterLength)
                            {
                                continue;
                            }
                            matchingLevel++;
                        }
                        if(definition.FilterPrecisionSet)
                        {
                            if(dbTypeDefinition.Precision != definition.FilterPrecision)
                            {
                                continue;
                            }
                            matchingLevel++;
                        }
                        if(definition.FilterScaleSet)
                        {
                            if(dbTypeDefinition.Scale != definition.FilterScale)
                            {
                                continue;
                            }
                            matchingLevel++;
                        }
                    }
                    if(matchingLevel > currentWinningLevel)
                    {
                        candidate = definition;
                        currentWinningLevel = matchingLevel;
                    }
                }
            }
            return candidate;
        }
        
        
        /// <summary>
        /// Performs the field index resetting, which resets the field index in all mappings to the ordinal position of the fields inside targets. 
        /// </summary>
        /// <param name="parentLogNode">The parent log node.</param>
        internal void PerformFieldIndexResets(LogNode parentLogNode)
        {
            var allMappings = _entityMappings.Union(_typedViewMappings).Union(_spCallMappings);
            bool atLeastOneFixUpDone=false;
            foreach(var mapping in allMappings.Where(m => m.MappedTarget != null))
            {
                // get all entity fields on the element mapped and set the new field index. Entity fields not mapped by the mapping will simply be skipped.
                // this is to be called after a refresh of a connection to repair field indexes after the database has been modified by hand, renamed etc.
                var entityFields = mapping.FieldMappings.Where(fm => fm.MappedTarget != null).OrderBy(fm=>fm.MappedTarget.OrdinalPosition).Select(fm => fm.MappedFieldWrapper.Path[0]).Distinct().Cast<FieldElement>();
                mapping.MappedElement.SetNewFieldOrder(entityFields);
                atLeastOneFixUpDone = true;
            }
            if(atLeastOneFixUpDone)
            {
                LogNode fixupsNode = new LogNode("Post-refresh Field Index resets", LogNodeType.Project);
                parentLogNode.Nodes.Add("PostRefreshFieldIndexresetsFixUps", fixupsNode);
                if(_entityMappings.Any())
                {
                    fixupsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Field indexes on entities were successfully reset to the ordinal order in mapping targets.", LogNodeType.ActionDescription));
                }
                if(_typedViewMappings.Any())
                {
                    fixupsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Field indexes on typed views were successfully reset to the ordinal order in mapping targets.", LogNodeType.ActionDescription));
                }
                if(_spCallMappings.Any())
                {
                    fixupsNode.Nodes.Add(Guid.NewGuid(), new LogNode("Field indexes of parameters of stored procedure calls were successfully reset to the ordinal order in mapping targets.", LogNodeType.ActionDescription));
                }
            }
        }


        /// <summary>
        /// Removes all unused system type converters, which are set but earlier removed from the project as unwanted or no longer referenced. Also removes all obsolete type conversions assigned by mappings.
        /// </summary>
        internal void RemoveInvalidSystemTypeConverters(Project containingProject)
        {
            var allSystemTypeConverters = containingProject.GetSystemTypeConverters();
            var allMappings = _entityMappings.Union(_typedViewMappings).Union(_spCallMappings);
            foreach(var currentMapping in allMappings)
            {
                currentMapping.RemoveInvalidSystemTypeConverters(allSystemTypeConverters);
            }

            // check at project level 
            var invalidTypeConversions = new List<TypeConversionDefinition>();
            foreach(var tcd in _typeConversionDefinitions)
            {
                if(tcd.ConverterToUse.DesignOnly && !allSystemTypeConverters.ContainsKey(tcd.ConverterToUse))
                {
                    invalidTypeConversions.Add(tcd);
                }
            }
            foreach(var tcd in invalidTypeConversions)
            {
                _typeConversionDefinitions.Remove(tcd);
            }
        }
        #endregion

        #region Class Private Methods
        /// <summary>
        /// Serializes the entity mappings.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        private void SerializeEntityMappings(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("EntityMappings");
            foreach(EntityMapping entityMapping in _entityMappings.Where(m=>m.MappedTarget!=null).OrderBy(m=>m.MappedElement.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                entityMapping.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }


        /// <summary>
        /// Serializes the typed view mappings.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        private void SerializeTypedViewMappings(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("TypedViewMappings");
            foreach(TypedViewMapping typedViewMapping in _typedViewMappings.Where(m=>m.MappedTarget!=null).OrderBy(m=>m.MappedElement.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                typedViewMapping.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }


        /// <summary>
        /// Serializes the SP call mappings.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        private void SerializeSPCallMappings(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("SPCallMappings");
            foreach(SPCallMapping spCallMapping in _spCallMappings.Where(m=>m.MappedTarget!=null).OrderBy(m=>m.MappedElement.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                spCallMapping.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }


        /// <summary>
        /// Serializes the Tvf call mappings.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        private void SerializeTvfCallMappings(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("TvfCallMappings");
            foreach(TvfCallMapping tvfCallMapping in _tvfCallMappings.Where(m=>m.MappedTarget!=null).OrderBy(m=>m.MappedElement.FullName, ApplicationUtils.GetNameOrderingComparer()))
            {
                tvfCallMapping.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }


        /// <summary>
        /// Serializes the type conversion definitions.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        private void SerializeTypeConversionDefinitions(ISerializer serializer)
        {
            serializer.Writer.WriteStartElement("TypeConversionDefinitions");
            foreach(var typeConversionDefinition in _typeConversionDefinitions.OrderBy(tcd=>tcd.ConverterToUseName).ThenBy(tcd=>tcd.DbDotNetType.FullName).ThenBy(tcd=>tcd.FilterDbType).ThenBy(tcd=>tcd.FilterLength).ThenBy(tcd=>tcd.FilterPrecision).ThenBy(tcd=>tcd.FilterScale))
            {
                typeConversionDefinition.SerializeToWriter(serializer);
            }
            serializer.Writer.WriteEndElement();
        }


        /// <summary>
        /// Deserializes the model related mapping sets.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        private void DeserializeEntityMappings(XmlReader reader, Project containingProject)
        {
            DeserializeMappings<EntityMapping, EntityDefinition>(reader, containingProject, containingProject.EntityModel.Vertices.ToDictionary(e => e.FullNameForXml), "EntityName", e => new EntityMapping(e, _driverID), _entityMappings);
        }


        /// <summary>
        /// Deserializes the model related mapping sets.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        private void DeserializeTypedViewMappings(XmlReader reader, Project containingProject)
        {
            DeserializeMappings<TypedViewMapping, TypedViewDefinition>(reader, containingProject, containingProject.TypedViews.ToDictionary(tv => tv.FullNameForXml), "TypedViewName", tv => new TypedViewMapping(tv, _driverID), _typedViewMappings);
        }


        /// <summary>
        /// Deserializes the model related mapping sets.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        private void DeserializeSPCallMappings(XmlReader reader, Project containingProject)
        {
            var allSPCalls = new Dictionary<string, SPCallDefinition>();
            foreach(var spCall in containingProject.SPCalls)
            {
                allSPCalls.Add(spCall.FullNameForXml, spCall);
            }
            DeserializeMappings<SPCallMapping, SPCallDefinition>(reader, containingProject, allSPCalls, "SPCallName", s => new SPCallMapping(s, _driverID), _spCallMappings);
        }


        /// <summary>
        /// Deserializes the model related mapping sets.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        private void DeserializeTvfCallMappings(XmlReader reader, Project containingProject)
        {
            var allTvfCalls = new Dictionary<string, TvfCallDefinition>();
            foreach(var tvfCall in containingProject.TvfCalls)
            {
                allTvfCalls.Add(tvfCall.FullNameForXml, tvfCall);
            }
            DeserializeMappings<TvfCallMapping, TvfCallDefinition>(reader, containingProject, allTvfCalls, "TvfCallName", t => new TvfCallMapping(t, _driverID), _tvfCallMappings);
        }


        /// <summary>
        /// Deserializes the model related mapping sets.
        /// </summary>
        /// <typeparam name="TMapping">The type of the mapping.</typeparam>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        /// <param name="elementsPerFullName">The elements per full name.</param>
        /// <param name="elementAttributeName">Name of the element attribute.</param>
        /// <param name="mappingCreationFunc">The mapping creation func.</param>
        /// <param name="container">The container.</param>
        private static void DeserializeMappings<TMapping, TElement>(XmlReader reader, Project containingProject, Dictionary<string, TElement> elementsPerFullName, string elementAttributeName, Func<TElement, TMapping> mappingCreationFunc, ICollection<GroupableModelElementMapping> container) where TMapping : GroupableModelElementMapping where TElement : class
        {
            using(var subReader = reader.GetSubtreeReader())
            {
                while(subReader.ReadNext())
                {
                    string elementNameToLookFor = subReader.GetAttribute(elementAttributeName);
                    
                    // match element with element given of element name. 
                    TElement definition = elementsPerFullName.GetValue(elementNameToLookFor);
                    if(definition == null)
                    {
                        throw new XmlException(string.Format("A mapping is defined for the element '{0}' however that element isn't found in the project.", elementNameToLookFor));
                    }

                    TMapping mapping = mappingCreationFunc(definition);
                    mapping.DeserializeFromReader(subReader, containingProject);
                    container.Add(mapping);
                }
            }
        }


        /// <summary>
        /// Deserializes the type conversion definitions.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="containingProject">The containing project.</param>
        private void DeserializeTypeConversionDefinitions(XmlReader reader, Project containingProject)
        {
            var coreTypes = containingProject.GetAllCoreTypesOfAllTypeConvertersAndImportedTypes().ToDictionary(t => t.GetFullTypeName());

            using(var subReader = reader.GetSubtreeReader())
            {
                while(subReader.ReadNext())
                {
                    var tcd = new TypeConversionDefinition();
                    tcd.DeserializeFromReader(subReader, coreTypes, containingProject);
                    if(tcd.ConverterToUse != null)
                    {
                        _typeConversionDefinitions.Add(tcd);
                    }
                }
            }
        }


        /// <summary>
        /// Validates the element mappings for the element and groupableModelElementMappings passed in.
        /// </summary>
        /// <typeparam name="TElement">The type of the element.</typeparam>
        /// <param name="allExistingElements">All existing elements.</param>
        /// <param name="mappingsToCheck">The mappings to check.</param>
        /// <param name="dbDescription">The description of the database added to the error message shown to the user in the event of a validation error</param>
        /// <param name="elementTypeName">Name of the element type, added to the error message shown to the user</param>
        /// <param name="containingProject">The containing project.</param>
        /// <param name="driverID">The driver ID related to the project</param>
        /// <returns>
        /// false if mapping constraint failed because an element wasn't mapped or was mapped while seemingly not required
        /// </returns>
        private static bool ValidateElementMappings<TElement>(IEnumerable<TElement> allExistingElements, IEnumerable<GroupableModelElementMapping> mappingsToCheck, string dbDescription, string elementTypeName, Project containingProject, string driverID) where TElement : GroupableModelElement
        {
            bool toReturn = true;
            IEnumerable<TElement> orphanedElementMappings;
            if(typeof(TElement) == typeof(EntityDefinition))
            {
                orphanedElementMappings = allExistingElements.Except((from m in mappingsToCheck
                                                                     where !m.IsAutoCreated
                                                                     select m.MappedElement).Cast<TElement>());
            }
            else
            {
                orphanedElementMappings = allExistingElements.Except((from m in mappingsToCheck
                                                                     select m.MappedElement).Cast<TElement>());
            }
            foreach(TElement orphan in orphanedElementMappings)
            {
                toReturn = false;
                SourceLocationData locationData = orphan.CreateSourceLocationDataObject();
                CorrectableMessage messageToShow = new ErrorMessage(
                    orphan.FullName, 
                    true, 
                    "The {0} '{1}' doesn't have a mapping to a target element in the target database with driver '{2}'", 
                    elementTypeName, 
                    orphan.FullName, 
                    dbDescription)
                    .AddCorrection("Open '{0}' in its editor and manually map the {1} to a target.".AsFormatted(orphan.FullName, elementTypeName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(locationData));
                
                var elementAsEntity = orphan as EntityDefinition;
                if(elementAsEntity != null)
                {
                    messageToShow.AddCorrection("Auto-map '{0}' onto a new or matching existing target in relational model data for database '{1}'".AsFormatted(orphan.FullName, dbDescription), 2, () =>
                        {
                            containingProject.AutoMapEntityOnNewOrExistingTargetInDatabase(driverID, elementAsEntity);
                            return true;
                        });
                }
                MessageManagerSingleton.GetInstance().DispatchMessage(messageToShow);
            }
            IEnumerable<TElement> mappedButNotRequiredElements = (from m in mappingsToCheck
                                                                 where m.MappedTarget == null
                                                                 select m.MappedElement).Cast<TElement>();
            foreach(TElement mapped in mappedButNotRequiredElements)
            {
                toReturn = false;
                SourceLocationData locationData = mapped.CreateSourceLocationDataObject();
                CorrectableMessage messageToShow = new ErrorMessage(
                    mapped.FullName, 
                    true, 
                    "The {0} '{1}' has a mapping definition for the target database with driver '{2}' but there's no target element specified in the mapping.'", 
                    elementTypeName, 
                    mapped.FullName, 
                    dbDescription)
                    .AddCorrection("Open '{0}' in its editor and manually map the {1} to a target.".AsFormatted(mapped.FullName, elementTypeName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(locationData));
                
                var elementAsEntity = mapped as EntityDefinition;
                if(elementAsEntity != null)
                {
                    messageToShow.AddCorrection("Auto-map '{0}' onto a new or matching existing  target in relational model data for database '{1}'".AsFormatted(mapped.FullName, dbDescription), 2, () =>
                        {
                            containingProject.AutoMapEntityOnNewOrExistingTargetInDatabase(driverID, elementAsEntity);
                            return true;
                        });
                }
                MessageManagerSingleton.GetInstance().DispatchMessage(messageToShow);
            }
            // now run the individiual mapping tests 
            foreach(var mapping in mappingsToCheck)
            {
                SourceLocationData locationData = mapping.MappedElement.CreateSourceLocationDataObject();
                mapping.ClearLoggedErrors();
                toReturn &= mapping.Validate(()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(locationData), dbDescription);
            }
            return toReturn;
        }
        

        /// <summary>
        /// Binds events.
        /// </summary>
        private void BindEvents()
        {
            if(!_eventsBound)
            {
                _entityMappings.ElementRemoved += this._groupableModelElementMappings_ElementRemoved;
                _entityMappings.ListChanged += this._groupableModelElementMappings_ListChanged;
                _entityMappings.DetailedElementInListChanged += this._groupableModelElementMappings_DetailedElementInListChanged;
                _typedViewMappings.ElementRemoved += this._groupableModelElementMappings_ElementRemoved;
                _typedViewMappings.ListChanged += this._groupableModelElementMappings_ListChanged;
                _typedViewMappings.DetailedElementInListChanged += this._groupableModelElementMappings_DetailedElementInListChanged;
                _spCallMappings.ElementRemoved += this._groupableModelElementMappings_ElementRemoved;
                _spCallMappings.ListChanged += this._groupableModelElementMappings_ListChanged;
                _spCallMappings.DetailedElementInListChanged += this._groupableModelElementMappings_DetailedElementInListChanged;
                _tvfCallMappings.ElementRemoved += this._groupableModelElementMappings_ElementRemoved;
                _tvfCallMappings.ListChanged += this._groupableModelElementMappings_ListChanged;
                _tvfCallMappings.DetailedElementInListChanged += this._groupableModelElementMappings_DetailedElementInListChanged;
                _eventsBound = true;
            }
        }


        /// <summary>
        /// Unbinds events.
        /// </summary>
        private void UnbindEvents()
        {
            if(_eventsBound)
            {
                _entityMappings.ElementRemoved -= this._groupableModelElementMappings_ElementRemoved;
                _entityMappings.ListChanged -= this._groupableModelElementMappings_ListChanged;
                _entityMappings.DetailedElementInListChanged -= this._groupableModelElementMappings_DetailedElementInListChanged;
                _typedViewMappings.ElementRemoved -= this._groupableModelElementMappings_ElementRemoved;
                _typedViewMappings.ListChanged -= this._groupableModelElementMappings_ListChanged;
                _typedViewMappings.DetailedElementInListChanged -= this._groupableModelElementMappings_DetailedElementInListChanged;
                _spCallMappings.ElementRemoved -= this._groupableModelElementMappings_ElementRemoved;
                _spCallMappings.ListChanged -= this._groupableModelElementMappings_ListChanged;
                _spCallMappings.DetailedElementInListChanged -= this._groupableModelElementMappings_DetailedElementInListChanged;
                _tvfCallMappings.ElementRemoved -= this._groupableModelElementMappings_ElementRemoved;
                _tvfCallMappings.ListChanged -= this._groupableModelElementMappings_ListChanged;
                _tvfCallMappings.DetailedElementInListChanged -= this._groupableModelElementMappings_DetailedElementInListChanged;
                _eventsBound = false;
            }
        }


        /// <summary>
        /// Handles the ElementRemoved event of the mapping lists.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs{GroupableModelElementMapping}"/> instance containing the event data.</param>
        void _groupableModelElementMappings_ElementRemoved(object sender, CollectionElementRemovedEventArgs<GroupableModelElementMapping> e)
        {
            if(!_deserializing)
            {
                e.InvolvedElement.UnbindEvents();
                if(this.GroupableModelElementMappingRemoved != null)
                {
                    this.GroupableModelElementMappingRemoved(this, new ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>(e.InvolvedElement, false));
                }
            }
        }


        /// <summary>
        /// Handles the DetailedElementInListChanged event of the mapping lists.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementInListChangedEventArgs{GroupableModelElementMappingChangeType,GroupableModelElementMapping}"/> instance containing the event data.</param>
        void _groupableModelElementMappings_DetailedElementInListChanged(object sender, ElementInListChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping> e)
        {
            if(!_deserializing)
            {
                if(this.GroupableModelElementMappingChanged != null)
                {
                    this.GroupableModelElementMappingChanged(this, new ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>(e.TypeOfChange, e.InvolvedElement));
                }
            }
        }


        /// <summary>
        /// Handles the ListChanged event of the mapping lists.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
        void _groupableModelElementMappings_ListChanged(object sender, ListChangedEventArgs e)
        {
            if(!_deserializing)
            {
                switch(e.ListChangedType)
                {
                    case ListChangedType.Reset:
                    case ListChangedType.ItemDeleted:
                        // not regarded as additions
                        break;
                    default:
                        if(this.GroupableModelElementMappingAdded != null)
                        {
                            var senderList = (ChangeAwareKeyedCommandifiedList<GroupableModelElementMapping, GroupableModelElement, GroupableModelElementMappingChangeType>)sender;
                            this.GroupableModelElementMappingAdded(this, new ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>(senderList[e.NewIndex], true));
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
