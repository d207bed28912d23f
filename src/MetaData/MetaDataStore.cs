using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.MetaData
{
	/// <summary>
	/// Class holding ISerializableToXml implementing class instances, representing metadata for mapping of database targets which are used by the current project.
	/// </summary>
	public class MetaDataStore : ISerializableToXml
	{
		#region Class Member Declarations
		/// <summary>Fires when a change happens in the metadata store</summary>
		public event EventHandler<ElementChangedEventArgs<MetaDataChangeType, DatabaseMetaData>> MetaDataChanged;
		/// <summary>Fires when a change happens inside a contained metadata store element</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;
		/// <summary>Fires when an element has been added to a contained database metadata store</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;
		/// <summary>Fires when an element has been removed from a contained database metadata store</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;

		private readonly KeyedCommandifiedList<DatabaseMetaData, string> _metaDataPerDriverID;
		private readonly Project _containingProject;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="MetaDataStore"/> class.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		public MetaDataStore(Project containingProject)
		{
			_containingProject = containingProject;
			_metaDataPerDriverID = new KeyedCommandifiedList<DatabaseMetaData, string>(dmd => dmd.DriverID, "DriverID");
			_metaDataPerDriverID.ElementRemoved += _metaDataPerDriverID_ElementRemoved;
			_metaDataPerDriverID.ListChanged += _metaDataPerDriverID_ListChanged;
		}


		/// <summary>
		/// Adds the metadata for the driver used and the catalog passed in to the project.
		/// </summary>
		/// <param name="driverUsed">The driver used to get the data.</param>
		/// <param name="populatedCatalogs">The populated catalogs with their child elements present</param>
		public DatabaseMetaData AddMetaData(DBDriverBase driverUsed, IEnumerable<DBCatalog> populatedCatalogs)
		{
			// catalog can't be null
			ArgumentVerifier.CantBeNull(driverUsed, "driverUsed");
			ArgumentVerifier.CantBeNull(populatedCatalogs, "populatedCatalogs");
			string driverID = driverUsed.DBDriverID;
			DatabaseMetaData dmd = _metaDataPerDriverID.FindFirstByKey(driverID);
			if(dmd != null)
			{
				// an element with the same ID already exists. Raise an exception.
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), string.Format("There's already a set of relational model data in the store for driver ID '{0}' ({1})", driverID, driverUsed.DBDriverType));
			}
			dmd = new DatabaseMetaData(driverUsed.ConnectionElements, populatedCatalogs, driverUsed.GetAllSystemSequences(), driverID, _containingProject);
			_metaDataPerDriverID.Add(dmd);
			return dmd;
		}
		
		
		/// <summary>
		/// Gets the metadata for driver with ID passed in, if present.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>metadata for the driver with the id passed in</returns>
		public DatabaseMetaData GetMetaDataForDriverID(string driverID)
		{
			return _metaDataPerDriverID.FindFirstByKey(driverID);
		}


		/// <summary>
		/// Gets all mappingtargets present in all database metadataobjects
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns></returns>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappingTargets(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new List<IProjectElementMapTargetElement>() : dmd.GetAllMappingTargets();
		}


		/// <summary>
		/// Gets or creates the table if necessary.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>
		/// The table with the name passed in, or null, if there's no metadata stored for the driver
		/// </returns>
		public DBTable GetOrCreateTable(string driverID, string catalogName, string schemaName, string tableName)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? null : dmd.GetOrCreateTable(catalogName, schemaName, tableName);
		}


		/// <summary>
		/// Gets or creates the sequence if necessary.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <returns>
		/// The sequence with the name passed in, or null, if there's no metadata stored for the driver
		/// </returns>
		public DBSequence GetOrCreateSequence(string driverID, string catalogName, string schemaName, string sequenceName)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? null : dmd.GetOrCreateSequence(catalogName, schemaName, sequenceName);
		}


		/// <summary>
		/// Gets or creates the sequence if necessary. While doing so, it checks if the sequence can be used if present, avoiding testing an existing schema based
		/// sequence. 
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <param name="preferSystemSequencesOverSchemaSequences">if set to true, system sequences are preferred over schema sequences.</param>
		/// <returns>
		/// The sequence with the name passed in, or null, if there's no metadata stored for the driver
		/// </returns>
		internal DBSequence GetOrCreateSequenceIfNecessary(string driverID, string catalogName, string schemaName, string sequenceName, bool preferSystemSequencesOverSchemaSequences)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? null : dmd.GetOrCreateSequenceIfNecessary(catalogName, schemaName, sequenceName, preferSystemSequencesOverSchemaSequences);
		}


		/// <summary>
		/// Serializes the derived instance to the passed in Xml writer. It's up to the caller to make sure the writer is ready for output.
		/// </summary>
		/// <param name="serializer">The serializer to use.</param>
		/// No object state validation is necessary.
		public void SerializeToWriter(ISerializer serializer)
		{
			if(_metaDataPerDriverID.Count <= 0)
			{
				// nothing to serialize
				return;
			}
			serializer.Writer.WriteStartElement("TargetDatabases");
			foreach(DatabaseMetaData dmd in _metaDataPerDriverID.OrderBy(dmd => dmd.DriverID))
			{
				dmd.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the derived instance from the reader passed in. The reader is pre-positioned on the right node and is surfaced. 
		/// Upon exit the reader has to be positioned one node after the last node read for the derived class.		
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			using(XmlReader subreader = reader.GetSubtreeReader())
			{
				while(subreader.ReadNext())
				{
					DeserializeTargetDatabase(subreader);
				}
			}
		}


		/// <summary>
		/// Refreshes the metadata present for the driver with the ID passed in, with the catalogs specified. Walks recursively into
		/// the catalogs to build metadata representations and it also updates the old metadata if present.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="populatedCatalogs">The catalogs.</param>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="preferences">The preferences.</param>
		/// <returns>the log node used to log the refresh process.</returns>
		internal LogNode RefreshMetaData(string driverID, IEnumerable<DBCatalog> populatedCatalogs, Project containingProject, UserConfiguration preferences)
		{
			LogNode toReturn = new LogNode("Refresh results", LogNodeType.GroupNode);
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.RefreshMetaData(populatedCatalogs, toReturn, containingProject, preferences);
			return toReturn;
		}

		
		/// <summary>
		/// Renames the catalog in the metastore by calling the method on the metadata object for the driver the catalog originates from.
		/// </summary>
		/// <param name="catalogToRename">The catalog to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameCatalog(DBCatalog catalogToRename, string newName)
		{
			if((catalogToRename == null) || (catalogToRename.CatalogName == newName))
			{
				// nothing to do
				return;
			}
			DatabaseMetaData dmd = GetMetaDataForDriverID(catalogToRename.UsedDriverID);
			if(dmd == null)
			{
				return;
			}
			dmd.RenameCatalog(catalogToRename, newName);
		}
		

		/// <summary>
		/// Renames the schema in the metastore by calling the method on the metadata object for the driver the schema originates from.
		/// </summary>
		/// <param name="schemaToRename">The schema to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameSchema(DBSchema schemaToRename, string newName)
		{
			if((schemaToRename == null) || (schemaToRename.SchemaOwner == newName))
			{
				// nothing to do
				return;
			}
			DatabaseMetaData dmd = GetMetaDataForDriverID(schemaToRename.ParentCatalog.UsedDriverID);
			if(dmd == null)
			{
				return;
			}
			dmd.RenameSchema(schemaToRename, newName);
		}


		/// <summary>
		/// Renames the sequence in the metastore by calling the method on the metadata object for the driver the sequence originates from.
		/// </summary>
		/// <param name="sequenceToRename">The sequence to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameSequence(DBSequence sequenceToRename, string newName)
		{
			if((sequenceToRename == null) || (sequenceToRename.Name == newName))
			{
				// nothing to do
				return;
			}
			DatabaseMetaData dmd = GetMetaDataForDriverID(sequenceToRename.UsedDriverID);
			if(dmd == null)
			{
				return;
			}
			dmd.RenameSequence(sequenceToRename, newName);
		}


		/// <summary>
		/// Renames the table in the metastore by calling the method on the metadata object for the driver the table originates from.
		/// </summary>
		/// <param name="tableToRename">The table to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameTable(DBTable tableToRename, string newName)
		{
			if((tableToRename == null) || (tableToRename.Name == newName))
			{
				// nothing to do
				return;
			}
			DatabaseMetaData dmd = GetMetaDataForDriverID(tableToRename.UsedDriverID);
			if(dmd == null)
			{
				return;
			}
			dmd.RenameTable(tableToRename, newName);
		}


		/// <summary>
		/// Renames the table field in the metastore by calling the method on the metadata object for the driver the table field originates from.
		/// </summary>
		/// <param name="tableFieldToRename">The table field to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameTableField(DBTableField tableFieldToRename, string newName)
		{
			if((tableFieldToRename == null) || (tableFieldToRename.ParentTable == null) || (tableFieldToRename.FieldName == newName))
			{
				// nothing to do
				return;
			}
			DatabaseMetaData dmd = GetMetaDataForDriverID(tableFieldToRename.ParentTable.UsedDriverID);
			if(dmd == null)
			{
				return;
			}
			dmd.RenameTableField(tableFieldToRename, newName);
		}

		
		/// <summary>
		/// For each constraint in the database metadata retrieve by driver ID, which points to a table which is the target
		/// of a mapping, marks that constraint for deletion, if the pk/fk fields:
		/// A) don't exist anymore in the catalog 
		/// B) or the constraint itself doesn't exist anymore in the catalog but was created by the model 
		/// C) or the constraint exists in the catalog but doesn't adhere to the model defined constraint with the same signature. If so, the constraint is recreated according
		/// to the settings in the model. 
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="targetTablesOfMappingForDatabase">The target tables of mapping for database.</param>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		internal void MarkInvalidFkAndUniqueConstraintsForDeletion(string driverID, HashSet<IProjectElementMapTargetElement> targetTablesOfMappingForDatabase, 
													MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.MarkInvalidFkAndUniqueConstraintsForDeletion(targetTablesOfMappingForDatabase, modelBasedForeignKeyConstraints.GetValues(driverID, true), modelBasedUniqueConstraints.GetValues(driverID, true));
		}
		
		
		/// <summary>
		/// Finds the source catalog using the path passed in for metadata with the driver ID passed in, and will call CreateFkConstraint on that catalog. This will create a model based FK and add it to the passed in FK constraints
		/// referential dictionary.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="fieldPairs">The field pairs.</param>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		/// <param name="forModelOnlyRelationship">if set to true, the constraint is for a model only prefetch path element.</param>
		/// <param name="updateRuleAction">The rule that's in place when an update action takes place.</param>
		/// <param name="deleteRuleAction">The rule that's in place when a delete action takes place.</param>
		/// <param name="avoidRuleWriteOnExistingFk">if set to true, avoids writing the rules on existing fk constraints (in e.g. MetaDataOnly mode)</param>
		internal void CreateFkConstraintForDatabase(string driverID, List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, 
													MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, bool forModelOnlyRelationship, 
													ForeignKeyRuleAction updateRuleAction, ForeignKeyRuleAction deleteRuleAction, 
													bool avoidRuleWriteOnExistingFk)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.CreateFkConstraint(fieldPairs, modelBasedForeignKeyConstraints, forModelOnlyRelationship, updateRuleAction, deleteRuleAction, avoidRuleWriteOnExistingFk);
		}
		
		
		/// <summary>
		/// Finds the source catalog using the path passed in for metadata with the driver ID passed in, and will call CreateUcConstraint on that catalog. This will create a model based UC and add it to the passed in UC constraints
		/// referential dictionary.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="fields">The fields.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		/// <param name="forModelOnlyRelationship">if set to true, the constraint is for a model only prefetch path element.</param>
		internal void CreateUcConstraintForDatabase(string driverID, List<IProjectElementFieldMapTargetElement> fields, 
													MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints, bool forModelOnlyRelationship)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.CreateUcConstraint(fields, modelBasedUniqueConstraints, forModelOnlyRelationship);
		}
		
		
		/// <summary>
		/// Finds a FK constraint in existing metadata based on the fields passed in.
		/// </summary>
		/// <param name="fieldPairs">The field pairs.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>
		/// The FK constraint if found, otherwise null
		/// </returns>
		internal DBForeignKeyConstraint FindForeignKeyConstraintUsingFieldPairs(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			return DatabaseMetaData.FindForeignKeyConstraintUsingFieldPairs(fieldPairs);
		}


		/// <summary>
		/// Finds an unique constraint in existing metadata based on the fields passed in
		/// </summary>
		/// <param name="fields">The fields.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>
		/// The UC constraint if found, otherwise null
		/// </returns>
		internal DBUniqueConstraint FindUniqueConstraintUsingFields(List<IProjectElementFieldMapTargetElement> fields, string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			return DatabaseMetaData.FindUniqueConstraintsUsingFields(fields);
		}

		
		/// <summary>
		/// Sets the identity field(s) in the TableMappingTarget instance passed in, read from the fields passed in.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="systemSequencedFields">The system sequenced fields.</param>
		/// <param name="target">The target.</param>
		internal void SetIdentityFieldsInTargetForDatabase(string driverID, List<IProjectElementFieldMapTargetElement> systemSequencedFields, IProjectElementMapTargetElement target)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			DatabaseMetaData.SetIdentityFieldsInTarget(systemSequencedFields, target);
		}


		/// <summary>
		/// Sets the primary key fields in target for database.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="pkFields">The pk fields.</param>
		/// <param name="target">The target.</param>
		internal void SetPkFieldsInTargetForDatabase(string driverID, List<IProjectElementFieldMapTargetElement> pkFields, IProjectElementMapTargetElement target)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.SetPkFieldsInTarget(pkFields, target);
		}


		/// <summary>
		/// Sets the default values on fields in target for database using the data passed in.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="defaultValuePerField">The default value per field.</param>
		/// <param name="target">The target.</param>
		internal void SetDefaultValuesOnFieldsInTargetForDatabase(string driverID, List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>> defaultValuePerField, IProjectElementMapTargetElement target)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			dmd.SetDefaultValuesOnFieldsInTarget(defaultValuePerField, target);
		}


		/// <summary>
		/// Gets a sorted hashtable, keyed on catalog/schema string, which contains all catalog and schema NAMES present in the metadata store. It doesn't contain any elements, it's purely used
		/// for providing relationship and element name lookup from other code. The catalog/schema pair is stored in a simple structure, which holds the catalog and schema name.
		/// </summary>
		/// <param name="driverID">The driver ID for which the data has to be returned.</param>
		/// <returns></returns>
		internal Dictionary<string, List<DBSchemaElementNameContainer>> GetAllElementNamesFromMetaData(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			return dmd.GetAllElementNamesFromMetaData();
		}


		/// <summary>
		/// Retrieves the dictionary of connection elements from the metadata for the driver ID passed in.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>The connection elements dictionary metadata for the driver ID passed in</returns>
		internal Dictionary<ConnectionElement, string> GetConnectionElements(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			return dmd.ConnectionElements;
		}


		/// <summary>
		/// Gets the number of catalogs in meta data for the database specified.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns></returns>
		/// <exception cref="InternalErrorException"></exception>
		internal int GetNumberOfCatalogsInMetaDataForDatabase(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd == null)
			{
				throw new InternalErrorException(MethodBase.GetCurrentMethod(), "No relational model data store present for database '{0}'!".AsFormatted(driverID));
			}
			return dmd.PopulatedCatalogs.Count;
		}


		/// <summary>
		/// Excludes the metadata database metadata store object.
		/// </summary>
		/// <param name="metaDataToExclude">The meta data to exclude.</param>
		internal void ExcludeDatabaseMetaDataStore(DatabaseMetaData metaDataToExclude)
		{
			if(metaDataToExclude == null)
			{
				return;
			}
			// exclude it first to make sure contained mapping info is removed when it's removed from the store below.
			metaDataToExclude.Exclude();
			MetaDataPerDriverID.Remove(metaDataToExclude);
		}


		/// <summary>
		/// Gets all CLR UDT types present inside the metadata for all databases.
		/// </summary>
		internal List<Type> GetAllUDTCLRTypesFromMetaData()
		{
			List<Type> toReturn = new List<Type>();
			foreach(DatabaseMetaData dmd in this._metaDataPerDriverID)
			{
				IEnumerable<Type> typesInDatabase = dmd.GetAllUDTCLRTypesFromMetaData();
				toReturn.AddRange(typesInDatabase);
			}
			return toReturn;
		}


		/// <summary>
		/// Finds a particular table target by name across all databases and returns it. Returns null if not found
		/// </summary>
		/// <param name="targetName">Name of the target.</param>
		/// <param name="driverID">The driver ID for which the target is requested</param>
		/// <returns></returns>
		internal IProjectElementMapTargetElement FindMapTargetElement(string targetName, string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? null : dmd.FindMapTargetElement(targetName);
		}


		/// <summary>
		/// Finds the sequence with the name passed in, for the driver with the ID passed in.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <returns>The sequence with the name passed in, or null if not found</returns>
		internal DBSequence FindSequence(string sequenceName, string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? null : dmd.FindSequence(sequenceName);
		}


		/// <summary>
		/// Asks the database meta data objects to determine the best mapping target in the set of meta data objects and return it.
		/// </summary>
		/// <param name="driverId">The driver id.</param>
		/// <param name="unmappedEntity">The unmapped entity.</param>
		/// <param name="properties">The project properties.</param>
		internal IProjectElementMapTargetElement FindPotentialTargetForUnmappedEntity(string driverId, EntityDefinition unmappedEntity, ProjectProperties properties)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverId);
			return dmd == null ? null : dmd.FindPotentialTargetForUnmappedEntity(unmappedEntity, properties);
		}


		/// <summary>
		/// Asks the database meta data for a driver to produce a pair of catalog and schema names to use when creating a new table. If the single database driver is used, that database
		/// will likely return the catalog name string. If MS SQL is used, it will return a schema name if one can be found for the group name.
		/// </summary>
		/// <param name="driverId">The driver id identifying the DB metadata object to use.</param>
		/// <param name="groupName">Name of the mapping group.</param>
		/// <param name="potentialCatalogName">Name of the potential catalog. Can be empty or null</param>
		/// <param name="catalogName">Out: the catalog name to use</param>
		/// <param name="schemaName">Out: the schema name to use</param>
		internal void ProduceUsableSchemaAndCatalogNamesForNewTable(string driverId, string groupName, string potentialCatalogName, out string catalogName, out string schemaName)
		{
			catalogName = "Default";
			schemaName = "Default";
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverId);
			if(dmd != null)
			{
				dmd.ProduceUsableSchemaAndCatalogNamesForNewTable(groupName, potentialCatalogName, out catalogName, out schemaName);
			}
		}


		/// <summary>
		/// Gets the all renamed elements present. Recursively walks the whole tree and collects all renamed elements. Don't do this all the time, only when
		/// applying a schema to a database.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of the elements to retrieve.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogFilter">The catalog filter to use.</param>
		/// <param name="schemaFilter">The schema filter to use.</param>
		/// <returns>A hashset with the renamed elements</returns>
		internal HashSet<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new HashSet<IDBRenameableElement>() : dmd.GetAllRenamedElements(typeOfElementsToRetrieve, catalogFilter, schemaFilter);
		}


		/// <summary>
		/// Developer support for checking if all Metadata is new. This is useful for ensuring all elements will be executed using a DDL statement.
		/// </summary>
		internal bool CheckIfAllMetaDataIsNew(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return (dmd == null) ? false : dmd.CheckIfAllMetaDataIsNew();
		}
		
		
		/// <summary>
		/// Checks if DDL sql export action is required for the metadata store for the driver specified.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>true if DDL SQL are present in the metadata for driver ID specified, false otherwise</returns>
		internal bool CheckIfDDLSQLExportActionIsRequired(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return (dmd == null) ? false : dmd.CheckIfDDLSQLExportActionIsRequired();
		}
		
		
		/// <summary>
		/// Performs the post apply actions for all meta data objects present inside the meta data store.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		internal bool PerformPostDDLSQLExportActions(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			bool toReturn = false;
			if(dmd != null)
			{
				toReturn = dmd.PerformPostDDLSQLExportActions();
			}
			return toReturn;
		}

		
		/// <summary>
		/// Gets all populated catalogs.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>all populated catalogs in metadata for the driver ID passed in</returns>
		internal HashSet<DBCatalog> GetAllPopulatedCatalogs(string driverID)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			HashSet<DBCatalog> toReturn = new HashSet<DBCatalog>();
			if(dmd != null)
			{
				toReturn.AddRange(dmd.PopulatedCatalogs);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all the new elements for the database driver ID passed in. This recursively walks all the items in the metadata and collects all new elements in a hashset, which is returned.
		/// Never call this method during general state. It will only be called after the user has chosen to generate a script, when it will return all newly added elements, so a script can
		/// be written with these new elements. Retrieves the elements based on the filters passed in
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of the elements to retrieve.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogFilter">The catalog filter to use.</param>
		/// <param name="schemaFilter">The schema filter to use.</param>
		/// <returns>A hashset with the new elements, or empty one if none are present</returns>
		internal HashSet<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new HashSet<DBElementBase>() : dmd.GetAllNewElements(typeOfElementsToRetrieve, catalogFilter, schemaFilter);
		}


		/// <summary>
		/// Gets all the changed elements for the database driver ID passed in. This recursively walks all the items in the metadata and collects all changed elements in a hashset, which is returned.
		/// Never call this method during general state. It will only be called after the user has chosen to generate a script, when it will return all changed elements, so a script can
		/// be written with these new elements. Retrieves the elements based on the filters passed in
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of the elements to retrieve.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogFilter">The catalog filter to use.</param>
		/// <param name="schemaFilter">The schema filter to use.</param>
		/// <returns>A hashset with the changed elements, or empty one if none are present</returns>
		internal HashSet<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new HashSet<DBElementBase>() : dmd.GetAllChangedElements(typeOfElementsToRetrieve, catalogFilter, schemaFilter);
		}


		/// <summary>
		/// Gets all the elements marked for deletion for the database driver ID passed in. This recursively walks all the items in the metadata and collects all elements marked for deletion in a hashset,. which is returned.
		/// Never call this method during general state. It will only be called after the user has chosen to generate a script, when it will return all elements marked for deletion, so a script can
		/// be written with these new elements. Retrieves the elements based on the filters passed in
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of the elements to retrieve.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogFilter">The catalog filter to use.</param>
		/// <param name="schemaFilter">The schema filter to use.</param>
		/// <returns>A hashset with the elements marked for deletion, or empty one if none are present</returns>
		internal HashSet<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new HashSet<DBElementBase>() : dmd.GetAllElementsMarkedForDeletion(typeOfElementsToRetrieve, catalogFilter, schemaFilter);
		}


		/// <summary>
		/// Iterates over All Relationships of model relationships and element names live FK and Unique Constraints and reflects the rename of renamedTable inside those constraints.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="renamedTable">The renamed table.</param>
		/// <param name="properties">The project properties.</param>
		internal void ReflectTableRenameInConstraints(string driverID, DBTable renamedTable, ProjectProperties properties)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd != null)
			{
				dmd.ReflectTableRenameInConstraints(renamedTable, properties);
			}
		}


		/// <summary>
		/// Reflects the name change of a field inside table at the end of the tableFieldPath inside the metadata.
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="renamedTableField">The renamed table field.</param>
		/// <param name="properties">The project properties.</param>
		internal void ReflectTableFieldRenameInConstraints(string driverID, DBTableField renamedTableField, ProjectProperties properties)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			if(dmd != null)
			{
				dmd.ReflectTableFieldRenameInConstraints(renamedTableField, properties);
			}
		}


		/// <summary>
		/// Gets all constraints present in the metadata which are associated with elements which are marked for update and model created constraints present for update in the metadata. For example, when the relational data allow updating, and a '*' is found in the field,
		/// the constraint present for update is marked for deletion and a new one is in place.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">Type of the elements to retrieve.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="catalogFilter">The catalog filter to use.</param>
		/// <param name="schemaFilter">The schema filter to use.</param>
		/// <returns>A hashset with the elements marked for deletion, or empty one if none are present</returns>
		public HashSet<DBElementBase> GetAllConstraintsToDropForUpdateFromMetaData(DBElementType typeOfElementsToRetrieve, string driverID, string catalogFilter, string schemaFilter)
		{
			DatabaseMetaData dmd = GetMetaDataForDriverID(driverID);
			return dmd == null ? new HashSet<DBElementBase>() : dmd.GetAllConstraintsToDropForUpdate(typeOfElementsToRetrieve, catalogFilter, schemaFilter);
		}


		private void DeserializeTargetDatabase(XmlReader reader)
		{
			using(XmlReader subreader = reader.GetSubtreeReader())
			{
				// load the 'Type' attribute only, to determine which driver to use for deserialization. 
				string driverID = subreader.GetMandatoryAttribute("Type");
				DBDriverBase driver = CoreStateSingleton.GetInstance().LoadedDriverStore.GetValue(driverID);
				if(driver == null)
				{
					throw new XmlException(string.Format("The XML contains a reference to a driver with ID: '{0}' which isn't loaded, likely due to a missing ADO.NET provider.", driverID));
				}
				DatabaseMetaData dmd = new DatabaseMetaData(driverID, _containingProject);
				dmd.DeserializeFromReader(subreader, driver);
				this._metaDataPerDriverID.Add(dmd);
			}
		}
		

		/// <summary>
		/// Marks the store as changed, using the event MetaDataChanged, by firing the event. It passes in the involvedObject as the object which is changed, and the typeOfChange, describing the change.
		/// </summary>
		/// <param name="involvedObject">The involved object.</param>
		/// <param name="typeOfChange">The type of change.</param>
		private void MarkStoreAsChanged(DatabaseMetaData involvedObject, MetaDataChangeType typeOfChange)
		{
			this.MetaDataChanged.RaiseEvent(this, new ElementChangedEventArgs<MetaDataChangeType, DatabaseMetaData>(typeOfChange, involvedObject));
		}
		

		/// <summary>
		/// Binds the events for the metadata object passed in, so this class is notified of changes to the object.
		/// </summary>
		/// <param name="metaData">The meta data.</param>
		private void BindEvents(DatabaseMetaData metaData)
		{
			metaData.ContainedElementChanged += metaData_ContainedElementChanged;
			metaData.ContainedElementAdded += metaData_ContainedElementAdded;
			metaData.ContainedElementRemoved += metaData_ContainedElementRemoved;
		}
		

		/// <summary>
		/// Unbinds the events for the metadata object passed in, so this class is no longer notified of changes to the object.
		/// </summary>
		/// <param name="metaData">The meta data.</param>
		private void UnbindEvents(DatabaseMetaData metaData)
		{
			metaData.ContainedElementChanged -= metaData_ContainedElementChanged;
			metaData.ContainedElementAdded -= metaData_ContainedElementAdded;
			metaData.ContainedElementRemoved -= metaData_ContainedElementRemoved;
		}
		

		/// <summary>
		/// Handles the ContainedElementChanged event of the metaData object, by surfacing the event so it gets back to the main entity model in the project.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void metaData_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementChanged.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ContainedElementAdded event of the metaData object, by surfacing the event so it gets back to the main entity model in the project.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void metaData_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			ContainedElementAdded.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ContainedElementRemoved event of the metaData object, by surfacing the event so it gets back to the main entity model in the project.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void metaData_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			ContainedElementRemoved.RaiseEvent(sender, e);
		}


		/// <summary>
		/// Handles the ListChanged event of the _metaDataPerDriverID object.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void _metaDataPerDriverID_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			switch(e.ListChangedType)
			{
				case System.ComponentModel.ListChangedType.ItemAdded:
					var newMetaData = _metaDataPerDriverID[e.NewIndex];
					// bind events and raise metadata added event
					BindEvents(newMetaData);
					MarkStoreAsChanged(newMetaData, MetaDataChangeType.MetaDataAdded);
					break;
			}
		}

		/// <summary>
		/// Handles the ElementRemoved event of the MetaDataPerDriverID object.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs&lt;DatabaseMetaData&gt;"/> instance containing the event data.</param>
		private void _metaDataPerDriverID_ElementRemoved(object sender, Tools.Algorithmia.GeneralDataStructures.EventArguments.CollectionElementRemovedEventArgs<DatabaseMetaData> e)
		{
			// unbind all events from the element removed
			UnbindEvents(e.InvolvedElement);
			MarkStoreAsChanged(e.InvolvedElement, MetaDataChangeType.MetaDataRemoved);
		}



		#region Class Property Declarations
		/// <summary>
		/// Gets the meta data per driver ID.
		/// </summary>
		public KeyedCommandifiedList<DatabaseMetaData, string> MetaDataPerDriverID
		{
			get { return this._metaDataPerDriverID; }
		}
		#endregion
	}
}
