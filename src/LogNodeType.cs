using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Defines a type of log node. Log nodes are ordered in a tree structure and each node can have 0 or more child nodes. The type is used by
	/// postprocessing logic: if a node has no child nodes but it's of a node type which means it should have a child node, it's removed. Default is NODE_GroupNode. 
	/// </summary>
	[Flags]
	public enum LogNodeType
	{
		/// <summary>
		/// Empty node type
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Group node type
		/// </summary>
		GroupNode = 0x1,
		/// <summary>
		/// Action description node type
		/// </summary>
		ActionDescription = 0x2,
		/// <summary>
		/// Catalog node type
		/// </summary>
		Catalog = 0x4,
		/// <summary>
		/// Schema Node type
		/// </summary>
		Schema = 0x8,
		/// <summary>
		/// Entity Node type
		/// </summary>
		Entity = 0x10,
		/// <summary>
		/// TypedView node type
		/// </summary>
		TypedView = 0x20,
		/// <summary>
		/// TypedList node type
		/// </summary>
		TypedList = 0x40,
		/// <summary>
		/// SPCall node type
		/// </summary>
		SPCall = 0x80,
		/// <summary>
		/// Project Node type
		/// </summary>
		Project = 0x100,
		/// <summary>
		/// ITaskPerformer node type
		/// </summary>
		TaskPerformer = 0x200,
		/// <summary>
		/// Task Group node type
		/// </summary>
		TaskGroup = 0x400,
		/// <summary>
		/// Task Node type
		/// </summary>
		Task = 0x800,
		/// <summary>
		/// Error description node type
		/// </summary>
		ErrorDescription = 0x1000,
		/// <summary>
		/// Change description node type
		/// </summary>
		ChangeDescription = 0x2000,
		/// <summary>
		/// Warning description node type
		/// </summary>
		WarningDescription = 0x4000,
		/// <summary>
		/// TVF call node type
		/// </summary>
		TvfCall = 0x8000
	}
}
