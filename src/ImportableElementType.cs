using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// DataElementType enumeration. This enum type is specific for selection in screen 5, so it offers one optino less than the OrmElementType switch.
	/// </summary>
	public enum ImportableElementType
	{
		/// <summary>entity type</summary>
		Entity=0, 
		/// <summary>typed list type</summary>
		TypedList,
		/// <summary>typed view type</summary>
		TypedView,
		/// <summary>storedprocedurecall type</summary>
		StoredProcedureCall,
		/// <summary>value type</summary>
		ValueType,
		/// <summary>tvf type (table valued function)</summary>
		TvfCall
	};
}
