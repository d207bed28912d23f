namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Action to take when an excludable orphaned relational model element is detected.
	/// </summary>
	public enum ExcludableOrphanedElementDetectedActionType
	{
		/// <summary>do nothing</summary>
		DoNothing = 0,
		/// <summary>log remark only</summary>
		LogRemarkOnly,
		/// <summary>log remark and raise an error</summary>
		RaiseError,
		/// <summary>log remark and raise a warning</summary>
		RaiseWarning,
		/// <summary>mark for deletion</summary>
		MarkForDeletion,
		/// <summary>exclude from the project</summary>
		ExcludeFromProject
	}
}
