/*
 * Captures one foreign key field element read from XML as plain values on an entity. The
 * constructor sets defaults. DeserializeFromReader first fills the properties from the element's
 * attributes, then scans its child elements for a description and output setting values.
 */
using System;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Bucket needed to store ForeignKeyField elements, needed for forward reference by Index and UniqueConstraint elements
	/// which potentially can refer to them in the same entity. 
	/// </summary>
	internal class ForeignKeyFieldReadXmlBucket
	{
		#region Class Property Declarations
		internal EntityDefinition ContainingElement { get; set; }
		internal string Name { get; set; }
		internal string MappedField { get; set; }
		internal string RelationshipName { get; set; }
		internal bool IsOptional { get; set; }
		internal bool IsHidden { get; set; }
		internal bool ViaStartNavigator { get; set; }
		internal string Description { get; set; }
		internal bool IsPartOfIdentifyingFields { get; set; }
		internal bool IsDiscriminator { get; set; }
		internal bool IsReadOnly { get; set; }
		internal OutputSettingValuesContainer OutputSettingValues { get; set; }
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		internal ForeignKeyFieldReadXmlBucket(EntityDefinition containingElement)
		{
			this.ContainingElement = containingElement;
			// Starts as an empty string, so Description is never null when the element has no
			// Description child.
			this.Description = string.Empty;
			// Created up front for the normal-field target type, so OutputSettingValues exists
			// even when no OutputSettingValues child is present.
			this.OutputSettingValues = new OutputSettingValuesContainer(FrameworkSettingTargetElementType.NormalField);
		}
		
		 
		/// <summary>
		/// Deserializes from reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		internal void DeserializeFromReader(XmlReader reader)
		{
			this.Name = reader.GetMandatoryAttribute("Name");
			this.MappedField = reader.GetMandatoryAttribute("MappedField");
			this.RelationshipName = reader.GetMandatoryAttribute("RelationshipName");
			this.IsOptional = reader.GetOptionalAttribute("IsOptional", ((string s) => XmlConvert.ToBoolean(s)));
			this.IsHidden = reader.GetOptionalAttribute("IsHidden", ((string s) => XmlConvert.ToBoolean(s)));
			this.ViaStartNavigator = reader.GetOptionalAttribute("ViaStartNavigator", ((string s) => XmlConvert.ToBoolean(s)));
			// The XML attribute is named IsPrimaryKey, but its value is stored in
			// IsPartOfIdentifyingFields.
			this.IsPartOfIdentifyingFields = reader.GetOptionalAttribute("IsPrimaryKey", ((string s) => XmlConvert.ToBoolean(s)));
			this.IsDiscriminator = reader.GetOptionalAttribute("IsDiscriminator", ((string s) => XmlConvert.ToBoolean(s)));
			this.IsReadOnly = reader.GetOptionalAttribute("IsReadOnly", ((string s) => XmlConvert.ToBoolean(s)));

			// A self-closing element has no children, so the subtree is read only when the element
			// has content.
			if(!reader.IsEmptyElement)
			{
				using(XmlReader subTreeReader = reader.GetSubtreeReader())
				{
					while(subTreeReader.ReadNext())
					{
						// Only Description and OutputSettingValues children are handled; any other
						// child element is skipped without error.
						switch(subTreeReader.LocalName)
						{
							case "Description":
								this.Description = subTreeReader.ReadElementString();
								break;
							case "OutputSettingValues":
								this.OutputSettingValues.DeserializeFromReader(subTreeReader);
								break;
						}
					}
				}
			}
		}
	}
}
