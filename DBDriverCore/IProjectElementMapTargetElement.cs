using System.Collections;
using System.Collections.Generic;
using SD.EldeRia.Pro.Core.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for meta-data elements a project element (entity, typed view, call) can be mapped onto.
	/// </summary>
	public interface IProjectElementMapTargetElement
	{
		/// <summary>Finds the field with the name specified. Returns null if not found.</summary>
		IProjectElementFieldMapTargetElement FindFieldByName(string fieldName);

		/// <summary>Gets the schema the element is in.</summary>
		DBSchema ContainingSchema { get; }
		/// <summary>Gets the custom properties.</summary>
		CustomProperties CustomProperties { get; }
		/// <summary>Gets the ID of the driver the element's meta-data belongs to.</summary>
		string DriverID { get; }
		/// <summary>Gets the kind of element.</summary>
		ProjectElementMapTargetElementType ElementType { get; }
		/// <summary>Gets the fields (for procedures and functions: the parameters), all IProjectElementFieldMapTargetElement instances.</summary>
		IList Fields { get; }
		/// <summary>Gets the name, schema.name</summary>
		string FullName { get; }
		/// <summary>Gets the name in the form catalog:schema:name (catalog:schema:owner:name for resultsets).</summary>
		string FullNameForXmlWithCatalog { get; }
		/// <summary>Gets the name, catalog.schema.name</summary>
		string FullNameWithCatalog { get; }
		/// <summary>Gets a value indicating whether the element is marked for deletion.</summary>
		bool MarkedForDeletion { get; }
		/// <summary>Gets the name.</summary>
		string Name { get; }
		/// <summary>Gets the primary key fields.</summary>
		IEnumerable<IProjectElementFieldMapTargetElement> PrimaryKeyFields { get; }
		/// <summary>Gets the unique constraints.</summary>
		IEnumerable<DBUniqueConstraint> UniqueConstraints { get; }
	}
}
