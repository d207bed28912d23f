using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses {
    public partial class ProjectController {
        /// <summary>
        /// Each line removes a handler with -= on a freshly built delegate. Delegate removal
        /// matches on target object and method, not on delegate identity, so a new delegate still
        /// removes the earlier subscription. Removing a handler that was never attached does
        /// nothing, so calling this twice is harmless. The method does dereference
        /// _controlledProject and each of its parts (EntityModel, ValueTypes, MetaData, MappingData
        /// and the others), so none of them may be null when it runs.
        /// </summary>
        internal void UnbindEvents() {
            // The entity model is a graph, so entity definitions arrive as vertex events and
            // relationships as edge events; definition and relationship edits come through their
            // own changed events.
            this._controlledProject.EntityModel.VertexAdded -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition>>(this.EntityModel_VertexAdded);
            this._controlledProject.EntityModel.VertexRemoved -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition>>(this.EntityModel_VertexRemoved);
            this._controlledProject.EntityModel.EntityDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.EntityModel_EntityDefinitionChanged);
            this._controlledProject.EntityModel.EdgeAdded -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.RelationshipEdge>>(this.EntityModel_EdgeAdded);
            this._controlledProject.EntityModel.EdgeRemoved -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.RelationshipEdge>>(this.EntityModel_EdgeRemoved);
            this._controlledProject.EntityModel.RelationshipChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.RelationshipEdgeChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.RelationshipEdge>>(this.EntityModel_RelationshipChanged);
            // Value types, typed lists, typed views, SP calls, TVF calls and model views each
            // report additions through ListChanged and removals through ElementRemoved. Removals
            // have their own event because that event carries the removed element, which the list
            // can no longer supply once it is gone.
            this._controlledProject.ValueTypes.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.ValueTypes_ListChanged);
            this._controlledProject.ValueTypes.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ValueTypeDefinition>>(this.ValueTypes_ElementRemoved);
            this._controlledProject.ValueTypes.ValueTypeDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.ValueTypes_ValueTypeDefinitionChanged);
            // The inheritance graph is hooked for both the completed events (EdgeAdded,
            // EdgeRemoved) and the pre-change events (EdgeAdding, EdgeRemoving), so all six must
            // be removed here to fully detach the controller from it.
            this._controlledProject.InheritanceHierarchies.EdgeAdded -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.InheritanceEdge>>(this.InheritanceHierarchies_EdgeAdded);
            this._controlledProject.InheritanceHierarchies.EdgeRemoved -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.InheritanceEdge>>(this.InheritanceHierarchies_EdgeRemoved);
            this._controlledProject.InheritanceHierarchies.VertexAdded -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition>>(this.InheritanceHierarchies_VertexAdded);
            this._controlledProject.InheritanceHierarchies.VertexRemoved -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition>>(this.InheritanceHierarchies_VertexRemoved);
            this._controlledProject.InheritanceHierarchies.EdgeAdding -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.InheritanceEdge>>(this.InheritanceHierarchies_EdgeAdding);
            this._controlledProject.InheritanceHierarchies.EdgeRemoving -= new System.EventHandler<SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.InheritanceEdge>>(this.InheritanceHierarchies_EdgeRemoving);
            this._controlledProject.ProjectChanged -= new System.EventHandler(this._controlledProject_ProjectChanged);
            this._controlledProject.DefaultsPerTargetElementTypeChanged -= new System.EventHandler(this._controlledProject_DefaultsPerTargetElementTypeChanged);
            this._controlledProject.TargetFrameworkChanged -= new System.EventHandler(this._controlledProject_TargetFrameworkChanged);
            this._controlledProject.MetaData.MetaDataChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.MetaDataChangeType, SD.EldeRia.Pro.ApplicationCore.MetaData.DatabaseMetaData>>(this.MetaData_MetaDataChanged);
            this._controlledProject.MetaData.ContainedElementChanged -= new System.EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaData_ContainedElementChanged);
            this._controlledProject.MetaData.ContainedElementAdded -= new System.EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaData_ContainedElementAdded);
            this._controlledProject.MetaData.ContainedElementRemoved -= new System.EventHandler<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaData_ContainedElementRemoved);
            this._controlledProject.MappingData.MappingDataChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.MappingDataChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.DatabaseMappingData>>(this.MappingData_MappingDataChanged);
            this._controlledProject.MappingData.GroupableModelElementMappingAdded -= new System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.MappingData_GroupableModelElementMappingAdded);
            this._controlledProject.MappingData.GroupableModelElementMappingRemoved -= new System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.MappingData_GroupableModelElementMappingRemoved);
            this._controlledProject.MappingData.GroupableModelElementMappingChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementMappingChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.MappingData_GroupableModelElementMappingChanged);
            this._controlledProject.TypeShortcutsInvalidated -= new System.EventHandler(this._controlledProject_TypeShortcutsInvalidated);
            this._controlledProject.TypedLists.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.TypedLists_ListChanged);
            this._controlledProject.TypedLists.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists.TypedListDefinition>>(this.TypedLists_ElementRemoved);
            this._controlledProject.TypedLists.TypedListDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.TypedListChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists.TypedListDefinition>>(this.TypedLists_TypedListDefinitionChanged);
            this._controlledProject.TypedViews.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.TypedViews_ListChanged);
            this._controlledProject.TypedViews.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TypedViews.TypedViewDefinition>>(this.TypedViews_ElementRemoved);
            this._controlledProject.TypedViews.ContainedElementDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.TypedViews_TypedViewDefinitionChanged);
            this._controlledProject.SPCalls.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.SPCalls_ListChanged);
            this._controlledProject.SPCalls.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls.SPCallDefinition>>(this.SPCalls_ElementRemoved);
            this._controlledProject.SPCalls.ContainedElementDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.SPCalls_SPCallDefinitionChanged);
            this._controlledProject.TvfCalls.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.TvfCalls_ListChanged);
            this._controlledProject.TvfCalls.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition>>(this.TvfCalls_ElementRemoved);
            this._controlledProject.TvfCalls.ContainedElementDefinitionChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.TvfCalls_TvfCallDefinitionChanged);
            this._controlledProject.ModelViews.ModelViewChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.ModelViewChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>>(this.ModelViews_ModelViewChanged);
            this._controlledProject.ModelViews.ElementRemoved -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>>(this.ModelViews_ElementRemoved);
            this._controlledProject.ModelViews.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.ModelViews_ListChanged);
            // These publishers are process-wide singletons that outlive any one project. As long
            // as a handler stays subscribed, the singleton keeps the controller reachable and
            // would keep calling into it after the project is closed, so they are detached along
            // with the project's own events.
            EventRedispatcherSingleton.GetInstance().FieldMappingChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.FieldMappingChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.FieldMapping>>(this.ProjectController_FieldMappingChanged);
            EventRedispatcherSingleton.GetInstance().SettingValueChanged -= new System.EventHandler(this.ProjectController_SettingValueChanged);
            EventRedispatcherSingleton.GetInstance().TvfCallReturnElementChanged -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.ProjectController_TvfCallReturnElementChanged);
            EventRedispatcherSingleton.GetInstance().TvfCallReturnElementMappingOrphaned -= new System.EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement>>(this.ProjectController_TvfCallReturnElementMappingOrphaned);
            SD.EldeRia.Pro.ApplicationCore.MessageReporting.MessageManagerSingleton.GetInstance().IgnoredWarningIDsChanged -= new System.EventHandler(this.ProjectController_IgnoredWarningIDsChanged);
        }

        /// <summary>
        /// Only marks the project as changed. No controller event is raised for a change to the
        /// ignored warning IDs.
        /// </summary>
        private void ProjectController_IgnoredWarningIDsChanged(object sender, System.EventArgs e) {
            this._controlledProject.IsChanged = true;
        }

        /// <summary>
        /// A null element is ignored. Otherwise every mapping of the element in the project's
        /// mapping data is removed, passing true as the second argument.
        /// </summary>
        private void ProjectController_TvfCallReturnElementMappingOrphaned(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement> e) {
            SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement element = e.Value;
            if (element != null) {
                this._controlledProject.MappingData.RemoveGroupableModelElementMappings(element, true);
            }
        }

        /// <summary>
        /// The TVF call is taken from sender, not from e.Value. If sender is not a
        /// TvfCallDefinition, null is passed on to GetAllMappingsForGroupableModelElement. The
        /// foreach declares TvfCallMapping as its loop type, so each mapping returned for the call
        /// is cast to it, and a mapping of any other type throws InvalidCastException.
        /// MapReturnElement is then called on the project once per mapping, for example three times
        /// for a TVF call mapped for three drivers.
        /// </summary>
        private void ProjectController_TvfCallReturnElementChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElement> e) {
            SD.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition tvfCallDef = sender as SD.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition;
            System.Collections.Generic.List<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping> allMappings = this._controlledProject.GetAllMappingsForGroupableModelElement(tvfCallDef);
            foreach (SD.EldeRia.Pro.ApplicationCore.Mapping.TvfCallMapping tvfCallMap in allMappings) {
                SD.EldeRia.Pro.ApplicationCore.Mapping.MapperCore.MapReturnElement(this._controlledProject, tvfCallMap);
            }
        }

        /// <summary>
        /// Every list change marks the project as changed, but only ItemAdded raises
        /// ModelViewAdded; removals are reported through ModelViews_ElementRemoved. For ItemAdded,
        /// e.NewIndex is the position of the new item, so indexing ModelViews with it yields the
        /// added view. Reset, move and item-changed notifications only set the flag.
        /// </summary>
        private void ModelViews_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
            this._controlledProject.IsChanged = true;
            if (System.ComponentModel.ListChangedType.ItemAdded == e.ListChangedType) {
                SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>>(this.ModelViewAdded, this, new SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>(this._controlledProject.ModelViews[e.NewIndex], true));
            }
        }

        /// <summary>
        /// The removed view comes from e.InvolvedElement because it is no longer in the list. The
        /// controller, not the collection, is passed as sender, with false where the added handler
        /// passes true.
        /// </summary>
        private void ModelViews_ElementRemoved(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView> e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>>(this.ModelViewRemoved, this, new SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>(e.InvolvedElement, false));
        }

        /// <summary>
        /// Unlike the added and removed handlers, this passes on the original sender and the same
        /// event-args object, so listeners see the collection's sender and change type unchanged.
        /// </summary>
        private void ModelViews_ModelViewChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.ModelViewChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView> e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.ModelViewChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews.ModelView>>(this.ModelViewChanged, sender, e);
        }

        /// <summary>
        /// Only forwards the event, with the project as sender. Unlike most handlers here, it does
        /// not set IsChanged.
        /// </summary>
        private void _controlledProject_DefaultsPerTargetElementTypeChanged(object sender, System.EventArgs e) {
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent(this.DefaultsPerTargetElementTypeChanged, sender);
        }

        /// <summary>
        /// A setting change anywhere in the process marks this project as changed. The sender is
        /// not inspected to check that the setting belongs to this project.
        /// </summary>
        private void ProjectController_SettingValueChanged(object sender, System.EventArgs e) {
            this._controlledProject.IsChanged = true;
        }

        /// <summary>
        /// Only MappedField changes are acted on; every other change type falls through the switch
        /// and does nothing. The mapping must have a target, and that target's parent must be a
        /// table. Views and other target kinds are left untouched. Two independent steps follow: an
        /// optional rename of the table field and an optional copy of nullability. Each is enabled
        /// by DetermineRealValue, which combines the user preference with the project property of
        /// the same name. This handler neither sets IsChanged nor raises a controller event.
        /// </summary>
        private void ProjectController_FieldMappingChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.FieldMappingChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.FieldMapping> e) {
            SD.EldeRia.Pro.ApplicationCore.Mapping.FieldMapping fieldMap = e.InvolvedElement;
            switch (e.TypeOfChange) {
                case SD.EldeRia.Pro.ApplicationCore.FieldMappingChangeType.MappedField: {
                    if (fieldMap.MappedTarget != null) {
                        if (SD.EldeRia.Pro.DBDriverCore.ProjectElementMapTargetElementType.Table == fieldMap.MappedTarget.Parent.ElementType) {
                            // apply the automatic actions to the table field if appropriate
                            if (ApplicationUtils.DetermineRealValue(this._preferences.SyncRelationalModelDataElementNameAfterRename, this._controlledProject.Properties.SyncRelationalModelDataElementNameAfterRename)) {
                                // The new name starts from the name the mapping derives for the
                                // target field. When the field mapping belongs to a containing
                                // mapping, that name is then passed through
                                // CreateMetaDataElementName together with the project properties
                                // and the driver's case-sensitivity and name-length limit.
                                string tableFieldName = fieldMap.MappedFieldNameForTargetFieldName;
                                // take project settings regarding casing and overall lenght constraints into account. 
                                if (fieldMap.ContainingMapping != null) {
                                    // The driver configuration is looked up in the core state
                                    // cache by the containing mapping's driver ID and is
                                    // dereferenced right away, so the cache must hold an entry for
                                    // that driver.
                                    SD.EldeRia.Pro.ApplicationCore.DatabaseDriverConfiguration driverConfig = SD.EldeRia.Pro.ApplicationCore.Configuration.CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(fieldMap.ContainingMapping.DriverID);
                                    tableFieldName = ApplicationUtils.CreateMetaDataElementName(tableFieldName, this._controlledProject.Properties, driverConfig.CaseSensitiveElementNames, driverConfig.NameLengthLimit);
                                }

                                // The cast relies on the parent-is-table check above; a field
                                // mapped to a table is taken to be a DBTableField.
                                SD.EldeRia.Pro.DBDriverCore.DBTableField tableField = (SD.EldeRia.Pro.DBDriverCore.DBTableField)fieldMap.MappedTarget;
                                // Nothing is written when the adjusted name already equals the
                                // current one. This avoids a rename that would only make the name
                                // unique against itself. When the names differ, the candidate is
                                // checked against the names of all fields in the parent table,
                                // including this field's current name, before it is assigned.
                                if (tableField.FieldName != tableFieldName) {
                                    // make sure the name is unique in the parent.
                                    tableFieldName = SD.EldeRia.Pro.Core.CoreUtils.MakeUniqueName((from SD.EldeRia.Pro.DBDriverCore.IProjectElementFieldMapTargetElement f in fieldMap.MappedTarget.Parent.Fields select f.FieldName), tableFieldName, true);
                                    tableField.FieldName = tableFieldName;
                                }
                            }
                            // Nullability is copied by default. For an entity mapping whose entity
                            // is a subtype in a TargetPerEntityHierarchy, the flag becomes false
                            // and the field's IsNullable is left as it was. Example: an optional
                            // field on a plain entity gives IsNullable = true, and a required one
                            // gives false. The same field on a subtype in such a hierarchy is not
                            // touched. For a mapping that is not an EntityMapping, entityMapping
                            // is null, so nullability is copied.
                            if (ApplicationUtils.DetermineRealValue(this._preferences.ReflectNullabilityOfElementFieldInTargetField, this._controlledProject.Properties.ReflectNullabilityOfElementFieldInTargetField)) {
                                bool nullability = true;
                                Mapping.EntityMapping entityMapping = fieldMap.ContainingMapping as Mapping.EntityMapping;
                                if (entityMapping != null && (InheritanceHierarchyType.TargetPerEntityHierarchy == entityMapping.MappedEntity.InheritanceType && entityMapping.MappedEntity.IsSubType)) {
                                    nullability = false;
                                }
                                if (nullability) {
                                    ((SD.EldeRia.Pro.DBDriverCore.DBTableField)fieldMap.MappedTarget).IsNullable = fieldMap.MappedFieldInstance.IsOptional;
                                }
                            }
                        }
                    }
                } break;
            }
        }

        /// <summary>
        /// Keeps the inheritance graph in line with an entity's inheritance type. With None, the
        /// entity's vertex is removed, and the Contains check means an entity that was never in the
        /// graph is skipped rather than removed. With TargetPerEntityHierarchy, the hierarchy
        /// corrects its own info for that entity. Any other inheritance type leaves the graph as
        /// is.
        /// </summary>
        private void UpdateInheritanceInfoForEntityAndHierarchy(SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition changedEntity) {
            switch (changedEntity.InheritanceType) {
                case SD.EldeRia.Pro.ApplicationCore.InheritanceHierarchyType.None: {
                    if (this._controlledProject.InheritanceHierarchies.Contains(changedEntity)) {
                        this._controlledProject.InheritanceHierarchies.Remove(changedEntity);
                    }
                } break;
                case SD.EldeRia.Pro.ApplicationCore.InheritanceHierarchyType.TargetPerEntityHierarchy: {
                    this._controlledProject.InheritanceHierarchies.CorrectTargetPerEntityHierarchyInfo(changedEntity);
                } break;
            }
        }

        /// <summary>
        /// Sets the project's IsChanged flag before forwarding, so listeners reacting to the
        /// invalidation already see the project as changed.
        /// </summary>
        private void _controlledProject_TypeShortcutsInvalidated(object sender, System.EventArgs e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent(this.TypeShortcutsInvalidated, sender);
        }

        /// <summary>
        /// A default action combination is assigned only when the change is to the mapped target,
        /// the mapped element is an entity, and the new target is not null. Tables and views take
        /// the project's per-kind defaults, and a stored-procedure resultset is fixed to Retrieve.
        /// Any other target kind keeps its current combination. The default is assigned before the
        /// event is forwarded, so listeners see the updated combination. The event is forwarded
        /// even when map is null.
        /// </summary>
        private void MappingData_GroupableModelElementMappingChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementMappingChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping> e) {
            this._controlledProject.IsChanged = true;
            SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping map = e.InvolvedElement;
            if (map != null) {
                if ((GroupableModelElementMappingChangeType.MappedTarget == e.TypeOfChange) && (map.MappedElement as SD.EldeRia.Pro.ApplicationCore.EntityModel.EntityDefinition != null) && (map.MappedTarget != null)) {
                    // automatic action combination setting
                    switch (map.MappedTarget.ElementType) {
                        case SD.EldeRia.Pro.DBDriverCore.ProjectElementMapTargetElementType.Table: {
                            map.ActionCombination = this._controlledProject.Properties.EntityActionCombinationDefaultForTable;
                        } break;
                        case SD.EldeRia.Pro.DBDriverCore.ProjectElementMapTargetElementType.View: {
                            map.ActionCombination = this._controlledProject.Properties.EntityActionCombinationDefaultForView;
                        } break;
                        case SD.EldeRia.Pro.DBDriverCore.ProjectElementMapTargetElementType.StoredProcedureResultset: {
                            map.ActionCombination = ActionCombinationType.Retrieve;
                        } break;
                    }
                }
            }
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.GroupableModelElementMappingChangeType, SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.GroupableModelElementMappingChanged, sender, e);
        }

        /// <summary>
        /// Forwards the removal with the original sender after marking the project changed.
        /// </summary>
        private void MappingData_GroupableModelElementMappingRemoved(object sender, SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping> e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.GroupableModelElementMappingRemoved, sender, e);
        }

        /// <summary>
        /// Forwards the addition with the original sender after marking the project changed.
        /// </summary>
        private void MappingData_GroupableModelElementMappingAdded(object sender, SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping> e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.Mapping.GroupableModelElementMapping>>(this.GroupableModelElementMappingAdded, sender, e);
        }

        /// <summary>
        /// RenameConstraintsIfNecessary runs before the flag is set and the event is forwarded.
        /// Listeners of MetaDataElementChanged therefore observe the metadata after any constraint
        /// renames have happened.
        /// </summary>
        private void MetaData_ContainedElementChanged(object sender, SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs e) {
            RenameConstraintsIfNecessary(e);

            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaDataElementChanged, sender, e);
        }

        /// <summary>
        /// MetaDataElementAdded is raised first for every element type. Then, for tables, views,
        /// table-valued functions, sequences and value types,
        /// GroupableModelElementMappingTargetSetInvalidated is raised with the element's driver ID,
        /// so listeners can rebuild the mapping targets for that driver. Both case groups raise
        /// that same event. Additions of other element types, such as catalogs or schemas, do not
        /// raise it.
        /// </summary>
        private void MetaData_ContainedElementAdded(object sender, SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaDataElementAdded, sender, e);
            switch (e.TypeOfContainedElement) {
                case SD.EldeRia.Pro.Core.ContainedElementType.Table:
                case SD.EldeRia.Pro.Core.ContainedElementType.View:
                case SD.EldeRia.Pro.Core.ContainedElementType.TableValuedFunction:
                case SD.EldeRia.Pro.Core.ContainedElementType.Sequence: {
                    SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<string>>(this.GroupableModelElementMappingTargetSetInvalidated, this, new SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<System.String>(e.DriverID));
                } break;
                case SD.EldeRia.Pro.Core.ContainedElementType.ValueType: {
                    SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<string>>(this.GroupableModelElementMappingTargetSetInvalidated, this, new SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<System.String>(e.DriverID));
                } break;
                default: break;
            }
        }

        /// <summary>
        /// MetaDataElementRemoved is raised first for every element type. Removing a catalog,
        /// schema, table, view or value type then raises
        /// GroupableModelElementMappingTargetSetInvalidated for the element's driver ID. This set
        /// differs from the added handler: catalog and schema removals trigger the invalidation,
        /// while table-valued function and sequence removals do not.
        /// </summary>
        private void MetaData_ContainedElementRemoved(object sender, SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs>(this.MetaDataElementRemoved, sender, e);
            switch (e.TypeOfContainedElement) {
                case SD.EldeRia.Pro.Core.ContainedElementType.Catalog:
                case SD.EldeRia.Pro.Core.ContainedElementType.Schema:
                case SD.EldeRia.Pro.Core.ContainedElementType.Table:
                case SD.EldeRia.Pro.Core.ContainedElementType.View: {
                    SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<string>>(this.GroupableModelElementMappingTargetSetInvalidated, this, new SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<System.String>(e.DriverID));
                } break;
                case SD.EldeRia.Pro.Core.ContainedElementType.ValueType: {
                    SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<string>>(this.GroupableModelElementMappingTargetSetInvalidated, this, new SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs<System.String>(e.DriverID));
                } break;
                default: break;
            }
        }

        /// <summary>
        /// The context-sensitive state is set after the event is forwarded. Handlers of
        /// MetaDataChanged therefore run before the actions manager is told that the metadata
        /// changed.
        /// </summary>
        private void MetaData_MetaDataChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.MetaDataChangeType, SD.EldeRia.Pro.ApplicationCore.MetaData.DatabaseMetaData> e) {
            this._controlledProject.IsChanged = true;
            SD.Tools.BCLExtensions.SystemRelated.EventExtensionMethods.RaiseEvent<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<SD.EldeRia.Pro.ApplicationCore.MetaDataChangeType, SD.EldeRia.Pro.ApplicationCore.MetaData.DatabaseMetaData>>(this.MetaDataChanged, sender, e);

            ContextSensitiveActions.AvailableActionsManagerSingleton.GetInstance().SetCurrentContextSensitiveState(ContextSensitiveState.MetaDataChanged, true);
        }
    }
}
