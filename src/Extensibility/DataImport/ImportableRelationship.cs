using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Base class for relationships
	/// </summary>
	[Serializable]
	public abstract class ImportableRelationship
	{
		/// <summary>
		/// Overridden for convenience.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("{0}.{1} {2} {3}.{4}", 
									this.StartEntity==null ? string.Empty : this.StartEntity.FullName,
									this.StartNavigator,
									this.RelationshipType,
									this.EndEntity==null ? string.Empty : this.EndEntity.FullName,
									this.EndNavigator);
		}


		/// <summary>
		/// Gets or sets the start navigator.
		/// </summary>
		public string StartNavigator {  get;  set;  }

		/// <summary>
		/// Gets or sets the end navigator.
		/// </summary>
		public string EndNavigator {  get;  set;  }

		/// <summary>
		/// Gets or sets the type of the relation.
		/// </summary>
		public EntityRelationshipType RelationshipType {  get;  set;  }

		/// <summary>
		/// Gets or sets the start entity.
		/// </summary>
		public ImportableEntity StartEntity {  get;  set;  }

		/// <summary>
		/// Gets or sets the end entity.
		/// </summary>
		public ImportableEntity EndEntity { get; set; }


		/// <summary>
		/// Protected ctor
		/// </summary>
		protected ImportableRelationship()
		{
		}
	}
}
