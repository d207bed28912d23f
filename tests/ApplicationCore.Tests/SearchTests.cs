using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Search;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Element search: a C# query body wrapped by the search handler's header and footer, compiled through CodeDom (Mono's C# compiler)
	/// and run on a project.
	/// </summary>
	public class SearchTests
	{
		[Fact]
		public void ACompiledEntityQueryReturnsTheMatchingEntitiesOfTheProject()
		{
			var project = CreateProject();
			var handler = SearchHandlerBase.Create(SearchQueryLanguageType.CSharp);

			var results = Compile(handler, project, SearchableElementType.Entity, "return p.EntityModel.Vertices.Where(e => e.Name.StartsWith(\"Cust\"));");
			Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
			var found = ((IEnumerable<EntityDefinition>)handler.RunQuery(project, results.CompiledAssembly)).ToList();

			Assert.Equal(new[] { "Customer", "CustomerType" }, found.Select(e => e.Name).OrderBy(n => n));
			Assert.All(found, e => Assert.Contains(e, project.EntityModel.Vertices));

			// the foreign key field example, uncommented
			var example = handler.GetInitialCodeSnippetForSearchableElement(SearchableElementType.ForeignKeyField).Split('\n').Skip(1).Select(l => l.Substring(3));
			results = Compile(handler, project, SearchableElementType.ForeignKeyField, string.Join("\n", example));
			Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
			var fkFields = (IEnumerable<FieldElement>)handler.RunQuery(project, results.CompiledAssembly);
			Assert.Equal("CustomerId", Assert.Single(fkFields).Name);
		}


		[Fact]
		public void ACompiledVisualBasicEntityQueryReturnsTheMatchingEntitiesOfTheProject()
		{
			var project = CreateProject();
			var handler = SearchHandlerBase.Create(SearchQueryLanguageType.VBNet);

			var results = Compile(handler, project, SearchableElementType.Entity, "\nReturn p.EntityModel.Vertices.Where(Function(e) e.Name.StartsWith(\"Cust\"))\n");
			Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
			var found = (IEnumerable<EntityDefinition>)handler.RunQuery(project, results.CompiledAssembly);

			Assert.Equal(new[] { "Customer", "CustomerType" }, found.Select(e => e.Name).OrderBy(n => n));
		}


		[Fact]
		public void AQueryNamesTheDriverIDOfTheProjectsMetaDataByAConstantOfTheDriversShortName()
		{
			var project = CreateProject();
			var driver = TestHelper.PostgreSqlDriver();
			project.MetaData.AddMetaData(driver, new DBCatalog[0]).GetOrCreateCatalog("Shop");
			var handler = SearchHandlerBase.Create(SearchQueryLanguageType.CSharp);

			var results = Compile(handler, project, SearchableElementType.Catalog, "return p.MetaData.GetMetaDataForDriverID(PostgresqlDriverID).PopulatedCatalogs;");
			Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
			var found = (IEnumerable<DBCatalog>)handler.RunQuery(project, results.CompiledAssembly);

			Assert.Equal("Shop", Assert.Single(found).CatalogName);
		}


		[Fact]
		public void AQueryThatDoesNotCompileReportsItsErrorsAndRunsNothing()
		{
			var project = CreateProject();
			var handler = SearchHandlerBase.Create(SearchQueryLanguageType.CSharp);

			var results = Compile(handler, project, SearchableElementType.Entity, "return p.NoSuchMember;");

			var error = Assert.Single(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));
			Assert.Contains("NoSuchMember", error.ErrorText);
			Assert.Null(handler.RunQuery(project, null));
		}


		[Fact]
		public void ASavedQueryAnnouncesAChangedLanguageAndElementTypeUnderThePropertiesNames()
		{
			var query = new SearchQueryDefinition("Orders");
			query.QueryText = "return null;";
			var announced = new List<string>();
			string textSeenAtLanguageChange = null;
			query.PropertyChanged += (s, e) =>
				{
					announced.Add(e.PropertyName);
					if(e.PropertyName == "LanguageType")
					{
						textSeenAtLanguageChange = query.QueryText;
					}
				};

			query.LanguageType = SearchQueryLanguageType.VBNet;
			query.ElementType = SearchableElementType.Entity;

			Assert.Equal(new[] { "LanguageType", "Description", "ElementType" }, announced);
			// the listener sees the text already cleared for the new language
			Assert.Equal(string.Empty, textSeenAtLanguageChange);
		}


		/// <summary>
		/// Wraps the query body in the handler's header and footer and compiles it against the product's assemblies, as the search dialog does.
		/// </summary>
		private static CompilerResults Compile(SearchHandlerBase handler, Project project, SearchableElementType elementType, string queryBody)
		{
			var namespaces = new HashSet<string> { "System", "System.Collections", "System.Collections.Generic", "System.Linq",
												   typeof(Project).Namespace, typeof(EntityDefinition).Namespace, typeof(DBCatalog).Namespace };
			var code = handler.ProduceHeaderCode(namespaces, elementType, project) + queryBody + handler.ProduceFooterCode();
			var assemblies = new[] { typeof(Project), typeof(Core.CoreUtils), typeof(DBCatalog), typeof(SD.Tools.Algorithmia.Graphs.GraphBase<,>) }
								.Select(t => t.Assembly.Location).Concat(new[] { "System.dll", "System.Core.dll" });
			return handler.CompileQuery(code, assemblies);
		}


		/// <summary>
		/// Creates a new project with the entities Customer, CustomerType and Order, whose field CustomerId is the foreign key field of
		/// the relationship Customer - Order.
		/// </summary>
		private static Project CreateProject()
		{
			var project = TestHelper.CreateProject("Search");
			TestHelper.AddCustomerOrdersRelationship(project);
			project.AddNewEntity(string.Empty, "CustomerType");
			return project;
		}
	}
}
