using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Class which is used to keep track of specified info for new model elements.
	/// </summary>
	public class NewElementSpecifics
	{
		private InheritanceHierarchyType _hierarchyType;

		/// <summary>
		/// CTor
		/// </summary>
		public NewElementSpecifics()
		{
			this.SuperType = null;
			this.HierarchyType = InheritanceHierarchyType.None;
			this.GroupName = string.Empty;
		}

		#region Class Properties
		/// <summary>
		/// Gets or sets the super type for the created entity
		/// </summary>
		public EntityDefinition SuperType { get; set; }

		/// <summary>
		/// Gets or sets the hierarchy type. If SuperType is not null, the SuperType.InheritanceType is returned if the HierarchyType hasn't been set. 
		/// </summary>
		public InheritanceHierarchyType HierarchyType
		{
			get { return (this.SuperType == null || this._hierarchyType != InheritanceHierarchyType.None) ? this._hierarchyType : this.SuperType.InheritanceType; } 
			set { this._hierarchyType = value; }
		}

		/// <summary>
		/// Gets / Sets the name for the created element
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets / Sets the name for the group the created element will be part of.
		/// </summary>
		public string GroupName { get; set; }
		#endregion
	}
}
