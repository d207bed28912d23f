using System;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The PostgreSQL driver plug-in, loaded through its driver.config.
	/// </summary>
	public class DBDriverCoreDriverTests
	{
		/// <summary>
		/// Loads the PostgreSQL driver from the application folder through its driver.config, as the designer does.
		/// </summary>
		public static DBDriverBase LoadPostgreSqlDriver()
		{
			var store = new DatabaseDriverStore();
			store.LoadDatabaseDriverDefinitions(Path.Combine(TestHelper.ApplicationFolder, "Drivers"));
			store.LoadDriverInstances();
			return store.Values.Single(d => d.DBDriverType == "PostgreSQL");
		}


		[Fact]
		public void DriverGivesCompatibleTypeDefinitionsForNetTypesInPreferredOrder()
		{
			DBDriverBase driver = LoadPostgreSqlDriver();
			Assert.Equal("public", driver.GetDefaultSchemaName());

			var forString = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 50);
			Assert.Equal(new[] { "character varying", "character", "text" }, forString.Select(d => d.DBTypeAsString));
			Assert.Equal(50, forString[0].Length);
			Assert.Equal(0, forString[2].Length);
			Assert.Equal(new[] { "text" }, driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 0).Select(d => d.DBTypeAsString));

			driver.UpdateSortOrderPerDBType(false, true, false);
			Assert.Equal("character", driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(string), 0, 0, 50)[0].DBTypeAsString);
			Assert.Equal("money", driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(decimal), 0, 0, 0)[0].DBTypeAsString);
			driver.Reset();

			var forDecimal = driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(decimal), 12, 2, 0)[0];
			Assert.Equal("numeric", forDecimal.DBTypeAsString);
			Assert.Equal(12, forDecimal.Precision);
			Assert.Equal(2, forDecimal.Scale);
			Assert.Equal("integer", driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(int?), 0, 0, 0).Single().DBTypeAsString);
			Assert.Equal(typeof(Guid), driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(Guid), 0, 0, 0).Single().DBTypeAsNETType);
			Assert.Empty(driver.GetCompatibleDBTypeDefinitionsForNetType(typeof(Uri), 0, 0, 0));
			Assert.Empty(driver.GetCompatibleDBTypeDefinitionsForNetType(null, 0, 0, 0));
		}
	}
}
