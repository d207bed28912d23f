using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Store class which maps instances of plugins (which are directly runnable from a menu item) to their descriptions.
	/// </summary>
	public class PluginStore : Dictionary<PluginDescription, PluginBase>
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public PluginStore()
			: base()
		{
		}
		#endregion


		#region Class public methods
		/// <summary>
		/// Gets a reference to a PluginBase instance based on its ID value.
		/// </summary>
		/// <param name="pluginID">plugin ID of the plugin to find.</param>
		/// <returns>Reference to an instance of PluginBase with a matching ID, or null if no such plugin was found.</returns>
		public PluginBase GetPluginByPluginID(Guid pluginID)
		{
			return this.Where(kvp => kvp.Key.Id == pluginID).Select(kvp => kvp.Value).FirstOrDefault();
		}


		/// <summary>
		/// Loads the assemblies in the folder to probe which have PluginBase derived classes, instantiates them and stores them in this store.
		/// After that, it passes the plugin instance and its events to watch to the event controller so it can subscribe.
		/// </summary>
		/// <param name="folderToProbe">Fully qualified directory name to probe for assemblies containing plug-ins.</param>
		public void ProbePlugins(string folderToProbe)
		{
			if(folderToProbe.Length <= 0)
			{
				return;
			}
			if(!Directory.Exists(folderToProbe))
			{
				return;
			}

			string[] assemblies = Directory.GetFiles(folderToProbe, "*.dll");
			foreach(string pathname in ApplicationUtils.FilterOutLoadedAssemblyFileNames(assemblies))
			{
				try
				{
					Assembly toLoad = Assembly.LoadFrom(pathname);
					if(toLoad == null)
					{
						// couldn't find it.
						continue;
					}
					Type[] typesInAssembly = toLoad.GetTypes();
					foreach(Type assemblyType in typesInAssembly)
					{
						if(!assemblyType.IsSubclassOf(typeof(PluginBase)) || assemblyType.IsAbstract)
						{
							continue;
						}
						PluginBase createdPlugin = (PluginBase)toLoad.CreateInstance(assemblyType.FullName);
						if(createdPlugin == null)
						{
							continue;
						}
						PluginDescription currentPluginsDescription = createdPlugin.Describe();
						this.Add(currentPluginsDescription, createdPlugin);
						MessageManagerSingleton.GetInstance().DispatchNormalMessage("PluginStore", "Successfully loaded plug-in '{0}' from assembly file '{1}'.", false, true, currentPluginsDescription.Name, pathname);
						if((currentPluginsDescription.TypeOfPlugin == PluginType.System) || (currentPluginsDescription.TypeOfPlugin == PluginType.DirectRun))
						{
							foreach(DesignerEvent eventToSubscribeTo in currentPluginsDescription.AutoSubscribedEvents)
							{
								DesignerEventController.SubscribePluginToEvent(createdPlugin, eventToSubscribeTo);
							}
						}
					}
				}
				catch(BadImageFormatException)
				{
					// not an assembly which has the correct architecture, ignore
					if(Path.GetFileName(pathname).StartsWith("BRINENOR.EldeRia.Pro."))
					{
						// don't produce this warning for our binaries, as sometimes a dll smuggles in which uses another .NET version which is
						// then dropped here. just keep silent.
						continue;
					}
					// extended message.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("PluginStore", "Error loading potential plug-in assembly file '{0}': It's compiled with a newer version of the .NET framework. Please run the designer using the .NET 4.0 runner to use the plug-ins in this assembly. Plug-ins in this assembly will be unavailable", true, false, pathname);
				}
				catch(ReflectionTypeLoadException)
				{
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("PluginStore", "Error loading potential plug-in assembly file '{0}': One or more dependencies couldn't be resolved. Plug-ins in this assembly will be unavailable.", true, false, pathname);
				}
				catch(Exception ex)
				{
					// extended message.
					MessageManagerSingleton.GetInstance().DispatchNormalMessage("PluginStore", "Error loading potential plug-in assembly file '{0}': {1}. Plug-ins in this assembly will be unavailable", true, false, pathname, ex.Message);
				}
			}
		}


		/// <summary>
		/// Gets the external type descriptors for loaded plugins.
		/// </summary>
		/// <returns></returns>
		internal IEnumerable<ExternalTypeDescriptor> GetExternalTypeDescriptorsForLoadedPlugins()
		{
			return this.Values.Distinct().Select(p => new ExternalTypeDescriptor("Plug-in", p.GetType()));
		}
		#endregion
	}
}
