using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Class holding the base information about a plugin. Does not hold the plugin instance itself.
	/// </summary>
	public class PluginDescription
	{
		#region Class Member Declarations
		private Guid _id;
		private readonly List<DesignerEvent> _autoSubscribedEvents;
		#endregion

		/// <summary>
		/// Default constructor. Initializes the instance as default. Has to be followed by regular property setting.
		/// </summary>
		public PluginDescription()
		{
			this.Name = string.Empty;
			this.Description = string.Empty;
			this.Vendor = string.Empty;
			this.Version = string.Empty;
			this.Build = string.Empty;
			this.TypeOfPlugin = PluginType.SingleAndMultiElementPlugin;
			this.TargetType = PluginTargetType.None;
			_id = Guid.Empty;
			this.ShowProgressViewerDuringExecution = true;
			this.ExecutionCursor = System.Windows.Forms.Cursors.WaitCursor;
			this.SuppressProjectExplorerRedraw = false;
			this.SuppressCatalogExplorerRedraw = false;
			this.RequiresProjectBackup = true;
			_autoSubscribedEvents = new List<DesignerEvent>();
			LogExecutionFeedback = true;
		}
		

		/// <summary>
		/// Returns a string formatted from the following Description properties: Name, Version, Build and Vendor. 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("{0} v{1}, build {2} by {3}", this.Name, this.Version, this.Build, this.Vendor);
		}


		/// <summary>
		/// When true, execution feedback as set into the ExecutionFeedback property of the plugin instance after plugin execution will be 
		/// logged after execution
		/// </summary>
		public bool LogExecutionFeedback
		{
			get;
			set;
		}


		/// <summary>
		/// When true, a project backup will be saved prior to plugin execution. When false, this will be skipped. Default: true.
		/// </summary>
		public bool RequiresProjectBackup
		{
			get;
			set;
		}


		/// <summary>
		/// When set to true, the project explorer will not be redrawn after executing a Project related plugin. When false, it'll be redrawn
		/// </summary>
		public bool SuppressProjectExplorerRedraw
		{
			get;
			set;
		}
		
		
		/// <summary>
		/// When set to true, the catalog explorer will not be redrawn after executing a database related plugin targeting the catalog explorer.
		/// When false, it'll be redrawn
		/// </summary>
		public bool SuppressCatalogExplorerRedraw
		{
			get;
			set;
		}
		
		
		/// <summary>
		/// Property for setting/getting the cursor to use when executing a plugin. The cursor will be set to DefaultCursor after user interaction is done. Default: WaitCursor
		/// </summary>
		public System.Windows.Forms.Cursor ExecutionCursor
		{
			get;
			set;
		}


		/// <summary>
		/// When set to true, The Task ProgressBar will be displayed during the period the plugin is executed. When false it won't be shown. Default:true.
		/// </summary>
		public bool ShowProgressViewerDuringExecution
		{
			get;
			set;
		}


		/// <summary>
		/// The 'internal' id of the plugin. This is just used as an unique identifier but is there for future use. No firm guarantees can be given upon
		/// the value of this Id.
		/// </summary>
		public virtual Guid Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}


		/// <summary>
	/// The Name of the plugin.
	/// </summary>
		public string Name
		{
			get;
			set;
		}


		/// <summary>
	/// The Description of the plugin. Should be a one liner.
	/// </summary>
		public string Description
		{
			get;
			set;
		}


		/// <summary>
	/// The Vendor of the plugin. A few words :)
	/// </summary>
		public string Vendor
		{
			get;
			set;
		}


		/// <summary>
	/// The Version of the plugin. 
	/// </summary>
		public string Version
		{
			get;
			set;
		}


		/// <summary>
	/// The Build number of the plugin. x.y.a.b == Version x.y.a, build b
	/// </summary>
		public string Build
		{
			get;
			set;
		}


		/// <summary>
	/// The Plugin Type of the plugin.
	/// </summary>
		public PluginType TypeOfPlugin
		{
			get;
			set;
		}


		/// <summary>
	/// The target type of the plugin.
	/// </summary>
		public PluginTargetType TargetType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a list of designer events which are automatically subscribed to upon when the plugin is initialized by the plugin manager. 
		/// </summary>
		public List<DesignerEvent> AutoSubscribedEvents
		{
			get
			{
				return _autoSubscribedEvents;
			}
		}
	}
}
