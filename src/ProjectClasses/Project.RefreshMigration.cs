namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml.Serialization;
    using SD.Tools.Algorithmia.GeneralDataStructures;
    using SD.Tools.Algorithmia.Graphs;
    using ApplicationCore.Configuration;
    using ApplicationCore.EntityModel;
    using ApplicationCore.GeneralDataStructures;
    using ApplicationCore.Licensing;
    using ApplicationCore.MessageReporting;
    using ApplicationCore.Validation;
    using SD.Tools.BCLExtensions;
    using SD.Tools.BCLExtensions.CollectionsRelated;
    using SD.Tools.BCLExtensions.SystemRelated;
    using Core;
    using DBDriverCore;
    using Interfaces;

    /// <summary>
    ///     Top-level project class. The users gets the instance through the Core singleton object.
    /// </summary>
    public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
    {
        #region Class Member Methods

        /// <summary>
        /// Migrates the relationships and unique constraints based on the passed in <paramref name="populatedCatalogs"/>
        /// </summary>
        /// <param name="driverID">The driver ID the passed in catalogs belong to.</param>
        /// <param name="preferences">The preferences to use in this action</param>
        /// <param name="populatedCatalogs">The populated catalogs to use.</param>
        /// <param name="beforeRefreshRelationshipsToMetaDataElements">The before refresh relationships to meta data elements.</param>
        /// <param name="parentLogNode">The parent log node to log the actions performed to.</param>
        internal void MigrateRelationshipsAndUniqueConstraints(string driverID, UserConfiguration preferences,
                                                              IEnumerable<DBCatalog> populatedCatalogs,
                                                              Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>>
                                                                  beforeRefreshRelationshipsToMetaDataElements, LogNode parentLogNode)
        {
            LogNode relationshipMigrationLogNode = new LogNode("Migration of relationships and unique constraints", LogNodeType.Project);
            parentLogNode.Nodes.Add("RelationshipsUcRefresh", relationshipMigrationLogNode);

            // make a copy as we want to remove relationships and uc's reversed engineered already, as users could (and probably will) extract uc's
            // out of values into their own entities, thus preventing the driver bug warning later.
            // we collect the following data:
            // - currently available entities relationships to meta data
            // - currently available entities unique constraints to meta data
            // - currently available entity super type to meta data
            Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>> availableEntityRelationshipsAndUCsToMetaData =
                RetrieveNormalRelationshipEdgesToMetaDataElementsPairs(driverID);
            Dictionary<UniqueConstraint, DBUniqueConstraint> availableEntityUCToMetaData = RetrieveUniqueConstraintsToMetaDataElementPairs(driverID, true);
            Dictionary<InheritanceEdge, DBForeignKeyConstraint> availableEntityInheritanceEdgeToMetaData =
                RetrieveInheritanceEdgesToMetaDataElementPairs(driverID);

            var followForeignKeys = ApplicationUtils.DetermineRealValue(preferences.RelationshipsFollowDBForeignKeyConstraints, Properties.RelationshipsFollowDBForeignKeyConstraints);
            var followUniqueConstraints = ApplicationUtils.DetermineRealValue(preferences.UniqueConstraintsFollowDBUniqueConstraints, Properties.UniqueConstraintsFollowDBUniqueConstraints);
            var ucsToIgnore = new HashSet<DBUniqueConstraint>();

            // get the properties for each target they are mapped on.
            var mappingsPerTargetElement = GetAllMappedEntitiesPerTarget(driverID);

            // first check if there's any unpaired inheritance edge left which depends on target items if using TPE. 
            if (Properties.TargetPerEntityEdgesRequireBackingFkConstraint)
            {
                foreach (var unpairedInheritanceEdge in availableEntityInheritanceEdgeToMetaData.Where(kvp => kvp.Value == null).Select(kvp => kvp.Key))
                {
                    if (CheckIfRelationshipReliesOnTargetElements(unpairedInheritanceEdge, driverID))
                    {
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                               new LogNode($"The entity '{unpairedInheritanceEdge.StartVertex.FullName}' is no longer a sub-type of entity '{unpairedInheritanceEdge.EndVertex.FullName}' as the essential foreign key constraint between their targets wasn't found in the refreshed relational model data.",
                                                                           LogNodeType.ChangeDescription));
                        SetSuperTypeForEntity(unpairedInheritanceEdge.StartVertex, null, InheritanceHierarchyType.TargetPerEntity);
                    }
                }
            }
            if (followForeignKeys)
            {
                // first check all relationships and see if some don't have any 
                // underlying within the refreshed metadata (in that case there'll be a null value), and if so if that relationship reliess on meta-data elements
                // if so, remove the relationship.
                // We need this check as we'll create new relationship based on fk constraints and the fk constraints have to be available to do so.
                foreach (var unpairedRelationship in availableEntityRelationshipsAndUCsToMetaData.Where(kvp => kvp.Value == null).ToList().Select(kvp => kvp.Key))
                {
                    if (CheckIfRelationshipReliesOnTargetElements(unpairedRelationship, driverID))
                    {
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                               new LogNode($"The relationship '{unpairedRelationship.FullDescription}' has been removed because its underlying foreign key constraint wasn't found in the refreshed relational model data.",
                                                                           LogNodeType.ChangeDescription));
                        RemoveRelationship(unpairedRelationship);
                        availableEntityRelationshipsAndUCsToMetaData.Remove(unpairedRelationship);
                    }
                }

                // migrate rule information and relationship type.
                var driverInstance = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false);
                bool supportsUpdateCascade = driverInstance.RdbmsFunctionalityAspects.Any(a => (a == RdbmsFunctionalityAspect.SupportsCascadeUpdates));
                bool supportsDeleteCascade = driverInstance.RdbmsFunctionalityAspects.Any(a => (a == RdbmsFunctionalityAspect.SupportsCascadeDeletes));
                foreach (var availableFkRelationship in availableEntityRelationshipsAndUCsToMetaData)
                {
                    // check rules and relationship type, entity field to entity field relationships only.
                    if (availableFkRelationship.Key.ModelOnly)
                    {
                        continue;
                    }
                    var relationshipAndUcBeforeRefresh = beforeRefreshRelationshipsToMetaDataElements.GetValue(availableFkRelationship.Key);
                    if(relationshipAndUcBeforeRefresh == null)
                    {
                        // relationship was just added. Don't check the rules, they're from the fk constraint
                        continue;
                    }
                    if(availableFkRelationship.Value == null)
                    {
                        // relationship was pure model driven, no need to update the rules, those were supplied by the user.
                        continue;
                    }
                    if (supportsUpdateCascade && (availableFkRelationship.Key.UpdateRuleAction != availableFkRelationship.Value.Value1.UpdateRuleAction))
                    {
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(), new LogNode($"The update rule of the relationship '{availableFkRelationship.Key.FullDescription}' has been changed from '{availableFkRelationship.Key.UpdateRuleAction}' to '{availableFkRelationship.Value.Value1.UpdateRuleAction}'.", LogNodeType.ChangeDescription));
                        availableFkRelationship.Key.UpdateRuleAction = availableFkRelationship.Value.Value1.UpdateRuleAction;
                    }
                    if (supportsDeleteCascade && (availableFkRelationship.Key.DeleteRuleAction != availableFkRelationship.Value.Value1.DeleteRuleAction))
                    {
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(), new LogNode($"The delete rule of the relationship '{availableFkRelationship.Key.FullDescription}' has been changed from '{availableFkRelationship.Key.DeleteRuleAction}' to '{availableFkRelationship.Value.Value1.DeleteRuleAction}'.", LogNodeType.ChangeDescription));
                        availableFkRelationship.Key.DeleteRuleAction = availableFkRelationship.Value.Value1.DeleteRuleAction;
                    }
                    if((relationshipAndUcBeforeRefresh.Value2 == null) != (availableFkRelationship.Value.Value2 == null))
                    {
                        // a uc was added or removed. 
                        EntityRelationshipType updatedRelationshipType;
                        switch(availableFkRelationship.Key.RelationshipType)
                        {
                            case EntityRelationshipType.ManyToOne:
                            case EntityRelationshipType.OneToMany:
                                updatedRelationshipType = EntityRelationshipType.OneToOne;
                                break;
                            case EntityRelationshipType.OneToOne:
                                updatedRelationshipType = availableFkRelationship.Key.StartEntityIsPkSide ? EntityRelationshipType.OneToMany : EntityRelationshipType.ManyToOne;
                                break;
                            default:
                                continue;
                        }
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(), new LogNode($"The type of the relationship '{availableFkRelationship.Key.FullDescription}' has been changed from '{availableFkRelationship.Key.RelationshipType}' to '{updatedRelationshipType}'.", LogNodeType.ChangeDescription));
                        availableFkRelationship.Key.RelationshipType = updatedRelationshipType;
                    }
                }

                var allExistingFksTargetedByModelRelationships = GetAllForeignKeyConstraintsTargetedByModelRelationships(availableEntityRelationshipsAndUCsToMetaData, availableEntityInheritanceEdgeToMetaData);
                var newlyCreatedRelationships = ReverseEngineerNormalRelationships(new HashSet<DBCatalog>(populatedCatalogs), new HashSet<EntityDefinition>(GetAllEntities()), mappingsPerTargetElement, driverID, allExistingFksTargetedByModelRelationships, out ucsToIgnore, out var entitiesToDependingRelationship);

                foreach (var newRelationship in newlyCreatedRelationships)
                {
                    this.AddRelationship(newRelationship);
                    relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                           new LogNode(
                                                               $"New relationship '{newRelationship.FullDescription}' added between '{newRelationship.StartVertex.FullName}' and '{newRelationship.EndVertex.FullName}'.", LogNodeType.ChangeDescription));
                }

                var newlyCreatedIndirectRelationships = ReverseEngineerIndirectRelationships(newlyCreatedRelationships, entitiesToDependingRelationship);
                foreach (var newRelationship in newlyCreatedIndirectRelationships)
                {
                    this.AddRelationship(newRelationship);
                    relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                           new LogNode(
                                                               $"New relationship '{newRelationship.FullDescription}' added between '{newRelationship.StartVertex.FullName}' and '{newRelationship.EndVertex.FullName}'.", LogNodeType.ChangeDescription));
                }
            }
            // first collect all uc's used for relationships. These have to be ignored. 
            foreach (var fkRelationship in availableEntityRelationshipsAndUCsToMetaData.Where(kvp=>(kvp.Value!=null) && (kvp.Value.Value2 != null)).Select(kvp=>kvp.Value.Value2))
            {
                ucsToIgnore.Add(fkRelationship);
            }
            if (followUniqueConstraints)
            {
                // first find all entity unique constraints which are no longer available and also can't be reverse engineered anymore, remove the unique constraint.
                var unpairedEntityUniqueConstraints = availableEntityUCToMetaData.Where(kvp => ((kvp.Value == null) ||
                                                                                               ucsToIgnore.Any(uc => uc == kvp.Value)))
                                                                                 .Select(kvp => kvp.Key);
                foreach (var unpairedEntityUC in unpairedEntityUniqueConstraints)
                {
                    if (unpairedEntityUC.Count <= 0)
                    {
                        continue;
                    }
                    var containingElement = unpairedEntityUC[0].ContainingElement;
                    var ucForProcessing = unpairedEntityUC;
                    var containingElementAsValueType = containingElement as ValueTypeDefinition;
                    if (containingElementAsValueType == null)
                    {
                        ((EntityDefinition)containingElement).UniqueConstraints.Remove(unpairedEntityUC);
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                               new LogNode(
                                                                   $"The unique constraint '{unpairedEntityUC.Name}' has been removed from entity '{containingElement.FullName}' because its underling unique constraint couldn't be found in the refreshed relational model data or it's now a unique constraint for a 1:1 relationship.",
                                                                   LogNodeType.ChangeDescription));
                    }
                    else
                    {
                        relationshipMigrationLogNode.Nodes.Add(Guid.NewGuid(),
                                                               new LogNode(
                                                                   $"For the unique constraint '{unpairedEntityUC.Name}' contained in value-type '{containingElement.FullName}', the underling unique constraint couldn't be found in the refreshed relational model data or it's now a unique constraint for a 1:1 relationship and should be removed. See Error List pane for more information about how to correct this manually.",
                                                                   LogNodeType.ErrorDescription));   // use an error node to get the node shown by default
                        // generate a warning message with correction to manually correct this.
                        MessageManager messageManager = MessageManagerSingleton.GetInstance();
                        WarningMessage warningMessage = new WarningMessage(MessageSourceConstants.MetaDataRefresh,
                                                                           "DZ0012",
                                                                           true,
                                                                           "The unique constraint '{0}', contained in value-type '{1}' doesn't have an underlying unique constraint in the refreshed relational model data or it's now a unique constraint for a 1:1 relationship and should be removed, however this has to be done manually because value-types can't be altered during a refresh.",
                                                                           unpairedEntityUC.Name, containingElementAsValueType.FullName);
                        var correctableMessage = warningMessage.AddCorrection("Open containing element '{0}' in its editor and manually correct the errors.".AsFormatted(containingElementAsValueType.FullName), 1,
                                                     () =>
                                                     {
                                                         MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(containingElementAsValueType.CreateSourceLocationDataObject());
                                                     });
                        messageManager.DispatchMessage(correctableMessage.AddCorrection("Remove unique constraint '{0}' from value type '{1}'".AsFormatted(unpairedEntityUC.Name, containingElementAsValueType.FullName), 2,
                                                                                    () => containingElementAsValueType.UniqueConstraints.Remove(ucForProcessing)));
                    }
                }
                // since a uc is available in the current refreshed set for all the others, add those to the set of unique constraints a new relationship should ignore
                foreach (var availableUc in availableEntityUCToMetaData)
                {
                    ucsToIgnore.Add(availableUc.Value);
                }
                this.ReverseEngineerUniqueConstraints(mappingsPerTargetElement, ucsToIgnore, driverID);
            }
        }

        
        /// <summary>
        /// Performs the field index resets for all field indexes known to EldeRia Pro
        /// </summary>
        /// <param name="driverId">The driver id the refresh used.</param>
        /// <param name="parentLogNode">The parent log node to log the actions performed to.</param>
        internal void PerformFieldIndexResets(string driverId, LogNode parentLogNode)
        {
            if (!Properties.ResetFieldOrderBasedOnTargetOrderAtRefresh)
            {
                return;
            }
            MappingData.PerformFieldIndexResets(driverId, parentLogNode);
        }

        #endregion
    }
}
