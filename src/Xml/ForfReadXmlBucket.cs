/*
 * Holds the raw data of one field-mapped-onto-related-field element read from XML, together with
 * the entity that owns it. The constructor creates an empty output-settings container for that
 * element kind, and DeserializeFromReader reads the attributes and then fills that container from
 * a nested OutputSettingValues child if one is present.
 */
using System.Linq;
using System.Xml;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Configuration;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Simple container class for ForfReadXmlBuckets
	/// </summary>
	internal class ForfReadXmlBucket
	{
		#region Class Member Declarations
		#endregion


		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		internal ForfReadXmlBucket(EntityDefinition containingElement)
		{
			this.ContainingElement = containingElement;
			// Created here so DeserializeFromReader can fill it in place; it stays empty when the
			// element has no OutputSettingValues child.
			this.OutputSettingValues = new OutputSettingValuesContainer(FrameworkSettingTargetElementType.FieldMappedOntoRelatedField);
		}
		#endregion
		
		
		#region Class Methods
		/// <summary>
		/// Deserializes itself from reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.Name = reader.GetMandatoryAttribute("Name");
			this.MappedField = reader.GetMandatoryAttribute("MappedField");
			this.RelationshipName = reader.GetMandatoryAttribute("RelationshipName");
			// Optional flags are parsed with XmlConvert, so XML boolean forms like "1" and "0" are
			// accepted.
			this.IsReadOnly = reader.GetOptionalAttribute<bool>("IsReadOnly", s=>XmlConvert.ToBoolean(s));
			this.ViaStartNavigator = reader.GetOptionalAttribute<bool>("ViaStartNavigator", s=>XmlConvert.ToBoolean(s));
			// An empty element has no children, so the subtree walk is skipped.
			if(!reader.IsEmptyElement)
			{
				using(var subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						switch(subReader.LocalName)
						{
							// Any child other than OutputSettingValues is ignored.
							case "OutputSettingValues":
								this.OutputSettingValues.DeserializeFromReader(subReader);
								break;
						}
					}
				}
			}
		}
		#endregion
		
		
		#region Class Property Declarations
		// read from xml
		internal EntityDefinition ContainingElement { get; set; }
		internal string Name { get; set; }
		internal string MappedField { get; set; }
		/// <summary>
		/// Kept as a name string rather than an edge object.
		/// </summary>
		internal string RelationshipName { get; set; }
		internal bool IsReadOnly { get; set; }
		internal bool ViaStartNavigator { get; set; }
		internal OutputSettingValuesContainer OutputSettingValues { get; set; }
		#endregion
	}
}
