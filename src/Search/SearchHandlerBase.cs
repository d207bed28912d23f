using System;
using System.Collections.Generic;
using System.IO;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using Microsoft.CSharp;
using System.Linq;
using Microsoft.VisualBasic;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Configuration;


namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Base class for query language handlers
	/// </summary>
	public abstract class SearchHandlerBase
	{
		#region Constructors

		/// <summary>
		/// Protected CTor, to avoid explicit construction since we've a Factory method
		/// </summary>
		protected SearchHandlerBase()
		{
		}

		#endregion

		/// <summary>
		/// Creates a searchClassHandler for the given language specified.
		/// </summary>
		/// <param name="languageType">Type of the search query language.</param>
		/// <returns></returns>
		public static SearchHandlerBase Create(SearchQueryLanguageType languageType)
		{
			switch (languageType)
			{
				case SearchQueryLanguageType.CSharp:
					return new SearchHandlerCSharp();
				case SearchQueryLanguageType.VBNet:
					return new SearchHandlerVBNet();
			}
			return null;
		}


		/// <summary>
		/// Produces the header code, between the import statements and the method start
		/// </summary>
		/// <returns></returns>
		public abstract string ProduceHeaderCode(HashSet<string> namespaces, SearchableElementType elementType, Project containingProject);


		/// <summary>
		/// Produces the footer code, which should close the search method and class
		/// </summary>
		/// <returns></returns>
		public abstract string ProduceFooterCode();


		/// <summary>
		/// Creates the compiler to use to compile the query. Specific per language.
		/// </summary>
		/// <param name="providerOptions">The provider options.</param>
		/// <returns></returns>
		protected abstract CodeDomProvider CreateCompiler(Dictionary<string, string> providerOptions);


		/// <summary>
		/// Gets the name of the return type for the search method. Specific for each supported elementtype by a search query and language.
		/// </summary>
		/// <param name="elementTypeName">Name of the element type.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns></returns>
		protected abstract string GetSearchMethodReturnTypeName(string elementTypeName, SearchableElementType elementType);


		/// <summary>
		/// Retrieves the initial code snippet to use when creating a searchclass with the given type.
		/// </summary>
		/// <param name="elementType">Type of the element.</param>
		/// <returns></returns>
		public string GetInitialCodeSnippetForSearchableElement(SearchableElementType elementType)
		{
			switch(elementType)
			{
				case SearchableElementType.Catalog:
					return GetInitialCodeSnippet_Catalog();
				case SearchableElementType.Entity:
					return GetInitialCodeSnippet_Entity();
				case SearchableElementType.ValueType:
					return GetInitialCodeSnippet_ValueType();
				case SearchableElementType.TypedList:
					return GetInitialCodeSnippet_TypedList();
				case SearchableElementType.TypedView:
					return GetInitialCodeSnippet_TypedView();
				case SearchableElementType.StoredProcedureCall:
					return GetInitialCodeSnippet_StoredProcedureCall();
				case SearchableElementType.NormalField:
					return GetInitialCodeSnippet_NormalField();
				case SearchableElementType.StoredProcedureCallParameter:
					return GetInitialCodeSnippet_StoredProcedureCallParameter();
				case SearchableElementType.ForeignKeyField:
					return GetInitialCodeSnippet_ForeignKeyField();
				case SearchableElementType.FieldMappedOntoRelatedField:
					return GetInitialCodeSnippet_FieldMappedOntoRelatedField();
				case SearchableElementType.Navigator:
					return GetInitialCodeSnippet_Navigator();
				case SearchableElementType.Relationship:
					return GetInitialCodeSnippet_Relationship();
				case SearchableElementType.TypedListField:
					return GetInitialCodeSnippet_TypedListField();
				case SearchableElementType.Schema:
					return GetInitialCodeSnippet_Schema();
				case SearchableElementType.Table:
					return GetInitialCodeSnippet_Table();
				case SearchableElementType.View:
					return GetInitialCodeSnippet_View();
				case SearchableElementType.StoredProcedure:
					return GetInitialCodeSnippet_StoredProcedure();
				case SearchableElementType.TableField:
					return GetInitialCodeSnippet_TableField();
				case SearchableElementType.ViewField:
					return GetInitialCodeSnippet_ViewField();
				case SearchableElementType.StoredProcedureParameter:
					return GetInitialCodeSnippet_StoredProcedureParameter();
				case SearchableElementType.ForeignKeyConstraint:
					return GetInitialCodeSnippet_ForeignKeyConstraint();
				case SearchableElementType.UniqueConstraint:
					return GetInitialCodeSnippet_UniqueConstraint();
				case SearchableElementType.Sequence:
					return GetInitialCodeSnippet_Sequence();
				case SearchableElementType.Resultset:
					return GetInitialCodeSnippet_Resultset();
				case SearchableElementType.Scalar:
					return GetInitialCodeSnippet_Scalar();
				case SearchableElementType.Enumerable:
					return GetInitialCodeSnippet_Enumerable();
				case SearchableElementType.TableValuedFunction:
					return GetInitialCodeSnippet_TableValuedFunction();
				case SearchableElementType.TableValuedFunctionParameter:
					return GetInitialCodeSnippet_TableValuedFunctionParameter();
				case SearchableElementType.TableValuedFunctionCall:
					return GetInitialCodeSnippet_TableValuedFunctionCall();
				case SearchableElementType.TableValuedFunctionCallParameter:
					return GetInitialCodeSnippet_TableValuedFunctionCallParameter();
			}
			return string.Empty;
		}


		/// <summary>
		/// Gets the name of the business element type for a type of searchable element. This element type is the element which is used
		/// as return value for the result set.
		/// </summary>
		/// <param name="elementType">Type of the element.</param>
		/// <returns></returns>
		public static string GetTypeNameForSearchableElement(SearchableElementType elementType)
		{
			switch(elementType)
			{
				case SearchableElementType.None:
					return "Object";		// intentionally untyped.
				case SearchableElementType.Catalog:
					return "DBCatalog";
				case SearchableElementType.Enumerable:
					return "Object";
				case SearchableElementType.Entity:
					return "EntityDefinition";
				case SearchableElementType.FieldMappedOntoRelatedField:
					return "FieldMappedOntoRelatedField";
				case SearchableElementType.ForeignKeyConstraint:
					return "DBForeignKeyConstraint";
				case SearchableElementType.ForeignKeyField:
					return "FieldElement";
				case SearchableElementType.Navigator:
					return "Navigator";
				case SearchableElementType.NormalField:
					return "FieldElement";
				case SearchableElementType.Scalar:
					return "Object";
				case SearchableElementType.Relationship:
					return "RelationshipEdge";
				case SearchableElementType.Resultset:
					return "DBStoredProcedureResultset";
				case SearchableElementType.Schema:
					return "DBSchema";
				case SearchableElementType.Sequence:
					return "DBSequence";
				case SearchableElementType.StoredProcedure:
					return "DBStoredProcedure";
				case SearchableElementType.StoredProcedureCall:
					return "SPCallDefinition";
				case SearchableElementType.StoredProcedureCallParameter:
					return "SPCallParameterDefinition";
				case SearchableElementType.StoredProcedureParameter:
					return "DBStoredProcedureParameter";
				case SearchableElementType.TableValuedFunctionParameter:
					return "DBStoredProcedureParameter";
				case SearchableElementType.Table:
					return "DBTable";
				case SearchableElementType.TableField:
					return "DBTableField";
				case SearchableElementType.TableValuedFunction:
					return "DBTableValuedFunction";
				case SearchableElementType.TableValuedFunctionCall:
					return "TvfCallDefinition";
				case SearchableElementType.TableValuedFunctionCallParameter:
					return "TvfCallParameterDefinition";
				case SearchableElementType.TypedList:
					return "TypedListDefinition";
				case SearchableElementType.TypedListField:
					return "TypedListFieldDefinition";
				case SearchableElementType.TypedView:
					return "TypedViewDefinition";
				case SearchableElementType.UniqueConstraint:
					return "DBUniqueConstraint";
				case SearchableElementType.ValueType:
					return "ValueTypeDefinition";
				case SearchableElementType.View:
					return "DBView";
				case SearchableElementType.ViewField:
					return "DBViewField";
			}
			return string.Empty;
		}


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Catalog();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Enumerable();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Entity();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_ValueType();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TypedList();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TypedView();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_StoredProcedureCall();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_NormalField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_StoredProcedureCallParameter();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_ForeignKeyField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_FieldMappedOntoRelatedField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Navigator();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Relationship();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TypedListField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Schema();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Table();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_View();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_StoredProcedure();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TableField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_ViewField();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_StoredProcedureParameter();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_ForeignKeyConstraint();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_UniqueConstraint();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Sequence();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Resultset();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_Scalar();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TableValuedFunction();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TableValuedFunctionParameter();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TableValuedFunctionCall();


		/// <summary>
		/// Gets the initial code snippet which should be appended after the method header.
		/// </summary>
		/// <returns></returns>
		protected abstract string GetInitialCodeSnippet_TableValuedFunctionCallParameter();


		/// <summary>
		/// Compiles the specified query text to an Assembly.
		/// </summary>
		/// <param name="queryText">The query text.</param>
		/// <param name="assembliesToReference">The assemblies to reference.</param>
		/// <returns>the results of the compilation, containing the errors or the compiled Assembly</returns>
		public CompilerResults CompileQuery(string queryText, IEnumerable<string> assembliesToReference)
		{
			// The following properties are required for 2005, but not for 2008.
			int currentMajor = typeof(string).Assembly.GetName().Version.Major;
			Dictionary<string, string> providerOptions = new Dictionary<string, string> { { "CompilerVersion", currentMajor>2 ? "v4.0" : "v3.5" } };

			// Create an instance of the appropriate CodeDomProvider.
			CodeDomProvider provider = CreateCompiler(providerOptions);

			// Create the directory for the temp dll if it doesn't exist.
			string tempLocation = Path.GetTempPath();
			
			if (!Directory.Exists(tempLocation))
			{
				Directory.CreateDirectory(tempLocation);
			}

			// Create a new CompilerParameters instance that can be passed to the CodeDomProvider. 
			CompilerParameters parameters = new CompilerParameters
			{
				GenerateInMemory = false,
				IncludeDebugInformation = true,
				OutputAssembly = Path.Combine(tempLocation, "LptTA" + Guid.NewGuid().ToString("N") + ".dll")
			};

			// Add the assemblies names to include in the compiled program.
			foreach (string fileName in assembliesToReference)
			{
				parameters.ReferencedAssemblies.Add(fileName);
			}

			// Main method should return something. Adding the library specifier to the options to avoid having to load all
			// the dll's into the dom. Also add any language specific additions from the custom language class.
			parameters.CompilerOptions = "/t:library" + this.GetAdditionalCompilerOptions();

			return provider.CompileAssemblyFromSource(parameters, new[] { queryText });
		}


		/// <summary>
		/// Runs the query in the given compiled assembly.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="compiledAssembly">The compiled assembly.</param>
		/// <returns></returns>
		public object RunQuery(Project containingProject, Assembly compiledAssembly)
		{
			if(compiledAssembly == null || containingProject == null)
			{
				return null;
			}
			Type classType = compiledAssembly.GetType("QueryRunner", false);
			if(classType == null)
			{
				return null;
			}
			object queryRunner = Activator.CreateInstance(classType);
			if(queryRunner == null)
			{
				return null;
			}
			MethodInfo searchMethodInfo = classType.GetMethod("Search");
			if(searchMethodInfo == null)
			{
				return null;
			}
			return searchMethodInfo.Invoke(queryRunner, new object[]{containingProject});
		}


		/// <summary>
		/// Gets a list of driver id names with their driver ids. It first selects all the databases which are part of the project, with meta data information.
		/// Then it's going to lookup which ids belong to which db instance. The final dictionary will contain the names 
		/// (generated from the driver's short name with a prefixed CLS compliant driver name and suffixed with DriverId, so e.g. "SQLServerSqlClientDriverId") 
		/// with the matching driver ids, which can be used in queries to reference the driver ids without goofing with guid strings.
		/// There might be multiple instances of the same driver, in the form of e.g DBNAME, DBNAME1 etc. Both will contain the same driver id.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns></returns>
		protected static Dictionary<string, string> GetDriverIdNamesWithDriverIds(Project containingProject)
        {
            Dictionary<string, string> toReturn = new Dictionary<string, string>();
            foreach(string driverID in containingProject.GetAllDriverIDsOfDatabasesWithMetaDataInProject())
            {
                DatabaseDriverConfiguration dbConfig = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
                if(dbConfig == null)
                {
                    continue;
                }
                string driverIdName = string.Format("{0}DriverID", SD.EldeRia.Pro.Core.CoreUtils.MakeCLSCompliantName(dbConfig.ShortName, true, true, true));
                toReturn[driverIdName] = driverID;
            }
            return toReturn;
        }

		/// <summary>
		/// Gets the additional compiler options, specific per language
		/// </summary>
		/// <returns></returns>
		protected virtual string GetAdditionalCompilerOptions()
		{
			return string.Empty;
		}
	}
}
