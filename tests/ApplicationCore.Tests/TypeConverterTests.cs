using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// A user's type converters, loaded by the core and by a project from their folders, and the type conversions that use them.
	/// </summary>
	public class TypeConverterTests
	{
		[Fact]
		public void AUsersTypeConverterLoadedByTheCoreAndTheProjectIsListedOnceAndConvertsAFieldMappedModelFirst()
		{
			var store = TestHelper.StartCore().LoadedTypeConverterStore;
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TypeConverters" + Guid.NewGuid().ToString("N"))).FullName;
			CompileConverterAssembly(Path.Combine(folder, "UserConverters.dll"));
			try
			{
				// the project's type converter folder is the one the core probed
				store.ProbeTypeConvertersAndTypeImports(folder);
				var project = TestHelper.CreateProject("TypeConverters");
				project.Properties.AdditionalTypeConverterFolder = folder;
				project.Properties.ProjectLocationPathFilename = Path.Combine(folder, "TypeConverters.xml");
				Assert.True(project.Save());
				var loaded = Project.Load(project.Properties.ProjectLocationPathFilename);

				var converter = Assert.Single(loaded.GetTypeConvertersUsingTypeFilter(typeof(bool), typeof(int)));
				Assert.Equal("UserConverters.BooleanNumericConverter", converter.TypeFullName);
				var driver = TestHelper.PostgreSqlDriver();
				loaded.AddEmptyMetaAndMappingDataStore(driver);
				loaded.UpdateEditedTypeConversionDefinitions(new Dictionary<string, List<TypeConversionDefinition>>
					{
						{ driver.DBDriverID, new List<TypeConversionDefinition> { new TypeConversionDefinition(converter, typeof(int)) } }
					});
				loaded.Properties.AutoAssignTypeConverterToFieldMapping = true;
				var customer = loaded.AddNewEntity(string.Empty, "Customer");
				TestHelper.AddField(loaded, customer, "Id", "int", true);
				TestHelper.AddField(loaded, customer, "IsActive", "bool", false);
				loaded.AutoMapUnmappedEntitiesToTargets(null);

				var isActive = loaded.GetGroupableModelElementMapping(customer, driver.DBDriverID).FieldMappings.Single(m => m.MappedFieldInstance.Name == "IsActive");
				Assert.Equal("integer", ((DBTableField)isActive.MappedTarget).TypeDefinition.DBTypeAsString);
				Assert.Same(converter, isActive.TypeConverterToUse);
			}
			finally
			{
				store.Remove("UserConverters.BooleanNumericConverter");
				Directory.Delete(folder, true);
			}
		}


		/// <summary>
		/// Compiles a user's type converter, which stores a bool as a number, into the assembly file specified.
		/// </summary>
		private static void CompileConverterAssembly(string assemblyFile)
		{
			const string source = @"
namespace UserConverters
{
	public class BooleanNumericConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
		{
			return sourceType == typeof(int);
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return (int)value != 0;
		}

		public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return false;
		}
	}
}";
			var results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll" }, assemblyFile), source);
			Assert.False(results.Errors.HasErrors);
		}
	}
}
