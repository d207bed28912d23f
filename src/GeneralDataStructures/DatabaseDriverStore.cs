using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Store class for database drivers. It contains instances of database driver instantiations. 
	/// </summary>
	public class DatabaseDriverStore : Dictionary<string, DBDriverBase>
	{
		#region Class Member Declarations
		private readonly Dictionary<string, DatabaseDriverConfiguration> _databaseDriverDefinitions;

		#endregion

		#region Class Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public DatabaseDriverStore()
			: base()
		{
			_databaseDriverDefinitions = new Dictionary<string, DatabaseDriverConfiguration>();
		}
		#endregion

		#region Class public methods

		/// <summary>
		/// Loads the driver instances.
		/// </summary>
		public void LoadDriverInstances()
		{
			foreach(DatabaseDriverConfiguration toInstantiate in _databaseDriverDefinitions.Values)
			{
				try
				{
					Assembly toLoadFrom = Assembly.LoadFrom(toInstantiate.FullPathFilename);
					DBDriverBase createdDriver = DBDriverBase.CreateDBDriverInstance(toLoadFrom, toInstantiate.Namespace, toInstantiate.ClassName);
					if(createdDriver != null)
					{
						base.Add(toInstantiate.DriverID, createdDriver);
						MessageManagerSingleton.GetInstance().DispatchNormalMessage("DatabaseDriverStore", "Successfully loaded driver '{0}' from '{1}'", false, true, toInstantiate.Name, toInstantiate.FullPathFilename);
					}
				}
				catch(BadImageFormatException)
				{
					// Assembly is compiled with a newer version of the .NET framework.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("DatabaseDriverStore", "Error loading driver '{0}': the driver dll '{1}' is compiled with a newer version of the .NET framework. Please run the designer using the .NET 4.0 runner to use the driver in this assembly. The driver will be unavailable", true, false, toInstantiate.Name, toInstantiate.FullPathFilename);
				}
				catch(ReflectionTypeLoadException)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("DatabaseDriverStore", "Error loading driver assembly file '{0}': One or more dependencies couldn't be resolved. The driver will be unavailable.", true, false, toInstantiate.FullPathFilename);
				}
				catch(Exception ex)
				{
					// extended message.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("DatabaseDriverStore", "Error loading driver '{0}' from file '{1}': {2}. The driver will be unavailable.", true, false, toInstantiate.Name, toInstantiate.FullPathFilename, ex.Message);
				}
			}
		}


		/// <summary>
		/// Loads the database driver definitions.
		/// </summary>
		/// <param name="driverRootPath">The driver root path.</param>
		public void LoadDatabaseDriverDefinitions(string driverRootPath)
		{
			// locate our database driver config files.
			string[] driverFolders = Directory.GetDirectories(driverRootPath);

			foreach(string driverFolder in driverFolders)
			{
				string driverConfigFilename = Path.Combine(driverFolder, "driver.config");
				if(File.Exists(driverConfigFilename))
				{
					// found
					XmlDocument databaseDriverDefinitionDocument = new XmlDocument();
					using(XmlTextReader configReader = new XmlTextReader(driverConfigFilename))
					{
						configReader.DtdProcessing = DtdProcessing.Ignore;
						configReader.XmlResolver = null;
						databaseDriverDefinitionDocument.Load(configReader);
					}
					DatabaseDriverConfiguration newDriverConfiguration = new DatabaseDriverConfiguration();
					newDriverConfiguration.DeserializeFromXml(databaseDriverDefinitionDocument);
					newDriverConfiguration.FullDriverPath = driverFolder;
					newDriverConfiguration.FullPathFilename = Path.Combine(driverFolder, newDriverConfiguration.AssemblyFilename);
					_databaseDriverDefinitions.Add(newDriverConfiguration.DriverID, newDriverConfiguration);
				}
			}
		}
		#endregion

		
	
		/// <summary>
		/// Takes care of resetting the sort order per db type lists for all loaded database drivers.
		/// </summary>
		/// <param name="properties">The properties.</param>
		internal void ResetSortOrderPerDBTypeListsForLoadedDrivers(ProjectProperties properties)
		{
			foreach(KeyValuePair<string, DBDriverBase> driverPair in this)
			{
				driverPair.Value.UpdateSortOrderPerDBType(properties.PreferVariableLengthTypes, properties.PreferNaturalCharacterTypes, properties.PreferDecimalOverCurrencyTypes);
			}
		}

		
		/// <summary>
		/// Resets all loaded driver instances.
		/// </summary>
		internal void ResetAllLoadedDriverInstances()
		{
			foreach(DBDriverBase driver in this.Values)
			{
				driver.Reset();
			}
		}


		/// <summary>
		/// Gets the external type descriptors for loaded drivers.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<ExternalTypeDescriptor> GetExternalTypeDescriptorsForLoadedDrivers()
		{
			return this.Values.Distinct().Select(d => new ExternalTypeDescriptor("Driver", d.GetType()));
		}

		
		
		#region Class Property Definition
		/// <summary>
		/// Gets the database driver definitions.
		/// </summary>
		public Dictionary<string, DatabaseDriverConfiguration> DatabaseDriverDefinitions
		{
			get { return _databaseDriverDefinitions; }
		}
		#endregion
	}
}
