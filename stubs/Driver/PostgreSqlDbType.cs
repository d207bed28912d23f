// Stand-in for the product's database driver plug-ins (see README.md): a minimal PostgreSQL driver.
namespace SD.EldeRia.Pro.DBDrivers.PostgreSql
{
	/// <summary>
	/// The PostgreSQL types the driver knows, the values used as DBTypeDefinition.DBType.
	/// </summary>
	public enum PostgreSqlDbType
	{
		/// <summary>bigint</summary>
		BigInt,
		/// <summary>integer</summary>
		Integer,
		/// <summary>smallint</summary>
		SmallInt,
		/// <summary>boolean</summary>
		Boolean,
		/// <summary>real</summary>
		Real,
		/// <summary>double precision</summary>
		Double,
		/// <summary>numeric</summary>
		Numeric,
		/// <summary>money</summary>
		Money,
		/// <summary>character varying</summary>
		Varchar,
		/// <summary>character</summary>
		Char,
		/// <summary>text</summary>
		Text,
		/// <summary>bytea</summary>
		Bytea,
		/// <summary>timestamp</summary>
		Timestamp,
		/// <summary>timestamp with time zone</summary>
		TimestampTz,
		/// <summary>date</summary>
		Date,
		/// <summary>time</summary>
		Time,
		/// <summary>interval</summary>
		Interval,
		/// <summary>uuid</summary>
		Uuid
	}
}
