using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of the database drivers. What is common to all drivers is implemented here; what a driver knows about its database (its types,
	/// its default schema, its connection string, its functionality) is provided by the subclass.
	/// </summary>
	public abstract class DBDriverBase
	{
		#region Class Member Declarations
		private List<DBTypeDefinition> _dbTypeDefinitions;
		private List<int> _sortOrderPerDBType;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="driverID">The ID of the driver, as in its driver.config.</param>
		/// <param name="driverType">The description of the driver.</param>
		protected DBDriverBase(string driverID, string driverType)
		{
			this.DBDriverID = driverID;
			this.DBDriverType = driverType;
			this.ConnectionElements = new Dictionary<ConnectionElement, string>();
			this.RdbmsFunctionalityAspects = new HashSet<RdbmsFunctionalityAspect>();
			this.Reset();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Creates an instance of the driver class specified from the assembly specified.
		/// </summary>
		/// <param name="driverAssembly">The assembly with the driver.</param>
		/// <param name="driverNamespace">The namespace of the driver class.</param>
		/// <param name="driverClassName">The name of the driver class.</param>
		/// <returns>The driver instance, or null if the class isn't found or isn't a driver.</returns>
		public static DBDriverBase CreateDBDriverInstance(Assembly driverAssembly, string driverNamespace, string driverClassName)
		{
			Type driverType = driverAssembly.GetType(driverNamespace + "." + driverClassName, false);
			if((driverType == null) || !typeof(DBDriverBase).IsAssignableFrom(driverType) || driverType.IsAbstract)
			{
				return null;
			}
			return (DBDriverBase)Activator.CreateInstance(driverType);
		}


		/// <summary>
		/// Resets the driver: its type definitions and their sort order are built again.
		/// </summary>
		public virtual void Reset()
		{
			_dbTypeDefinitions = this.CreateDBTypeDefinitions().ToList();
			this.UpdateSortOrderPerDBType(true, true, true);
		}


		/// <summary>
		/// Sets the order in which the compatible types for a .NET type are returned, following the preferences specified.
		/// </summary>
		/// <param name="preferVariableLengthTypes">If set to true, variable length types come before fixed length types.</param>
		/// <param name="preferNaturalCharacterTypes">If set to true, unicode character types come before non-unicode ones.</param>
		/// <param name="preferDecimalOverCurrencyTypes">If set to true, decimal types come before currency types.</param>
		public void UpdateSortOrderPerDBType(bool preferVariableLengthTypes, bool preferNaturalCharacterTypes, bool preferDecimalOverCurrencyTypes)
		{
			_sortOrderPerDBType = this.CreateSortOrderPerDBType(preferVariableLengthTypes, preferNaturalCharacterTypes, preferDecimalOverCurrencyTypes);
		}


		/// <summary>
		/// Gets the type definitions of this driver which can store values of the .NET type specified with the precision, scale and length specified,
		/// in the preferred order. The definitions returned are new instances with the length, precision and scale set.
		/// </summary>
		/// <param name="netType">The .NET type. Null gives no definitions.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="maxLength">The maximum length. 0 means unlimited.</param>
		public List<DBTypeDefinition> GetCompatibleDBTypeDefinitionsForNetType(Type netType, int precision, int scale, int maxLength)
		{
			if(netType == null)
			{
				return new List<DBTypeDefinition>();
			}
			Type typeToMatch = Nullable.GetUnderlyingType(netType) ?? netType;
			// a definition's Length / Precision is its maximum; 0 means the type has no length / precision.
			return _dbTypeDefinitions.Where(d => (d.DBTypeAsNETType == typeToMatch) && 
												 ((d.Length == 0) || ((maxLength > 0) && (maxLength <= d.Length))) &&
												 ((d.Precision == 0) || (precision <= d.Precision)))
									 .OrderBy(d => this.GetSortIndex(d.DBType))
									 .Select(d => d.Clone(d.Length == 0 ? 0 : maxLength, d.Precision == 0 ? 0 : precision, d.Precision == 0 ? 0 : scale))
									 .ToList();
		}


		/// <summary>
		/// Gets the system sequences of the database: the ones which aren't part of a schema. By default a database has none.
		/// </summary>
		public virtual List<DBSequence> GetAllSystemSequences()
		{
			return new List<DBSequence>();
		}


		/// <summary>
		/// Checks whether a foreign key constraint can be created between the field pairs specified (Value1: foreign key side, Value2: primary key
		/// side): all fields are table fields, the foreign key side fields are of one table, the primary key side fields of one table and each pair
		/// has the same .NET type.
		/// </summary>
		public virtual bool CheckIfFkConstraintCanBeCreated(List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> fieldPairs)
		{
			if((fieldPairs == null) || (fieldPairs.Count <= 0) || fieldPairs.Any(p => !(p.Value1 is DBTableField) || !(p.Value2 is DBTableField)))
			{
				return false;
			}
			return (fieldPairs.Select(p => p.Value1.Parent).Distinct().Count() == 1) && (fieldPairs.Select(p => p.Value2.Parent).Distinct().Count() == 1) &&
				   fieldPairs.All(p => p.Value1.TypeDefinition.DBTypeAsNETType == p.Value2.TypeDefinition.DBTypeAsNETType);
		}


		/// <summary>
		/// Gets an empty catalog for a new project: created by the designer, with the default schema.
		/// </summary>
		public virtual DBCatalog GetDefaultEmptyCatalog()
		{
			var toReturn = new DBCatalog(this.DBDriverID, this.GetDefaultCatalogName()) { CreatedByDesigner = true };
			toReturn.Schemas.Add(this.GetDefaultEmptySchema(toReturn));
			return toReturn;
		}


		/// <summary>
		/// Gets an empty default schema, created by the designer.
		/// </summary>
		/// <param name="parentCatalog">The catalog the schema will be in. Can be null.</param>
		public DBSchema GetDefaultEmptySchema(DBCatalog parentCatalog)
		{
			return new DBSchema(parentCatalog, this.GetDefaultSchemaName()) { CreatedByDesigner = true };
		}


		/// <summary>
		/// Gets the name of the default schema of the database.
		/// </summary>
		public abstract string GetDefaultSchemaName();


		/// <summary>
		/// Constructs the connection string for the connection elements specified.
		/// </summary>
		public abstract string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElements);
		#endregion

		#region Protected / internal methods
		/// <summary>
		/// Creates the type definitions of the database. Length and Precision of a definition are the maximum of the type, 0 if the type has none.
		/// </summary>
		protected abstract IEnumerable<DBTypeDefinition> CreateDBTypeDefinitions();


		/// <summary>
		/// Creates the list of DB type values in the order of preference specified. Types not in the list come last.
		/// </summary>
		protected abstract List<int> CreateSortOrderPerDBType(bool preferVariableLengthTypes, bool preferNaturalCharacterTypes, bool preferDecimalOverCurrencyTypes);


		/// <summary>
		/// Gets the name of the catalog of a new project.
		/// </summary>
		protected abstract string GetDefaultCatalogName();


		/// <summary>
		/// Finds the type definition of this driver for the DB type value specified. Returns null if not found.
		/// </summary>
		internal DBTypeDefinition FindDBTypeDefinition(int dbType)
		{
			return _dbTypeDefinitions.FirstOrDefault(d => d.DBType == dbType);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Gets the position of the DB type value specified in the sort order.
		/// </summary>
		private int GetSortIndex(int dbType)
		{
			int index = _sortOrderPerDBType.IndexOf(dbType);
			return index < 0 ? int.MaxValue : index;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the ID of the driver, as in its driver.config.</summary>
		public string DBDriverID { get; private set; }
		/// <summary>Gets the description of the driver.</summary>
		public string DBDriverType { get; private set; }
		/// <summary>Gets the connection elements the driver uses, with their default values.</summary>
		public Dictionary<ConnectionElement, string> ConnectionElements { get; private set; }
		/// <summary>Gets the functionality the database supports.</summary>
		public HashSet<RdbmsFunctionalityAspect> RdbmsFunctionalityAspects { get; private set; }

		/// <summary>Gets a value indicating whether the database supports more than one schema per catalog.</summary>
		public bool SupportsMultipleSchemas
		{
			get { return this.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.SupportsMultipleSchemas); }
		}
		#endregion
	}
}
