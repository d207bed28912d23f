using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds the data of an analyzed project, e.g. entity definitions, typedviews, mappings, etc. 
	/// </summary>
	[Serializable]
	public class ImportableData
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableData()
		{
			this.Entities = new HashSet<ImportableEntity>();
			this.ValueTypes = new HashSet<ImportableValueType>();

			this.Relationships = new HashSet<ImportableRelationship>();
			this.InheritanceEdges = new HashSet<ImportableInheritanceEdge>();
			this.TypedViews = new HashSet<ImportableTypedView>();
			this.StoredProcedureCalls = new HashSet<ImportableSPCall>();
			this.TvfCalls = new HashSet<ImportableTvfCall>();
			this.TypedLists = new HashSet<ImportableTypedList>();
			this.TypeShortcuts = new Dictionary<string, ImportableTypeShortcut>();

			this.DBData = new List<ImportableDBData>();
			this.MappingData = new List<ImportableMappingData>();
			this.SourceProjectID = Guid.Empty;
		}


		/// <summary>
		/// Forcefully sets all group names to the given destination name
		/// </summary>
		/// <param name="groupDestination">The group destination.</param>
		internal void ForceSetGroupName(string groupDestination)
		{
			// this is intentionally not checking whether the specified group is part of this data.
			if(groupDestination==null)
			{
				return;
			}
			foreach(var element in this.Entities)
			{
				element.Group = groupDestination;
			}
			foreach(var element in this.ValueTypes)
			{
				element.Group = groupDestination;
			}
			foreach(var element in this.TypedViews)
			{
				element.Group = groupDestination;
			}
			foreach(var element in this.TypedLists)
			{
				element.Group = groupDestination;
			}
			foreach(var element in this.StoredProcedureCalls)
			{
				element.Group = groupDestination;
			}
			foreach(var element in this.TvfCalls)
			{
				element.Group = groupDestination;
			}
		}


		/// <summary>
		/// Gets the entities
		/// </summary>
		public HashSet<ImportableEntity> Entities { get; private set; }

		/// <summary>
		/// Gets the value types.
		/// </summary>
		public HashSet<ImportableValueType> ValueTypes { get; private set; }

		/// <summary>
		/// Gets the relationships.
		/// </summary>
		public HashSet<ImportableRelationship> Relationships { get; private set; }

		/// <summary>
		/// Gets the inheritance edges.
		/// </summary>
		public HashSet<ImportableInheritanceEdge> InheritanceEdges { get; private set; }

		/// <summary>
		/// Gets the typed view.
		/// </summary>
		public HashSet<ImportableTypedView> TypedViews { get; private set; }

		/// <summary>
		/// Gets the stored procedure calls.
		/// </summary>
		public HashSet<ImportableSPCall> StoredProcedureCalls { get; private set; }

		/// <summary>
		/// Gets the TVF calls.
		/// </summary>
		public HashSet<ImportableTvfCall> TvfCalls { get; private set; }

		/// <summary>
		/// Gets the typed list.
		/// </summary>
		public HashSet<ImportableTypedList> TypedLists { get; private set; }

		/// <summary>
		/// Gets the type shortcuts.
		/// </summary>
		public Dictionary<string, ImportableTypeShortcut> TypeShortcuts { get; private set; }


		/// <summary>
		/// Gets or sets the DB data.
		/// </summary>
		public List<ImportableDBData> DBData { get; private set; }

		/// <summary>
		/// Gets or sets the mapping data.
		/// </summary>
		public List<ImportableMappingData> MappingData { get; private set; }

		/// <summary>
		/// Gets or sets the ID of the source project. If the data imported was extracted from a project's dataset, this will be the ID of that project. If ImportableData was
		/// directly created by an importer, this property is set to Guid.Empty.
		/// </summary>
		public Guid SourceProjectID { get; set; }
	}
}
