using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Flag enum used to get or set which targets this plugin will run on.
	/// </summary>
	[Flags]
	public enum PluginTargetType
	{
		/// <summary>Invalid target type. Primary plugins with this Target type are run directly when loaded.</summary>
		None = 0x0,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an entityMapping </summary>
		Entity = 0x1,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an TypedListMapping </summary>
		TypedList = 0x2,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an TypedViewMapping </summary>
		TypedView = 0x4,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an SPCallMapping </summary>
		SPCall = 0x8,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an ValueType Mapping </summary>
		ValueType = 0x10,
		/// <summary>A plugin which will be run on the project, with a list of all catalogs to generate</summary>
		Project = 0x20,
		/// <summary>A plugin targeted on a particular CatalogElement which holds an TvfCall Mapping </summary>
		TvfCall = 0x100,
		/// <summary>A plugin targeted on a collection of CatalogElements </summary>
		Object = 0x40,
		/// <summary>A plugin targeted on a combination of collections of CatalogElements </summary>
		Group = 0x80
	};
}
