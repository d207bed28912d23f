/*
 * Builds the C# source that wraps a user's search query and supplies the C# compiler for it.
 * ProduceHeaderCode emits using directives, opens a QueryRunner class, declares one string
 * constant per driver-ID entry of the project and opens a Search(Project p) method whose return
 * type depends on the element kind. ProduceFooterCode closes that method and the class, so the
 * query text placed between header and footer must be a valid method body. The
 * GetInitialCodeSnippet_ overrides give the starting body for each element kind, mostly
 * commented-out examples the user turns into a return statement, and CreateCompiler returns a
 * CSharpCodeProvider built from the given options.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text;
using Microsoft.CSharp;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// SearchHandler specialized for the C# language
	/// </summary>
	public class SearchHandlerCSharp : SearchHandlerBase
	{
		/// <summary>CTor</summary>
		public SearchHandlerCSharp()
		{
		}


		/// <summary>
		/// Produces the header of the code, which is generally the class decl and the search method head
		/// </summary>
		/// <param name="namespaces">The needed namespaces for this query</param>
		/// <param name="elementType">The type of element to search for</param>
		/// <param name="containingProject">The project containing the driver IDs, if relevant</param>
		/// <returns>full code string</returns>
		public override string ProduceHeaderCode(HashSet<string> namespaces, SearchableElementType elementType, Project containingProject)
		{
			// The header is built in a fixed order: using directives, class opening, constants,
			// doc comment, method opening; C# requires the using directives to come before the
			// class declaration.
			StringBuilder headerBuilder = new StringBuilder();
			headerBuilder.Append("#region Using statements\n");
			// One using directive per entry; a HashSet holds no duplicates, so no directive is
			// repeated. With an empty set the region is empty, and unqualified names in the method
			// head such as Object, IEnumerable and Project cannot resolve.
			foreach(string namespaceToUse in namespaces)
			{
				headerBuilder.AppendFormat("using {0};\n", namespaceToUse);
			}
			headerBuilder.Append("#endregion\n");
			headerBuilder.Append("\n");
			// The class is left open here; its closing brace is the last character of
			// ProduceFooterCode.
			headerBuilder.Append("public class QueryRunner {\n");
			// Each key becomes a constant name inside QueryRunner and each value its string, so
			// query bodies can name a driver ID instead of spelling it out; identifiers such as
			// SqlServerSqlClientDriverID in the example snippets must resolve inside this class.
			// Keys must be valid, unique C# identifiers or the compilation fails.
			Dictionary<string, string> namesAndIds = GetDriverIdNamesWithDriverIds(containingProject);
			foreach(KeyValuePair<string, string> entry in namesAndIds)
			{
				// Example: a pair with key A and value x emits a tab, then private const string
				// A="x"; and a newline.
				headerBuilder.AppendFormat("\tprivate const string {0}=\"{1}\";\n", entry.Key, entry.Value);
			}
			headerBuilder.Append("\n");
			headerBuilder.Append("\t/// <summary>The method which will perform the search</summary>\n");
			headerBuilder.Append("\t/// <param name=\"p\">The project object to search</param>\n");
			// The type name from the element kind is only used when the kind gets a generic
			// IEnumerable return type.
			string type = GetTypeNameForSearchableElement(elementType);
			string returnTypeName = GetSearchMethodReturnTypeName(type, elementType);
			// The doubled brace is AppendFormat's escape for a literal '{', so the method is
			// opened with no trailing newline and the user's query text follows directly as its
			// body.
			headerBuilder.AppendFormat("\tpublic {0} Search(Project p) {{", returnTypeName);
			return headerBuilder.ToString();
		}


		/// <summary>
		/// Gets the return type for the search method. Returns
		/// IEnumerable of T, where T is the actual return type for the
		/// given elementTypeName (for which T is a more specific type, like Entity), or Enumerable, if elementType is
		/// SearchableElementType.Enumerable, or Object, if elementType is SearchableElementType.Scalar
		/// </summary>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns></returns>
		protected override string GetSearchMethodReturnTypeName(string elementTypeName, SearchableElementType elementType)
		{
			// Three outcomes: Enumerable gives the non-generic IEnumerable; None and Scalar give
			// Object, so any single value can be returned; every other kind gives
			// IEnumerable<name>. Example: elementTypeName Foo with a kind outside those three
			// yields IEnumerable<Foo>. All of these names depend on the using directives the
			// header emits.
			return (elementType == SearchableElementType.Enumerable) ? "IEnumerable" :
					   ((elementType == SearchableElementType.None || elementType == SearchableElementType.Scalar) ? "Object" : string.Format("IEnumerable<{0}>", elementTypeName));
		}

		
		/// <summary>
		/// Produces the footer of the code, which is generally '}', end of method, end of class
		/// </summary>
		/// <returns>full code string</returns>
		public override string ProduceFooterCode()
		{
			// The tab-indented brace ends Search and the last brace ends QueryRunner, matching the
			// two blocks opened by ProduceHeaderCode; any further block opened in the header would
			// need another brace here.
			return "\t}\n}";
		}


		/// <summary>
		/// Gets the initial code snippet for enumerable code files
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Enumerable()
		{
			// No example is offered for the non-generic enumerable kind, so the editor starts
			// empty.
			return @"";
		}


		/// <summary>
		/// Gets the initial code snippet for Catalog search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Catalog()
		{
			// The example is fully commented out, so the starting body has no return statement and
			// compiles only once the user writes one; Where needs System.Linq among the header's
			// namespaces.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// return metaData.PopulatedCatalogs.Where(c=>c.Schemas.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for Entity search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Entity()
		{
			// Unlike the commented examples, this is a ready-to-run body returning the project's
			// entity collection as is.
			return @"return p.EntityModel.Vertices;";
		}


		/// <summary>
		/// Gets the initial code snippet for Value Type search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_ValueType()
		{
			// Ready-to-run body returning all value types of the project.
			return @"return p.ValueTypes;";
		}


		/// <summary>
		/// Gets the initial code snippet for TypedList search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TypedList()
		{
			// Ready-to-run body returning all typed lists of the project.
			return @"return p.TypedLists;";
		}


		/// <summary>
		/// Gets the initial code snippet for TypedView search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TypedView()
		{
			// Ready-to-run body returning all typed views of the project.
			return @"return p.TypedViews;";
		}


		/// <summary>
		/// Gets the initial code snippet for StoredProcedureCall search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCall()
		{
			// Ready-to-run body returning all stored procedure calls of the project.
			return @"return p.SPCalls;";
		}


		/// <summary>
		/// Gets the initial code snippet for NormalField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_NormalField()
		{
			// Inside a verbatim string a doubled quote stands for one quote, so the snippet the
			// user sees reads e.Name=="Customer".
			return @"// Example:
// var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
// return p.GetAllFieldsForGroupableModelElement(entity);";
		}


		/// <summary>
		/// Gets the initial code snippet for StoredProcedureCallParameter search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCallParameter()
		{
			// Cast turns the general field sequence returned for the call into a sequence of the
			// parameter definition type.
			return @"// Example (an spcall parameter is just a field, like a typed view field):
// var spCall = p.SPCalls.FirstOrDefault(spc=>spc.Name==""MyProc"");
// return p.GetAllFieldsForGroupableModelElement(spCall).Cast<SPCallParameterDefinition>();";
		}


		/// <summary>
		/// Gets the initial code snippet for ForeignKeyField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_ForeignKeyField()
		{
			// The example guards the lookup: FirstOrDefault yields null when no entity has that
			// name, and the body then returns null instead of dereferencing it.
			return @"// Example:
// var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Order"");
// return entity==null ? null : entity.Fields.Where(f=>f.IsForeignKeyField);";
		}


		/// <summary>
		/// Gets the initial code snippet for FieldMappedOntoRelatedField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_FieldMappedOntoRelatedField()
		{
			// Same null guard as the foreign key example, applied to the fields mapped onto
			// related fields.
			return @"// Example:
// var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
// return entity==null ? null : entity.FieldsMappedOntoRelatedFields;";
		}


		/// <summary>
		/// Gets the initial code snippet for Navigator search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Navigator()
		{
			// The inner '// //' line is a comment within the example, so it stays a comment after
			// the user removes one level of '//'.
			return @"// Example:
// var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Customer"");
// var relationships = p.GetAllRelationshipsForEntity(entity, true);
// // return all start navigators for these relationships.
// return relationships.Select(r=>r.GetStartNavigatorAsObject());";
		}


		/// <summary>
		/// Gets the initial code snippet for Relationship search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Relationship()
		{
			return @"// Example:
// var entity = p.EntityModel.Vertices.FirstOrDefault(e=>e.Name==""Order"");
// var relationships = p.GetAllRelationshipsForEntity(entity, false);";
		}


		/// <summary>
		/// Gets the initial code snippet for TypedListField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TypedListField()
		{
			return @"// Example:
// var typedList = p.TypedLists.FirstOrDefault(e=>e.Name==""Customer"");
// return typedList==null ? null : typedList.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet for Schema search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Schema()
		{
			// Database-side examples start from the metadata for one driver ID, then find a
			// catalog by name, then a schema; each lookup can yield null and is checked before it
			// is used.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// return catalog==null ? null : catalog.Schemas.Where(s=>s.Tables.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for Table search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Table()
		{
			// The final Where leaves out tables without fields, so only tables with at least one
			// field are returned.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// return schema==null ? null : schema.Tables.Where(t=>t.Fields.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for View search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_View()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// return schema==null ? null : schema.Views.Where(t=>t.Fields.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for StoredProcedure search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_StoredProcedure()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// return schema==null ? null : schema.StoredProcedures.Where(sp=>sp.Parameters.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for TableField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TableField()
		{
			// Goes one level deeper than the table example: after finding the table by name, it
			// returns that table's fields, or null when the table is not found.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// var table = schema.FindTableByName(""Customers"");
// return table==null ? null : table.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet for ViewField search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_ViewField()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// var view = schema.FindViewByName(""Invoices"");
// return view==null ? null : view.Fields;";
		}


		/// <summary>
		/// Gets the initial code snippet for StoredProcedureParameter search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_StoredProcedureParameter()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// var proc = schema.FindStoredProcedureByName(""CustOrderHist"");
// return proc==null ? null : proc.Parameters;";
		}


		/// <summary>
		/// Gets the initial code snippet for ForeignKeyConstraint search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_ForeignKeyConstraint()
		{
			// The query-syntax example flattens every schema's tables into one sequence of all
			// foreign key constraints in the catalog, with no schema lookup by name.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// return from s in catalog.Schemas
//		from t in s.Tables
//		from fk in t.ForeignKeyConstraints
//		select fk;";
		}


		/// <summary>
		/// Gets the initial code snippet for UniqueConstraint search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_UniqueConstraint()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// return from s in catalog.Schemas
//          from t in s.Tables
//			from uc in t.UniqueConstraints
//			select uc;";
		}


		/// <summary>
		/// Gets the initial code snippet for Sequence search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Sequence()
		{
			// Sequences hang directly off schemas, so this example flattens only two levels.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// return from s in catalog.Schemas
//			from seq in s.Sequences
//          select seq;";
		}


		/// <summary>
		/// Gets the initial code snippet for Resultset search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Resultset()
		{
			// Resultsets are reached through each schema's stored procedures, giving one sequence
			// across the whole catalog.
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// return from s in catalog.Schemas
//			from proc in s.StoredProcedures
//			from rs in proc.Resultsets
//          select rs;";
		}


		/// <summary>
		/// Gets the initial code snippet for TableValuedFunctionCall search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCall()
		{
			// Ready-to-run body returning all table-valued function calls of the project.
			return @"return p.TvfCalls;";
		}


		/// <summary>
		/// Gets the initial code snippet for TableValuedFunctionCallParameter search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCallParameter()
		{
			// As with stored procedure call parameters, Cast types the general field sequence as
			// parameter definitions.
			return @"// Example (a tvfcall parameter is just a field, like a typed view field):
// var tvfCall = p.TvfCalls.FirstOrDefault(tvfc=>tvfc.Name==""MyFunc"");
// return p.GetAllFieldsForGroupableModelElement(tvfCall).Cast<TvfCallParameterDefinition>();";
		}


		/// <summary>
		/// Gets the initial code snippet for TableValuedFunction search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TableValuedFunction()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// return schema==null ? null : schema.TableValuedFunctions.Where(tvf=>tvf.Parameters.Count>0);";
		}


		/// <summary>
		/// Gets the initial code snippet for TableValuedFunctionParameter search
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionParameter()
		{
			return @"// Example:
// var metaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID);
// var catalog = metaData.FindCatalogByName(""Northwind"");
// if(catalog==null)
// {
//		return null;
// }
// var schema = catalog.FindSchemaByName(""dbo"");
// var tvf = schema.FindTableValuedFunctionByName(""MyFunc"");
// return tvf==null ? null : tvf.Parameters;";
		}


		/// <summary>
		/// Gets the initial code snippet for scalar code files
		/// </summary>
		/// <returns>initial code</returns>
		protected override string GetInitialCodeSnippet_Scalar()
		{
			// Scalar queries get no example; their Object return type lets the body return any
			// single value.
			return @"";
		}


		/// <summary>
		/// Creates the compiler object for the given language
		/// </summary>
		/// <param name="providerOptions">The provider options.</param>
		/// <returns></returns>
		protected override CodeDomProvider CreateCompiler(Dictionary<string, string> providerOptions)
		{
			// The options dictionary is passed to CSharpCodeProvider, which reads keys such as
			// CompilerVersion to choose the compiler; every call creates a new provider.
			return new CSharpCodeProvider(providerOptions);
		}
	}
}
