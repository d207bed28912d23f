using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds mappings from model elements fields to DB element fields.
	/// </summary>
	[Serializable]
	public class ImportableMappingData
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableMappingData()
		{
			this.EntityMappings = new List<ImportableGroupableModelElementMapping<ImportableEntity>>();
			this.SPCallMappings = new List<ImportableGroupableModelElementMapping<ImportableSPCall>>();
			this.TypedViewMappings = new List<ImportableGroupableModelElementMapping<ImportableTypedView>>();
			this.TvfCallMappings = new List<ImportableGroupableModelElementMapping<ImportableTvfCall>>();
		}


		/// <summary>
		/// Determines whether this instance is empty.
		/// </summary>
		/// <returns>true if there are no mappings</returns>
		public bool IsEmpty()
		{
			return !this.EntityMappings.Any() && !this.TypedViewMappings.Any() && !this.SPCallMappings.Any() && !this.TvfCallMappings.Any();
		}

		
		/// <summary>
		/// Adds the specified mapping.
		/// </summary>
		public void Add(ImportableGroupableModelElementMapping<ImportableEntity> mapping)
		{
			if(mapping==null)
			{
				return;
			}
			this.EntityMappings.Add(mapping);
		}



		/// <summary>
		/// Adds the specified mapping.
		/// </summary>
		public void Add(ImportableGroupableModelElementMapping<ImportableTypedView> mapping)
		{
			if(mapping == null)
			{
				return;
			}
			this.TypedViewMappings.Add(mapping);
		}


		/// <summary>
		/// Adds the specified mapping.
		/// </summary>
		public void Add(ImportableGroupableModelElementMapping<ImportableSPCall> mapping)
		{
			if(mapping == null)
			{
				return;
			}
			this.SPCallMappings.Add(mapping);
		}

		
		/// <summary>
		/// Adds the specified mapping.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		public void Add(ImportableGroupableModelElementMapping<ImportableTvfCall> mapping)
		{
			if(mapping == null)
			{
				return;
			}
			this.TvfCallMappings.Add(mapping);
		}


		/// <summary>
		/// Gets or sets the driver ID.
		/// </summary>
		public string DriverID { get; set; }

		/// <summary>
		/// Gets the entity mappings.
		/// </summary>
		public List<ImportableGroupableModelElementMapping<ImportableEntity>> EntityMappings { get; private set; }

		/// <summary>
		/// Gets the typed view mappings.
		/// </summary>
		public List<ImportableGroupableModelElementMapping<ImportableTypedView>> TypedViewMappings { get; private set; }

		/// <summary>
		/// Gets the SPC mappings.
		/// </summary>
		public List<ImportableGroupableModelElementMapping<ImportableSPCall>> SPCallMappings { get; private set; }

		/// <summary>
		/// Gets the TvfC mappings.
		/// </summary>
		public List<ImportableGroupableModelElementMapping<ImportableTvfCall>> TvfCallMappings { get; private set; }
	}
}
