using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.ApplicationCore.Search;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.WorkBroker;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which contains all information about a project.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Interface Implementations
		/// <summary>
		/// Returns a list with interfaces a generator wishes to add to an interface collection
		/// </summary>
		/// <param name="containingProject">Project to use as context</param>
		/// <returns>Empty list.</returns>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			return new List<string>();
		}

		/// <summary>
		/// Returns a list with namespaces the generated elements wish to add to the namespace import list.
		/// </summary>
		/// <param name="containingProject">Project to use as context</param>
		/// <returns>Empty list.</returns>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			return new List<string>();
		}

		/// <summary>
		/// Returns a list with attributes a generator wishes to add to an attribute collection
		/// </summary>
		/// <param name="containingProject">Project to use as context</param>
		/// <returns>Empty list.</returns>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			return new List<string>();
		}


		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			return string.Empty;
		}


		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Set/Get the work to use
		/// </summary>
		public WorkCollector WorkCollectorToUse
		{
			set
			{
				_workCollectorToUse = value;
				if(Properties != null)
				{
					Properties.WorkCollectorToUse = value;
				}
			}
		}

		/// <summary>
		/// Property storing the date time information of the project on load.
		/// </summary>
		internal DateTime? DateTimeOnLoad { get; set; }
		/// <summary>
		/// Returns the object instance of the TypedViewDefinitionList containing all typed view information in this project.
		/// </summary>
		public TypedViewDefinitionList TypedViews { get; private set; }
		/// <summary>
		/// Returns the object instance of the SPCallDefinitionList containing all stored procedure call information in this project.
		/// </summary>
		public SPCallDefinitionList SPCalls { get; private set; }
		/// <summary>
		/// Returns the object instance of the TvfCallDefinitionList containing all tabled valued function call information in this project.
		/// </summary>
		public TvfCallDefinitionList TvfCalls { get; private set; }
		/// <summary>
		/// Returns the object instance of the ValueTypeDefinitionList containing all value type information in this project.
		/// </summary>
		public ValueTypeDefinitionList ValueTypes { get; private set; }
		/// <summary>
		/// Returns the object instance of the ModelViewList containing all model view information in this project.
		/// </summary>
		public ModelViewList ModelViews { get; private set; }
		/// <summary>
		/// Returns the object instance of the EntityModelGraph containing all information about the entity model of this project in graph format.
		/// </summary>
		public EntityModelGraph EntityModel { get; private set; }
		/// <summary>
		/// Returns the object instance of the InheritanceHierarchiesGraph containing meta data on top of the EntityModel graph.
		/// </summary>
		public InheritanceHierarchiesGraph InheritanceHierarchies { get; private set; }
		/// <summary>
		/// Returns the object instance of the TypedListDefines containing all information about defined typed lists.
		/// </summary>
		public TypedListDefinitionList TypedLists { get; private set; }
		/// <summary>
		/// Returns the object instance of a list of TypeShortcut objects which are shortcuts for .NET type names.
		/// </summary>
		public List<TypeShortcut> TypeShortcuts { get; private set; }
		/// <summary>
		/// Returns the object instance of the SavedSelectElementQueryList containing all saved search queries in this project.
		/// </summary>
		public SavedElementSearchQueryList SavedElementSearchQueries { get; private set; }
		/// <summary>
		/// Returns the object instance of the ProjectProperties object containing all project property definitions. 
		/// </summary>
		public ProjectProperties Properties { get; private set; }
		/// <summary>
		/// Returns the object instance of the MetaDataStore object containing all meta data for the generator
		/// </summary>
		public MetaDataStore MetaData { get; private set; }
		/// <summary>
		/// Returns the object instance of the MapData object containing all mapping data for the current project.
		/// </summary>
		public MappingDataStore MappingData { get; private set; }
		/// <summary>
		/// Contains the additional type converters defined, and stores the code generator ids of code generators which were activated previously.
		/// </summary>
		public TypeConverterStore AdditionalTypeConverters { get; private set; }
		/// <summary>
		/// The target framework name associated with this project, set when an SPD file is loaded.
		/// </summary>
		public string TargetFrameworkName { get; private set; }
		/// <summary>
		/// All code generation cycle output preferences per output type
		/// </summary>
		public Dictionary<CodeGenerationCycleOutputType, CodeGenerationCyclePreferences> CodeGenerationCyclePreferencesPerOutputType { get; private set; }

		/// <summary>
		/// Returns the full path (combination of project path and AdditionalTemplatesFolder project property) to the AdditionalTemplatesFolder
		/// </summary>
		public string AdditionalTemplatesFolderFullPath
		{
			get
			{
				return MakeFolderAbsolute(Properties.AdditionalTemplatesFolder);
			}
		}

		/// <summary>
		/// Returns the values of the output settings
		/// </summary>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get { return _outputSettingValues; }
			set
			{
				if (value != null && value.ForTargetElementType == FrameworkSettingTargetElementType.Project)
				{
					var oldValues = _outputSettingValues;
					_outputSettingValues = value;
					if (!(_outputSettingValues.Equals(oldValues)))
					{
						IsChanged = true;
					}
				}
			}
		}



		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Gets/sets a value indicating whether this instance is changed.
		/// </summary>
		public bool IsChanged
		{
			get
			{
				return _isChanged;
			}
			set
			{
				if (!_deserializing)
				{
					if (_isChanged != value)
					{
						this._isChanged = value;
						ProjectChanged.RaiseEvent(this);
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the name of the project. Setting the name is done through an undoable command.
		/// </summary>
		public string ProjectName
		{
			get { return this.Properties.ProjectName; }
			set
			{
				CommandQueueManagerSingleton.GetInstance().EnqueueAndRunCommand(
					new Command<string>(
						() => { this.Properties.ProjectName = value; this._isChanged = this.Properties.IsChanged; this.ProjectChanged.RaiseEvent(this); },
						() => { return this.Properties.ProjectName; },
						(s) => { this.Properties.ProjectName = s; this.ProjectChanged.RaiseEvent(this); },
						string.Format("Set Project name to '{0}'", value)));
			}
		}


		/// <summary>
		/// Returns the full path (combination of project path and AdditionalTasksFolder project property) to the AdditionalTasksFolder
		/// </summary>
		public string AdditionalTasksFolderFullPath
		{
			get
			{
				return this.MakeFolderAbsolute(this.Properties.AdditionalTasksFolder);
			}
		}

		internal DeserializationTempDataContainer DeserializationTempData { get; set; }

		#endregion

		#region IOutputSettingValuesTarget



		/// <summary>
		/// Gets the target element type this object represents.
		/// </summary>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.Project; }
		}

		string IOutputSettingValuesTarget.TargetName
		{
			get { return Properties.ProjectName; }
		}

		/// <summary>
		/// Gets the project's unique id
		/// </summary>
		public Guid ProjectID
		{
			get { return _projectID; }
		}

		private bool CheckIfRelationshipReliesOnTargetElements(NormalRelationshipEdge toCheck, string driverID)
		{
			if (toCheck.ModelOnly)
			{
				return false;
			}
			var entityFk = GetGroupableModelElementMapping(toCheck.EntityFkSide, driverID);
			if ((entityFk == null) || (entityFk.MappedTarget == null))
			{
				return false;
			}
			if (entityFk.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table)
			{
				return false;
			}
			var entityPk = GetGroupableModelElementMapping(toCheck.EntityPkSide, driverID);
			if ((entityPk == null) || (entityPk.MappedTarget == null))
			{
				return false;
			}
			if (entityPk.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table)
			{
				return false;
			}
			// if both tables are the same, it doesn't make sense for 1:1 relations, if the fks form the pk of the fk side
			if (toCheck.RelationshipType == EntityRelationshipType.OneToOne)
			{
				if(toCheck.FkFieldsFormPkOfFkSide && (entityFk.MappedTarget == entityPk.MappedTarget))
				{
					return false;
				}
			}
			if ((entityPk.MappedTarget.ContainingSchema != null) && (entityFk.MappedTarget.ContainingSchema != null))
			{
				if (entityPk.MappedTarget.ContainingSchema.ParentCatalog != entityFk.MappedTarget.ContainingSchema.ParentCatalog)
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region Private helper methods



		/// <summary>
		/// Maps the subtype to find mapping details, for a sub type of a target per entity hierarchy, to the super type
		/// </summary>
		/// <param name="newEntity"></param>
		/// <param name="superType"></param>
		private void MapSubTypeTPEHAsSuperType(EntityDefinition newEntity, EntityDefinition superType)
		{
			if (newEntity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy)
			{
				return;
			}
			var availableMappings = GetAllMappingsForGroupableModelElement(superType).Select(m => m.DriverID).Distinct().ToList();
			foreach (var driverID in availableMappings)
			{
				GetOrCreateGroupableModelElementMapping(newEntity, driverID, false);
			}
		}


		/// <summary>
		/// Fills the type shortcuts the default type shortcuts.
		/// </summary>
		private void FillDefaultTypeShortcuts()
		{
			this.TypeShortcuts.Add(new TypeShortcut("bool", typeof(Boolean), true));
			this.TypeShortcuts.Add(new TypeShortcut("byte", typeof(Byte), true));
			this.TypeShortcuts.Add(new TypeShortcut("byte[]", typeof(Byte[]), true) { DefaultLength = ApplicationConstants.DefaultByteArrayTypeLength });
			this.TypeShortcuts.Add(new TypeShortcut("char", typeof(Char), true));
			this.TypeShortcuts.Add(new TypeShortcut("datetime", typeof(DateTime), true));
			this.TypeShortcuts.Add(new TypeShortcut("datetimeoffset", typeof(DateTimeOffset), true));
			this.TypeShortcuts.Add(new TypeShortcut("decimal", typeof(Decimal), true) { DefaultPrecision = ApplicationConstants.DefaultDecimalPrecision, DefaultScale = ApplicationConstants.DefaultDecimalScale });
			this.TypeShortcuts.Add(new TypeShortcut("double", typeof(Double), true));
			this.TypeShortcuts.Add(new TypeShortcut("guid", typeof(Guid), true));
			this.TypeShortcuts.Add(new TypeShortcut("int", typeof(Int32), true));
			this.TypeShortcuts.Add(new TypeShortcut("ipaddress", typeof(IPAddress), true));
			this.TypeShortcuts.Add(new TypeShortcut("long", typeof(Int64), true));
			this.TypeShortcuts.Add(new TypeShortcut("object", typeof(Object), true));
			this.TypeShortcuts.Add(new TypeShortcut("sbyte", typeof(SByte), true));
			this.TypeShortcuts.Add(new TypeShortcut("short", typeof(Int16), true));
			this.TypeShortcuts.Add(new TypeShortcut("single", typeof(Single), true));
			this.TypeShortcuts.Add(new TypeShortcut("string", typeof(String), true) { DefaultLength = ApplicationConstants.DefaultStringTypeLength });
			this.TypeShortcuts.Add(new TypeShortcut("timespan", typeof(TimeSpan), true));
			this.TypeShortcuts.Add(new TypeShortcut("uint", typeof(UInt32), true));
			this.TypeShortcuts.Add(new TypeShortcut("ushort", typeof(UInt16), true));
			this.TypeShortcuts.Add(new TypeShortcut("ulong", typeof(UInt64), true));
		}


		private void QueueWorkItemInWorkCollector(WorkItemBase toQueue)
		{
			if (toQueue == null || _workCollectorToUse == null)
			{
				return;
			}
			_workCollectorToUse.AddWork(toQueue);
		}


		private void SavedElementSearchQueries_QueriesChanged(object sender, EventArgs e)
		{
			this.IsChanged = true;
		}
		#endregion

	}
}
