// ReSharper disable ConvertPropertyToExpressionBody
using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
    /// <summary>
    /// Class for holding the project data which The Designer treats as the meta-data about what to generate. This is what is saved on disk.
    /// </summary>
    public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
    {
        /// <summary>
        /// Creates a connection string key name which is in use by the application to support the given driver id inside the designer. This means the constant provided in its DatabaseDriverConfiguration
        /// instance is retrieved and passed into this method as driverID parameter.
        /// </summary>
        /// <param name="driverID">The driver ID for which to create the connection string key.</param>
        /// <returns>
        /// The connection string key name representing the driver ID. If none is used, the driverID parameter is returned as connection string key name
        /// </returns>
        public string CreateConnectionStringKeyNameForDatabase(string driverID)
        {
            DatabaseDriverConfiguration configuration = Configuration.CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
            if(configuration == null)
            {
                return driverID;
            }

            string pattern = "ConnectionString.{$ProviderName}";
            if(Properties.ConnectionStringKeyNamePattern.Trim().Length > 0)
            {
                pattern = Properties.ConnectionStringKeyNamePattern; ;
            }
            return pattern.Replace("{$ProviderName}", configuration.ShortName);
        }


        /// <summary>
        /// Gets the number of catalogs in meta data for a specific database.
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        /// <returns></returns>
        public int GetNumberOfCatalogsInMetaDataForDatabase(string driverID)
        {
            return MetaData.GetNumberOfCatalogsInMetaDataForDatabase(driverID);
        }


        /// <summary>
        /// Gets all renamed elements from meta data.
        /// </summary>
        /// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="catalogFilter">The catalog filter.</param>
        /// <param name="schemaFilter">The schema filter.</param>
        /// <returns></returns>
        public HashSet<IDBRenameableElement> GetAllRenamedElementsFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
        {
            return MetaData.GetAllRenamedElements(typeOfElementsToRetrieve, driverID, catalogFilter, schemaFilter);
        }


        /// <summary>
        /// Gets all changed elements from meta data.
        /// </summary>
        /// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="catalogFilter">The catalog filter.</param>
        /// <param name="schemaFilter">The schema filter.</param>
        /// <returns></returns>
        public HashSet<DBElementBase> GetAllChangedElementsFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
        {
            return MetaData.GetAllChangedElements(typeOfElementsToRetrieve, driverID, catalogFilter, schemaFilter);
        }


        /// <summary>
        /// Gets all new elements from meta data.
        /// </summary>
        /// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="catalogFilter">The catalog filter.</param>
        /// <param name="schemaFilter">The schema filter.</param>
        /// <returns></returns>
        public HashSet<DBElementBase> GetAllNewElementsFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
        {
            return MetaData.GetAllNewElements(typeOfElementsToRetrieve, driverID, catalogFilter, schemaFilter);
        }


        /// <summary>
        /// Gets all populated catalogs.
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>hashset with catalogs</returns>
        public HashSet<DBCatalog> GetAllPopulatedCatalogsFromMetaData(string driverID)
        {
            return MetaData.GetAllPopulatedCatalogs(driverID);
        }


        /// <summary>
        /// Gets all the elements which are marked for deletion by user
        /// </summary>
        /// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="catalogFilter">The catalog filter.</param>
        /// <param name="schemaFilter">The schema filter.</param>
        /// <returns></returns>
        public HashSet<DBElementBase> GetAllElementsMarkedForDeletionFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
        {
            return MetaData.GetAllElementsMarkedForDeletion(typeOfElementsToRetrieve, driverID, catalogFilter, schemaFilter);
        }


        /// <summary>
        /// Gets all the constraint elements which have to be removed right before a new set will be created based on changed and new elements. This is especially
        /// the case for unique constraints which are created by the diff-queries
        /// </summary>
        /// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
        /// <param name="driverID">The driver ID.</param>
        /// <param name="catalogFilter">The catalog filter.</param>
        /// <param name="schemaFilter">The schema filter.</param>
        /// <returns></returns>
        public HashSet<DBElementBase> GetAllConstraintsToDropForUpdateFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
        {
            return MetaData.GetAllConstraintsToDropForUpdateFromMetaData(typeOfElementsToRetrieve, driverID, catalogFilter, schemaFilter);
        }


        /// <summary>
        /// Checks if any of the DDL export actions is required at all. If no elements are changed, removed or renamed and all elements are new, no DDL export actions need to be done since the project
        /// is going to create all elements new
        /// </summary>
        /// <param name="driverID"></param>
        /// <returns>True if DDL export is required, otherwise false</returns>
        public bool CheckIfDDLSQLExportActionIsRequired(string driverID)
        {
            return MetaData.CheckIfDDLSQLExportActionIsRequired(driverID);
        }

        
        /// <summary>
        /// Checks if all elements are new for a specific driver
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        /// <returns>True if all elements are elements in the meta data for the driver are new, otherwise false</returns>
        public bool CheckIfAllMetaDataIsNew(string driverID)
        {
            return MetaData.CheckIfAllMetaDataIsNew(driverID);
        }


        /// <summary>
        /// Performs the post ddl sql export actions which are: delete elements which are marked for deletion and mark all changed, new and renamed elements as 'processed'. This methods also
        /// sets the IsChanged flag if the meta data has changed and therefore the project.
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        public void PerformPostDDLSQLExportActions(string driverID)
        {
            if (MetaData.PerformPostDDLSQLExportActions(driverID))
            {
                IsChanged = true;
                return;
            }
            // if meta data has not changed, we're on our original state, so set the state back to the original state for submenu actions provider which visualizes
            // when to add actions.
            ContextSensitiveActions.AvailableActionsManagerSingleton.GetInstance().LeaveCurrentContextSensitiveState(ContextSensitiveState.MetaDataChanged);
        }


        /// <summary>
        /// Determines whether the specified entity is the root of a hierarchy.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        /// 	<c>true</c> if the specified entity is hierarchy root; otherwise, <c>false</c>.
        /// </returns>
        public bool IsHierarchyRoot(EntityModel.EntityDefinition entity)
        {
            return InheritanceHierarchies.IsHierarchyRoot(entity);
        }


        /// <summary>
        /// Determines whether the specified entity is a sub type.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        /// 	<c>true</c> if the specified entity is a sub type; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSubType(EntityModel.EntityDefinition entity)
        {
            return InheritanceHierarchies.IsSubType(entity);
        }


        /// <summary>
        /// Determines whether the specified entity is in an inheritance hierarchy.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        /// 	<c>true</c> if the specified entity is in inheritance hierarchy; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInInheritanceHierarchy(EntityModel.EntityDefinition entity)
        {
            return InheritanceHierarchies.IsInInheritanceHierarchy(entity);
        }


        /// <summary>
        /// Gets the supertype for entity. If none is found, null is returned.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>supertype or null</returns>
        public EntityModel.EntityDefinition GetSupertypeForEntity(EntityModel.EntityDefinition entity)
        {
            ArgumentVerifier.CantBeNull(entity, "entity");
            return InheritanceHierarchies.GetSupertypeForEntity(entity);
        }


        /// <summary>
        /// Gets all the direct subtypes for entity. 
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>enumerable list of direct subtypes which can be empty</returns>
        public IEnumerable<EntityModel.EntityDefinition> GetSubtypesForEntity(EntityModel.EntityDefinition entity)
        {
            ArgumentVerifier.CantBeNull(entity, "entity");
            return InheritanceHierarchies.GetDirectSubtypesForEntity(entity);
        }


        /// <summary>
        /// Gets all the subtypes for entity, recursively. 
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>enumerable list of all subtypes of a super type which can be empty</returns>
        public IEnumerable<EntityModel.EntityDefinition> GetAllSubtypesForEntity(EntityModel.EntityDefinition entity)
        {
            ArgumentVerifier.CantBeNull(entity, "entity");
            return InheritanceHierarchies.GetAllSubtypesForEntity(entity);
        }


        /// <summary>
        /// Gets all the direct subtypes for entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>enumerable list of direct subtypes which can be empty</returns>
        public IEnumerable<EntityModel.EntityDefinition> GetAllDirectSubtypesForEntity(EntityModel.EntityDefinition entity)
        {
            ArgumentVerifier.CantBeNull(entity, "entity");
            return InheritanceHierarchies.GetDirectSubtypesForEntity(entity);
        }


        /// <summary>
        /// Gets all the group names which are defined in the project's model view. The names are sorted in the construct's display sorting order
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetAllGroupNames()
        {
            // union all group names to avoid the need to define the same group in all model kinds
            return (from e in GetAllEntitiesByGroupName()
                    select e.Key).Union
                (from v in GetAllValueTypesByGroupName()
                 select v.Key).Union
                (from t in GetAllTypedListsByGroupName()
                 select t.Key).Union
                (from t in GetAllTypedViewsByGroupName()
                 select t.Key).Union
                (from s in GetAllSPCallsByGroupName()
                 select s.Key).Union
                (from c in GetAllTvfCallsByGroupName()
                 select c.Key).Distinct().OrderBy(s => s);
        }


        /// <summary>
        /// Gets all entities on path to hierarchy root. If the entity given is the hierarchy root of not a subtype, an empty list is returned, otherwise a list of entities with
        /// all supertypes is returned. Use this function to fetch a super-filtered list of entities which sit on a path in a hierarchy to the root entity to inherit one or
        /// more attributes from.
        /// </summary>
        /// <param name="subType">The sub type.</param>
        /// <returns></returns>
        public List<EntityModel.EntityDefinition> GetAllEntitiesOnPathToHierarchyRoot(EntityModel.EntityDefinition subType)
        {
            ArgumentVerifier.CantBeNull(subType, "subType");
            return InheritanceHierarchies.GetAllEntitiesOnPathToHierarchyRoot(subType);
        }


        /// <summary>
        /// Gets all super types for entities.
        /// </summary>
        /// <param name="subTypes">The sub types.</param>
        /// <returns>enumerable list of entities</returns>
        public List<EntityModel.EntityDefinition> GetAllSuperTypesForEntities(IEnumerable<EntityModel.EntityDefinition> subTypes)
        {
            return subTypes.Where(e => e.InheritanceType != InheritanceHierarchyType.None)
                .SelectMany(e => GetAllEntitiesOnPathToHierarchyRoot(e), (e, s) => s).Distinct().ToList();
        }


        /// <summary>
        /// Retrieves all super type candidates for the given sub type. This list includes all entities except the
        /// entities which can't be set as the sub type because of circular inheritance constraints
        /// </summary>
        /// <param name="subType">The sub type.</param>
        /// <returns></returns>
        public IEnumerable<EntityModel.EntityDefinition> GetAllSupertypeCandidates(EntityModel.EntityDefinition subType)
        {
            // approach: get all entities and remove entities which would cause circular inheritance
            SD.Tools.Algorithmia.Graphs.DirectedGraph<EntityModel.EntityDefinition, EntityModel.InheritanceEdge> closure = InheritanceHierarchies.TransitiveClosure();
            return this.EntityModel.Vertices.Where(e => (e != subType) && !closure.ContainsEdge(e, subType));
        }


        /// <summary>
        /// Retrieves all super type candidates for the given sub types. This list includes all entities except the
        /// entities which can't be set as the sub type because of circular inheritance constraints
        /// </summary>
        /// <param name="subTypes"></param>
        /// <returns></returns>
        public IEnumerable<EntityModel.EntityDefinition> GetAllSupertypeCandidates(IEnumerable<EntityModel.EntityDefinition> subTypes)
        {
            // approach: get all entities and remove entities which would cause circular inheritance
            SD.Tools.Algorithmia.Graphs.DirectedGraph<EntityModel.EntityDefinition, EntityModel.InheritanceEdge> closure = InheritanceHierarchies.TransitiveClosure();
            return this.EntityModel.Vertices.Except(subTypes).Where(e => !subTypes.Any(st => closure.ContainsEdge(e, st)));
        }


        /// <summary>
        /// Validates the name of a new element as well as the group name for a new element and returns whether it passes validation based on 
        /// validators in the underlying project object.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="errorText">If validation results to false, this param contains the error</param>
        /// <param name="correctName">If validation doesn't result to false, or if validation has violations which are correctable, this param contains the corrected name.</param>
        /// <returns>True if the name is valid, otherwise false</returns>
        public bool ValidateNewElementName(string newName, string groupName, out string errorText, out string correctName)
        {
            return ValidateNewElementName(newName, groupName, false, out errorText, out correctName);
        }


        /// <summary>
        /// Validates the name of a new element as well as the group name for a new element and returns whether it passes validation based on 
        /// validators in the underlying project object.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="nameOnly">if set to <c>true</c> nameOnly validation is performed.</param>
        /// <param name="errorText">If validation results to false, this param contains the error</param>
        /// <param name="correctName">If validation doesn't result to false, or if validation has violations which are correctable, this param contains the corrected name.</param>
        /// <returns>True if the name is valid, otherwise false</returns>
        public bool ValidateNewElementName(string newName, string groupName, bool nameOnly, out string errorText, out string correctName)
        {
            errorText = string.Empty;
            bool toReturn = true;
            string unvalidatedNewName = newName.Trim();
            EntityModel.Validation.EntityModelNameValidator nameValidator = new EntityModel.Validation.EntityModelNameValidator(this);
            toReturn &= nameValidator.Validate(newName, false, out correctName);
            if(!toReturn)
            {
                errorText += "Name: " + nameValidator.ValidationError;
            }
            if(!nameOnly && (groupName.Length > 0))
            {
                string correctNameIgnored;
                bool groupNameIsValid = nameValidator.Validate(groupName, false, out correctNameIgnored);
                toReturn &= groupNameIsValid;
                if(!groupNameIsValid)
                {
                    errorText += "Group name: " + nameValidator.ValidationError;
                }
            }
            if(toReturn && !nameOnly)
            {
                string errorTextFromCheckName;
                toReturn &= !this.IsNameInUseInGroup(unvalidatedNewName, groupName, out errorTextFromCheckName);
                errorText += errorTextFromCheckName;
            }
            
            return toReturn;
        }


        /// <summary>
        /// Validates the name of a new modelview element and returns whether it passes validation based on 
        /// validators in the underlying project object.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="errorText">If validation results to false, this param contains the error</param>
        /// <param name="correctName">If validation doesn't result to false, or if validation has violations which are correctable, this param contains the corrected name.</param>
        /// <returns></returns>
        public bool ValidateNewModelViewName(string newName, out string errorText, out string correctName)
        {
            errorText = string.Empty;
            bool toReturn = true;
            newName.Trim();
            EntityModel.Validation.ModelViewNameValidator nameValidator = new EntityModel.Validation.ModelViewNameValidator(this, null);
            toReturn &= nameValidator.Validate(newName, false, out correctName);
            if(!toReturn)
            {
                errorText += "Name: " + nameValidator.ValidationError;
            }
            return toReturn;
        }


        /// <summary>
        /// Moves the given elements to a group in the EntityModel. If one or more exceptions occur during the move, a message box is shown
        /// with the error and the move is ended.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="newGroupName">New name of the group.</param>
        public static void MoveElementsToGroup(IEnumerable<IGroupableElement> elements, string newGroupName)
        {
            foreach(IGroupableElement element in elements)
            {
                try
                {
                    element.GroupName = newGroupName;
                }
                catch(Core.Exceptions.ValidationException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error occured during moving an element to a group", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    break;
                }
            }
        }


        /// <summary>
        /// Moves the fields to super sub type.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="fieldsToMove">The fields to move.</param>
        /// <param name="destination">The destination.</param>
        public void MoveFieldsToSuperSubType(EntityModel.EntityDefinition source, List<EntityModel.FieldElement> fieldsToMove, EntityModel.EntityDefinition destination)
        {
            if((source == null) || (destination == null) || (fieldsToMove == null) || (fieldsToMove.Count <= 0))
            {
                return;
            }
            // find the hierarchy view in which source resides, to check if destination is in it.
            EntityModel.InheritanceHierarchyView hierarchyView = InheritanceHierarchies.GetFullHierarchyOfEntity(source);
            if(!hierarchyView.Contains(destination))
            {
                // not in same hierarchy
                return;
            }

            foreach(EntityModel.FieldElement toMove in fieldsToMove)
            {
                source.RemoveFieldElement(toMove);
                destination.Fields.Add(toMove);
                toMove.SetNewContainingElement(destination);
            }
        }


        /// <summary>
        /// Checks if a name is already in use in the project. The check is case insensitive and will also check for group names in the same way.
        /// </summary>
        /// <param name="nameToCheck">The name to check.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="errorText">The error text, if any. Empty otherwise.</param>
        /// <returns></returns>
        public bool IsNameInUseInGroup(string nameToCheck, string groupName, out string errorText)
        {
            string nameToCheckLowerCase = nameToCheck.ToLowerInvariant();
            string groupNameToCheckLowerCase = groupName.ToLowerInvariant();
            errorText = string.Empty;
            bool toReturn = EntityModel.Vertices.Any(e => (e.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (e.Name.ToLowerInvariant() == nameToCheckLowerCase));
            toReturn |= ValueTypes.Any(v => (v.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (v.Name.ToLowerInvariant() == nameToCheckLowerCase));
            toReturn |= TypedLists.Any(tl => (tl.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (tl.Name.ToLowerInvariant() == nameToCheckLowerCase));
            toReturn |= TypedViews.Any(tv => (tv.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (tv.Name.ToLowerInvariant() == nameToCheckLowerCase));
            toReturn |= SPCalls.Any(sp => (sp.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (sp.Name.ToLowerInvariant() == nameToCheckLowerCase));
            toReturn |= TvfCalls.Any(tvf => (tvf.GroupName.ToLowerInvariant() == groupNameToCheckLowerCase) && (tvf.Name.ToLowerInvariant() == nameToCheckLowerCase));
            if(toReturn)
            {
                errorText = string.Format("The name '{0}' is already in use in group '{1}' (case insensitive check).", nameToCheck, groupName);
            }
            return toReturn;
        }


        /// <summary>
        /// Validates the project and other elements and optionally adjusts the meta data. During this process a set of messages is produced
        /// which is send to the output pane. 
        /// </summary>
        /// <param name="validationOnly">if set to <c>true</c>, only validation is performed, no meta data adjusting.</param>
        /// <returns>true if validation succeeded, false otherwise.</returns>
        public bool ValidateAndOptionallyAdjustMetaData(bool validationOnly)
        {
            MessageReporting.MessageManagerSingleton.GetInstance().ClearCorrectableMessages();

            string validationOnlyText = (validationOnly ? string.Empty : " and relational model data adjustment");
            MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(
                new MessageReporting.NormalMessage(MessageSourceConstants.ProjectValidation, "Project '{0}' validation{1} started on {2} {3}", ProjectName, validationOnlyText, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
            bool toReturn = RunValidationAndMetaDataAdjustProcess(validationOnly);
            MessageReporting.MessageManagerSingleton.GetInstance().DispatchMessage(
                new MessageReporting.NormalMessage(MessageSourceConstants.ProjectValidation, "Project '{0}' validation{1} completed on {2} {3}. ", ProjectName, validationOnlyText, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
            return toReturn;
        }


        /// <summary>
        /// Adds a new ValueTypeDefinition to the project, based on the parameters given.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="valueTypeName">Name of the value type.</param>
        /// <returns>new VT instance</returns>
        public EntityModel.ValueTypeDefinition AddNewValueType(string groupName, string valueTypeName)
        {
            EntityModel.ValueTypeDefinition newValueType = new EntityModel.ValueTypeDefinition(groupName, valueTypeName);
            if(!_deserializing && !Extensibility.DesignerEventController.OnValueTypeBeforeAdd(newValueType))
            {
                return null;
            }
            newValueType.CreateValidators(this);
            newValueType.IsChanged = true;
            SD.Tools.Algorithmia.Commands.Command<EntityModel.ValueTypeDefinition>.DoNow(() => this.ValueTypes.Add(newValueType), null, string.Format("Add new ValueTypeDefinition '{0}.{1}'", groupName, valueTypeName));

            Extensibility.DesignerEventController.OnValueTypeAfterAdd(newValueType);
			return newValueType;
        }


        /// <summary>
        /// Adds a new TypedListDefinition to the project, based on the parameters given.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="typedListName">Name of the typed list.</param>
        /// <returns>new TL definition instance</returns>
        public EntityModel.TypedLists.TypedListDefinition AddNewTypedList(string groupName, string typedListName)
        {
            EntityModel.TypedLists.TypedListDefinition newTypedList = new EntityModel.TypedLists.TypedListDefinition(typedListName, groupName, this);
            if(!_deserializing && !Extensibility.DesignerEventController.OnTypedListBeforeAdd(newTypedList))
            {
                return null;
            }
            newTypedList.CreateValidators(this);
            newTypedList.IsChanged = true;
            SD.Tools.Algorithmia.Commands.Command<EntityModel.TypedLists.TypedListDefinition>.DoNow(() => this.TypedLists.Add(newTypedList), null, string.Format("Add new TypedListDefinition '{0}.{1}'", groupName, typedListName));

            Extensibility.DesignerEventController.OnTypedListAfterAdd(newTypedList);
			return newTypedList;
        }


        /// <summary>
        /// Adds a typed list to this project. Used by macros.
        /// </summary>
        /// <param name="toAdd">The TL to add.</param>
        public void AddTypedList(EntityModel.TypedLists.TypedListDefinition toAdd)
        {
            ArgumentVerifier.CantBeNull(toAdd, "toAdd");
            if(!_deserializing && !Extensibility.DesignerEventController.OnTypedListBeforeAdd(toAdd))
            {
                return;
            }
            toAdd.IsChanged = true;
            this.TypedLists.Add(toAdd);
            Extensibility.DesignerEventController.OnTypedListAfterAdd(toAdd);
        }


		/// <summary>
		/// Adds a new EntityDefinition to the project, based on the parameters given. Will fire events when not deserializing.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="entityName">Name of the entity.</param>
		/// <returns></returns>
        public EntityModel.EntityDefinition AddNewEntity(string groupName, string entityName)
        {
            return AddNewEntity(new GeneralDataStructures.NewElementSpecifics() { GroupName = groupName, Name = entityName});
        }
        /// <summary>
        /// Adds a new entity definition to the project, based on the element specifics given.
        /// </summary>
        /// <param name="elementSpecifics">The element specifics.</param>
        /// <returns>new entity instance</returns>
        public EntityModel.EntityDefinition AddNewEntity(GeneralDataStructures.NewElementSpecifics elementSpecifics)
        {
            ArgumentVerifier.CantBeNull(elementSpecifics, "elementSpecifics");

            EntityModel.EntityDefinition newEntity = CreateNewEntityDefinition(elementSpecifics.GroupName, elementSpecifics.Name);
            if(newEntity == null)
            {
                return null;
            }
            SD.Tools.Algorithmia.Commands.Command<EntityModel.EntityDefinition>.DoNow(() =>
            {
                AddNewEntityToModel(newEntity);
                if(elementSpecifics.SuperType != null)
                {
                    SetSuperTypeForEntity(newEntity, elementSpecifics.SuperType, elementSpecifics.HierarchyType);
                    if(elementSpecifics.HierarchyType == InheritanceHierarchyType.TargetPerEntityHierarchy)
                    {
                        MapSubTypeTPEHAsSuperType(newEntity, elementSpecifics.SuperType);
                    }
                }
                ContextSensitiveActions.AvailableActionsManagerSingleton.GetInstance().SetCurrentContextSensitiveState(ContextSensitiveState.EntityCreated, true);
            }, null, "Add new entity");

            // Events are fired when not deserializing. If we are deserializing, user shouldn't be executing code during deserialize as this causes potential only.
            if(!_deserializing)
            {
                Extensibility.DesignerEventController.OnEntityAfterAdd(newEntity);
            }
            return newEntity;
        }


        /// <summary>
        /// Creates a new entity definition with new project specific information. 
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="entityName">Name of the entity.</param>
        /// <returns>new entity instance set up for use in the project but not yet added to it.</returns>
        public EntityModel.EntityDefinition CreateNewEntityDefinition(string groupName, string entityName)
        {
            EntityModel.EntityDefinition newEntity = new EntityModel.EntityDefinition(groupName, entityName, this.EntityModel);
            if(!_deserializing && !Extensibility.DesignerEventController.OnEntityBeforeAdd(newEntity))
            {
                return null;
            }
            newEntity.CreateValidators(this);
            newEntity.IsChanged = true;
            return newEntity;
        }


		/// <summary>
		/// Creates a new modelview
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public EntityModel.ModelViews.ModelView CreateNewModelView(string name)
		{
			EntityModel.ModelViews.ModelView toReturn = new EntityModel.ModelViews.ModelView(this, name);
			toReturn.CreateValidators(this);
			this.ModelViews.Add(toReturn);
			return toReturn;
		}
    }
}
