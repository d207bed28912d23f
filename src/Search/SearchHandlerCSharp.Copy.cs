using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Handler for C# queries
	/// </summary>
	public class SearchHandlerCSharp : SearchHandlerBase
	{
		#region Class Member Declarations

		#endregion

		#region Constructors

		/// <summary>
		/// CTor.
		/// </summary>
		public SearchHandlerCSharp()
		{
		}

		#endregion

		#region Class Property Definitions

		#endregion

		#region Member Methods

		/// <summary>
		/// Produces the header code, between the import statements and the method start
		/// </summary>
		/// <param name="namespaces">The collection of namespaces needed in the class.</param>
		/// <param name="elementType">Type of the element to search.</param>
		/// <param name="containingProject">The project the code will run in. Used to figure out the driver id which belongs to the DB elements to search</param>
		/// <returns></returns>
		public override string ProduceHeaderCode(HashSet<string> namespaces, SearchableElementType elementType, Project containingProject)
        {
			// first create a header for the class containing the import statements.
			StringBuilder builder = new StringBuilder();
			builder.Append("#region Import statements\r\n");
			foreach(var namespaceToImport in namespaces)
			{
				builder.AppendFormat("using {0};\r\n", namespaceToImport);
			}
			builder.Append("#endregion\r\n");
			builder.Append("\r\n");
			builder.Append("/// <summary>\r\n");
			builder.Append("/// Main class, used by the search tool to get the queried data.\r\n");
			builder.Append("/// </summary>\r\n");
			builder.Append("public class QueryRunner\r\n");
			builder.Append("{\r\n");
			Dictionary<string, string> driverIDNameWithDriverIDsInProject = GetDriverIdNamesWithDriverIds(containingProject);
			foreach(var driverIDNameWithDriverID in driverIDNameWithDriverIDsInProject)
			{
				builder.AppendFormat("\tprivate const string {0} = \"{1}\";\r\n", driverIDNameWithDriverID.Key, driverIDNameWithDriverID.Value);
			}
            builder.Append("\r\n");
			builder.Append("\t/// <summary>\r\n\t/// The method which will perform the search\r\n\t/// </summary>\r\n\t" +
						   "/// <param name=\"p\">The project object to search</param>\r\n");
			string elementTypeName = GetTypeNameForSearchableElement(elementType);
			string returnTypeName = GetSearchMethodReturnTypeName(elementTypeName, elementType);
			builder.AppendFormat("\tpublic static {0} Search( Project p )", returnTypeName);
			return builder.ToString();
		}


		/// <summary>
		/// Gets the name of the return type for the specified search method. Language specific.
		/// </summary>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns></returns>
		protected override string GetSearchMethodReturnTypeName(string elementTypeName, SearchableElementType elementType)
		{
			switch(elementType)
			{
				case SearchableElementType.Enumerable:
					return "System.Collections.IEnumerable";
				case SearchableElementType.None:
				case SearchableElementType.Scalar:
					return "System.Object";
				default:
					return "System.Collections.Generic.IEnumerable<" + elementTypeName + ">";
			}
		}


		/// <summary>
		/// Produces the footer code, which should close the search method and class
		/// </summary>
		/// <returns></returns>
		public override string ProduceFooterCode()
		{
			return "\t}\r\n}";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Catalog()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		return metaData.PopulatedCatalogs.Where(c=>c.Schemas.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Enumerable()
		{
			return string.Empty;	// not possible. 
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Entity()
		{
			return @"		return p.EntityModel.Vertices;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ValueType()
		{
			return @"		return p.ValueTypes;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedList()
		{
			return @"		return p.TypedLists;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedView()
		{
			return @"		return p.TypedViews;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCall()
		{
			return @"		return p.SPCalls;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_NormalField()
		{
			return @"// Example:
//		var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
//		return p.GetAllFieldsForGroupableModelElement(entity);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCallParameter()
		{
			return @"// Example (an spcall parameter is just a field, like a typed view field):
//		var spCall = p.SPCalls.FirstOrDefault(spc=>spc.Name==""MyProc"");
//		return p.GetAllFieldsForGroupableModelElement(spCall).Cast<SPCallParameterDefinition>();";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ForeignKeyField()
		{
			return @"// Example:
//		var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Order"");
//		return entity==null ? null : entity.ForeignKeyFields;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_FieldMappedOntoRelatedField()
		{
			return @"// Example:
//		var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
//		return entity==null ? null : entity.FieldsMappedOntoRelatedFields;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Navigator()
		{
			return @"// Example:
//		var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
//		var relationships = p.GetAllRelationshipsForEntity(entity, true);
//		// Return all start navigators for these relationships.
//		return relationships.Select(r=>r.GetStartNavigatorAsObject());";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Relationship()
		{
			return @"// Example:
//		var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Order"");
//		var relationships = p.GetAllRelationshipsForEntity(entity, false);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedListField()
		{
			return @"// Example:
//		var typedList = p.TypedLists.FirstOrDefault(t=>t.Name==""Customer"");
//		return typedList==null ? null : typedList.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Schema()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		return catalog==null ? null : catalog.Schemas.Where(s=>s.Tables.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Table()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		return schema==null ? null : schema.Tables.Where(t=>t.Fields.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_View()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		return schema==null ? null : schema.Views.Where(t=>t.Fields.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedure()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		return schema==null ? null : schema.StoredProcedures.Where(t=>t.Parameters.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableField()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		var table = schema.FindTableByName(""Customers"");
//		return table==null ? null : table.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ViewField()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		var view = schema.FindViewByName(""Invoices"");
//		return view==null ? null : view.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureParameter()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		var proc = schema.FindStoredProcedureByName(""CustOrderHist"");
//		return proc==null ? null : proc.Parameters;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ForeignKeyConstraint()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		return from s in catalog.Schemas
//				from t in s.Tables
//				from fk in t.ForeignKeyConstraints
//				select fk;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_UniqueConstraint()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		return from s in catalog.Schemas
//				from t in s.Tables
//				from uc in t.UniqueConstraints
//				select uc;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Sequence()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		return from s in catalog.Schemas
//					from seq in s.Sequences
//                  select seq;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Resultset()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		return from s in catalog.Schemas
//				from proc in s.StoredProcedures
//				from rs in proc.Resultsets
//				select rs;";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Scalar()
		{
			return string.Empty;
		}
		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCall()
		{
			return "\t\treturn p.TvfCalls;\r\n";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunction()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		return schema==null ? null : schema.TableValuedFunctions.Where(tvf=>tvf.Parameters.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCallParameter()
		{
			return @"// Example (a tvfcall parameter is just a field, like a typed view field):
//		var tvfCall = p.TvfCalls.FirstOrDefault(tvfc=>tvfc.Name==""MyFunc"");
//		return p.GetAllFieldsForGroupableModelElement(tvfCall).Cast<TvfCallParameterDefinition>();";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionParameter()
		{
			return @"// Example:
//		DatabaseMetaData metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
//		var catalog = metaData.FindCatalogByName(""Northwind"");
//		if(catalog==null)
//		{
//			return null;
//		}
//		var schema = catalog.FindSchemaByName(""dbo"");
//		var tvf = schema.FindTableValuedFunctionByName(""MyFunc"");
//		return tvf==null ? null : tvf.Parameters;";
		}

		#endregion

		#region Member Methods Required By Base

		/// <summary>
		/// Creates the compiler to use to compile the query. Specific per language.
		/// </summary>
		/// <param name="providerOptions">The provider options.</param>
		/// <returns></returns>
		protected override CodeDomProvider CreateCompiler(Dictionary<string, string> providerOptions)
		{
			return new CSharpCodeProvider(providerOptions);
		}

		#endregion
	}
}
