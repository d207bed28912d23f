using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Element type a framework setting, output setting container or task rule targets. Flags: a setting definition may target several.
	/// </summary>
	[Flags]
	public enum FrameworkSettingTargetElementType
	{
		/// <summary>none</summary>
		None = 0,
		/// <summary>project</summary>
		Project = 0x1,
		/// <summary>entity</summary>
		Entity = 0x2,
		/// <summary>normal field</summary>
		NormalField = 0x4,
		/// <summary>field mapped onto related field</summary>
		FieldMappedOntoRelatedField = 0x8,
		/// <summary>navigator single value</summary>
		NavigatorSingleValue = 0x10,
		/// <summary>navigator collection</summary>
		NavigatorCollection = 0x20,
		/// <summary>value type</summary>
		ValueType = 0x40,
		/// <summary>typed view</summary>
		TypedView = 0x80,
		/// <summary>typed view field</summary>
		TypedViewField = 0x100,
		/// <summary>typed list</summary>
		TypedList = 0x200,
		/// <summary>typed list field</summary>
		TypedListField = 0x400,
		/// <summary>sp call</summary>
		SPCall = 0x800,
		/// <summary>sp call parameter</summary>
		SPCallParameter = 0x1000,
		/// <summary>tvf call</summary>
		TvfCall = 0x2000,
		/// <summary>tvf call parameter</summary>
		TvfCallParameter = 0x4000
	}
}
