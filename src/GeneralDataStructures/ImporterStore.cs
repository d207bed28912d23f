/*
 * Finds importer plug-ins in a folder, creates one instance for every type in each DLL that is
 * assignable to IImporter, and keeps those instances in this list. Each success and each failure
 * is reported through the message manager, so one broken file never stops the rest from loading.
 * The other methods work on the loaded instances: one resets them all, one picks the instance
 * whose description matches a fixed project-importer text, and one builds an external type
 * descriptor for each instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using System.Reflection;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Collection which contains the instantiated plug-in instances.
	/// </summary>
	public class ImporterStore : List<IImporter>
	{
		/// <summary>
		/// CTor
		/// </summary>
		public ImporterStore()
		{
			// do nothing
		}


		/// <summary>
		/// Probes the current folder for assemblies with importers.
		/// </summary>
		public void ProbeImporters(string folderToProbe)
		{
			// An empty folder name leaves the list unchanged.
			if(folderToProbe.Length <= 0)
			{
				return;
			}
			if(!Directory.Exists(folderToProbe))
			{
				return;
			}
			// Only the folder itself is searched, not its subfolders, and files the filter reports
			// as already loaded are skipped.
			string[] files = Directory.GetFiles(folderToProbe, "*.dll");
			foreach(string filename in ApplicationUtils.FilterOutLoadedAssemblyFileNames(files))
			{
				// Each file has its own try block, so a failing assembly is reported and probing
				// goes on with the next file.
				try
				{
					// load assembly from file
					Assembly importerAssembly = Assembly.LoadFrom(filename);
					if(importerAssembly == null)
					{
						// not an assembly
						continue;
					}
					// load over all types in the assembly
					Type[] importerAssemblyTypes = importerAssembly.GetTypes();
					foreach(Type typeInAssembly in importerAssemblyTypes)
					{
						// Every matching type adds one instance, so an assembly holding two
						// importers adds two entries.
						if(typeof(IImporter).IsAssignableFrom(typeInAssembly) && !typeInAssembly.IsAbstract && !typeInAssembly.IsInterface)
						{
							// create instance
							IImporter importerInstance = (IImporter)(importerAssembly.CreateInstance(typeInAssembly.FullName));
							if(importerInstance != null)
							{
								this.Add(importerInstance);		// add it to the list of importers
								MessageManagerSingleton.GetInstance().DispatchNormalMessage("ImporterStore", "Successfully loaded importer plug-in '{0}' from assembly file '{1}'.", false, true, importerInstance.Description, filename);
							}
						}
					}
				}
				catch(BadImageFormatException)
				{
					// Files whose name starts with the designer's own assembly prefix are skipped
					// here without any message.
					if(Path.GetFileName(filename).StartsWith("BRINENOR.EldeRia.Pro."))
					{
						// don't show message for our own assemblies
						continue;
					}
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("ImporterStore", "Error loading potential importer plug-in assembly file '{0}': It's compiled with a newer version of the .NET framework. Please run the designer using the .NET 4.0 runner to use the importer plug-ins in this assembly. Importer plug-ins in this assembly will be unavailable", true, false, filename);
				}
				catch(ReflectionTypeLoadException)
				{
					// GetTypes runs before any instance is created, so nothing from this assembly
					// has been added when this is reported.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("PluginStore", "Error loading potential importer plug-in assembly file '{0}': One or more dependencies couldn't be resolved. Importer plug-ins in this assembly will be unavailable.", true, false, filename);
				}
				catch(Exception e)
				{
					// An exception thrown by a later type still leaves the instances already added
					// from earlier types of the same assembly in the list.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("ImporterStore", "Error loading potential importer plug-in assembly file '{0}': {1}. Importer plug-ins in this assembly will be unavailable.", true, false, filename, e.Message);
				}
			}
		}


		/// <summary>
		/// Gets the importers as a list, with each importer reset.
		/// </summary>
		/// <returns></returns>
		public List<IImporter> GetAsListWithImportersReset()
		{
			List<IImporter> toReturn = new List<IImporter>();
			// Reset is called on the stored instances themselves, so the returned new list shares
			// its objects with this store.
			foreach(IImporter i in this)
			{
				i.Reset();
				toReturn.Add(i);
			}
			return toReturn;
		}

		
		/// <summary>
		/// Gets an ICopyPasteProducerController specialization for the construct query and add to project entity action pane in the project panel.
		/// </summary>
		/// <returns>null if not present, and the found instance if present.</returns>
		internal ICopyPasteProducerController GetCopyPasteProducerController()
		{
			// Every importer is reset before the search, and null comes back when no importer has
			// the matching description or the match does not implement the interface.
			return this.GetAsListWithImportersReset().Where(i=>i.Description == "EldeRia Pro project importer").OfType<ICopyPasteProducerController>().FirstOrDefault();
		}
		
		/// <summary>
		/// Gets the external type descriptors for loaded importers.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<ExternalTypeDescriptor> GetExternalTypeDescriptorsForLoadedImporters()
		{
			return this.Select(i=>new ExternalTypeDescriptor("Importer", i.GetType()));
		}
	}
}
