using System;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of hierarchy generation.
	/// </summary>
	public enum InheritanceHierarchyType
	{
		/// <summary>No inheritance hierarchy handling</summary>
		None,
		/// <summary>Inheritance hierarchies entities from project's main namespace using entity type targeted inheritance</summary>
		TargetPerEntityHierarchy,
		/// <summary>Inheritance hierarchies entitiess from project's main namespace using per entity targetted inheritance</summary>
		TargetPerEntity
	};
}
