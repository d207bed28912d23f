using System;

namespace SD.EldeRia.Pro.ApplicationCore.Licensing
{
	/// <summary>
	/// Information of a verified license. Only LicenseVerifier produces it.
	/// </summary>
	public class LicenseInfo
	{
		#region Class Property Declarations
		/// <summary>Gets the type of the license.</summary>
		public LicenseType TypeOfLicense { get; private set; }
		/// <summary>Gets whether the license expires.</summary>
		public bool Expires { get; private set; }
		/// <summary>Gets the expiration date, when Expires is true.</summary>
		public DateTime ExpirationDate { get; private set; }
		#endregion
	}
}
