using System.IO;
using System.Text;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// CustomProperties written and read back.
	/// </summary>
	public class CoreCustomPropertiesTests
	{
		[Fact]
		public void CustomPropertiesAreReadBackEqualAndReportTheChange()
		{
			var written = new CustomProperties();
			written["Description"] = "Orders <of> customers";
			written["Owner"] = string.Empty;
			var stream = new MemoryStream();
			using(var writer = XmlUtils.CreateXmlWriter(stream, Encoding.UTF8))
			{
				writer.WriteStartElement("OutputSettingValues");
				written.SerializeToWriter(new Serializer { Writer = writer });
				writer.WriteEndElement();
			}
			stream.Position = 0;

			var read = new CustomProperties();
			int changes = 0;
			read.ContentChanged += (s, e) => changes++;
			using(var reader = XmlUtils.CreateXmlReader(stream))
			{
				reader.PrepareReaderForFirstRead();
				using(var subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						read.DeserializeFromReader(subReader);
					}
				}
			}
			Assert.True(read.Equals(written));
			Assert.Equal(1, changes);
		}


		/// <summary>
		/// Serializer writing to the writer set.
		/// </summary>
		private class Serializer : ISerializer
		{
			public XmlWriter Writer { get; set; }
		}
	}
}
