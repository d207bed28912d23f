using System;
using System.Collections.Generic;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Bucket to store Entity.UniqueConstraints elements.
	/// </summary>
	internal class UniqueConstraintReadXmlBucket
	{
		#region Class Property Declarations
		internal string Name { get;set;}
		internal EntityBaseElement ContainingElement { get; set; }
		internal List<string> FieldNames { get; private set; }
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">The containing element.</param>
		internal UniqueConstraintReadXmlBucket(EntityBaseElement containingElement)
		{
			this.ContainingElement = containingElement;
			this.FieldNames = new List<string>();
		}
		
		 
		/// <summary>
		/// Deserializes from reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		internal void DeserializeFromReader(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();

			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				try
				{
					this.Name = reader.GetMandatoryAttribute("Name");
					while(subTreeReader.ReadNext())
					{
						// UniqueConstraint element. Add it to the list of field names
						string fieldName = subTreeReader.GetMandatoryAttribute("Name");
						this.FieldNames.Add(fieldName);
					}
				}
				catch(XmlReadException)
				{
					throw;
				}
				catch(Exception ex)
				{
					throw new XmlReadException(subTreeReader.ReadOuterXml(), ex);
				}
			}
		}
	}
}
