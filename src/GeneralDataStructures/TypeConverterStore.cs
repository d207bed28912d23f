/*
 * Keeps type converter definitions keyed by string and a separate set of imported enum types, both
 * filled by probing folders. The project overload resolves the extra converter folder, loads
 * assemblies from it, then reads .typeimports files there and in the project folder. Each assembly
 * is handed to ApplicationUtils.ProcessAssemblyForTypeConverters, which receives this dictionary
 * to fill, and each .typeimports file adds enum types to _importedTypes. Load failures are
 * reported through the message manager and skipped, so one bad file never stops the probing. The
 * query methods then read the dictionary values and the imported set together.
 */
namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	using System;
	using System.Collections.Generic;
	using System.CodeDom;
	using System.IO;
	using System.Reflection;
	using System.Xml;
	using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
	using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
	using SD.EldeRia.Pro.Core.Xml;
	using System.Linq;

	/// <summary>
	/// This singleton type keeps track of the type converters which are available in folders and loaded.
	/// </summary>
	public class TypeConverterStore: Dictionary<string, TypeConverterDefinition>
	{
		#region Class Member Declarations
		/// <summary>
		/// Enum types taken from .typeimports files; the set keeps each type once, however many
		/// files name it.
		/// </summary>
		private readonly HashSet<Type> _importedTypes;
		#endregion


		/// <summary>
		/// Constructor. Initializes the store.
		/// </summary>
		public TypeConverterStore()
		{
            _importedTypes = new HashSet<Type>();
		}


		/// <summary>
		/// Probes the type converters and type imports. Probes for .typeimports and assemblies with typeconverters to index. 
		/// Probes in the main project folder and the folder passed in. These items are not loaded at the designtime of typeconverters,
		/// these are loaded at runtime when a typeconverter is requested
		/// </summary>
		/// <param name="propertiesOfProject">The properties of project.</param>
		public void ProbeTypeConvertersAndTypeImports(ProjectProperties propertiesOfProject)
		{
			string folderToProbe = string.Empty;
			// Folder of the project file, used both as the base for relative converter folders and
			// as a place probed for .typeimports files.
			string projectLocation = Path.GetDirectoryName(propertiesOfProject.ProjectLocationPathFilename);
			if(!string.IsNullOrEmpty(propertiesOfProject.AdditionalTypeConverterFolder))
			{
				// Only paths written as ".\\" or "..\\" are treated as relative to the project
				// folder; for example "..\\Converters" with the project in C:\\Work\\P becomes
				// C:\\Work\\P\\..\\Converters, while any other value is used as given.
				if(propertiesOfProject.AdditionalTypeConverterFolder.StartsWith(".\\") || propertiesOfProject.AdditionalTypeConverterFolder.StartsWith("..\\"))
				{
					folderToProbe = Path.Combine(projectLocation, propertiesOfProject.AdditionalTypeConverterFolder);
				}
				else
				{
					folderToProbe = propertiesOfProject.AdditionalTypeConverterFolder;
				}
				ProbeTypeConvertersAndTypeImports(folderToProbe);
			}
			// also probe the project folder itself, if it wasn't already probed via the folderToProbe setting
			if (!string.Equals(folderToProbe, projectLocation))
			{
				ProbeTypeImports(projectLocation);
			}
		}


		/// <summary>
		/// Probes the type converters and type imports. Probes for .typeimports and assemblies with typeconverters to index. 
		/// These items are not loaded at the designtime of typeconverters, these are loaded at runtime when a typeconverter is requested
		/// </summary>
		/// <param name="typeConvertersRootFolder">The type converters root folder to be probed.</param>
		public void ProbeTypeConvertersAndTypeImports(string typeConvertersRootFolder)
		{
			// An empty or missing folder is silently skipped, so an unset or stale setting never
			// produces an error.
			if(typeConvertersRootFolder.Length <= 0)
			{
				return;
			}
			if(!Directory.Exists(typeConvertersRootFolder))
			{
				return;
			}

			string[] dllFiles = Directory.GetFiles(typeConvertersRootFolder, "*.dll");
			// Only files that pass ApplicationUtils.FilterOutLoadedAssemblyFileNames are loaded,
			// and each load is wrapped so one failing DLL is reported and the loop moves on to the
			// next.
			foreach(string dllFile in ApplicationUtils.FilterOutLoadedAssemblyFileNames(dllFiles))
			{
				try
				{
					Assembly assemblyToProbe = Assembly.LoadFrom(dllFile);
					if(assemblyToProbe == null)
					{
						continue;
					}

					// Reads converters from the assembly into this store, which is passed in as
					// the target.
					ApplicationUtils.ProcessAssemblyForTypeConverters(assemblyToProbe, this);
				}
				catch(BadImageFormatException)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error loading potential type converter assembly file '{0}': It's compiled with a newer version of the .NET framework. Please run the designer using the .NET 4.0 runner. Type converters in this assembly will be unavailable", true, false, dllFile);
				}
				catch(ReflectionTypeLoadException)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error loading potential type converter assembly file '{0}': One or more dependencies couldn't be resolved. Type converters in this assembly will be unavailable.", true, false, dllFile);
				}
				catch(Exception exc)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error loading potential type converter assembly file '{0}': {1}. Type converters in this assembly will be unavailable.", true, false, dllFile, exc.Message);
				}
			}
			// Runs after all DLLs, so .typeimports files in the same folder are read even when
			// every assembly failed to load.
			ProbeTypeImports(typeConvertersRootFolder);
		}


		/// <summary>
		/// Probes the type imports.
		/// </summary>
		/// <param name="folderToProbe">The folder to probe.</param>
		public void ProbeTypeImports(string folderToProbe)
		{
			// Does not check that the folder exists, so callers must pass one that does; each file
			// is imported on its own, and a failure is reported and skips only that file.
			string[] typeImportsFiles = Directory.GetFiles(folderToProbe, "*.typeimports");
			foreach(string typeImportsFile in typeImportsFiles)
			{
				try
				{
					ImportTypesFromTypeImportsFile(typeImportsFile);
				}
				catch(Exception exc)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error importing types from .typeimports file '{0}' defined in type imports file: {1}. Types to import defined in this .typeimports will be unavailable.", true, false, typeImportsFile, exc.Message);
				}
			}
		}


		/// <summary>
		/// Returns all the core .NET types used in typeconverters and imported types
		/// </summary>
		/// <returns>an enumerable instance with all .NET types which relate directly to typeconverters and imported types defined in a .typeimports file. </returns>
		public IEnumerable<Type> GetAllCoreTypesOfAllTypeConvertersAndImportedTypes()
		{
		    // Merges converter core types with imported enum types, each type appearing once in
		    // the result.
		    return this.Values.Select(tcd=>tcd.CoreType).Union(_importedTypes).Distinct();
		}


		/// <summary>
		/// Uses the convertible to type, which is the primitive type to convert from and the core type, which is the type to filter on.
		/// To obtain the list of all type converters the core type should be null.
		/// </summary>
		/// <param name="coreType">Type of the core.</param>
		/// <param name="fromType">the type converter should convert from</param>
		/// <returns>the list of type converters associated.</returns>
		public List<TypeConverterDefinition> GetTypeConvertersUsingTypeFilter(Type coreType, Type fromType)
		{
			// A null coreType lets every definition through; for example
			// GetTypeConvertersUsingTypeFilter(null, typeof(string)) returns all converters whose
			// instance reports CanConvertFrom(string).
			var filtered = this.Values.Where(tcd => tcd.CoreType == coreType || coreType == null);
			if(fromType != null)
			{
				// A null fromType skips this test; otherwise definitions without a ConverterInstance
				// are skipped.
				filtered = filtered.Where(tcd => tcd.ConverterInstance != null && tcd.ConverterInstance.CanConvertFrom(fromType));
			}
			return filtered.ToList();
		}


		/// <summary>
		/// Imports the types from type imports file. Imports types defined in the type imports file given, which point to .NET defined types.
		/// </summary>
		/// <param name="typeImportsFilename">The type imports filename.</param>
		private void ImportTypesFromTypeImportsFile(string typeImportsFilename)
		{
			XmlDocument typeImportsDoc = new XmlDocument();
			// With no resolver the document loads without fetching external DTDs or entities.
			typeImportsDoc.XmlResolver = null;
			typeImportsDoc.Load(typeImportsFilename);
			XmlNamespaceManager nsManager = XmlUtils.GetNamespaceManager(typeImportsDoc);

			// Every child element of the sd:typeImports root is treated as one import, whatever
			// its element name; a file with none adds nothing.
			XmlNodeList importNodes = typeImportsDoc.SelectNodes("/sd:typeImports/*", nsManager);
			if((importNodes == null) || (importNodes.Count <= 0))
			{
				return;
			}

			foreach(XmlNode importNode in importNodes)
			{
				string typename = XmlUtils.GetAttributeValue(importNode, "typeName");
				string assemblyName = XmlUtils.GetAttributeValue(importNode, "assemblyFile");
				// Elements without a typeName are skipped without a message.
				if(!string.IsNullOrEmpty(typename))
				{
					try
					{
						if(string.IsNullOrEmpty(assemblyName))
						{
							// in framework
							Type frameworkType = Type.GetType(typename, false, true);
							// Lookup is case-insensitive and returns null instead of throwing;
							// only enums are accepted, and a type already imported is neither
							// added nor reported again.
							if((frameworkType != null) && (frameworkType.IsEnum) && (!_importedTypes.Contains(frameworkType)))
							{
								_importedTypes.Add(frameworkType);
								MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Successfully imported type '{0}' defined in .typeimports file '{1}'.", false, true, frameworkType.FullName, typeImportsFilename);
							}
						}
						else
						{
							string assemblyToLoad = assemblyName;
							// A relative assembly path is resolved against the .typeimports file's
							// folder; for example "Lib\\Enums.dll" next to C:\\P\\my.typeimports
							// becomes C:\\P\\Lib\\Enums.dll.
							if(!Path.IsPathRooted(assemblyToLoad))
							{
								assemblyToLoad = Path.Combine(Path.GetDirectoryName(typeImportsFilename), assemblyToLoad);
							}
							try
							{
								Assembly assemblyToProbe = Assembly.LoadFrom(assemblyToLoad);
								if(assemblyToProbe != null)
								{
									// Same rules as for framework types: case-insensitive name, no
									// throw when it is not found, enums only and no duplicates.
									Type externalType = assemblyToProbe.GetType(typename, false, true);
									if((externalType != null) && (externalType.IsEnum) && (!_importedTypes.Contains(externalType)))
									{
										_importedTypes.Add(externalType);
										MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Successfully imported type '{0}' from assembly '{1}' defined in .typeimports file '{2}'.", false, true, externalType.FullName, assemblyToLoad, typeImportsFilename);
									}
								}
							}
							catch(BadImageFormatException)
							{
								MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error importing types from assembly file '{0}': It's compiled with a newer version of the .NET framework. Please run the designer using the .NET 4.0 runner. Types to import in this assembly will be unavailable", true, false, assemblyToLoad);
							}
							catch(ReflectionTypeLoadException)
							{
								MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error importing types from assembly file '{0}': One or more dependencies couldn't be resolved. Types to import in this assembly will be unavailable.", true, false, assemblyToLoad);
							}
						}
					}
					catch(Exception exc)
					{
						// Catches anything the inner handlers do not, reports it against the type
						// name and continues with the next import element.
						MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Error importing type '{0}': {1}. This type will be unavailable.", true, false, typename, exc.Message);
					}
				}
			}
		}


		/// <summary>
		/// Gets the external type descriptors for loaded type converters.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<ExternalTypeDescriptor> GetExternalTypeDescriptorsForLoadedTypeConverters()
		{
		    // Definitions without a converter instance are skipped, and the rest are labelled by
		    // the converter's runtime type, followed by one descriptor per imported enum type.
		    return this.Values.Distinct().Where(t => t.ConverterInstance != null).Select(t => new ExternalTypeDescriptor("Type converter", t.ConverterInstance.GetType())).Union(_importedTypes.Select(i => new ExternalTypeDescriptor("Imported type", i)));
		}
	}
}
