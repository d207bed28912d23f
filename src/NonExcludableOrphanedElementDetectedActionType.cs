using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// NonExcludableOrphanedElementDetectedActionType enumeration. Type of action to take when an non-excludable orphaned element is detected.
	/// </summary>
	public enum NonExcludableOrphanedElementDetectedActionType
	{
		/// <summary>ignore</summary>
		Ignore=0,
		/// <summary>log remark but don't do anything else </summary>
		LogRemarkOnly,
		/// <summary>log remark but raise an error as non-excludable orphaned elements should be handled.</summary>
		RaiseError,
		/// <summary>log remark but raise a warning as non-excludable orphaned elements should be handled.</summary>
		RaiseWarning,
		/// <summary>mark for deletion</summary>
		MarkForDeletion
	};
}
