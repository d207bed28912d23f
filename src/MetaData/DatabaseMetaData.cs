using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.MetaData.Validation;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.Core.EventArguments;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData
{
	/// <summary>
	/// A candidate for having its data persisted. Database meta data, containing catalogs which in turn hold schemas etc.: the entire database's meta data. 
	/// The root of the meta data system
	/// </summary>
	public class DatabaseMetaData : ISerializableToXml
	{
		#region Class Member Declarations
		/// <summary>
		/// Raised when a contained element, located somewhere in the meta-data tree, is changed.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;
		/// <summary>
		/// Raised when a contained element, located somewhere in the meta-data tree, is added.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;
		/// <summary>
		/// Raised when a contained element, located somewhere in the meta-data tree, is removed.
		/// </summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;
		private readonly NotifyingKeyedCommandifiedList<DBCatalog, string, DBCatalogChangeType> _populatedCatalogs;
		private Dictionary<ConnectionElement, string> _connectionElements;
		private bool _eventsBound;
		private bool _deserializing;
		private readonly List<DBSequence> _systemSequences;
		private readonly string _driverID;
		private readonly Project _containingProject;
		#endregion


		/// <summary>CTor</summary>
		internal DatabaseMetaData(string driverID, Project containingProject)
		{
			_connectionElements = new Dictionary<ConnectionElement, string>();
			_populatedCatalogs = new NotifyingKeyedCommandifiedList<DBCatalog, string, DBCatalogChangeType>(c=>c.CatalogName, "CatalogName");
			_systemSequences = new List<DBSequence>();
			_driverID = driverID;
			_containingProject = containingProject;
			BindEvents();
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="connectionElements">The connection element names with their connection element (string) values</param>
		/// <param name="populatedCatalogs">The actual catalogs, containing schemas and meta data</param>
		/// <param name="systemSequences">The system sequences for the driver for this meta data.</param>
		/// <param name="driverID">The driver ID to which this meta data holder belongs</param>
		/// <param name="containingProject">The containing project instance.</param>
		public DatabaseMetaData(Dictionary<ConnectionElement, string> connectionElements, IEnumerable<DBCatalog> populatedCatalogs, List<DBSequence> systemSequences, string driverID, Project containingProject)
		{
			ArgumentVerifier.CantBeNull(connectionElements, "connectionElements");
			ArgumentVerifier.CantBeNull(populatedCatalogs, "populatedCatalogs");
			ArgumentVerifier.CantBeNull(systemSequences, "systemSequences");
			_connectionElements = new Dictionary<ConnectionElement, string>(connectionElements);
			_populatedCatalogs = new NotifyingKeyedCommandifiedList<DBCatalog, string, DBCatalogChangeType>(c => c.CatalogName, "CatalogName");
			_populatedCatalogs.AddRange(populatedCatalogs);
			_systemSequences = systemSequences;
			_driverID = driverID;
			_containingProject = containingProject;
			BindEvents();
		}
		
		#region Class Property Declarations
		/// <summary>
		/// Gets the connection elements for database connection, used to build a connection string
		/// Used by serialization routine.
		/// </summary>
		public Dictionary<ConnectionElement, string> ConnectionElements
		{
			get { return _connectionElements; }
			private set { _connectionElements = value; }
		}


		/// <summary>
		/// Gets the populated catalogs collection, it contains schemas and meta data for those schemas (tables, views, sp's and functions)
		/// </summary>
		public IList<DBCatalog> PopulatedCatalogs
		{
			get { return _populatedCatalogs; }
		}


		/// <summary>
		/// Gets the system sequences for meta data object
		/// </summary>
		public List<DBSequence> SystemSequences
		{
			get { return _systemSequences; }
		}


		/// <summary>
		/// Gets the driver ID as specified in this database meta data holder
		/// </summary>
		public string DriverID
		{
			get { return _driverID; }
		}
		#endregion


		/// <summary>
		/// Gets all mappable targets, which are all targets which can be used in entity mappings.
		/// </summary>
		/// <returns>A list with all mappable targets</returns>
		public IEnumerable<IProjectElementMapTargetElement> GetAllMappableTargets()
		{
			return this.PopulatedCatalogs.SelectMany(c => c.GetAllMappableTargets(), (c, t) => t);
		}


		/// <summary>
		/// Gets all the schema sequences group in all available catalogs
		/// </summary>
		/// <returns>A list with all sequences group in all schemas in all catalogs</returns>
		public IEnumerable<DBSequence> GetAllSchemaSequences()
		{
			return this.PopulatedCatalogs.SelectMany(c => c.Schemas, ( c, s ) => new { c, s } ).SelectMany(a => a.s.Sequences, (a, sq) => sq);
		}


		/// <summary>
		/// Searches all catalogs available for the name
		/// </summary>
		/// <param name="catalogName">Name of the catalog to look for</param>
		/// <returns>Catalog if found, null otherwise</returns>
		public DBCatalog FindCatalogByName(string catalogName)
		{
			return FindCatalogByName(catalogName, false);
		}
		
		
		/// <summary>
		/// Searches all catalogs available for the name
		/// </summary>
		/// <param name="catalogName">Name of the catalog to look for</param>
		/// <param name="caseInsensitiveComparison">Flag for case-insensitive string comparison</param>
		/// <returns>Catalog if found, null otherwise</returns>
		public DBCatalog FindCatalogByName(string catalogName, bool caseInsensitiveComparison)
		{
			if(caseInsensitiveComparison) 
			{
				string toCompareWith = catalogName.ToLowerInvariant();
				return _populatedCatalogs.FirstOrDefault(c => c.CatalogName.ToLowerInvariant() == toCompareWith);
			}
			
			return _populatedCatalogs.FindFirstByKey(catalogName);
		}


		/// <summary>
		/// Gets or creates table using the specified catalog and schema name and table name
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <returns></returns>
		public DBTable GetOrCreateTable(string catalogName, string schemaName, string tableName)
		{
			DBCatalog catalog = this.GetOrCreateCatalog(catalogName);
			DBSchema schema = catalog.GetOrCreateSchema(schemaName);
			return schema.GetOrCreateTable(tableName);
		}


		/// <summary>
		/// Gets or creates a DBSequence instance using the specified catalog name, schema name and sequence name.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <returns></returns>
		public DBSequence GetOrCreateSequence(string catalogName, string schemaName, string sequenceName)
		{
			DBCatalog catalog = this.GetOrCreateCatalog(catalogName);
			DBSchema schema = catalog.GetOrCreateSchema(schemaName);
			return schema.GetOrCreateSequence(sequenceName);
		}


		/// <summary>
		/// Gets or create a new database catalog object and returns that. If it doesn't already exist.
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <returns></returns>
		public DBCatalog GetOrCreateCatalog(string catalogName)
		{
			DBCatalog catalog = this.FindCatalogByName(catalogName, true);
			if(catalog == null)
			{
				catalog = new DBCatalog(_driverID, catalogName) {CreatedByDesigner = true};
				this.PopulatedCatalogs.Add(catalog);
			}
			return catalog;
		}


		/// <summary>
		/// Checks if a graph has any element of the specified type
		/// </summary>
		/// <param name="typeOfElement">type to check</param>
		/// <returns>true if type is found, false otherwise</returns>
		public bool ContainsAnyElementOfType(DBElementType typeOfElement)
		{
			if(typeOfElement == DBElementType.DBCatalog)
			{
				return _populatedCatalogs.Count > 0;
			}
			else
			{
				return _populatedCatalogs.Any(s => s.ContainsAnyElementOfType(typeOfElement));
			}
		}


		/// <summary>
		/// Validates the catalog name specified to see if it's a valid catalog name for a catalog
		/// </summary>
		/// <param name="driverToUse">Driver to use in validation step</param>
		/// <param name="containingCatalog">The containing catalog of the element, if applicable. May be null</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">Flag for checking for duplicate names</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>true if the name specified was valid , false otherwise</returns>
		public bool ValidateCatalogName(DBDriverBase driverToUse, DBCatalog containingCatalog, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			return ValidateName(new CatalogNameValidator(containingCatalog, this), nameToValidate, checkForDuplicates, out errorText);
		}


		/// <summary>
		/// Validates the schema name specified to see if it's a valid schema name for a schema
		/// </summary>
		/// <param name="driverToUse">Driver to use in validation step</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="containingSchema">The containing schema of the element, if applicable. May be null</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">Flag for checking for duplicate names</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>true if the name specified was valid, false otherwise</returns>
		public bool ValidateSchemaName(DBDriverBase driverToUse, string catalogName, DBSchema containingSchema, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			bool toReturn = ValidateName(new SchemaNameValidator(catalogName, containingSchema, this), nameToValidate, checkForDuplicates, out errorText);
			// check if the schema is the default schema of the drivers. If so, renaming isn't allowed, so we report an error here.
			if(toReturn && !driverToUse.SupportsMultipleSchemas)
			{
				// schema is in the DB driver, not supporting multiple schemas, so only default allowed. Check if name is the name
				// of the default schema.
				DBSchema defSchema = driverToUse.GetDefaultEmptySchema(null);
				toReturn = defSchema.SchemaOwner == nameToValidate;
				if(!toReturn)
				{
					errorText = "You can't rename the default schema";
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Validates the table name specified to see if it's a valid table name for a table
		/// </summary>
		/// <param name="catalogName">The catalog name the table is located in</param>
		/// <param name="schemaName">The schema name the table is located in</param>
		/// <param name="containingTable">The containing table of the element, if applicable. May be null</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">Flag for checking for duplicate names</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>true if the name specified was valid , false otherwise</returns>
		public bool ValidateTableName(string catalogName, string schemaName, DBTable containingTable, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			TableNameValidator nameValidator = new TableNameValidator(catalogName, schemaName, containingTable, this);
			return ValidateName(nameValidator, nameToValidate, checkForDuplicates, out errorText);
		}


		/// <summary>
		/// Validates the sequence name specified to see if it's a valid sequence name for a sequence
		/// </summary>
		/// <param name="catalogName">The catalog name the sequence is located in</param>
		/// <param name="schemaName">The schema name the sequence is located in</param>
		/// <param name="containingSequence">The containing sequence in the tree, if applicable. May be null</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">Flag for checking for duplicate names</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>True if the sequence to validate is valid, false otherwise</returns>
		public bool ValidateSequenceName(string catalogName, string schemaName, DBSequence containingSequence, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			SequenceNameValidator nameValidator = new SequenceNameValidator(catalogName, schemaName, containingSequence, this);
			return ValidateName(nameValidator, nameToValidate, checkForDuplicates, out errorText);
		}


		/// <summary>
		/// Validates the tablefield name specified to see if it's a valid table field name for a tablefield
		/// </summary>
		/// <param name="containingTable">the containing table of the tablefield to validate. Cannot be null.</param>
		/// <param name="containingField">The containing field in the tree, if applicable. May be null</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">Flag for checking for duplicate names</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>True if the field to validate is valid, false otherwise</returns>
		public bool ValidateTableFieldName(DBTable containingTable, DBTableField containingField, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			TableFieldNameValidator nameValidator = new TableFieldNameValidator(containingTable, containingField, this);
			return ValidateName(nameValidator, nameToValidate, checkForDuplicates, out errorText);
		}


		/// <summary>
		/// Gets all the user defined CLR types used in the meta-data.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<Type> GetAllUDTCLRTypesFromMetaData()
		{
			HashSet<Type> toReturn = new HashSet<Type>();
			IEnumerable<IProjectElementMapTargetElement> targets = this.GetAllMappingTargets();
			foreach(IProjectElementMapTargetElement target in targets)
			{
				foreach(IProjectElementFieldMapTargetElement field in target.Fields)
				{
					if(field.TypeDefinition.NetTypeSetByUserDefinedType)
					{
						toReturn.Add(field.TypeDefinition.DBTypeAsNETType);
					}
				}
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Retrieves all mapping targets contained in the meta-data.
		/// </summary>
		internal IEnumerable<IProjectElementMapTargetElement> GetAllMappingTargets()
		{
			var rs = (from c in this.PopulatedCatalogs
					  from s in c.Schemas
					  from e in s.Tables.Cast<IProjectElementMapTargetElement>()
									.Concat(s.Views.Cast<IProjectElementMapTargetElement>())
									.Concat(s.TableValuedFunctions.Cast<IProjectElementMapTargetElement>())
									.Concat((from t in s.TableValuedFunctions where t.Resultset != null select t.Resultset).Cast<IProjectElementMapTargetElement>())
									.Concat(s.StoredProcedures.Cast<IProjectElementMapTargetElement>())
									.Concat((from sp in s.StoredProcedures where sp.Resultsets.Count > 0 from resultset in sp.Resultsets select resultset).Cast<IProjectElementMapTargetElement>())
					  orderby c.CatalogName, s.SchemaOwner, e.Name
					  select e);
			return rs;
		}
		

		#region Public ISerializableToXml methods 
		/// <summary>
		/// Serializes the content of this class to an Xml element which is written to an xmlwriter instance.
		/// </summary>
		/// <param name="serializer">The XmlWriter to write the Xml satement to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("TargetDatabase");
			serializer.Writer.WriteAttributeString("Type", this.DriverID);
			// serialize connection element data:
			this.SerializeConnectionElements(serializer);
			this.SerializeSystemSequences(serializer);
			// serialize populatedcatalogs
			if(this.PopulatedCatalogs.Count > 0)
			{
				SerializeCatalogs(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the content of this class from an XMLreader instance using the driverinstance specified to create meta data objects.
		/// </summary>
		/// <param name="reader">The XMLreader to read the xml from.</param>
		/// <param name="driverInstance">The driver instance to use during the deserialization.</param>
		public void DeserializeFromReader(XmlReader reader, DBDriverBase driverInstance)
		{
			try
			{
				_deserializing = true;
				this.UnbindEvents();
				using(XmlReader subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						switch(subReader.LocalName)
						{
							case "ConnectionElements":
								this.DeserializeConnectionElements(subReader);
								break;
							case "SystemSequences":
								this.DeserializeSystemSequences(subReader);
								break;
							case "Catalogs":
								this.DeserializeCatalogs(subReader, driverInstance);
								break;
						}
					}
				}
				BindEvents();
			}
			finally
			{
				_deserializing = false;
			}
		}
		#endregion

		
		/// <summary>
		/// Merges the current populated catalogs into the currently present meta data. Action is performed while the existing
		/// meta data is in persistent storage!
		/// </summary>
		/// <param name="populatedCatalogs">The populated catalogs from the database</param>
		/// <param name="refreshLogNode">The current log node to add new log nodes to</param>
		/// <param name="containingProject">The containing project instance</param>
		/// <param name="preferences">The user preferences object</param>
		internal void RefreshMetaData(IEnumerable<DBCatalog> populatedCatalogs, LogNode refreshLogNode, Project containingProject, UserConfiguration preferences)
		{
			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(_driverID, false);
			bool isSingleDBServerDriver = driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.ReverseEngineeringFullCatalogRefresh) &&
				driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.MultiCatalogsInDB);
			Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>>
				linksToConstraints = containingProject.RetrieveNormalRelationshipEdgesToMetaDataElementsPairs(_driverID);
			// keep the automatic navigator naming overrides, use the catalog schema schemaelement name as a key
			Dictionary<RelationshipEdge, Pair<string, string>> autoNavNamesToSet = 
				containingProject.RetrieveAutomaticNavigatorNamesForRelationships();
			List<DBCatalog> catalogsToRemove = new List<DBCatalog>();
			if(this.PopulatedCatalogs.Count > 0)
			{
				// iterate over the new collection, look up target by name.
				foreach(DBCatalog catalog in populatedCatalogs)
				{
					DBCatalog catalogMatchWithCatalogName = this.PopulatedCatalogs.FirstOrDefault(c => c.CatalogName == catalog.CatalogName);
					if(catalogMatchWithCatalogName == null)
					{
						if(isSingleDBServerDriver)
						{
							// in that case we will never merge, as the catalog is always the same (as a new catalog implies a new db)
							continue;
						}
						// no match found, so use the first catalog available which has no namesake among the new catalogs (it's renamed). If there's none, the catalog is new.
						catalogMatchWithCatalogName = this.PopulatedCatalogs.FirstOrDefault(c => populatedCatalogs.All(n => n.CatalogName != c.CatalogName));
						if(catalogMatchWithCatalogName == null)
						{
							continue;
						}
					}
					CatalogRefresher refresher = new CatalogRefresher(containingProject, catalogMatchWithCatalogName, catalog, preferences);
					refresher.MigrateProjectToNewCatalog();
					refreshLogNode.Nodes.Add(catalog.CatalogName, refresher.ActivityLog);
					catalogsToRemove.Add(catalogMatchWithCatalogName);
				}
			}
			foreach(DBCatalog catalog in catalogsToRemove)
			{
				// we do this one by one as ExcludeContainedElement of the enumerator doesn't trap removing of items.
				this.PopulatedCatalogs.Remove(catalog);
			}
			this.PopulatedCatalogs.AddRange(populatedCatalogs);
			// post-process now: the constraints will be re-used so we can resupply the info related to those constraints to their related objects
			LogNode postMigrationProcessingLogNode = new LogNode("Post-migration actions performed on entity model and other project elements", LogNodeType.GroupNode | LogNodeType.Project);
			refreshLogNode.Nodes.Add(Guid.NewGuid(), postMigrationProcessingLogNode);
			containingProject.MigrateRelationshipsAndUniqueConstraints(_driverID, preferences, this.PopulatedCatalogs, linksToConstraints, postMigrationProcessingLogNode);
			containingProject.PerformPostRefreshFixUps(postMigrationProcessingLogNode, preferences, autoNavNamesToSet);
			containingProject.PerformFieldIndexResets(this.DriverID, postMigrationProcessingLogNode);
		}


		/// <summary>
		/// Calls exclude for all populated catalogs.
		/// </summary>
		internal void Exclude()
		{
			List<DBCatalog> catalogs = this.PopulatedCatalogs.ToList();
			foreach(DBCatalog catalog in catalogs)
			{
				catalog.Exclude();
			}
		}


		/// <summary>
		/// Gets or creates the sequence if necessary. If the driver instance for the current driver ID doesn't support sequences, null is returned.
		/// If the current system doesn't contain the sequence, it is created
		/// </summary>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <param name="preferSystemSequencesOverSchemaSequences">if set to <c>true</c> it will prefer system sequences over schema sequences.</param>
		/// <returns></returns>
		internal DBSequence GetOrCreateSequenceIfNecessary(string catalogName, string schemaName, string sequenceName, bool preferSystemSequencesOverSchemaSequences)
		{
			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID, false);
			if(driver == null)
			{
				return null;
			}

			DBSequence toCreateAndUseIfNeeded = this.SystemSequences.FirstOrDefault();
			DBSequence retValue = toCreateAndUseIfNeeded;
			
			if(driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.Sequences))
			{
				// driver supports sequences, create a relationship value or identity value
				if((!preferSystemSequencesOverSchemaSequences) || 
					(preferSystemSequencesOverSchemaSequences && toCreateAndUseIfNeeded == null))
				{
					retValue = this.GetOrCreateSequence(catalogName, schemaName, sequenceName);
				}
			}
			
			return retValue;
		}


		/// <summary>
		/// Finds the map target element.
		/// </summary>
		/// <param name="targetName">Name of the target.</param>
		/// <returns></returns>
		internal IProjectElementMapTargetElement FindMapTargetElement(string targetName)
		{
			if(this.PopulatedCatalogs.Count <= 0)
			{
				// not populated
				return null;
			}

			string[] fragments = targetName.Split(new char[] { ':' });
			if(fragments.Length < 3)
			{
				return null;
			}
			
			IProjectElementMapTargetElement toReturn = null;
			// find catalog
			DBCatalog catalog = this.FindCatalogByName(fragments[0]);
			if(catalog == null)
			{
				return null;
			}
			// find schema
			DBSchema schema = catalog.FindSchemaByName(fragments[1]);
			if(schema == null)
			{
				return null;
			}
			switch(fragments.Length)
			{
				case 3:
					// schema element or resultset
					toReturn = schema.FindTableByName(fragments[2]);
					if(toReturn == null)
					{
						toReturn = schema.FindViewByName(fragments[2]);
					}
					if(toReturn == null)
					{
						toReturn = schema.FindStoredProcedureByName(fragments[2]);
					}
					if(toReturn == null)
					{
						toReturn = schema.FindTableValuedFunctionByName(fragments[2]);
					}
					break;
				case 4:
					// resultset. Find sp or tvf first
					DBStoredProcedure sp = schema.FindStoredProcedureByName(fragments[2]);
					if(sp == null)
					{
						DBTableValuedFunction tvf = schema.FindTableValuedFunctionByName(fragments[2]);
						if(tvf != null)
						{
							toReturn = tvf.Resultset;
						}
					}
					else
					{
						toReturn = sp.Resultsets.FirstOrDefault(rs=>rs.Name == fragments[3]);
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Finds the sequence.
		/// </summary>
		/// <param name="sequenceName">Name of the sequence.</param>
		/// <returns></returns>
		internal DBSequence FindSequence(string sequenceName)
		{
			if(this.PopulatedCatalogs.Count <= 0)
			{
				// not populated
				return null;
			}

			string[] fragments = sequenceName.Split(new char[] { ':' });
			if(fragments.Length == 1)
			{
				// system sequence reference
				return this.SystemSequences.FirstOrDefault(s=>s.Name == fragments[0]);
			}
			else
			{
				// find catalog
				DBCatalog catalog = this.FindCatalogByName(fragments[0]);
				if(catalog == null)
				{
					return null;
				}
				// find schema
				DBSchema schema = catalog.FindSchemaByName(fragments[1]);
				if(schema != null)
				{
					return schema.FindSequenceByName(fragments[2]);
				}
			}
			return null;
		}


		/// <summary>
		/// Produces schema and catalog names usable for the new table (to be) created given the catalog name specified (which can be an empty string) and
		/// a group name which can be an empty string. All out parameters will have a usable value.
		/// </summary>
		/// <param name="groupName">Name of the group. Can be empty</param>
		/// <param name="potentialCatalogName">Name of the catalog to use as the basis for name production.</param>
		/// <param name="catalogName">Name of the catalog.</param>
		/// <param name="schemaName">Name of the schema.</param>
		internal void ProduceUsableSchemaAndCatalogNamesForNewTable(string groupName, string potentialCatalogName, out string catalogName, out string schemaName)
		{
			catalogName = potentialCatalogName;
			schemaName = "Default";
			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID, false);
			if(driver == null)
			{
				// leave.
				return;
			}
			
			DBCatalog firstCatalog = null;
			// see if there are populated catalogs, if not, the catalog name is what might be supplied. Otherwise we need to find a catalog to use.
			if(this.PopulatedCatalogs.Count > 0)
			{
				firstCatalog = this.PopulatedCatalogs.First();
				catalogName = firstCatalog.CatalogName;
			}

			// check if there is a group name supplied. Otherwise use the first available schema
			schemaName = groupName;
			if(string.IsNullOrEmpty(schemaName) || 
				(!driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.SchemasCreatableByEldeRia) &&
					!(driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.SupportsMultipleSchemas) &&
						driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.ReverseEngineeringFullCatalogRefresh))))
			{
				// no schema! Use the first one available (if there is one, otherwise use the default schema name available in the driver)
				if(firstCatalog != null && firstCatalog.Schemas.Any())
				{
					schemaName = firstCatalog.Schemas.First().SchemaOwner;
				}
				else
				{
					schemaName = driver.GetDefaultSchemaName();
				}
			}
		}


		/// <summary>
		/// Removes the specified element from this meta object.
		/// </summary>
		/// <param name="elementToExclude">Element to remove</param>
		internal void ExcludeContainedElement(DBCatalog elementToExclude)
		{
			if(elementToExclude == null)
			{
				return;
			}
			this.PopulatedCatalogs.Remove(elementToExclude);
			elementToExclude.MarkElementAsRemoved();
		}


		/// <summary>
		/// Creates one FK constraint if necessary. If different fk targets need different fields, use several calls to this method, with different field pairs
		/// for each target table.
		/// </summary>
		/// <param name="fieldPairs">The field pairs.</param>
		/// <param name="modelBasedForeignKeyConstraints">A list of fk constraints which were created from the model (not from the database). It's like <paramref name="forModelOnlyRelationship"/>, but used
		/// for relationships based off the shown model.</param>
		/// <param name="forModelOnlyRelationship">if true is passed, the fk constraints are created based on the default drivers rules. These constraints will then be 
		/// constraints which will always have the same point of departure for the 'referenced table' and they will initially be a 'soft' constraint, e.g. not in 
		/// the database (not marked as excluded), at least until the 'create foreign key constraints' method is run by the user. Also only 1 constraints will be 
		/// created from the default drivers rules. If false is passed, a fk constraint for all the pairs with the specified pair and  fk table name. Effectively
		/// the same as mapping then, as only 1 fk constraint will be created for the specified pairs list.</param>
		/// <param name="updateRuleAction">Update rule action. The rule action is only applied to  the constraint being created / maintained if the current rdbms driver for
		/// this metadata object supports update rules.</param>
		/// <param name="deleteRuleAction">Delete rule action. The rule action is only applied to  the constraint being created / maintained if the current rdbms driver for
		/// this metadata object supports delete rules.</param>
		/// <param name="avoidRuleWriteOnExistingFk">if true, the passed in delete and update rule actions are shun if the targeted foreign key constraint already exists.
		/// This means the rule action has no effect on the fkconstraint but for the creation step. This makes it possible to maintain rule actions on metadata level if 
		/// more than the project's designer (or project file) needs to set the rule actions.</param>
		/// <exception cref="InternalErrorException">If the method is called without any pairs specified.</exception>
		internal void CreateFkConstraint(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs, MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, 
										 bool forModelOnlyRelationship, ForeignKeyRuleAction updateRuleAction, ForeignKeyRuleAction deleteRuleAction, bool avoidRuleWriteOnExistingFk)
		{
			ArgumentVerifier.CantBeNull(fieldPairs, "fieldPairs");
			if(fieldPairs.Count <= 0)
			{
				throw new InternalErrorException(System.Reflection.MethodBase.GetCurrentMethod(), "No fieldPairs specified");
			}

			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID, false);
			if(driver.CheckIfFkConstraintCanBeCreated(fieldPairs))
			{
				// constraint can be created: it is possible to create a constraint. Supply this fieldpair dictionary to a constraint which
				// can create or find a match for the fieldpairs dictionary.
				bool constraintAlreadyPresent;
				string constraintName = ApplicationUtils.CreateFkConstraintName(fieldPairs, _containingProject.Properties, _driverID);
				
				// create a constraint for the current table with the targettable
				// here we supply a method to log the sql which is created during primary key constraint creation.
				DBForeignKeyConstraint constraint = 
					((DBTable)fieldPairs[0].Value1.Parent).CreateNewFkConstraintIfNecessary(fieldPairs, constraintName, 
							s=>MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectMetaDataAdjustment, s),
						forModelOnlyRelationship, out constraintAlreadyPresent);
				if(constraint != null)
				{
					// if the constraint is created from the model relationships AND same-source creation was requested (= forModelOnlyRelationship = true)
					// AND the constraint pointed to is created by the designer, we don't add it to the model fk constraints subset: if a project
					// file is reloaded, the relationship is re-read and the constraint would become duplicated. The mapping data has no knowledge
					// about our main goal: relationship definition for a DMBS without fk constraints definition
					// So if the constraint is already created by the designer AND should be a model only relationship, we leave it.
					if(!forModelOnlyRelationship || (forModelOnlyRelationship && !constraint.CreatedByDesigner))
					{
						// add to fk dictionary. WARN: In case the relationship is defined in both the TOM and the DBMS, this FK constraint instance is found again in 
						// the TOM method RetrieveNormalRelationshipEdgesToMetaDataElementsPairs which is called again here. The code now checks if the driver supports
						// fk's in the DBMS, so the FK constraint instances used are the one from the DBMS (like now, as the ForeigKeyConstraints methods return
						// these instances). 
						modelBasedForeignKeyConstraints.Add(this._driverID, constraint);
						if(!constraintAlreadyPresent || !avoidRuleWriteOnExistingFk)
						{
							// get the actions and apply them to the created constraint
							if(driver.RdbmsFunctionalityAspects.Any(a => a == RdbmsFunctionalityAspect.DeleteRuleActionSupportOnFkConstraintCreate))
							{
								constraint.DeleteRuleAction = deleteRuleAction;
							}
							if(driver.RdbmsFunctionalityAspects.Any(a => a == RdbmsFunctionalityAspect.UpdateRuleActionSupportOnFkConstraintCreate))
							{
								constraint.UpdateRuleAction = updateRuleAction;
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Finds the foreign key constraint using field pairs.
		/// </summary>
		/// <param name="fieldPairs">The field pairs.</param>
		/// <returns></returns>
		internal static DBForeignKeyConstraint FindForeignKeyConstraintUsingFieldPairs(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs)
		{
			if((fieldPairs.Count <= 0) || (fieldPairs[0].Value1 == null) || (fieldPairs[0].Value1.Parent == null) || 
				(fieldPairs[0].Value1.Parent.ElementType != ProjectElementMapTargetElementType.Table))
			{
				return null;
			}

			List<DBTableField> fkFieldPerTable = new List<DBTableField>();
			List<DBTableField> pkFieldPerTable = new List<DBTableField>();
			fieldPairs.SplitPairs(fkFieldPerTable, pkFieldPerTable);

			IEnumerable<DBForeignKeyConstraint> constraints = ((DBTable)fieldPairs[0].Value1.Parent).FindFKConstraintsByFieldSets(fkFieldPerTable, pkFieldPerTable);
			// find the first item which isn't marked for deletion
			return constraints.Where(fk => fk.MarkedForDeletion == false).FirstOrDefault();
		}


		/// <summary>
		/// Finds a unique constraint using the fields specified. The constraint found is one which fits to the field constellation specified, it's
		/// name isn't considered. If you're interested in whether or not these fields points to one unique constraint, check the constraint's 
		/// nr. of fields with the nr. of fields passed in
		/// </summary>
		/// <param name="fields">The fields to find the unique constraint with</param>
		/// <returns>Unique contraint found or null if not found</returns>
		internal static DBUniqueConstraint FindUniqueConstraintsUsingFields(List<IProjectElementFieldMapTargetElement> fields)
		{
			if(fields.Count <= 0)
			{
				return null;
			}

			IProjectElementMapTargetElement fieldsParentNonNull = fields.Where(f => f != null).Select(f => f.Parent).FirstOrDefault();
			// make sure we're dealing with DBTable as parent, as unique constraints can only exist for tables.
			if((fieldsParentNonNull == null) || (fieldsParentNonNull != null && fieldsParentNonNull.ElementType != ProjectElementMapTargetElementType.Table))
			{
				return null;
			}

			return ((DBTable)fieldsParentNonNull).FindUCConstraintsByFieldSet(fields.Cast<DBTableField>().ToList()).
				Where(uc => uc.MarkedForDeletion == false).FirstOrDefault();
		}


		/// <summary>
		/// Creates one unique constraint if necessary, and adds it to the modelBasedUniqueConstraintsDictionary.
		/// </summary>
		/// <remarks>The fields are expected to be in the same table! This can be enforced using de CorrelateFieldsWithTargetElements method</remarks>
		/// <param name="fields">The fields.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints dictionary.</param>
		/// <param name="forModelOnlyRelationship">if true is passed, the unique constraints are created based on the default drivers rules. These constraints will then be 
		/// constraints which will always have the same point of departure for the 'referenced table' and they will initially be a 'soft' constraint, e.g. not in 
		/// the database (not marked as excluded), at least until the 'create foreign key constraints' method is run by the user. Also only 1 constraints will be 
		/// created from the default drivers rules. If false is passed, a unique constraint for all the pairs with the specified pair and  fk table name. Effectively
		/// the same as mapping then, as only 1 unique constraint will be created for the specified set of fields.</param>
		/// <exception cref="InternalErrorException">If the method is called without any fields specified.</exception>
		internal void CreateUcConstraint(List<IProjectElementFieldMapTargetElement> fields, MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints, bool forModelOnlyRelationship)
		{
			ArgumentVerifier.CantBeNull(fields, "fields");
			if(fields.Count <= 0)
			{
				throw new InternalErrorException(System.Reflection.MethodBase.GetCurrentMethod(), "No fields specified");
			}

			DBTable fieldsParentTable = ((DBTable)fields[0].Parent);

			// create the name for the constraint.
			string constraintName = ApplicationUtils.CreateUniqueConstraintName(fieldsParentTable, fields, _containingProject.Properties, _driverID);

			// create a constraint for the current table with the targettable
			// here we supply a method to log the sql which is created during unique constraint creation.
			DBUniqueConstraint constraint = 
				(fields[0].Parent as DBTable).CreateNewUcConstraintIfNecessary(fields, constraintName, s=>MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectMetaDataAdjustment, s),
					forModelOnlyRelationship);
			if( constraint != null )
			{
				// if the constraint is created from the model relationships AND same-source creation was requested (= forModelOnlyRelationship = true)
				// AND the constraint pointed to is created by the designer, we don't add it to the model uc constraints subset: if a project
				// file is reloaded, the relationship is re-read and the constraint would become duplicated.
				// So if the constraint is already created by the designer AND should be a model only relationship, we leave it.
				if(!forModelOnlyRelationship || (forModelOnlyRelationship && !constraint.CreatedByDesigner))
				{
					// add to uc dictionary
					modelBasedUniqueConstraints.Add(this._driverID, constraint);
				}
			}
		}


		/// <summary>
		/// Marks the invalid fk and unique constraints (the one referenced by the mappings but not available or going towards empty tables (so without any fields)) 
		///  for deletion.
		/// </summary>
		/// <param name="targetTablesOfMappingForDatabase">The target tables of mapping for database.</param>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		internal void MarkInvalidFkAndUniqueConstraintsForDeletion(HashSet<IProjectElementMapTargetElement> targetTablesOfMappingForDatabase,
																		HashSet<DBForeignKeyConstraint> modelBasedForeignKeyConstraints,
																		HashSet<DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			foreach(DBCatalog catalog in this.PopulatedCatalogs)
			{
				catalog.MarkInvalidFkAndUniqueConstraintsForDeletion(targetTablesOfMappingForDatabase, modelBasedForeignKeyConstraints, modelBasedUniqueConstraints);
			}
		}


		/// <summary>
		/// Sets the identity fields in target.
		/// </summary>
		/// <param name="systemSequencedFields">The system sequenced fields.</param>
		/// <param name="target">The target.</param>
		internal static void SetIdentityFieldsInTarget(List<IProjectElementFieldMapTargetElement> systemSequencedFields, IProjectElementMapTargetElement target)
		{
			ArgumentVerifier.CantBeNull(systemSequencedFields, "systemSequencedFields");
			if(target == null)
			{
				return;
			}
			// iterate over tbe target's fields. for those which are not in systemsequencedfields, we have to set the identity property value to false.
			// for those in the system sequencedfields, we have to set the identity property value to true. We find them by looking at the fields belonging to the target.
			List<IProjectElementFieldMapTargetElement> fieldsToSetIdentityValueToFalse = 
				target.Fields.Cast<IProjectElementFieldMapTargetElement>().Where(f => f.IsIdentity && (!systemSequencedFields.Contains(f)) && f.DefaultSequence == null).ToList();

			// now do the update
			foreach(DBTableField tableField in fieldsToSetIdentityValueToFalse)
			{
				tableField.IsIdentity = false;
			}
			
			// now iterate over the fields in systemSequencedFields and set their IdentityValue to true.
			foreach(DBTableField tableField in systemSequencedFields)
			{
				tableField.IsIdentity = true;
			}
		}


		/// <summary>
		/// Sets the default values on fields in target using the field/value pair list specified.
		/// </summary>
		/// <param name="defaultValuePerField">The default value per field.</param>
		/// <param name="target">The target.</param>
		internal void SetDefaultValuesOnFieldsInTarget(List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>> defaultValuePerField, IProjectElementMapTargetElement target)
		{
			ArgumentVerifier.CantBeNull(defaultValuePerField, "defaultValuePerField");
			if(target == null)
			{
				return;
			}
			DBTable t = target as DBTable;
			if(t == null)
			{
				return;
			}
			t.SetDefaultValuesOnFields(defaultValuePerField);
		}


		/// <summary>
		/// Sets the PK fields in target.
		/// </summary>
		/// <param name="pkFields">The pk fields.</param>
		/// <param name="target">The target.</param>
		internal void SetPkFieldsInTarget(List<IProjectElementFieldMapTargetElement> pkFields, IProjectElementMapTargetElement target)
		{
			ArgumentVerifier.CantBeNull(pkFields, "pkFields");
			if(target == null)
			{
				return;
			}
			// target has to be DBTable.
			DBTable t = target as DBTable;
			if(t == null)
			{
				return;
			}
			// Tell the table which fields are pk. This will set the fields' IsPrimaryKey flag.
			t.SetPkFields(pkFields);
			
			//Also set the default constraint name for the PK constraint using the current target's name.
			t.SetPkConstraintNameIfNecessary(ApplicationUtils.CreatePkConstraintName(t, _containingProject.Properties, _driverID));
		}


		/// <summary>
		/// Renames the catalog, if necessary
		/// </summary>
		/// <param name="catalogToRename">The catalog to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameCatalog(DBCatalog catalogToRename, string newName)
		{
			if(catalogToRename == null)
			{
				return;
			}
			string clampedNewName = ApplicationUtils.ClampMetaDataNameToNameLengthLimit(this._driverID, newName);
			string areYouSure;
			bool toReturn = this.ValidateCatalogName(CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this._driverID, false), catalogToRename, clampedNewName, true, out areYouSure);
			if(!toReturn)
			{
				throw new ValidationException(areYouSure, "CatalogName");
			}
			catalogToRename.CatalogName = clampedNewName;
		}


		/// <summary>
		/// Renames the schema, if necessary
		/// </summary>
		/// <param name="schemaToRename">The schema to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameSchema(DBSchema schemaToRename, string newName)
		{
			if(schemaToRename == null)
			{
				return;
			}
			string clampedNewName = ApplicationUtils.ClampMetaDataNameToNameLengthLimit(this._driverID, newName);
			string areYouSure;
			bool toReturn = this.ValidateSchemaName(CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this._driverID, false), string.Empty, schemaToRename, clampedNewName, true, out areYouSure);
			if(!toReturn)
			{
				throw new ValidationException(areYouSure, "SchemaOwner");
			}
			schemaToRename.SchemaOwner = clampedNewName;
		}

		/// <summary>
		/// Renames the sequence, if necessary
		/// </summary>
		/// <param name="sequenceToRename">The sequence to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameSequence(DBSequence sequenceToRename, string newName)
		{
			if(sequenceToRename == null)
			{
				return;
			}
			string clampedNewName = ApplicationUtils.ClampMetaDataNameToNameLengthLimit(this._driverID, newName);

			// no check if there's already a group or catalog present with that name, as those can be overriden in TOM or project file to non-dbms names.
			// test validation step with the supplied input. Needed to check if there aren't other sequences with this
			// name in the same catalog / schema
			string areYouSure;
			bool toReturn = this.ValidateSequenceName(string.Empty, string.Empty, sequenceToRename, clampedNewName, true, out areYouSure);
			if(!toReturn)
			{
				throw new ValidationException(areYouSure, "Name");
			}
			sequenceToRename.Name = clampedNewName;
		}


		/// <summary>
		/// Renames the table, if necessary
		/// </summary>
		/// <param name="tableToRename">The table to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameTable(DBTable tableToRename, string newName)
		{
			if(tableToRename == null)
			{
				return;
			}
			string clampedNewName = ApplicationUtils.ClampMetaDataNameToNameLengthLimit(this._driverID, newName);

			// no check if there's already a group or catalog present with that name, as those can be overriden in TOM or project file to non-dbms names.
			// test validation step with the supplied input. Needed to check if there aren't other tables with this
			// name in the same catalog / schema
			string areYouSure;
			bool toReturn = this.ValidateTableName(string.Empty, string.Empty, tableToRename, clampedNewName, true, out areYouSure);
			if(!toReturn)
			{
				throw new ValidationException(areYouSure, "Name");
			}
			tableToRename.Name = clampedNewName;
		}


		/// <summary>
		/// Renames the table field, if necessary
		/// </summary>
		/// <param name="tableFieldToRename">The table field to rename.</param>
		/// <param name="newName">The new name.</param>
		internal void RenameTableField(DBTableField tableFieldToRename, string newName)
		{
			if(tableFieldToRename == null)
			{
				return;
			}
			string clampedNewName = ApplicationUtils.ClampMetaDataNameToNameLengthLimit(this._driverID, newName);
			string areYouSure;
			bool toReturn = this.ValidateTableFieldName(tableFieldToRename.ParentTable, tableFieldToRename, clampedNewName, true, out areYouSure);
			if(!toReturn)
			{
				throw new ValidationException(areYouSure, "Name");
			}
			tableFieldToRename.FieldName = clampedNewName;
		}


		/// <summary>
		/// Gets all catalog, schema and schemaelement names of all catalogs, schema's, tables, views, tablevaluedfunctions, storedprocedures and their resultsets, sequences.
		/// </summary>
		/// <returns>Dictionary with catalog names as Key, and a List with all the element names in that catalog as value.</returns>
		internal Dictionary<string, List<DBSchemaElementNameContainer>> GetAllElementNamesFromMetaData()
		{
			Dictionary<string, List<DBSchemaElementNameContainer>> toReturn = new Dictionary<string, List<DBSchemaElementNameContainer>>();
			List<DBSchemaElementNameContainer> namesInCatalog;
			foreach(DBCatalog catalog in this.PopulatedCatalogs)
			{
				namesInCatalog = catalog.GetAllElementNames();
				toReturn.Add(catalog.CatalogName, namesInCatalog);
			}
			return toReturn;
		}


		/// <summary>
		/// Checks if DDL SQL export action is required.
		/// </summary>
		/// <returns></returns>
		internal bool CheckIfDDLSQLExportActionIsRequired()
		{
			return this.PopulatedCatalogs.Any(c => c.CheckIfDDLSQLExportActionIsRequired(true));
		}


		/// <summary>
		/// Checks if all meta data is new.
		/// </summary>
		/// <returns></returns>
		internal bool CheckIfAllMetaDataIsNew()
		{
			bool toReturn = this.PopulatedCatalogs.Count > 0;
			foreach(DBCatalog catalog in this.PopulatedCatalogs)
			{
				toReturn &= catalog.CheckIfAllMetaDataIsNew();
			}
			return toReturn;
		}

		
		/// <summary>
		/// Traverses the meta data tree, to perform post ddl export actions. This call should only be made when all new elements have been created.
		/// </summary>
		/// <returns>true if the driver indicates it needs a fk constraint check after ddl has been processed.</returns>
		internal bool PerformPostDDLSQLExportActions()
		{
			bool driverNeedsFkConstraintCheck = false;
			foreach(DBCatalog catalog in this.PopulatedCatalogs)
			{
				driverNeedsFkConstraintCheck |= catalog.PerformPostDDLSQLExportActions();
			}
			return driverNeedsFkConstraintCheck;
		}


		/// <summary>
		/// Searches the current meta data object to find a map target element which will be a good choice for an unmapped entity. Will return null if
		/// no potential match is found.
		/// </summary>
		/// <param name="unmappedEntity">The unmapped entity.</param>
		/// <param name="properties">The  project properties instance</param>
		/// <returns></returns>
		internal IProjectElementMapTargetElement FindPotentialTargetForUnmappedEntity(EntityDefinition unmappedEntity, ProjectProperties properties)
		{
			if(this.PopulatedCatalogs.Count <= 0)
			{
				// not populated
				return null;
			}

			DBDriverBase driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(this.DriverID, false);
			DatabaseDriverConfiguration driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(this.DriverID);
			string defaultSchemaName = driver.GetDefaultSchemaName();
			string schemaName = string.IsNullOrEmpty(unmappedEntity.GroupName) ? defaultSchemaName : unmappedEntity.GroupName;
			string entityName = unmappedEntity.Name;
			string entityNamePlural = DesignerEventController.OnNameSingularToPluralConversion(entityName);

			// process using naming policies
			entityName = ApplicationUtils.CreateMetaDataElementName(entityName, properties, driverConfiguration.CaseSensitiveElementNames, driverConfiguration.NameLengthLimit);
			entityNamePlural = ApplicationUtils.CreateMetaDataElementName(entityNamePlural, properties, driverConfiguration.CaseSensitiveElementNames, driverConfiguration.NameLengthLimit);

			// process schemaname as well
			schemaName = ApplicationUtils.CreateMetaDataElementName(schemaName, properties, driverConfiguration.CaseSensitiveElementNames, driverConfiguration.NameLengthLimit);
			
			// loop over all catalogs
			IProjectElementMapTargetElement toReturn = null;
			foreach(DBCatalog catalog in this.PopulatedCatalogs)
			{
				// find schema with the name specified, then we find the table name there. If schema isn't found, we use the default schema associated
				// with the driver to form a set of target names to test.
				DBSchema currentSchema = catalog.FindSchemaByName(schemaName, true) ?? catalog.FindSchemaByName(defaultSchemaName, true);
				if(currentSchema != null)
				{
					toReturn = currentSchema.FindTableByName(entityName, true) ?? currentSchema.FindTableByName(entityNamePlural, true);
					if(toReturn == null)
					{
						toReturn = currentSchema.FindViewByName(entityName, true) ?? currentSchema.FindViewByName(entityNamePlural, true);
					}
					// if we've a target, test if we don't have a view for this target which has less fields, that's not going to be a good fit, so set it to null again (hack)
					if((toReturn != null) && (unmappedEntity.GetAllMappableFields(false).Count() > toReturn.Fields.Count) && (toReturn.ElementType == ProjectElementMapTargetElementType.View))
					{
						toReturn = null;
					}
					// we need 1, so cancel loop if we have one
					if(toReturn != null)
					{
						break;
					}
				}
			}
			// either null or an element.
			return toReturn;
		}


		/// <summary>
		/// Gets all the elements in the metadata model which have been renamed using the 'rename' action. This doesn't include
		/// elements created by the designer (so having CreateByDesigner == true) or elements for which the name has changed (== IsChanged == true)
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="catalogFilter">The catalog filter. Empty means include any element regardless of it's catalog</param>
		/// <param name="schemaFilter">The schema filter.Empty means include any element regardless of it's schema</param>
		/// <returns></returns>
		internal HashSet<IDBRenameableElement> GetAllRenamedElements(DBElementType typeOfElementsToRetrieve, string catalogFilter, string schemaFilter)
		{
			HashSet<IDBRenameableElement> toReturn = new HashSet<IDBRenameableElement>();
			IEnumerable<DBCatalog> catalogsToSearch = this.GetCatalogsBasedOnFilter(catalogFilter);
			foreach(DBCatalog catalog in catalogsToSearch)
			{
				switch(typeOfElementsToRetrieve)
				{
					case DBElementType.DBCatalog:	// include supplied schema filter, we won't use it anyway.
						if(catalog.IsRenamed)
						{
							toReturn.Add(catalog);
						}
						break;
					default:
						toReturn.AddRange(catalog.GetAllRenamedElements(typeOfElementsToRetrieve, schemaFilter));
						break;
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Retrieves all the elements which have been changed during runtime of the designer. These elements are not created by the designer, but haven't been 
		/// renamed either.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="catalogFilter">The catalog filter. Empty means include any element regardless of it's catalog</param>
		/// <param name="schemaFilter">The schema filter.Empty means include any element regardless of it's schema</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllChangedElements(DBElementType typeOfElementsToRetrieve, string catalogFilter, string schemaFilter)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			IEnumerable<DBCatalog> catalogsToSearch = this.GetCatalogsBasedOnFilter(catalogFilter);
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.DBCatalog:	// no use for filter on catalog
					break;
				default:
					foreach(DBCatalog catalog in catalogsToSearch)
					{
						toReturn.AddRange(catalog.GetAllChangedElements(typeOfElementsToRetrieve, schemaFilter));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all the elements in the meta data model which were created during the session of the application via the designer.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="catalogFilter">The catalog filter. Empty means include any element regardless of it's catalog</param>
		/// <param name="schemaFilter">The schema filter.Empty means include any element regardless of it's schema</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllNewElements(DBElementType typeOfElementsToRetrieve, string catalogFilter, string schemaFilter)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			IEnumerable<DBCatalog> catalogsToSearch = this.GetCatalogsBasedOnFilter(catalogFilter);
			foreach(DBCatalog catalog in catalogsToSearch)
			{
				switch(typeOfElementsToRetrieve)
				{
					case DBElementType.DBCatalog:	// include supplied schema filter, we won't use it anyway.
						if(catalog.CreatedByDesigner)
						{
							toReturn.Add(catalog);
						}
						break;
					default:
						toReturn.AddRange(catalog.GetAllNewElements(typeOfElementsToRetrieve, schemaFilter));
						break;
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Gets all the elements in the meta data model which are marked for deletion.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="catalogFilter">The catalog filter. Empty means include any element regardless of it's catalog</param>
		/// <param name="schemaFilter">The schema filter.Empty means include any element regardless of it's schema</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllElementsMarkedForDeletion(DBElementType typeOfElementsToRetrieve, string catalogFilter, string schemaFilter)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			IEnumerable<DBCatalog> catalogsToSearch = this.GetCatalogsBasedOnFilter(catalogFilter);
			switch(typeOfElementsToRetrieve)
			{
				case DBElementType.DBCatalog:	// no use for filter on catalog
					break;
				default:
					foreach(DBCatalog catalog in catalogsToSearch)
					{
						toReturn.AddRange(catalog.GetAllElementsMarkedForDeletion(typeOfElementsToRetrieve, schemaFilter));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets all constraints which have to be dropped before an update can succeed. This includes all constraints for element types for which 
		/// the logical name has morphed.
		/// </summary>
		/// <param name="typeOfElementsToRetrieve">The type of elements to retrieve.</param>
		/// <param name="catalogFilter">The catalog filter. Empty means include any element regardless of it's catalog</param>
		/// <param name="schemaFilter">The schema filter.Empty means include any element regardless of it's schema</param>
		/// <returns></returns>
		internal HashSet<DBElementBase> GetAllConstraintsToDropForUpdate(DBElementType typeOfElementsToRetrieve, string catalogFilter, string schemaFilter)
		{
			HashSet<DBElementBase> toReturn = new HashSet<DBElementBase>();
			IEnumerable<DBCatalog> catalogsToSearch = this.GetCatalogsBasedOnFilter(catalogFilter);
			foreach(DBCatalog catalog in catalogsToSearch)
			{
				toReturn.AddRange(catalog.GetAllConstraintsToDropForUpdate(typeOfElementsToRetrieve, schemaFilter));
			}
			return toReturn;
		}


		/// <summary>
		/// Reflects a table rename in related table constraint names if applicable. If the table has been requested to be renamed in the DB, and the current driver
		/// doesn't support constraint renaming inside the database (in an alter table statement) we have to change the name of the constraints (fk/uc/pk). Do so here if necessary.
		/// </summary>
		/// <param name="renamedTable">The renamed table.</param>
		/// <param name="properties">The project's properties instance.</param>
		internal void ReflectTableRenameInConstraints(DBTable renamedTable, ProjectProperties properties)
		{
			if((renamedTable == null) || (properties == null))
			{
				return;
			}

			bool mustRenamePk = properties.DoConstraintsRequireRenameAfterTableRename(DBElementType.PrimaryKeyConstraint);
			bool mustRenameFk = properties.DoConstraintsRequireRenameAfterTableRename(DBElementType.ForeignKeyConstraint);
			bool mustRenameUC = properties.DoConstraintsRequireRenameAfterTableRename(DBElementType.UniqueConstraint);

			if(!(mustRenamePk || mustRenameFk || mustRenameUC))
			{
				return;
			}

			// set up a list of pairs which we have to reset the name for after 
			DBCatalog containingCatalog = renamedTable.ContainingSchema.ParentCatalog;

			HashSet<string> constraintNames = new HashSet<string>(containingCatalog.GetAllUsedConstraintNames());

			// create pairs of name constraints / set name methods, so we only have to write one loop to reset the names of the constraint whose names collide.
			// we use lambda expressions to set the various constraint names.
			List<Pair<string, Action<string>>> namesToResetPair = new List<Pair<string, Action<string>>>();
			if(mustRenamePk)
			{
				// remove old name
				constraintNames.Remove(renamedTable.PkConstraintName.ToLowerInvariant());
				string pkConstraintName = ApplicationUtils.CreatePkConstraintName(renamedTable, properties, _driverID);
				namesToResetPair.Add(new Pair<string, Action<string>>(pkConstraintName, s => renamedTable.PkConstraintName=s));
			}
			if(mustRenameFk)
			{
				// get a list of fk constraints which reference the table or have it as their FK table.
				List<DBForeignKeyConstraint> constraints = renamedTable.ForeignKeyConstraints.ToList();
				constraints.AddRange(containingCatalog.GetAllFkConstraintsReferencingTable(renamedTable));
				foreach(DBForeignKeyConstraint fk in constraints)
				{
					// remove current name, as we might create a name we've already used.
					constraintNames.Remove(fk.ConstraintName.ToLowerInvariant());
					string fkConstraintName = ApplicationUtils.CreateFkConstraintName(fk, properties, _driverID);
					namesToResetPair.Add(new Pair<string, Action<string>>(fkConstraintName, s => fk.ConstraintName=s));
				}
			}
			if(mustRenameUC)
			{
				foreach(DBUniqueConstraint uc in renamedTable.UniqueConstraints)
				{
					// remove current name, as we might create a name we've already used.
					constraintNames.Remove(uc.ConstraintName.ToLowerInvariant());
					string ucConstraintName = ApplicationUtils.CreateUniqueConstraintName(uc, properties, _driverID);
					namesToResetPair.Add(new Pair<string, Action<string>>(ucConstraintName, s => uc.ConstraintName=s));
				}
			}
			foreach(Pair<string, Action<string>> pair in namesToResetPair)
			{
				int uniqueCounter = 0;
				string name = pair.Value1;
				while(constraintNames.Contains(name + uniqueCounter.PaddingCounterToString()))
				{
					uniqueCounter++;
				}
				// we've a unique name, reset it
				string setName = name + uniqueCounter.PaddingCounterToString();
				pair.Value2(setName);
				constraintNames.Add(setName);
			}
		}


		/// <summary>
		/// Reflects a table field rename in related table constraint  if applicable. If the table field has been requested to be renamed in the DB, and the current driver
		/// doesn't support constraint field renaming inside the database (in an alter table statement) we have to change the name of the constraints (fk/uc/pk) with fields 
		/// having the old name. Do so here if necessary.
		/// </summary>
		/// <param name="renamedTableField">The renamed table field.</param>
		/// <param name="properties">The project's properties instance.</param>
		internal void ReflectTableFieldRenameInConstraints(DBTableField renamedTableField, ProjectProperties properties)
		{
			if((renamedTableField == null) || (properties == null))
			{
				return;
			}

			bool mustRenamePk = properties.DoConstraintsRequireRenameAfterTableFieldRename(DBElementType.PrimaryKeyConstraint) && renamedTableField.IsPrimaryKey;
			bool mustRenameFk = properties.DoConstraintsRequireRenameAfterTableFieldRename(DBElementType.ForeignKeyConstraint) && renamedTableField.IsForeignKey;
			bool mustRenameUC = properties.DoConstraintsRequireRenameAfterTableFieldRename(DBElementType.UniqueConstraint);

			if(!(mustRenamePk || mustRenameFk || mustRenameUC))
			{
				return;
			}

			// set up a list of pairs which we have to reset the name for after 
			DBTable parentTable = renamedTableField.ParentTable;
			DBCatalog containingCatalog = parentTable.ContainingSchema.ParentCatalog;

			HashSet<string> constraintNames = new HashSet<string>(containingCatalog.GetAllUsedConstraintNames());

			// create pairs of name constraints / set name methods, so we only have to write one loop to reset the names of the constraint whose names collide.
			// we use lambda expressions to set the various constraint names.
			List<Pair<string, Action<string>>> namesToResetPair = new List<Pair<string, Action<string>>>();
			if(mustRenamePk)
			{
				// remove old name
				constraintNames.Remove(parentTable.PkConstraintName.ToLowerInvariant());
				string pkConstraintName = ApplicationUtils.CreatePkConstraintName(parentTable, properties, _driverID);
				namesToResetPair.Add(new Pair<string, Action<string>>(pkConstraintName, s => parentTable.PkConstraintName=s));
			}
			if(mustRenameFk)
			{
				// get a list of fk constraints which use the renamed field in their foreign key fields
				List<DBForeignKeyConstraint> constraints = renamedTableField.IsForeignKey ? 
					parentTable.ForeignKeyConstraints.Where(fk => fk.ForeignKeyFields.Contains(renamedTableField)).ToList() : new List<DBForeignKeyConstraint>();
				foreach(DBForeignKeyConstraint fk in constraints)
				{
					// remove current name, as we might create a name we've already used.
					constraintNames.Remove(fk.ConstraintName.ToLowerInvariant());
					string fkConstraintName = ApplicationUtils.CreateFkConstraintName(fk, properties, _driverID);
					namesToResetPair.Add(new Pair<string, Action<string>>(fkConstraintName, s => fk.ConstraintName=s));
				}
			}
			if(mustRenameUC)
			{
				foreach(DBUniqueConstraint uc in parentTable.UniqueConstraints.Where(uc => uc.Fields.Contains(renamedTableField)))
				{
					// remove current name, as we might create a name we've already used.
					constraintNames.Remove(uc.ConstraintName.ToLowerInvariant());
					string ucConstraintName = ApplicationUtils.CreateUniqueConstraintName(uc, properties, _driverID);
					namesToResetPair.Add(new Pair<string, Action<string>>(ucConstraintName, s => uc.ConstraintName=s));
				}
			}
			foreach(Pair<string, Action<string>> pair in namesToResetPair)
			{
				int uniqueCounter = 0;
				string name = pair.Value1;
				while(constraintNames.Contains(name + uniqueCounter.PaddingCounterToString()))
				{
					uniqueCounter++;
				}
				// we've a unique name, reset it
				string setName = name + uniqueCounter.PaddingCounterToString();
				pair.Value2(setName);
				constraintNames.Add(setName);
			}
		}

		
		#region Private Methods
		private void DeserializeCatalogs(XmlReader reader, DBDriverBase driverInstance)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					DBCatalog newCatalog = new DBCatalog(driverInstance.DBDriverID);
					newCatalog.DeserializeFromReader(subReader, driverInstance);
					this.PopulatedCatalogs.Add(newCatalog);
				}
			}
		}


		private void DeserializeConnectionElements(XmlReader reader)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				// no more subelements here, only attributes within the connectionelement subelements.
				while(subReader.ReadNext())
				{
					string connectionElementName = subReader.GetMandatoryAttribute("Name"); 
					string connectionElementValue = subReader.GetMandatoryAttribute("Value");
					ConnectionElement connectionElement = (ConnectionElement)Enum.Parse(typeof(ConnectionElement), connectionElementName);
					this.ConnectionElements.Add(connectionElement, connectionElementValue);
				}
				// add UseWindowsIntegratedSecurity
				if(!this.ConnectionElements.ContainsKey(ConnectionElement.UseWindowsIntegratedSecurity))
				{
					this.ConnectionElements[ConnectionElement.UseWindowsIntegratedSecurity] = string.Empty;
				}
			}
		}


		private void DeserializeSystemSequences(XmlReader reader)
		{
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					DBSequence sequence = new DBSequence(null);
					sequence.DeserializeFromReader(subReader);
					this._systemSequences.Add(sequence);
				}
			}
		}


		private void SerializeCatalogs(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Catalogs");
			// serialize contained catalogs
			foreach(DBCatalog catalog in this.PopulatedCatalogs.OrderBy(c => c.CatalogName, ApplicationUtils.GetNameOrderingComparer()))
			{
				catalog.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeConnectionElements(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("ConnectionElements");
			string mySettingValue;
			foreach(KeyValuePair<ConnectionElement, string> entry in this.ConnectionElements.OrderBy(kvp => kvp.Key))
			{
				serializer.Writer.WriteStartElement("ConnectionElement");
				serializer.Writer.WriteAttributeString("Name", entry.Key.ToString());
				mySettingValue = entry.Value;
				if(entry.Key == ConnectionElement.UseWindowsIntegratedSecurity)
				{
					// value isn't persisted
					mySettingValue = string.Empty;
				}
				serializer.Writer.WriteAttributeString("Value", mySettingValue);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		private void SerializeSystemSequences(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("SystemSequences");
			foreach(DBSequence sequence in this._systemSequences)
			{
				sequence.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Binds the event.
		/// </summary>
		private void BindEvents()
		{
			if(!_eventsBound)
			{
				_populatedCatalogs.ContainedElementChanged += new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementChanged);
				_populatedCatalogs.ContainedElementAdded += new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementAdded);
				_populatedCatalogs.ContainedElementRemoved += new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementRemoved);
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the event.
		/// </summary>
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				_populatedCatalogs.ContainedElementChanged -= new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementChanged);
				_populatedCatalogs.ContainedElementAdded -= new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementAdded);
				_populatedCatalogs.ContainedElementRemoved -= new EventHandler<ContainedElementActionEventArgs>(_populatedCatalogs_ContainedElementRemoved);
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Gets the catalogs based on filter.
		/// </summary>
		/// <param name="catalogFilter">The catalog filter.</param>
		/// <returns></returns>
		private IEnumerable<DBCatalog> GetCatalogsBasedOnFilter(string catalogFilter)
		{
			return this.PopulatedCatalogs.Where(c => string.IsNullOrEmpty(catalogFilter) || (c.CatalogName == catalogFilter));
		}


		/// <summary>
		/// Helper method to validate a name
		/// </summary>
		/// <param name="validator">Meta data validator to use for validation</param>
		/// <param name="nameToValidate">Name to validate</param>
		/// <param name="checkForDuplicates">flag for checking for duplicates</param>
		/// <param name="errorText">Error text if validation fails</param>
		/// <returns>True if success, false otherwise</returns>
		private static bool ValidateName(MetaDataNameValidator validator, string nameToValidate, bool checkForDuplicates, out string errorText)
		{
			string sqlBatch;		// unused
			bool validityCheck = validator.Validate(nameToValidate, checkForDuplicates, out sqlBatch);
			errorText = validator.ValidationError;
			return validityCheck;
		}
		
		
		/// <summary>
		/// Propagates the changed event to subscribers
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _populatedCatalogs_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			if(!_deserializing)
			{
				e.DriverID = this._driverID;
				ContainedElementChanged.RaiseEvent(sender, e);
			}
		}


		/// <summary>
		/// Propagates the added event to subscribers
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _populatedCatalogs_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			if(!_deserializing)
			{
				e.DriverID = this._driverID;
				ContainedElementAdded.RaiseEvent(sender, e);
			}
		}


		/// <summary>
		/// Propagates the removed event to subscribers
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.EldeRia.Pro.Core.EventArguments.ContainedElementActionEventArgs"/> instance containing the event data.</param>
		private void _populatedCatalogs_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			if(!_deserializing)
			{
				e.DriverID = this._driverID;
				ContainedElementRemoved.RaiseEvent(sender, e);
			}
		}
		#endregion
	}
}
