using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// The XML reading and writing rules the project file rests on.
	/// </summary>
	public class CoreXmlTests
	{
		[Fact]
		public void ReadNextVisitsTheChildrenOfTheSubtreeRootAndSkipsWhatIsNotReadInto()
		{
			var visited = new List<string>();
			using(var reader = CreateReader("<?xml version=\"1.0\"?><Root><A><Unread /></A><B><C /><C /></B><D /></Root>"))
			{
				reader.PrepareReaderForFirstRead();
				using(var subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						visited.Add(subReader.LocalName);
						if(subReader.LocalName == "B")
						{
							using(var nestedReader = subReader.GetSubtreeReader())
							{
								while(nestedReader.ReadNext())
								{
									visited.Add("B/" + nestedReader.LocalName);
								}
							}
						}
					}
				}
				Assert.Equal(XmlNodeType.EndElement, reader.NodeType);
				Assert.Equal("Root", reader.LocalName);
			}
			Assert.Equal(new[] { "A", "B", "B/C", "B/C", "D" }, visited);
		}


		[Fact]
		public void OptionalAttributesWithTheDefaultValueAreOmittedAndReadBackAsTheDefault()
		{
			string xml = Write(w =>
			{
				w.WriteStartElement("E");
				w.WriteOptionalAttributeString("Empty", string.Empty);
				w.WriteOptionalAttributeString("Zero", 0);
				w.WriteOptionalAttributeString("Flag", false, XmlConvert.ToString(false));
				w.WriteOptionalAttributeString("Index", -1, XmlConvert.ToString(-1), -1);
				w.WriteOptionalAttributeString("Length", 10, XmlConvert.ToString(10));
				w.WriteEndElement();
			});
			using(var reader = CreateReader(xml))
			{
				reader.PrepareReaderForFirstRead();
				Assert.Equal(1, reader.AttributeCount);
				Assert.Equal(10, reader.GetOptionalAttribute("Length", s => XmlConvert.ToInt32(s)));
				Assert.Equal(-1, reader.GetOptionalAttribute("Index", s => XmlConvert.ToInt32(s), -1));
				Assert.False(reader.GetOptionalAttribute("Flag", s => XmlConvert.ToBoolean(s)));
				Assert.Equal("none", reader.GetOptionalAttribute("Empty", s => s, "none"));
			}
		}


		[Fact]
		public void AMissingMandatoryAttributeThrows()
		{
			using(var reader = CreateReader("<E Name=\"x\" />"))
			{
				reader.PrepareReaderForFirstRead();
				Assert.Equal("x", reader.GetMandatoryAttribute("Name"));
				Assert.Throws<XmlException>(() => reader.GetMandatoryAttribute("Value"));
			}
		}


		[Fact]
		public void NameValuePairsAreReadBackAsWritten()
		{
			var pairs = new Dictionary<string, string> { { "b", "2" }, { "a", "1 & <1>" }, { "c", string.Empty } };
			string xml = Write(w =>
			{
				w.WriteStartElement("Pairs");
				XmlUtils.SerializeNameValuePairs(w, pairs, true, true, "Pair");
				w.WriteEndElement();
			});
			var read = new Dictionary<string, string> { { "a", "kept" } };
			using(var reader = CreateReader(xml))
			{
				XmlUtils.DeserializeNameValuePairs(reader, read, true);
			}
			Assert.Equal(pairs, read);
		}


		[Fact]
		public void PropertyDefinitionsAreReadBackAsWrittenAndOtherElementsGoToTheHandler()
		{
			string name = "Orders & more";
			bool flag = true;
			var definitions = new List<SerializationDefinition> { new SerializationDefinition("Name", () => name), new SerializationDefinition("Flag", () => XmlConvert.ToString(flag)) };
			string xml = Write(w =>
			{
				w.WriteStartElement("Properties");
				w.WriteElementWithAttribute("Other", "Value", "x");
				new Serializer { Writer = w }.SerializeDataToXml(definitions, "Property");
				w.WriteEndElement();
			});
			name = null;
			flag = false;
			var other = new List<string>();
			var deserializer = new DeserializationDefinition(null, SerializationDefinitionTargetType.PropertyValue);
			deserializer.MemberSetFuncPerNameValue = new Dictionary<string, System.Action<string>> { { "Name", s => name = s }, { "Flag", s => flag = XmlConvert.ToBoolean(s) } };
			using(var reader = CreateReader(xml))
			using(var subReader = reader.GetSubtreeReader())
			{
				subReader.DeserializeXmlToData(new Dictionary<string, DeserializationDefinition> { { "Property", deserializer } }, r => other.Add(r.GetAttribute("Value")));
			}
			Assert.Equal("Orders & more", name);
			Assert.True(flag);
			Assert.Equal(new[] { "x" }, other);
		}


		private static XmlReader CreateReader(string xml)
		{
			return XmlUtils.CreateXmlReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
		}


		private static string Write(System.Action<XmlWriter> writeAction)
		{
			var stream = new MemoryStream();
			using(var writer = XmlUtils.CreateXmlWriter(stream, new UTF8Encoding(false)))
			{
				writeAction(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}


		/// <summary>
		/// Serializer writing to the writer set.
		/// </summary>
		private class Serializer : SD.EldeRia.Pro.Core.ISerializer
		{
			public XmlWriter Writer { get; set; }
		}
	}
}
