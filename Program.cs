using System;
namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	public static class Program
	{
		public static int Main()
		{
			new DBDriverCoreDriverTests().DriverGivesCompatibleTypeDefinitionsForNetTypesInPreferredOrder();
			Console.WriteLine("driver ok");
			new DBDriverCoreXmlTests().CatalogWrittenToXmlIsReadBackEqualAndOnlyItsOwnElementIsRead();
			Console.WriteLine("xml ok");
			return 0;
		}
	}
}
