using System;

namespace SD.EldeRia.Pro.ApplicationCore.Licensing
{
	/// <summary>
	/// Verifies a signed license. This build holds no public key to check a license's signature with, so it refuses every license.
	/// </summary>
	public static class LicenseVerifier
	{
		#region Public methods
		/// <summary>
		/// Verifies the signed license XML specified. No license can be verified without the product's public key, which this build
		/// doesn't hold: the user is told so through errorReporterFunc and null is returned.
		/// </summary>
		/// <param name="signedLicenseXml">The signed license XML.</param>
		/// <param name="messageReporterFunc">Reports a normal message (text, caption).</param>
		/// <param name="errorReporterFunc">Reports an error (text, caption).</param>
		/// <param name="noLicenseFoundReporterFunc">Reports that no license was found (text, caption).</param>
		/// <param name="nullDate">The date of first use.</param>
		/// <returns>The verified license's information, or null if the license is refused.</returns>
		public static LicenseInfo Verify(string signedLicenseXml, Action<string, string> messageReporterFunc, Action<string, string> errorReporterFunc,
										 Action<string, string> noLicenseFoundReporterFunc, DateTime nullDate)
		{
			errorReporterFunc("The license can't be verified: this build holds no public key to check the license's signature with, so every license is refused. " +
							  "Application could not start.", "Fatal error.");
			return null;
		}
		#endregion
	}
}
