using System.Xml;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Container class for driver database driver configurations
	/// </summary>
	[System.Serializable()]
	public class DatabaseDriverConfiguration
	{
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the driver ID.
		/// </summary>
		/// <value>The driver ID.</value>
		public string ShortName { get; set;}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set;}

		/// <summary>
		/// Gets or sets the assemblyFilename.
		/// </summary>
		/// <value>The assemblyFilename.</value>
		public string AssemblyFilename { get; set;}

		/// <summary>
		/// Gets or sets the namespace.
		/// </summary>
		/// <value>The namespace.</value>
		public string Namespace { get; set;}

		/// <summary>
		/// Gets or sets the classname.
		/// </summary>
		/// <value>The classname.</value>
		public string ClassName { get; set;}

		/// <summary>
		/// Gets or sets the driverID.
		/// </summary>
		/// <value>The driverID.</value>
		public string DriverID { get; set;}

		/// <summary>
		/// Gets or sets the full pathfilename.
		/// </summary>
		/// <value>The full pathfilename.</value>
		public string FullPathFilename { get; set;}

		/// <summary>
		/// Gets or sets the full driver path.
		/// </summary>
		/// <value>The full driver path.</value>
		public string FullDriverPath { get; set;}

		/// <summary>
		/// Gets or sets the dynamic query engine namespace.
		/// </summary>
		/// <value>The dynamic query engine namespace.</value>
		public string DynamicQueryEngineNamespace { get; set;}

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		public string DatabaseName { get; set;}

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database short.</value>
		public string DatabaseShortName { get; set;}

		/// <summary>
		/// Gets or sets a value indicating whether the driver uses case-sensitive element names (such as tables, fields). 
		/// if so, the flag should be set to true, so string comparison is done case-sensitive too in the runtime.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if case sensitive element names; otherwise, <c>false</c>.
		/// </value>
		public bool CaseSensitiveElementNames { get; set; }

		/// <summary>
		/// Gets or sets the name length limit for this driver. Zero if the driver doesn't have a limit.
		/// </summary>
		/// <value>The name length limit.</value>
		public int NameLengthLimit { get;set;}
		#endregion

		#region Class Method Definitions
		/// <summary>
		/// Returns a <see cref="T:System.String">String</see> that represents the current <see cref="T:System.Object">Object</see>.
		/// </summary>
		/// <returns>A <see cref="T:System.String">String</see> that represents the current <see cref="T:System.Object">Object</see>.</returns>
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Deserializes Supported database configurations
		/// </summary>
		/// <param name="driverConfigDOM"></param>
		public void DeserializeFromXml(XmlDocument driverConfigDOM)
		{
			this.NameLengthLimit = 0;

			XmlNode node=driverConfigDOM.SelectSingleNode("/databaseDriver");
			XmlNode valueNode=node.SelectSingleNode("shortName");
			this.ShortName=valueNode.InnerText;

			valueNode=node.SelectSingleNode("name");
			this.Name=valueNode.InnerText;

			valueNode=node.SelectSingleNode("databaseName");
			this.DatabaseName=valueNode.InnerText;

			valueNode=node.SelectSingleNode("databaseShortName");
			this.DatabaseShortName=valueNode.InnerText;

			valueNode=node.SelectSingleNode("assemblyFilename");
			this.AssemblyFilename=valueNode.InnerText;

			valueNode=node.SelectSingleNode("namespace");
			this.Namespace=valueNode.InnerText;

			valueNode=node.SelectSingleNode("className");
			this.ClassName=valueNode.InnerText;

			valueNode=node.SelectSingleNode("driverID");
			this.DriverID=valueNode.InnerText;

			valueNode=node.SelectSingleNode("dynamicQueryEngineNamespace");
			this.DynamicQueryEngineNamespace = valueNode.InnerText;

			valueNode = node.SelectSingleNode("caseSensitiveElementNames");
			this.CaseSensitiveElementNames = XmlConvert.ToBoolean(valueNode.InnerText);

			valueNode=node.SelectSingleNode("nameLengthLimit");
			if(valueNode!=null)
			{
				this.NameLengthLimit = XmlConvert.ToInt32(valueNode.InnerText);
			}
		}
		#endregion
	}
}
