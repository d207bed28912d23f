using System;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// The type of a field or parameter in the database: the driver's type, its name, its .NET type and its length, precision and scale.
	/// </summary>
	public class DBTypeDefinition
	{
		#region Events
		/// <summary>Raised when the definition changed.</summary>
		internal event EventHandler DefinitionChanged;
		#endregion

		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="dbType">The driver's value for the type.</param>
		/// <param name="dbTypeAsString">The name of the type in the database.</param>
		/// <param name="dbTypeAsNETType">The .NET type values of the type have.</param>
		/// <param name="userDefinedTypeName">Name of the user defined type, if the type is one.</param>
		/// <param name="userDefinedTypeCatalog">Catalog of the user defined type.</param>
		/// <param name="userDefinedTypeOwner">Schema of the user defined type.</param>
		/// <param name="length">The length.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="requiresInsertValue">If set to true, a value is required on insert.</param>
		/// <param name="netTypeSetByUserDefinedType">If set to true, the .NET type was set by the driver from the user defined type.</param>
		public DBTypeDefinition(int dbType, string dbTypeAsString, Type dbTypeAsNETType, string userDefinedTypeName, string userDefinedTypeCatalog,
								string userDefinedTypeOwner, int length, int precision, int scale, bool requiresInsertValue, bool netTypeSetByUserDefinedType)
		{
			this.DBType = dbType;
			this.DBTypeAsString = dbTypeAsString;
			this.DBTypeAsNETType = dbTypeAsNETType;
			this.UserDefinedTypeName = userDefinedTypeName;
			this.UserDefinedTypeCatalog = userDefinedTypeCatalog;
			this.UserDefinedTypeOwner = userDefinedTypeOwner;
			this.Length = length;
			this.Precision = precision;
			this.Scale = scale;
			this.RequiresInsertValue = requiresInsertValue;
			this.NetTypeSetByUserDefinedType = netTypeSetByUserDefinedType;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sets the type to the driver's type specified, with the length, precision and scale specified.
		/// </summary>
		/// <param name="dbType">The driver's value for the type.</param>
		/// <param name="driver">The driver which knows the type.</param>
		/// <param name="length">The length.</param>
		/// <param name="precision">The precision.</param>
		/// <param name="scale">The scale.</param>
		public void SetDBType(int dbType, DBDriverBase driver, int length, int precision, int scale)
		{
			DBTypeDefinition driverDefinition = driver.FindDBTypeDefinition(dbType);
			if(driverDefinition != null)
			{
				this.DBTypeAsString = driverDefinition.DBTypeAsString;
				this.DBTypeAsNETType = driverDefinition.DBTypeAsNETType;
				this.UserDefinedTypeName = null;
				this.UserDefinedTypeCatalog = null;
				this.UserDefinedTypeOwner = null;
				this.NetTypeSetByUserDefinedType = false;
			}
			this.DBType = dbType;
			this.Length = length;
			this.Precision = precision;
			this.Scale = scale;
			if(this.DefinitionChanged != null)
			{
				this.DefinitionChanged(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Creates a copy of this definition with the length, precision and scale specified.
		/// </summary>
		public DBTypeDefinition Clone(int length, int precision, int scale)
		{
			return new DBTypeDefinition(this.DBType, this.DBTypeAsString, this.DBTypeAsNETType, this.UserDefinedTypeName, this.UserDefinedTypeCatalog,
										this.UserDefinedTypeOwner, length, precision, scale, this.RequiresInsertValue, this.NetTypeSetByUserDefinedType);
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Writes this definition as attributes of the element the writer is in.
		/// </summary>
		internal void WriteAttributes(XmlWriter writer)
		{
			writer.WriteAttributeString("DBType", XmlConvert.ToString(this.DBType));
			writer.WriteOptionalAttributeString("TypeName", this.DBTypeAsString);
			writer.WriteOptionalAttributeString("NETType", this.DBTypeAsNETType == null ? null : this.DBTypeAsNETType.FullName);
			writer.WriteOptionalAttributeString("Length", this.Length);
			writer.WriteOptionalAttributeString("Precision", this.Precision);
			writer.WriteOptionalAttributeString("Scale", this.Scale);
			writer.WriteOptionalAttributeString("UdtName", this.UserDefinedTypeName);
			writer.WriteOptionalAttributeString("UdtCatalog", this.UserDefinedTypeCatalog);
			writer.WriteOptionalAttributeString("UdtOwner", this.UserDefinedTypeOwner);
			writer.WriteOptionalAttributeString("RequiresInsertValue", this.RequiresInsertValue, "true");
			writer.WriteOptionalAttributeString("NETTypeSetByUdt", this.NetTypeSetByUserDefinedType, "true");
		}


		/// <summary>
		/// Reads a definition from the attributes of the element the reader is on, as written by WriteAttributes.
		/// </summary>
		internal static DBTypeDefinition ReadAttributes(XmlReader reader)
		{
			return new DBTypeDefinition(XmlConvert.ToInt32(reader.GetMandatoryAttribute("DBType")), reader.GetAttribute("TypeName"),
										reader.GetOptionalAttribute("NETType", ResolveType), reader.GetAttribute("UdtName"), reader.GetAttribute("UdtCatalog"),
										reader.GetAttribute("UdtOwner"), reader.GetOptionalAttribute("Length", XmlConvert.ToInt32),
										reader.GetOptionalAttribute("Precision", XmlConvert.ToInt32), reader.GetOptionalAttribute("Scale", XmlConvert.ToInt32),
										reader.GetOptionalAttribute("RequiresInsertValue", XmlConvert.ToBoolean),
										reader.GetOptionalAttribute("NETTypeSetByUdt", XmlConvert.ToBoolean));
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Finds the type with the full name specified in the loaded assemblies.
		/// </summary>
		private static Type ResolveType(string fullName)
		{
			return Type.GetType(fullName) ??
				   AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the driver's value for the type.</summary>
		public int DBType { get; private set; }
		/// <summary>Gets the name of the type in the database.</summary>
		public string DBTypeAsString { get; private set; }
		/// <summary>Gets the .NET type values of this type have.</summary>
		public Type DBTypeAsNETType { get; private set; }
		/// <summary>Gets the name of the user defined type, if the type is one.</summary>
		public string UserDefinedTypeName { get; private set; }
		/// <summary>Gets the catalog of the user defined type.</summary>
		public string UserDefinedTypeCatalog { get; private set; }
		/// <summary>Gets the schema of the user defined type.</summary>
		public string UserDefinedTypeOwner { get; private set; }
		/// <summary>Gets the length.</summary>
		public int Length { get; private set; }
		/// <summary>Gets the precision.</summary>
		public int Precision { get; private set; }
		/// <summary>Gets the scale.</summary>
		public int Scale { get; private set; }
		/// <summary>Gets a value indicating whether a value is required on insert.</summary>
		public bool RequiresInsertValue { get; private set; }
		/// <summary>Gets a value indicating whether the .NET type was set by the driver from the user defined type.</summary>
		public bool NetTypeSetByUserDefinedType { get; private set; }
		#endregion
	}
}
