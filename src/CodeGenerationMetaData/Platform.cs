using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// Object which models a platform.
	/// </summary>
	public class Platform
	{
		#region Class Member Declarations
		private readonly Dictionary<string, string> _aspects;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public Platform()
		{
			_aspects = new Dictionary<string, string>();
			Name = string.Empty;
			IsDefault = false;
			SupportingDriverIDs = new List<Guid>();
		}
		

		/// <summary>
		/// Parses the platform definition node and returns a Platform object
		/// </summary>
		/// <param name="rootNode">root node returned by selectnode() on the resource stream for a platform definition</param>
		/// <returns></returns>
		public static Platform ParsePlatformDefinitionNode(XmlNode rootNode)
		{
			XmlNamespaceManager nsmgr = XmlUtils.GetNamespaceManager(rootNode.OwnerDocument);
			Platform platform = new Platform();
			platform.Name = XmlUtils.GetAttributeValue(rootNode, "name");
			string isDefaultNodeValue = XmlUtils.GetAttributeValue(rootNode, "isDefault");
			if(isDefaultNodeValue.Length > 0)
			{
				platform.IsDefault = XmlConvert.ToBoolean(isDefaultNodeValue);
			}

			XmlNodeList nodes = rootNode.SelectNodes("/sd:platform/sd:aspects/*", nsmgr);
			if(nodes!=null)
			{
				string aspectKey, aspectValue;
				foreach(XmlNode aspectNode in nodes)
				{
					aspectKey = XmlUtils.GetAttributeValue(aspectNode, "name");
					aspectValue = XmlUtils.GetAttributeValue(aspectNode, "value");
					if(aspectKey.Length > 0)
					{
						platform.Aspects[aspectKey] = aspectValue;
					}
				}
			}

			XmlNodeList driverNodes = rootNode.SelectNodes("/sd:platform/sd:supportingDrivers/*", nsmgr);
			if(driverNodes != null)
			{
				string driverIDToUse;
				foreach(XmlNode driverNode in driverNodes)
				{
					driverIDToUse = XmlUtils.GetAttributeValue(driverNode, "id");
					if(driverIDToUse.Length > 0)
					{
						platform.SupportingDriverIDs.Add(new Guid(driverIDToUse));
					}
				}
			}

			return platform;
		}


		/// <summary>
		/// Gets the value of the aspect with the name passed in. If not found, string.empty
		/// is returned
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetAspectValue(string name)
		{
			return _aspects.GetValue(name) ?? string.Empty;
		}
		
		
		#region Class Properties
		/// <summary>
		/// The aspects available for this platform
		/// </summary>
		public Dictionary<string, string> Aspects
		{
			get { return _aspects; }
		}
		

		/// <summary>
		/// Gets or sets the name of the Platform
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets if this platform is the default one.
		/// </summary>
		public bool IsDefault { get; set;}
		

		/// <summary>
		/// Gets or sets the supporting driver IDs
		/// </summary>
		public List<Guid> SupportingDriverIDs { get; set;}
		#endregion
	}
}
