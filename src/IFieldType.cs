using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of a field: a type shortcut (.NET type) or a value type definition.
	/// </summary>
	public interface IFieldType
	{
		/// <summary>Gets the kind of type this is.</summary>
		FieldTypeKind KindOfType { get; }
		/// <summary>Gets the name of the type.</summary>
		string TypeName { get; }
		/// <summary>Gets the name fields refer to the type with in XML.</summary>
		string FieldTypeForXml { get; }
		/// <summary>Gets the .NET type represented.</summary>
		Type RepresentedType { get; }
		/// <summary>Gets the default length for fields of this type.</summary>
		int DefaultLength { get; }
		/// <summary>Gets the default precision for fields of this type.</summary>
		int DefaultPrecision { get; }
		/// <summary>Gets the default scale for fields of this type.</summary>
		int DefaultScale { get; }
		/// <summary>Gets the name of the property changed last.</summary>
		string LastChangedProperty { get; }
	}
}
