using System.Data;
using SD.EldeRia.Pro.Core.GeneralDataStructures;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Interface for meta-data fields (table / view / resultset fields, parameters) a project element's field can be mapped onto.
	/// </summary>
	public interface IProjectElementFieldMapTargetElement
	{
		/// <summary>Gets the custom properties.</summary>
		CustomProperties CustomProperties { get; }
		/// <summary>Gets the sequence which produces the field's default value, if any.</summary>
		DBSequence DefaultSequence { get; }
		/// <summary>Gets the direction (parameters only; fields are Input).</summary>
		ParameterDirection Direction { get; }
		/// <summary>Gets the name.</summary>
		string FieldName { get; }
		/// <summary>Gets the name including the parent's full name.</summary>
		string FullName { get; }
		/// <summary>Gets a value indicating whether the field is computed.</summary>
		bool IsComputed { get; }
		/// <summary>Gets a value indicating whether the field is part of a foreign key constraint.</summary>
		bool IsForeignKey { get; }
		/// <summary>Gets a value indicating whether the field is an identity field.</summary>
		bool IsIdentity { get; }
		/// <summary>Gets a value indicating whether the field is nullable.</summary>
		bool IsNullable { get; }
		/// <summary>Gets a value indicating whether the field is part of the primary key.</summary>
		bool IsPrimaryKey { get; }
		/// <summary>Gets the length of the type.</summary>
		int Length { get; }
		/// <summary>Gets a value indicating whether the field is marked for deletion.</summary>
		bool MarkedForDeletion { get; }
		/// <summary>Gets the ordinal position of the field in its parent.</summary>
		int OrdinalPosition { get; }
		/// <summary>Gets the element the field is part of.</summary>
		IProjectElementMapTargetElement Parent { get; }
		/// <summary>Gets the precision of the type.</summary>
		int Precision { get; }
		/// <summary>Gets the scale of the type.</summary>
		int Scale { get; }
		/// <summary>Gets the type definition.</summary>
		DBTypeDefinition TypeDefinition { get; }
	}
}
