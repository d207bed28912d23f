using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using System.Reflection;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// Class which encapsulates mapping stores for different databases. Serializeable, custom implementation. 
	/// </summary>
	public class MappingDataStore : ISerializableToXml
	{
		#region Events

		/// <summary>
		/// Fired when a change occurs inside this stores. 
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<MappingDataChangeType, DatabaseMappingData>> MappingDataChanged;

		/// <summary>
		/// Fired when inside a <see cref="DatabaseMappingData"/> a <see cref="GroupableModelElementMapping"/> instance is added.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>> GroupableModelElementMappingAdded;

		/// <summary>
		/// Fired when inside a <see cref="DatabaseMappingData"/> a <see cref="GroupableModelElementMapping"/> is removed.
		/// </summary>
		public event EventHandler<ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping>> GroupableModelElementMappingRemoved;

		/// <summary>
		/// Fired when inside a <see cref="DatabaseMappingData"/> a <see cref="GroupableModelElementMapping"/> has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping>> GroupableModelElementMappingChanged;

		#endregion

		#region Class Member Declarations

		// contains DatabaseMappingData objects, mapping model elements for a particular database to target elements in that database.
		private readonly KeyedCommandifiedList<DatabaseMappingData, string> _mappingDataPerDriverID;
		private readonly Project _containingProject;

		#endregion


		/// <summary>
		/// CTor.
		/// </summary>
		public MappingDataStore(Project containingProject)
		{
			_mappingDataPerDriverID = new KeyedCommandifiedList<DatabaseMappingData, string>(dmd => dmd.DriverID, "DriverID");
			_mappingDataPerDriverID.ListChanged += _mappingDataPerDriverID_ListChanged;
			_mappingDataPerDriverID.ElementRemoved += _mappingDataPerDriverID_ElementRemoved;
			_containingProject = containingProject;
		}


		/// <summary>
		/// Serializes the object to the writer defined in the Serializer object passed in.
		/// </summary>
		/// <param name="serializer">Serializer object with the writer to write to and the project to serialize</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(_mappingDataPerDriverID.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("MappingStores");
				// sort the mapping store data by driver id.
				foreach(DatabaseMappingData dmd in _mappingDataPerDriverID.OrderBy(dmd => dmd.DriverID))
				{
					dmd.SerializeToWriter(serializer);
				}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the object using the reader object specified in the deserializer object passed in.
		/// </summary>
		/// <param name="reader">Xml reader to deserialize from</param>
		internal void DeserializeFromReader(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			// the value of the element should be empty
			using(XmlReader xmlSubSectionReader = reader.GetSubtreeReader())
			{
				while(xmlSubSectionReader.ReadNext())
				{
					DeserializeMappingStore(xmlSubSectionReader);
				}
			}
		}


		/// <summary>
		/// Gets all mapped targets for the database with the driver id specified
		/// </summary>
		/// <param name="driverID">driver id of the database to get the data for</param>
		/// <returns></returns>
		internal IEnumerable<IProjectElementMapTargetElement> GetAllMappedTargets(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new List<IProjectElementMapTargetElement>();
			}
			return targetData.GetAllMappedTargets();
		}


		/// <summary>
		/// Returns all orphaned targets for the driver Id specified and they're grouped by the target element type (table or sp)
		/// </summary>
		/// <param name="driverID">Driver ID to get the data for</param>
		/// <returns>grouping objects, with as key the target element type and the mapping target element as value</returns>
		internal IEnumerable<IGrouping<ProjectElementMapTargetElementType, IProjectElementMapTargetElement>> GetAllOrphanedTargetsGroupedByElement(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new List<IGrouping<ProjectElementMapTargetElementType, IProjectElementMapTargetElement>>();
			}
			return targetData.GetAllOrphanedTargetsGroupedByElement(_containingProject.MetaData.GetMetaDataForDriverID(driverID));
		}

		
		/// <summary>
		/// Gets the mapping data for the driver ID specified.
		/// </summary>
		/// <param name="driverID">Driver ID to search mapping data store object for.</param>
		/// <returns>the found DatabaseMappingData object or null if it wasn't found</returns>
		internal DatabaseMappingData GetMappingDataForDriverID(string driverID)
		{
			return _mappingDataPerDriverID.FindFirstByKey(driverID);
		}


		/// <summary>
		/// Returns all defined driver IDs in this store
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<string> GetAllDriverIDsWithMappingData()
		{
			return _mappingDataPerDriverID.Select(md => md.DriverID);
		}


		/// <summary>
		/// Gets all mapped entities per target for a given driver id
		/// </summary>
		/// <param name="driverID">id of the database which is to be used for the mappings</param>
		/// <returns>A map between a target table and a list of entity mappings</returns>
		internal MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> GetAllMappedEntitiesPerTarget(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition>();
			}
			return targetData.GetAllMappedEntitiesPerTarget();
		}


		/// <summary>
		/// Gets all mapped TypedViews per target for a given driver id
		/// </summary>
		/// <param name="driverID">id of the database which is to be used for the mappings</param>
		/// <returns>A map between a target table and a list of typed view mappings</returns>
		internal MultiValueDictionary<IProjectElementMapTargetElement, TypedViewDefinition> GetAllMappedTypedViewsPerTarget(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new MultiValueDictionary<IProjectElementMapTargetElement, TypedViewDefinition>();
			}
			return targetData.GetAllMappedTypedViewsPerTarget();
		}


		/// <summary>
		/// Gets all mapped SPCalls per target for a given driver id
		/// </summary>
		/// <param name="driverID">id of the database which is to be used for the mappings</param>
		/// <returns>A map between a target table and a list of sp call mappings</returns>
		internal MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition> GetAllMappedSPCallsPerTarget(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new MultiValueDictionary<IProjectElementMapTargetElement, SPCallDefinition>();
			}
			return targetData.GetAllMappedSPCallsPerTarget();
		}


		/// <summary>
		/// Gets all mapped TvfCalls per target for a given driver id
		/// </summary>
		/// <param name="driverID">id of the database which is to be used for the mappings</param>
		/// <returns>A map between a target table and a list of tvf call mappings</returns>
		internal MultiValueDictionary<IProjectElementMapTargetElement, TvfCallDefinition> GetAllMappedTvfCallsPerTarget(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new MultiValueDictionary<IProjectElementMapTargetElement, TvfCallDefinition>();
			}
			return targetData.GetAllMappedTvfCallsPerTarget();
		}


		/// <summary>
		/// Returns all the entities defined in the model and their mappings which are defined for the database with the driverID specified. If no
		/// mapping is linked for an entity, the mapping object returned will be null. The returned dictionary contains every entity of the model.
		/// </summary>
		/// <param name="driverID">The driver id of the database mapping to look into.</param>
		/// <returns>A dictionary which contains entities of the model and their mapping. As the model is searched for entity objects, every entity in the
		/// model has its entry in the dictionary enabling completeness checks. No new elements are created.</returns>
		public Dictionary<EntityDefinition, GroupableModelElementMapping> GetAllEntitiesWithTheirMappingsForDatabase(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData==null)
			{
				return new Dictionary<EntityDefinition,GroupableModelElementMapping>();
			}
			return targetData.GetAllEntitiesWithTheirMappings();
		}


		/// <summary>
		/// Returns all Typedviews defined in the model and their mappings which are defined for the database with the driverID specified. If no
		/// mapping is linked for a typedview, the mapping object returned will be null. The returned dictionary contains every typedview of the model.
		/// </summary>
		/// <param name="driverID">The driver id of the database mapping to look into.</param>
		/// <returns>A dictionary which contains typedviews of the model and their mapping. As the model is searched for typedview objects, every typedview in the
		/// model has its entry in the dictionary enabling completeness checks. No new elements are created.</returns>
		internal Dictionary<TypedViewDefinition, GroupableModelElementMapping> GetAllTypedViewsWithTheirMappingsForDatabase(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new Dictionary<TypedViewDefinition, GroupableModelElementMapping>();
			}
			return targetData.GetAllTypedViewsWithTheirMappings();
		}


		/// <summary>
		/// Returns all entities which are involved in split-off mappings for the database specified. The key is the entity which was split off from the value.
		/// </summary>
		/// <param name="driverID">Driver id of the database to get the split off entities for.</param>
		/// <returns>A map where the key is the entity which was split off from the value.</returns>
		internal MultiValueDictionary<EntityDefinition, EntityDefinition> GetAllSplitOffEntities(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new MultiValueDictionary<EntityDefinition, EntityDefinition>();
			}
			return targetData.GetAllSplitOffEntities(_containingProject);
		}


		/// <summary>
		/// Returns all SPCalls defined in the model and their mappings which are defined for the database with the driverID specified. If no
		/// mapping is linked for an SPCall, the mapping object returned will be null. The returned dictionary contains every SPCall of the model.
		/// </summary>
		/// <param name="driverID">The driver id of the database mapping to look into.</param>
		/// <returns>A dictionary which contains sp call of the model and their mapping. As the model is searched for sp call objects, every sp call in the
		/// model has its entry in the dictionary enabling completeness checks. No new elements are created.</returns>
		internal Dictionary<SPCallDefinition, GroupableModelElementMapping> GetAllSPCallsWithTheirMappingsForDatabase(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new Dictionary<SPCallDefinition, GroupableModelElementMapping>();
			}
			return targetData.GetAllSPCallsWithTheirMappings();
		}


		/// <summary>
		/// Returns all tvf calls defined in the model and their mappings which are defined for the database with the driverID specified. If no
		/// mapping is linked for an tvf call, the mapping object returned will be null. The returned dictionary contains every tvf call of the model.
		/// </summary>
		/// <param name="driverID">The driver id of the database mapping to look into.</param>
		/// <returns>A dictionary which contains tvf calls of the model and their mapping. As the model is searched for tvf call objects, every tvf call in the
		/// model has its entry in the dictionary enabling completeness checks. No new elements are created.</returns>
		internal Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>> GetAllTvfCallsWithTheirMappingsForDatabase(string driverID)
		{
			DatabaseMappingData targetData = GetMappingDataForDriverID(driverID);
			if(targetData == null)
			{
				return new Dictionary<TvfCallDefinition, Pair<GroupableModelElementMapping, GroupableModelElementMapping>>();
			}
			return targetData.GetAllTvfCallsWithTheirMappings();
		}


		/// <summary>
		/// Returns the mapping which is associated with the specified model element from the Databasemappingdata store with the driver id specified. If none is found, a new default mapping
		/// is created.
		/// </summary>
		/// <param name="elementToMap">Element to get a mapping for</param>
		/// <param name="driverID">Driver ID to specify which DatabaseMappingData store to use for the mapping</param>
		/// <param name="desiredIsAutoCreatedFlagValue">if this is true, only the the mapping with the same name AND autocreated state is returned. If false only the mapping with the element
		/// is returned which might be auto created or not. This is used to supply different mappings per autocreated state in one call.
		/// </param>
		/// <returns>
		/// initialized instance of the correct type for the concrete GroupableModelElementMapping derived class.
		/// </returns>
		internal GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement elementToMap, string driverID, bool desiredIsAutoCreatedFlagValue)
		{
			return GetOrCreateGroupableModelElementMapping(elementToMap, null, driverID, desiredIsAutoCreatedFlagValue);
		}


		/// <summary>
		/// Gets the mapping for a given element.
		/// </summary>
		/// <param name="element">element to get the mapping for</param>
		/// <param name="driverID">The driver id of the mapping to look in.</param>
		/// <returns></returns>
		internal GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID)
		{
			return GetGroupableModelElementMapping(element, driverID, false);
		}


		/// <summary>
		/// Gets the mapping for a given element.
		/// </summary>
		/// <param name="element">element to get the mapping for</param>
		/// <param name="driverID">The driver id of the mapping to look in.</param>
		/// <param name="desiredIsAutoCreatedFlagValue">if this is true, only the the mapping with the same name AND autocreated state is returned. If false only the mapping with the element
		/// is returned which might be auto created or not. This is used to supply different mappings per autocreated state in one call.</param>
		/// <returns></returns>
		internal GroupableModelElementMapping GetGroupableModelElementMapping(GroupableModelElement element, string driverID, bool desiredIsAutoCreatedFlagValue)
		{
			GroupableModelElementMapping toReturn = null;
			// look up and retrieve the mapping data object for the specified driver id. Then get the element's mapping
			DatabaseMappingData mappingData = GetMappingDataForDriverID(driverID);
			if(mappingData != null)
			{
				toReturn = mappingData.FindMappingByElement(element, desiredIsAutoCreatedFlagValue);
			}

			return toReturn;
		}


		/// <summary>
		/// Removes all mappings from this store for the model element specified. This function will first check all the conceptually affected mappings and will then call
		/// RemoveGroupableModelElementMapping for each one of them. This is done to support correct deletion of mappings for non-existing automappings for inherited entities in a tph hierarchy. A split-off hierarchy containing
		/// imports etc. are also handled correctly.
		/// </summary>
		/// <param name="toRemove">Element to remove the mapping for.</param>
		internal void RemoveGroupableModelElementMappings(GroupableModelElement toRemove)
		{
			// all driverids, remove all mappings for the given element
			RemoveGroupableModelElementMappings(toRemove, false);
		}


		/// <summary>
		/// Removes all mappings from this store for the model element specified. This function will first check all the conceptually affected mappings and will then call
		/// RemoveGroupableModelElementMapping for each one of them. This is done to support correct deletion of mappings for non-existing automappings for inherited entities in a tph hierarchy. A split-off hierarchy containing
		/// imports etc. are also handled correctly.
		/// </summary>
		/// <param name="toRemove">Element to remove the mapping for.</param>
		/// <param name="desiredIsAutoCreatedFlagValue">Specifies whether to remove the mapping with either the default creation setting or the autocreated setting. If set to false, both (so all!) mappings for that
		/// element are removed. As a side-note: An entity can't have the 'default' autocreated setting (false) more than once in a store, however for structured elements it can (FieldMapping, ParameterMapping),
		/// and then since both aren't autocreated it will remove both mappings. 
		/// </param>
		internal void RemoveGroupableModelElementMappings(GroupableModelElement toRemove, bool desiredIsAutoCreatedFlagValue)
		{
			// all driverids, remove all mappings for the given element
			foreach(DatabaseMappingData data in _mappingDataPerDriverID)
			{
				data.RemoveGroupableModelElementMapping(toRemove, desiredIsAutoCreatedFlagValue);
			}
		}


		/// <summary>
		/// Removes all mappings from this store for the model element specified at the model element which is the base of the mapping used as the model element which is the base of the mapping used as model element
		/// isn't actually part of the mapping if the mapping was conceptual (like a fieldmapping on a field in an inherited entity in a TargetPerHierarchy hierarchy). For this reason this method accepts the
		/// driver ID of the database the mapping is for which can then be removed by using the mapping's mapped element as key.
		/// </summary>
		/// <param name="element">Element which was removed</param>
		/// <param name="driverID">The driver id of the mapping to remove.</param>
		internal void RemoveGroupableModelElementMapping(GroupableModelElement element, string driverID)
		{
			Command<GroupableModelElement>.DoNow(() => RemoveGroupableModelElementMappingImpl(element, driverID), null, "Remove groupable model element mapping");
		}


		/// <summary>
		/// Sets the existing target for a given mapping. The target is an already existing target in the mapping
		/// data store. This method calls SetExistingTargetOnGroupableModelElementMapping with false on mapTPEHSubTypes.
		/// </summary>
		/// <param name="mapping">Mapping to set the target for</param>
		/// <param name="newTarget">target to use</param>
		internal void SetExistingTargetOnGroupableModelElementMapping(GroupableModelElementMapping mapping, IProjectElementMapTargetElement newTarget)
		{
			this.SetExistingTargetOnGroupableModelElementMapping(mapping, newTarget, false);
		}


		/// <summary>
		/// Sets the existing target for a given mapping. The target is an already existing target in the mapping
		/// data store.
		/// </summary>
		/// <param name="mapping">Mapping to set the target for</param>
		/// <param name="newTarget">target to use</param>
		/// <param name="mapTPEHSubTypes">If false the target is just used for the mapping, if true and the mappingteisa. entity involved and its subtypes are
		/// mapped on the target as well. In that case this method is recursive</param>
		internal void SetExistingTargetOnGroupableModelElementMapping(GroupableModelElementMapping mapping, IProjectElementMapTargetElement newTarget, bool mapTPEHSubTypes)
		{
			Command<GroupableModelElementMapping>.DoNow(() => SetExistingTargetOnGroupableModelElementMappingImpl(mapping, newTarget, mapTPEHSubTypes), null, "Map element to existing target");
		}


		/// <summary>
		/// Gets or creates the mapping data for the driver id specified. If the data is found, the object representing the data is returned, otherwise
		/// the mapping data object is created and the object representing the data is returned.
		/// </summary>
		/// <param name="driverID">The driver id to return the mapping data object for.</param>
		/// <returns>instance of DatabaseMappingData class for the specified driverID.</returns>
		internal DatabaseMappingData GetOrCreateMappingData(string driverID)
		{
			return GetMappingDataForDriverID(driverID) ?? AddMappingData(driverID);
		}
		
		
		/// <summary>
		/// Gets all type conversion definitions for the database with the driver id specified.
		/// </summary>
		/// <param name="driverId">Driver id of the database to get the type conversions for.</param>
		/// <returns></returns>
		internal List<TypeConversionDefinition> GetAllTypeConversionDefinitionsForDatabase(string driverId)
		{
			DatabaseMappingData data = GetMappingDataForDriverID(driverId);
			return (data != null) ? data.TypeConversionDefinitions.ToList() : new List<TypeConversionDefinition>();
		}


		/// <summary>
		/// Updates the type conversion definitions with the modified elements in the dictionary supplied. New elements aren't added, only modified elements are updated.
		/// Since new elements can't be added, the root element of each of the type conversion elements supplied contains the actual driver ID.
		/// </summary>
		/// <param name="editedConversions">Dictionary containing as key a driver id for a database, and as value the tree with type conversion definitions to
		/// update in that database mapping data store. Only apply when the element is called something else or if the system type converter changed.</param>
		internal void UpdateEditedTypeConversionDefinitions(Dictionary<string, List<TypeConversionDefinition>> editedConversions)
		{
			if(editedConversions == null)
			{
				return;
			}

			foreach(KeyValuePair<string, List<TypeConversionDefinition>> toUpdate in editedConversions)
			{
				DatabaseMappingData data = GetMappingDataForDriverID(toUpdate.Key);
				if(data != null)
				{
					bool resultedInChanges = data.UpdateEditedTypeConversionDefinitions(toUpdate.Value);
					if(resultedInChanges)
					{
						// flag project as changed
						_containingProject.IsChanged = true;
					}
				}
			}
		}


		/// <summary>
		/// Excludes the DatabaseMappingDataStore object from the mapping store. This means all mapping information for the database
		/// with the driver ID specified are removed as well.
		/// </summary>
		/// <param name="driverID">the driver id for the database to remove the mapping data for</param>
		internal void ExcludeDatabaseMappingDataStore(string driverID)
		{
			DatabaseMappingData toRemove = GetMappingDataForDriverID(driverID);
			if(toRemove == null)
			{
				return;
			}
			
			_mappingDataPerDriverID.Remove(toRemove);
		}


		/// <summary>
		/// Gets all mappings for a given groupable model element. None, one, or more mappings can be returned for the given element.
		/// </summary>
		/// <param name="element">Element to get the mappings for</param>
		/// <returns>a list of mapping objects for the group model element specified</returns>
		internal IEnumerable<GroupableModelElementMapping> GetAllMappingsForGroupableModelElement(GroupableModelElement element)
		{
			foreach(DatabaseMappingData dmd in _mappingDataPerDriverID)
			{
				GroupableModelElementMapping mapping = dmd.FindMappingByElement(element, false);
				if(mapping != null)
				{
					// found one
					yield return mapping;
				}
			}
		}


		/// <summary>
		/// will check if the driver's found metadata elements which had references to them changed (so had to be renamed) (f.e. because the original name was a reserved word and
		/// the generator driver figures this out), or removed (f.e. it was referenced by a mapping in the mapping store), or (in case of the driver's generic model renaming) a model element
		/// refered by a mapping store doesn't exist anymore and or a new model element exists which induces a change in the found metadata set due to the removal of the old name and
		/// introduction of the new name. The driver will then rename the metadata elements which were reported by the driver as being renamed and will remove the elements it reported
		/// as removed from the code generation, to ensure generation will succeed. It will also return the metadata elements
		/// which matched a removed metadata element and are now servicing for that element to make the user aware of possible errors. 
		/// Important to know is that any changes outliving this method have to be saved and thus brought to the solution by the user (explicit
		/// in the project explorer), otherwise the changes are lost in the next session of EldeRia Pro which is not desired because the solution
		/// won't be able to generate as there are elements renamed which are not used anymore in the code and other elements which service for 
		/// the removed elements which can't be used because their coupled mappings are gone.
		/// </summary>
		/// <returns></returns>
		internal bool CheckAndApplyActionForOrphanedMetaDataElements()
		{
			bool toReturn = true;
			foreach(DatabaseMappingData data in _mappingDataPerDriverID)
			{
				toReturn &= data.CheckAndApplyActionForOrphanedMetaDataElements(_containingProject);
			}
			return toReturn;
		}


		/// <summary>
		/// Returns the mapping which is associated with the specified model element from the Databasemappingdata store with the driver id specified. If none is found, a new default mapping
		/// is created. 
		/// </summary>
		/// <param name="elementToMap">Element to get a mapping for</param>
		/// <param name="mappedTarget">The target to associate with the mapping if a new one is created. The actual pointer value is checked to determine the type of
		/// mapping to be returned by this method.</param>
		/// <param name="onlyAutoCreated">if this is true, only a mapping is returned which has autocreated set to true, so when calling this method to fetch
		/// a mapping for an element you need to ensure onlyAutoCreated is set to the value you want to retrieve, and not match the value of the autocreated flag 
		/// of the mapping inside the elementToMap object. If the autocreated flag doesn't contain onlyAutoCreated's value, a default created mapping is ignored
		/// and a new default mapping is created which will then be returned... If onlyAutoCreated is false, the mapping with the same name as elementToMap is
		/// returned. This is used to supply different mappings per autocreated state in one call.</param>
		/// <returns>
		/// initialized instance of the correct type for the concrete GroupableModelElementMapping derived class. Uses the mappedTargetPointer pointer value
		/// to figure out which mapping instance to create (entity or typedview)
		/// </returns>
		internal GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement elementToMap, IProjectElementMapTargetElement mappedTarget, bool onlyAutoCreated)
		{
			return GetOrCreateGroupableModelElementMapping(elementToMap, mappedTarget, mappedTarget.DriverID, onlyAutoCreated);
		}


		/// <summary>
		/// Returns the mapping which is associated with the specified model element from the Databasemappingdata store with the driver id specified. If none is found, a new default mapping
		/// is created. 
		/// </summary>
		/// <param name="elementToMap">Element to get a mapping for</param>
		/// <param name="mappedTarget">The target to associate with the mapping if a new one is created. The actual pointer value is checked to determine the type of
		/// mapping to be returned by this method.</param>
		/// <param name="driverID">Driver ID to specify which DatabaseMappingData store to use for the mapping</param>
		/// <param name="onlyAutoCreated">if this is true, only a mapping is returned which has autocreated set to true, so when calling this method to fetch
		/// a mapping for an element you need to ensure onlyAutoCreated is set to the value you want to retrieve, and not match the value of the autocreated flag 
		/// of the mapping inside the elementToMap object. If the autocreated flag doesn't contain onlyAutoCreated's value, a default created mapping is ignored
		/// and a new default mapping is created which will then be returned... If onlyAutoCreated is false, the mapping with the same name as elementToMap is
		/// returned. This is used to supply different mappings per autocreated state in one call.</param>
		/// <returns>
		/// initialized instance of the correct type for the concrete GroupableModelElementMapping derived class. Uses the mappedTargetPointer pointer value
		/// to figure out which mapping instance to create (entity or typedview)
		/// </returns>
		internal GroupableModelElementMapping GetOrCreateGroupableModelElementMapping(GroupableModelElement elementToMap, IProjectElementMapTargetElement mappedTarget, string driverID, bool onlyAutoCreated)
		{
			GroupableModelElementMapping toReturn = null;
			ActionCombinationType actionCombination = ActionCombinationType.Retrieve;
			if((mappedTarget != null) && (_containingProject != null) && (elementToMap != null) && (elementToMap is EntityDefinition))
			{
				switch(mappedTarget.ElementType)
				{
					case ProjectElementMapTargetElementType.Table:
						actionCombination = _containingProject.Properties.EntityActionCombinationDefaultForTable;
						break;
					case ProjectElementMapTargetElementType.View:
						actionCombination = _containingProject.Properties.EntityActionCombinationDefaultForView;
						break;
					case ProjectElementMapTargetElementType.StoredProcedureResultset:
						actionCombination = ActionCombinationType.Retrieve;
						break;
				}
			}
			// get or create the mapping for the driver
			Command<GroupableModelElementMapping>.DoNow(
				() =>
					{
						DatabaseMappingData data = GetOrCreateMappingData(driverID);
						toReturn = data.GetOrCreateGroupableModelElementMapping(elementToMap, mappedTarget, onlyAutoCreated, actionCombination);
					}, null, string.Format("Get or create mapping for element '{0}' in MappingDataStore", elementToMap.FullName));

			return toReturn;
		}


		/// <summary>
		/// Validates all the mappings in the mapping store(s)
		/// </summary>
		/// <returns>true if all mappings are valid, false otherwise</returns>
		internal bool Validate()
		{
			bool validationResult = true;
			if(_mappingDataPerDriverID.Count <= 0)
			{
				// no mapping store defined. This makes the project invalid
				validationResult = false;
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage("MappingDataStore", true, "There is no relational model data store defined for mappings for any database.")
						.AddCorrection("Add manually to the project an empty relational model data store for a database and then add mappings for all elements in the project.",
						1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new SourceLocationData(SourceLocationDataType.RequestMetaDataManual)))
						.AddCorrection("Add manually to the project a relational model data store and retrieve relational model data from a database and then add mappings for all elements in the project.", 2,
						() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new SourceLocationData(SourceLocationDataType.RequestMetaDataRetrieve))));
			}
			else
			{
				List<EntityMapping> entityMappingsWhichAreMappedOnAnElement = new List<EntityMapping>();
				foreach(DatabaseMappingData data in _mappingDataPerDriverID)
				{
					validationResult &= data.Validate(_containingProject);
					// collect all entity mappings which are mapped on an element (not null) and the element is not the artificial set op, a table
					entityMappingsWhichAreMappedOnAnElement.AddRange(data.EntityMappings.Cast<EntityMapping>().Where(m => m.MappedTarget != null && (m.MappedTarget.ElementType != ProjectElementMapTargetElementType.StoredProcedureResultset)));
				}
				
				// check that for all mappings for the same mapped entity, the fields with sequenced information is mapped identically.
				IEnumerable<IGrouping<EntityDefinition, EntityMapping>> entityMappingsGroupedPerMappedEntity = entityMappingsWhichAreMappedOnAnElement.GroupBy(em => em.MappedEntity).Select(g => g);
				var entitiesWithIllegalDbInformation = new HashSet<EntityDefinition>();
				foreach(IGrouping<EntityDefinition, EntityMapping> mappingsPerEntity in entityMappingsGroupedPerMappedEntity)
				{
					var mappingSet = new HashSet<EntityMapping>(mappingsPerEntity);
					// collect all fields which are mapped to sequences in one mapping
					foreach(EntityMapping mappingToTest in mappingsPerEntity)
					{
						bool mismatchFound = false;
						IEnumerable<MappableFieldWrapper> testSet = mappingToTest.GetAllMappableFieldsWhichContainASequence();
						foreach(EntityMapping mappingInList in mappingSet.Where(m => m != mappingToTest))
						{
							if(!mappingInList.GetAllMappableFieldsWhichContainASequence().SetEqual(testSet))
							{
								entitiesWithIllegalDbInformation.Add(mappingsPerEntity.Key);
								mismatchFound = true;
								break;
							}
						}
						if(mismatchFound)
						{
							break;
						}
					}
				}

				// dispatch the entities with illegal db information
				foreach(EntityDefinition entity in entitiesWithIllegalDbInformation)
				{
					validationResult = false;
					EntityDefinition entityToDispatch = entity;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage("{0} mapping".AsFormatted(entity.FullName), true, "At least one field in the entity '{0}' is a sequenced field however it's not specified as such in at least one target database's mappings.", entity.FullName)
							.AddCorrection("Open entity '{0}' in its editor and manually correct the errors in the field mappings.".AsFormatted(entity.FullName),
							1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityToDispatch.CreateSourceLocationDataObject())));
				}
			}
			return validationResult;
		}


		/// <summary>
		/// Gets all the entity mappings in the model
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<EntityMapping> GetAllEntityMappings(string driverID)
		{
			DatabaseMappingData data = GetMappingDataForDriverID(driverID);
			if(data == null)
			{
				return new List<EntityMapping>();
			}
			return data.GetAllEntityMappings();
		}


		/// <summary>
		/// Gets all the entities which are unmapped in this mapping store if they'd be added to the mapping store supplied.
		/// </summary>
		/// <returns></returns>
		internal Dictionary<string, IEnumerable<EntityDefinition>> GetAllUnmappedEntitiesPerDatabase(IEnumerable<EntityDefinition> allEntities)
		{
			Dictionary<string, IEnumerable<EntityDefinition>> map = new Dictionary<string, IEnumerable<EntityDefinition>>();
			foreach(DatabaseMappingData data in _mappingDataPerDriverID)
			{
				IEnumerable<EntityDefinition> unmappedElements = data.GetUnmappedElements<EntityDefinition>(allEntities, MappingType.EntityMapping);
				map.Add(data.DriverID, unmappedElements.ToList());
			}
			return map;
		}
		

		/// <summary>
		/// Returns a group of mappings which are defined in this store for the specified model element. If none are defined for the driverid specified, the
		/// list will be empty.
		/// </summary>
		/// <param name="element">Element to get the mapping for two databases for</param>
		/// <returns>Map with the found mappings, which can be either null, empty or containing at most one value (non-null)</returns>
		internal Dictionary<string, GroupableModelElementMapping> GetGroupableModelElementMappingsPerDatabase(GroupableModelElement element)
		{
			Dictionary<string, GroupableModelElementMapping> toReturn = new Dictionary<string, GroupableModelElementMapping>();
			foreach(DatabaseMappingData data in _mappingDataPerDriverID)
			{
				toReturn.Add(data.DriverID, GetGroupableModelElementMapping(element, data.DriverID));
			}
			return toReturn;
		}


		/// <summary>
		/// Finds a matching type conversion for the parameters specified. If not found, null is returned. The System type converters are up for grabs in the resolving
		/// process, which means it will automatically look up a matching system type converter if none is found in the type conversions.
		/// </summary>
		/// <param name="modelDotNetType">Type of the given model element to use. This can be any .net type.</param>
		/// <param name="dbTypeDefinition">The db type definition object which defines the db side datatype to use.</param>
		/// <param name="driverId">The driver Id of the database mapping store to look in</param>
		internal TypeConversionDefinition FindMatchingTypeConversion(Type modelDotNetType, DBTypeDefinition dbTypeDefinition, string driverId)
		{
			DatabaseMappingData data = GetMappingDataForDriverID(driverId);
			return (data == null) ? null : data.FindMatchingTypeConversion(modelDotNetType, dbTypeDefinition);
		}


		/// <summary>
		/// Calls for all mappings in the mapping store specified with the driverId, the pendant in the mapping objecgts: PerformFieldIndexResets.
		/// </summary>
		/// <param name="driverId">The driver Id of the database mapping store to perform the field index resets for.</param>
		/// <param name="parentLogNode">The parent log node.</param>
		internal void PerformFieldIndexResets(string driverId, LogNode parentLogNode)
		{
			DatabaseMappingData data = GetMappingDataForDriverID(driverId);
			if(data == null)
			{
				return;
			}
			data.PerformFieldIndexResets(parentLogNode);
		}


		/// <summary>
		/// Will remove all invalid system type converters defined in the store for the currently assigned db driver.
		/// </summary>
		internal void RemoveInvalidSystemTypeConverters()
		{
			foreach(DatabaseMappingData data in _mappingDataPerDriverID)
			{
				data.RemoveInvalidSystemTypeConverters(_containingProject);
			}
		}


		/// <summary>
		/// Adds a new DatabaseMappingData element to the store. The object is returned. If the
		/// element is already there, an exception is thrown.
		/// </summary>
		/// <param name="driverID">Driver ID of the database to add the DatabaseMappingData object for</param>
		/// <returns>the DatabaseMappingData object for the driver ID specified</returns>
		/// <exception cref="InternalErrorException">Thrown when a DatabaseMappingData for the driverID specified is already added</exception>
		private DatabaseMappingData AddMappingData(string driverID)
		{
			DatabaseMappingData foundEntry = GetMappingDataForDriverID(driverID);
			if(null != foundEntry)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), string.Format("There's already a DatabaseMappingData store for driver ID '{0}'", driverID));
			}
			foundEntry=new DatabaseMappingData(driverID);
			_mappingDataPerDriverID.Add(foundEntry);

			return foundEntry;
		}


		/// <summary>
		/// Deserializes the mapping store from the reader specified
		/// </summary>
		/// <param name="reader">Xml reader to deserialize from</param>
		private void DeserializeMappingStore(XmlReader reader)
		{
			using(XmlReader xmlSubSectionReader = reader.GetSubtreeReader())
			{
				// database mapping store. The attribute contains the driver id of the database.
				string dbDriverID = xmlSubSectionReader.GetMandatoryAttribute("Type");

				// check if already a mapping store is present for this drivers metadata
				DatabaseMappingData mappingData = GetMappingDataForDriverID(dbDriverID);
				if(mappingData != null)
				{
					throw new XmlException(string.Format("The XML contains mapping data for driver with id: '{0}' more than once.", dbDriverID));
				}
				mappingData = GetOrCreateMappingData(dbDriverID);
				mappingData.DeserializeFromReader(xmlSubSectionReader, _containingProject);
			}
		}


		/// <summary>
		/// Sets the existing target for a given mapping. The target is an already existing target in the mapping
		/// data store.
		/// </summary>
		/// <param name="mapping">Mapping to set the target for</param>
		/// <param name="newTarget">Target to use</param>
		/// <param name="mapTPEHSubTypes">If false the target is just used for the mapping, if true and the mappingteisa. entity involved and its subtypes are
		/// mapped on the target as well. In that case this method is recursive</param>
		private void SetExistingTargetOnGroupableModelElementMappingImpl(GroupableModelElementMapping mapping, IProjectElementMapTargetElement newTarget, bool mapTPEHSubTypes)
		{
			List<GroupableModelElementMapping> mappings = new List<GroupableModelElementMapping>() { mapping };
			EntityMapping mappingAsEntityMapping = mapping as EntityMapping;
			if(mapTPEHSubTypes && (mappingAsEntityMapping != null) && (_containingProject != null) && (mappingAsEntityMapping.MappedEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
			{
				SubHierarchyView view = _containingProject.GetSubHierarchyForEntity(mappingAsEntityMapping.MappedEntity);
				if(view.HierarchyRoot == mappingAsEntityMapping.MappedEntity)
				{
					// it is the entity which is this hierarchy's root. Now find all subtypes
					foreach(EntityDefinition subType in view.Vertices.Where(v => v != mappingAsEntityMapping.MappedEntity))
					{
						// get the mapping for that subtype. If present, add it
						GroupableModelElementMapping subTypeMapping = _containingProject.GetGroupableModelElementMapping(subType, mapping.DriverID);
						if(subTypeMapping != null)
						{
							mappings.Add(subTypeMapping);
						}
					}
				}
			}

			// now for all mappings collected, set the specified target
			foreach(GroupableModelElementMapping toSet in mappings)
			{
				// call from within a command as it's not undone but executed
				GroupableModelElementMapping mappingForClosure = toSet;
				Command<GroupableModelElementMapping>.DoNow(() => MapperCore.SetExistingTargetOnGroupableModelElementMapping(mappingForClosure, newTarget, _containingProject),
													  null,
													  string.Format("Set existing target '{0}' for element '{1}'", (newTarget==null) ? string.Empty: newTarget.FullName, mappingForClosure.MappedElement.FullName));
			}
		}


		/// <summary>
		/// Removes the mapping with the mapped model element as the model element specified, looked up through the database mapping data
		/// object with the driver id supplied. If a mapping isn't found this function doesn't do anything.
		/// </summary>
		/// <param name="element">Element to look the mapping up with</param>
		/// <param name="driverID">The driver id of the database mapping data store to look in</param>
		private void RemoveGroupableModelElementMappingImpl(GroupableModelElement element, string driverID)
		{
			DatabaseMappingData mappingData = GetMappingDataForDriverID(driverID);
			if(mappingData == null)
			{
				return;
			}
			List<GroupableModelElement> removedElements = new List<GroupableModelElement>() { element };
			EntityDefinition elementAsEntity = element as EntityDefinition;
			if((elementAsEntity != null) && (_containingProject != null) && (elementAsEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy))
			{
				SubHierarchyView view = _containingProject.GetSubHierarchyForEntity(elementAsEntity);
				if(view.HierarchyRoot == elementAsEntity)
				{
					// it is the entity which is this hierarchy's root. Now find all subtypes. This ensures the conceptual mappings on the subtypes' fields are removed too.
					foreach(EntityDefinition subType in view.Vertices.Where(v => v != elementAsEntity))
					{
						if(subType != null)
						{
							removedElements.Add(subType);
						}
					}
				}
			}

			foreach(GroupableModelElement toRemove in removedElements)
			{
				// remove mapping for each in a command
				GroupableModelElement elementForClosure = toRemove;
				Command<GroupableModelElement>.DoNow(() => mappingData.RemoveGroupableModelElementMapping(elementForClosure), null, string.Format("Removing mapping for element '{0}'", elementForClosure.FullName));
			}
		}


		/// <summary>
		/// Marks the store as changed and fires the event for other parties to react upon
		/// </summary>
		/// <param name="involvedObject">Object which was involved in the change</param>
		/// <param name="typeOfChange">Type of change</param>
		private void MarkStoreAsChanged(DatabaseMappingData involvedObject, MappingDataChangeType typeOfChange)
		{
			// registered other parties will be informed of this change and can adjust themselves
			MappingDataChanged.RaiseEvent(this, new ElementChangedEventArgs<MappingDataChangeType, DatabaseMappingData>(typeOfChange, involvedObject));
		}
		
		
		/// <summary>
		/// Called when an element is removed from the mapping data per driver id collection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _mappingDataPerDriverID_ElementRemoved(object sender, CollectionElementRemovedEventArgs<DatabaseMappingData> e)
		{
			MarkStoreAsChanged(e.InvolvedElement, MappingDataChangeType.MappingDataRemoved);
			e.InvolvedElement.GroupableModelElementMappingAdded -= addedData_GroupableModelElementMappingAdded;
			e.InvolvedElement.GroupableModelElementMappingRemoved -= addedData_GroupableModelElementMappingRemoved;
			e.InvolvedElement.GroupableModelElementMappingChanged -= addedData_GroupableModelElementMappingChanged;
		}


		/// <summary>
		/// Called when the mapping data per driver collection has changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _mappingDataPerDriverID_ListChanged(object sender, ListChangedEventArgs e)
		{
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					DatabaseMappingData addedData = _mappingDataPerDriverID[e.NewIndex];
					addedData.GroupableModelElementMappingAdded += addedData_GroupableModelElementMappingAdded;
					addedData.GroupableModelElementMappingRemoved += addedData_GroupableModelElementMappingRemoved;
					addedData.GroupableModelElementMappingChanged += addedData_GroupableModelElementMappingChanged;
					MarkStoreAsChanged(addedData, MappingDataChangeType.MappingDataAdded);
					break;
			}
		}


		/// <summary>
		/// Called when a grouputable model element mapping has changed inside a mapping data store (added, removed)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void addedData_GroupableModelElementMappingChanged(object sender, ElementChangedEventArgs<GroupableModelElementMappingChangeType, GroupableModelElementMapping> e)
		{
			// relay the event
			GroupableModelElementMappingChanged.RaiseEvent(this, e);
		}
		

		/// <summary>
		/// Called when a groupable model element is removed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void addedData_GroupableModelElementMappingRemoved(object sender, ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping> e)
		{
			// relay event
			GroupableModelElementMappingRemoved.RaiseEvent(this, e);
		}


		/// <summary>
		/// Called when a groupable model element mapping is added
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void addedData_GroupableModelElementMappingAdded(object sender, ProjectElementAddedRemovedEventArgs<GroupableModelElementMapping> e)
		{
			// relay event
			GroupableModelElementMappingAdded.RaiseEvent(this, e);
		}
		
		
		/// <summary>
		/// Gets the mapping data per driver ID element.
		/// </summary>
		public KeyedCommandifiedList<DatabaseMappingData, string> MappingDataPerDriverID
		{
			get { return _mappingDataPerDriverID; }
		}
	}
}
