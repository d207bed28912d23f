using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Type of license requested.
	/// </summary>
	public enum LicenseType
	{
		/// <summary>Trial license</summary>
		Trial=0,
		/// <summary>Beta license</summary>
		Beta,
		/// <summary>Normal license</summary>
		Normal,
		/// <summary>Lite license</summary>
		Lite
	};
}
