// Stand-in for the product's database driver plug-ins (see README.md): a minimal PostgreSQL driver, loaded through its driver.config.
using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// Driver for PostgreSQL: its types and their .NET types, its default schema, its connection elements and its functionality.
	/// </summary>
	public class PostgreSqlDBDriver : DBDriverBase
	{
		#region Class Member Declarations
		/// <summary>The ID of this driver, as in its driver.config.</summary>
		public const string DriverID = "7C3B9E52-1A4D-4F0B-9D62-5E8A1C0F3B71";
		private const int MaxCharacterLength = 10485760;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		public PostgreSqlDBDriver()
			: base(DriverID, "PostgreSQL")
		{
			this.ConnectionElements.Add(ConnectionElement.ServerName, "localhost");
			this.ConnectionElements.Add(ConnectionElement.PortNumber, "5432");
			this.ConnectionElements.Add(ConnectionElement.UserID, string.Empty);
			this.ConnectionElements.Add(ConnectionElement.Password, string.Empty);
			this.ConnectionElements.Add(ConnectionElement.InitialCatalog, string.Empty);
			this.ConnectionElements.Add(ConnectionElement.UseWindowsIntegratedSecurity, string.Empty);
			foreach(RdbmsFunctionalityAspect aspect in new[] { RdbmsFunctionalityAspect.Sequences, RdbmsFunctionalityAspect.SupportsMultipleSchemas,
														RdbmsFunctionalityAspect.SchemasCreatableByEldeRia, RdbmsFunctionalityAspect.DeleteRuleActionSupportOnFkConstraintCreate,
														RdbmsFunctionalityAspect.UpdateRuleActionSupportOnFkConstraintCreate, RdbmsFunctionalityAspect.RowValueConstructors,
														RdbmsFunctionalityAspect.InValues, RdbmsFunctionalityAspect.SupportsCascadeDeletes, RdbmsFunctionalityAspect.SupportsCascadeUpdates })
			{
				this.RdbmsFunctionalityAspects.Add(aspect);
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the name of the default schema: public.
		/// </summary>
		public override string GetDefaultSchemaName()
		{
			return "public";
		}


		/// <summary>
		/// Constructs an Npgsql connection string from the connection elements specified.
		/// </summary>
		public override string ConstructConnectionString(Dictionary<ConnectionElement, string> connectionElements)
		{
			var parts = new List<string>();
			Action<string, ConnectionElement> addPart = (name, element) =>
				{
					string value;
					if(connectionElements.TryGetValue(element, out value) && !string.IsNullOrEmpty(value))
					{
						parts.Add(name + "=" + value);
					}
				};
			addPart("Host", ConnectionElement.ServerName);
			addPart("Port", ConnectionElement.PortNumber);
			addPart("Database", ConnectionElement.InitialCatalog);
			string integratedSecurity;
			if(connectionElements.TryGetValue(ConnectionElement.UseWindowsIntegratedSecurity, out integratedSecurity) &&
			   string.Equals(integratedSecurity, "true", StringComparison.OrdinalIgnoreCase))
			{
				parts.Add("Integrated Security=true");
			}
			else
			{
				addPart("Username", ConnectionElement.UserID);
				addPart("Password", ConnectionElement.Password);
			}
			return string.Join(";", parts);
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Creates the type definitions of PostgreSQL with the .NET types Npgsql uses for them.
		/// </summary>
		protected override IEnumerable<DBTypeDefinition> CreateDBTypeDefinitions()
		{
			return new[]
				{
					CreateDefinition(PostgreSqlDbType.BigInt, "bigint", typeof(long), 0, 0),
					CreateDefinition(PostgreSqlDbType.Integer, "integer", typeof(int), 0, 0),
					CreateDefinition(PostgreSqlDbType.SmallInt, "smallint", typeof(short), 0, 0),
					CreateDefinition(PostgreSqlDbType.Boolean, "boolean", typeof(bool), 0, 0),
					CreateDefinition(PostgreSqlDbType.Real, "real", typeof(float), 0, 0),
					CreateDefinition(PostgreSqlDbType.Double, "double precision", typeof(double), 0, 0),
					CreateDefinition(PostgreSqlDbType.Numeric, "numeric", typeof(decimal), 0, 1000),
					CreateDefinition(PostgreSqlDbType.Money, "money", typeof(decimal), 0, 0),
					CreateDefinition(PostgreSqlDbType.Varchar, "character varying", typeof(string), MaxCharacterLength, 0),
					CreateDefinition(PostgreSqlDbType.Char, "character", typeof(string), MaxCharacterLength, 0),
					CreateDefinition(PostgreSqlDbType.Text, "text", typeof(string), 0, 0),
					CreateDefinition(PostgreSqlDbType.Bytea, "bytea", typeof(byte[]), 0, 0),
					CreateDefinition(PostgreSqlDbType.Timestamp, "timestamp", typeof(DateTime), 0, 0),
					CreateDefinition(PostgreSqlDbType.TimestampTz, "timestamp with time zone", typeof(DateTime), 0, 0),
					CreateDefinition(PostgreSqlDbType.Date, "date", typeof(DateTime), 0, 0),
					CreateDefinition(PostgreSqlDbType.Time, "time", typeof(TimeSpan), 0, 0),
					CreateDefinition(PostgreSqlDbType.Interval, "interval", typeof(TimeSpan), 0, 0),
					CreateDefinition(PostgreSqlDbType.Uuid, "uuid", typeof(Guid), 0, 0)
				};
		}


		/// <summary>
		/// Creates the order of preference of the types: PostgreSQL has no separate unicode character types, so that preference has no effect.
		/// </summary>
		protected override List<int> CreateSortOrderPerDBType(bool preferVariableLengthTypes, bool preferNaturalCharacterTypes, bool preferDecimalOverCurrencyTypes)
		{
			var order = new List<PostgreSqlDbType>
				{
					PostgreSqlDbType.BigInt, PostgreSqlDbType.Integer, PostgreSqlDbType.SmallInt, PostgreSqlDbType.Boolean, PostgreSqlDbType.Real,
					PostgreSqlDbType.Double
				};
			order.AddRange(preferDecimalOverCurrencyTypes ? new[] { PostgreSqlDbType.Numeric, PostgreSqlDbType.Money } : new[] { PostgreSqlDbType.Money, PostgreSqlDbType.Numeric });
			order.AddRange(preferVariableLengthTypes ? new[] { PostgreSqlDbType.Varchar, PostgreSqlDbType.Char } : new[] { PostgreSqlDbType.Char, PostgreSqlDbType.Varchar });
			order.AddRange(new[] { PostgreSqlDbType.Text, PostgreSqlDbType.Bytea, PostgreSqlDbType.Timestamp, PostgreSqlDbType.TimestampTz, PostgreSqlDbType.Date,
								   PostgreSqlDbType.Interval, PostgreSqlDbType.Time, PostgreSqlDbType.Uuid });
			return order.Select(t => (int)t).ToList();
		}


		/// <summary>
		/// Gets the name of the catalog of a new project: postgres, the database every PostgreSQL server has.
		/// </summary>
		protected override string GetDefaultCatalogName()
		{
			return "postgres";
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Creates a type definition with the maximum length and precision specified.
		/// </summary>
		private static DBTypeDefinition CreateDefinition(PostgreSqlDbType dbType, string name, Type netType, int maxLength, int maxPrecision)
		{
			return new DBTypeDefinition((int)dbType, name, netType, null, null, null, maxLength, maxPrecision, 0, false, false);
		}
		#endregion
	}
}
