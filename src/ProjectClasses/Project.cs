/*
 * Holds the project's state and lifecycle events: change and deserializing flags, output setting
 * values plus default values per target element type, a work collector, a project ID, and events
 * for creation, loading, saving and dirty-state changes.
 */
using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Project holds the description (model) of the EldeRia Pro project.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private bool _isChanged, _deserializing;
		private OutputSettingValuesContainer _outputSettingValues;
		/// <summary>
		/// Readonly, so this map keeps one instance for the project's lifetime, holding one
		/// settings container per target element type.
		/// </summary>
		private readonly Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer> _defaultsPerTargetElementType;
		private WorkCollector _workCollectorToUse;
		private Guid _projectID;
		#endregion

		#region Events
		public event EventHandler ProjectCreated;
		public event EventHandler ProjectLoaded;
		public event EventHandler ProjectSaved;
		public event EventHandler ProjectDirtyStateChanged;
		#endregion
	}
}
