using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Licensing;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using Xunit;

// the tests share the static core state (CoreStateSingleton), so they don't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// Starts the core state from the repository's application folder, as the designer does. Tests begin behind the licence
	/// check: the loaded licence is set by reflection, here only.
	/// </summary>
	public static class TestHelper
	{
		#region Class Member Declarations
		private static readonly object _semaphore = new object();
		private static readonly UserConfiguration _preferences = new UserConfiguration();
		private static readonly List<string> _startMessages = new List<string>();
		private static bool _started;
		#endregion

		#region Public methods
		/// <summary>
		/// Sets the configuration of the example's App.config (folders under the application folder) and the preferences on the core state specified.
		/// </summary>
		public static void Configure(CoreState toConfigure)
		{
			var configuration = ConfigurationManager.OpenMappedExeConfiguration(
				new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(RepositoryFolder, "example", "App.config") }, ConfigurationUserLevel.None);
			toConfigure.ConfigurationSettings = new ApplicationConfiguration(configuration, ApplicationFolder);
			toConfigure.PreferencesRetrievalFunc = () => _preferences;
		}


		/// <summary>
		/// Starts the current core state once: configures it, runs Initialize (whose licence check refuses), sets a normal licence
		/// and loads the objects, the code generation meta-data, tasks and presets as the designer does after its check.
		/// </summary>
		/// <returns>the started current core state</returns>
		public static CoreState StartCore()
		{
			lock(_semaphore)
			{
				var coreState = CoreStateSingleton.GetInstance();
				if(!_started)
				{
					MessageManagerSingleton.GetInstance().NormalMessageDispatched += (s, e) => _startMessages.Add(e.Value.MessageText);
					Configure(coreState);
					coreState.Initialize(ApplicationFolder, (m, c) => { }, (m, c) => { }, (m, c) => { });
					SetLoadedLicense(coreState, LicenseType.Normal);
					coreState.LoadObjectsAndConfigData();
					coreState.RefreshCodeGenerationMetaData(_preferences, null);
					coreState.LoadTasksAndPresets(_preferences, null);
					_started = true;
				}
				return coreState;
			}
		}


		/// <summary>
		/// Sets the loaded licence of the core state specified to a licence of the type specified, by reflection.
		/// </summary>
		public static void SetLoadedLicense(CoreState toSetOn, LicenseType typeOfLicense)
		{
			var licenseInfo = new LicenseInfo();
			typeof(LicenseInfo).GetProperty("TypeOfLicense").SetValue(licenseInfo, typeOfLicense);
			typeof(CoreState).GetField("_loadedLicenseInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(toSetOn, licenseInfo);
		}

		/// <summary>
		/// Creates a new project with the name specified and the Minimal target framework, on the started core.
		/// </summary>
		public static Project CreateProject(string name)
		{
			var coreState = StartCore();
			var project = new Project();
			project.Properties.ProjectName = name;
			project.SetTargetFramework(coreState.LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey("Minimal"));
			return project;
		}


		/// <summary>
		/// Adds a field with the type shortcut specified to the entity, as the designer's field editor does.
		/// </summary>
		public static FieldElement AddField(Project project, EntityDefinition entity, string name, string typeShortcut, bool isPartOfIdentifyingFields)
		{
			var field = new FieldElement(entity, FrameworkSettingTargetElementType.NormalField)
						{
							Name = name,
							FieldType = project.TypeShortcuts.Single(t => t.Shortcut == typeShortcut),
							IsPartOfIdentifyingFields = isPartOfIdentifyingFields
						};
			entity.Fields.Add(field);
			return field;
		}


		/// <summary>
		/// Adds the entities Customer (Id) and Order (Id, CustomerId) to the project and the relationship Customer 1:n Order over Order.CustomerId.
		/// </summary>
		/// <returns>the added relationship</returns>
		public static NormalRelationshipEdge AddCustomerOrdersRelationship(Project project)
		{
			var customer = project.AddNewEntity(string.Empty, "Customer");
			var customerId = AddField(project, customer, "Id", "int", true);
			var order = project.AddNewEntity(string.Empty, "Order");
			AddField(project, order, "Id", "int", true);
			var orderCustomerId = AddField(project, order, "CustomerId", "int", false);
			var relationship = new NormalRelationshipEdge(customer, order, EntityRelationshipType.OneToMany, "Orders", "Customer", false);
			project.AddRelationship(relationship);
			relationship.AssignFkFieldToPkField(customerId, orderCustomerId);
			return relationship;
		}


		/// <summary>
		/// Gets the PostgreSQL driver the started core loaded from the application folder.
		/// </summary>
		public static DBDriverBase PostgreSqlDriver()
		{
			return StartCore().LoadedDriverStore.Values.Single(d => d.DBDriverType == "PostgreSQL");
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the repository's root folder (the folder with Backend.sln), found upwards from the test assembly's original folder.
		/// </summary>
		public static string RepositoryFolder
		{
			get
			{
				var folder = new FileInfo(new Uri(typeof(TestHelper).Assembly.CodeBase).LocalPath).Directory;
				while(!File.Exists(Path.Combine(folder.FullName, "Backend.sln")))
				{
					folder = folder.Parent;
				}
				return folder.FullName;
			}
		}

		/// <summary>
		/// Gets the application folder the example and the tests start the core from.
		/// </summary>
		public static string ApplicationFolder
		{
			get { return Path.Combine(RepositoryFolder, "Application"); }
		}

		/// <summary>
		/// Gets the texts of the normal messages dispatched since the core was started (e.g. driver loading reports).
		/// </summary>
		public static List<string> StartMessages
		{
			get { return _startMessages; }
		}
		#endregion
	}
}
