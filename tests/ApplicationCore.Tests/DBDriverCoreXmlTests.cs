using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The relational meta-data written to XML and read back.
	/// </summary>
	public class DBDriverCoreXmlTests
	{
		[Fact]
		public void CatalogWrittenToXmlIsReadBackEqualAndOnlyItsOwnElementIsRead()
		{
			DBDriverBase driver = DBDriverCoreDriverTests.LoadPostgreSqlDriver();
			DBCatalog catalog = CreateCatalog(driver);
			string written = "<Root>" + Serialize(catalog) + "<After /></Root>";

			var readBack = new DBCatalog(driver.DBDriverID);
			using(XmlReader reader = XmlReader.Create(new StringReader(written)))
			{
				using(XmlReader subReader = reader.GetSubtreeReader())
				{
					Assert.True(subReader.ReadNext());
					readBack.DeserializeFromReader(subReader, driver);
					Assert.True(subReader.ReadNext());
					Assert.Equal("After", subReader.LocalName);
				}
			}

			Assert.Equal(Serialize(catalog), Serialize(readBack));
			DBSchema schema = readBack.FindSchemaByName("sales");
			DBTable order = schema.FindTableByName("order");
			DBForeignKeyConstraint fk = order.ForeignKeyConstraints.Single();
			Assert.Same(order.FindFieldByName("customer_id"), fk.ForeignKeyFields.Single());
			Assert.Same(schema.FindTableByName("customer").FindFieldByName("id"), fk.PrimaryKeyFields.Single());
			Assert.Equal(ForeignKeyRuleAction.Cascade, fk.DeleteRuleAction);
			Assert.True(order.FindFieldByName("customer_id").IsForeignKey);
			Assert.Equal(new[] { "number" }, order.UniqueConstraints.Single().Fields.Select(f => f.FieldName));
			Assert.Same(schema.FindSequenceByName("order_id_seq"), order.FindFieldByName("id").DefaultSequence);
			Assert.Equal(new DBSequence(schema) { Name = "order_id_seq" }, order.FindFieldByName("id").DefaultSequence);
			Assert.Equal("postgres:sales:order", ((IProjectElementMapTargetElement)order).FullNameForXmlWithCatalog);
			Assert.Equal(DBRelationshipType.NormalFkPkRelationship, readBack.RetrieveRelationshipModel().Edges.Single().RelationshipType);
			Assert.True(readBack.GetAllNewElements(DBElementType.ForeignKeyConstraint, string.Empty).Contains(fk));
		}


		private static DBCatalog CreateCatalog(DBDriverBase driver)
		{
			DBCatalog catalog = driver.GetDefaultEmptyCatalog();
			DBSchema schema = catalog.GetOrCreateSchema("sales");
			DBTable customer = schema.GetOrCreateTable("customer");
			customer.CreateNewField(driver, "id", typeof(int), 0, 0, 0, false, true);
			customer.CreateNewField(driver, "name", typeof(string), 100, 0, 0, true, false);
			DBTable order = schema.GetOrCreateTable("order");
			DBTableField orderId = order.CreateNewField(driver, "id", typeof(long), 0, 0, 0, false, true);
			order.CreateNewField(driver, "number", typeof(string), 20, 0, 0, false, false);
			order.CreateNewField(driver, "customer_id", typeof(int), 0, 0, 0, false, false);
			order.CreateNewField(driver, "total", typeof(decimal), 0, 12, 2, true, false);
			order.SetPkConstraintNameIfNecessary("pk_order");
			orderId.DefaultSequence = schema.GetOrCreateSequence("order_id_seq");
			bool alreadyPresent;
			var pair = new SD.Tools.Algorithmia.GeneralDataStructures.Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>(
							order.FindFieldByName("customer_id"), customer.FindFieldByName("id"));
			DBForeignKeyConstraint fk = order.CreateNewFkConstraintIfNecessary(new[] { pair }.ToList(), "fk_order_customer", null, false, out alreadyPresent);
			fk.DeleteRuleAction = ForeignKeyRuleAction.Cascade;
			order.CreateNewUcConstraintIfNecessary(new[] { (IProjectElementFieldMapTargetElement)order.FindFieldByName("number") }.ToList(), "uc_order_number", null, false);
			order.CustomProperties["Description"] = "Orders";
			return catalog;
		}


		private static string Serialize(DBCatalog catalog)
		{
			var builder = new StringBuilder();
			using(XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
			{
				catalog.SerializeToWriter(new Serializer(writer));
			}
			return builder.ToString();
		}


		private class Serializer : ISerializer
		{
			public Serializer(XmlWriter writer)
			{
				this.Writer = writer;
			}

			public XmlWriter Writer { get; private set; }
		}
	}
}
