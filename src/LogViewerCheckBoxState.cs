using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Flag enum describing the selected state of a checkbox.
	/// </summary>
	[Flags]
	public enum LogViewerCheckboxState
	{
		/// <summary>None is checked</summary>
		None = 0x0, 
		/// <summary>Errors checkbox is checked</summary>
		Errors=0x1, 
		/// <summary>NormalMessages checkbox is checked</summary>
		NormalMessages = 0x2,
		/// <summary>Changes checkbox is checked</summary>
		Changes = 0x4
	};
}
