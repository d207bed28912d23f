using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using Microsoft.VisualBasic;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Windows.Forms;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Handler for Visual Basic.net queries
	/// </summary>
	public class SearchHandlerVBNet : SearchHandlerBase
	{
		#region Class Member Declarations

		#endregion

		#region Constructors

		/// <summary>
		/// CTor.
		/// </summary>
		public SearchHandlerVBNet()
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
			builder.Append("#Region \"Imports statements\"\n");
			foreach(var namespaceToImport in namespaces)
			{
				builder.AppendFormat("Imports {0}\n", namespaceToImport);
			}
			builder.Append("#End Region\n");
			builder.Append("\n");
			builder.Append("Public Class QueryRunner \n");
            Dictionary<string, string> driverIDNameWithDriverIDsInProject = GetDriverIdNamesWithDriverIds(containingProject);
            foreach(var driverIDNameWithDriverID in driverIDNameWithDriverIDsInProject)
            {
                builder.AppendFormat("\tPrivate Const {0} As String =\"{1}\"\n", driverIDNameWithDriverID.Key, driverIDNameWithDriverID.Value);
            }
            builder.Append("\n");
			builder.Append("\t''' <summary>The method which will perform the search</summary>\n");
			builder.Append("\t''' <param name=\"p\">The project object to search</param>\n");
			string elementTypeName = GetTypeNameForSearchableElement(elementType);
			string returnTypeName = GetSearchMethodReturnTypeName(elementTypeName, elementType);
			builder.AppendFormat("\tPublic Function Search(p As Project) As {0}", returnTypeName);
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
				    return "IEnumerable";
				case SearchableElementType.Scalar:
			    case SearchableElementType.None:
				    return "Object";
				default:
					return string.Format("IEnumerable(Of {0})", elementTypeName);
			}
		}


		/// <summary>
		/// Produces the footer code, which should close the search method and class
		/// </summary>
		/// <returns></returns>
		public override string ProduceFooterCode()
		{
			return "\tEnd Function\nEnd Class";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Enumerable()
		{
			return string.Empty;
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Catalog()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Return metaData.PopulatedCatalogs.Where(Function(c) c.Schemas.Count>0)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Entity()
		{
			return "Return p.EntityModel.Vertices";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ValueType()
		{
			return "Return p.ValueTypes";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedList()
		{
			return "Return p.TypedLists";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedView()
		{
			return "Return p.TypedViews";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCall()
		{
			return "Return p.SPCalls";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_NormalField()
		{
			return @"' Example:
' Dim entity = p.EntityModel.Vertices.FirstOrDefault(Function(e) e.Name=""Customer"")
' Return p.GetAllFieldsForGroupableModelElement(entity)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureCallParameter()
		{
			return @"' Example (an spcall parameter is just a field, like a typed view field):
' Dim spCall = p.SPCalls.FirstOrDefault(Function(spc) spc.Name=""MyProc"")
' Return p.GetAllFieldsForGroupableModelElement(spCall).Cast(Of SPCallParameterDefinition)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ForeignKeyField()
		{
			return @"' Example:
' Dim entity = p.EntityModel.Vertices.FirstOrDefault(Function(e) e.Name=""Order"")
' Return If(entity Is Nothing, Nothing, entity.Fields.Where(Function(f) f.IsForeignKeyField))";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_FieldMappedOntoRelatedField()
		{
			return @"' Example:
' Dim entity = p.EntityModel.Vertices.FirstOrDefault(Function(e) e.Name=""Customer"")
' Return If(entity Is Nothing, Nothing, entity.FieldsMappedOntoRelatedFields)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Navigator()
		{
			return @"' Example:
' Dim entity = p.EntityModel.Vertices.FirstOrDefault(Function(e) e.Name=""Customer"")
' Dim relationships = p.GetAllRelationshipsForEntity(entity, True)
' ' Return all start navigators for these relationships.
' Return relationships.Select(Function(r) r.GetStartNavigatorAsObject())";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Relationship()
		{
			return @"' Example:
' Dim entity = p.EntityModel.Vertices.FirstOrDefault(Function(e) e.Name=""Order"")
' Dim relationships = p.GetAllRelationshipsForEntity(entity, False)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TypedListField()
		{
			return @"' Example:
' Dim typedList = p.TypedLists.FirstOrDefault(Function(e) e.Name=""Customer"")
' Return If(typedList Is Nothing, Nothing, typedList.Fields)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Schema()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' Return If(catalog Is Nothing, Nothing, catalog.Schemas.Where(Function(s) s.Tables.Count>0))";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Table()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Return If(schema Is Nothing, Nothing, schema.Tables.Where(Function(t) t.Fields.Count>0))";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_View()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Return If(schema Is Nothing, Nothing, schema.Views.Where(Function(v) v.Fields.Count>0))";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedure()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Return If(schema Is Nothing, Nothing, schema.StoredProcedures.Where(Function(sp) sp.Parameters.Count>0))";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableField()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Dim table As DBTable = schema.FindTableByName(""Customers"")
' Return If(table Is Nothing, Nothing, table.Fields)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ViewField()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Dim view As DBView = schema.FindViewByName(""Invoices"")
' Return If(view Is Nothing, Nothing, view.Fields)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_StoredProcedureParameter()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Dim proc As DBStoredProcedure = schema.FindStoredProcedureByName(""CustOrderHist"")
' Return If(proc Is Nothing, Nothing, proc.Parameters)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_ForeignKeyConstraint()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Return From s In catalog.Schemas _
'		From t In s.Tables _
'		From fk In t.ForeignKeyConstraints _
'		Select fk";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_UniqueConstraint()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Return From s In catalog.Schemas _
'		From t In s.Tables _
'		From uc In t.UniqueConstraints _
'		Select uc";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Sequence()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Return From s In catalog.Schemas _
'		From seq In s.Sequences _
'      Select seq";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Resultset()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' return From s In catalog.Schemas _
'		From proc In s.StoredProcedures _
'		From rs In proc.Resultsets _
'       Select rs;";
		}
		/// <summary>
		/// Gets the initial VB.net code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCall()
		{
			return "Return p.TvfCalls";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunction()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Return If(schema Is Nothing, Nothing, schema.TableValuedFunctions.Where(Function(tvf) tvf.Parameters.Count>0))";
		}


		/// <summary>
		/// Gets the initial VB.net code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionCallParameter()
		{
			return @"' Example (a tvfcall parameter is just a field, like a typed view field):
' Dim tvfCall = p.TvfCalls.FirstOrDefault(Function(tvfc) tvfc.Name=""MyFunc"")
' Return p.GetAllFieldsForGroupableModelElement(tvfCall).Cast(Of TvfCallParameterDefinition)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_TableValuedFunctionParameter()
		{
			return @"' Example:
' Dim metaData As DatabaseMetaData = p.MetaData.GetMetaDataForDriverID(SqlServerSqlClientDriverID)
' Dim catalog As DBCatalog = metaData.FindCatalogByName(""Northwind"")
' If catalog Is Nothing Then
'	Return Nothing
' End If
' Dim schema As DBSchema = catalog.FindSchemaByName(""dbo"")
' Dim tvf As DBTableValuedFunction = schema.FindTableValuedFunctionByName(""MyFunc"")
' Return If(tvf Is Nothing, Nothing, tvf.Parameters)";
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected override string GetInitialCodeSnippet_Scalar()
		{
			return string.Empty;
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
			return new VBCodeProvider(providerOptions);
		}


		/// <summary>
		/// Gets the additional compiler options, specific per language
		/// </summary>
		/// <returns></returns>
		protected override string GetAdditionalCompilerOptions()
		{
			return " /optionstrict /optioninfer /optionexplicit";
		}

		#endregion
	}
}
